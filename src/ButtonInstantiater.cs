using UnityEngine.UI;

/// <summary>
/// An Instantiater of a button prefab: the copy's Button and its label.
/// </summary>
public class ButtonInstantiater : Instantiater
{
    Button _Button;
    Text _Text;

    public Button _button
    {
        get
        {
            if (_Button == null)
            {
                _Button = _GoInst.GetComponentInChildren<Button>(true);
            }
            return _Button;
        }
    }

    public Text _text
    {
        get
        {
            if (_Text == null)
            {
                _Text = _GoInst.GetComponentInChildren<Text>(true);
            }
            return _Text;
        }
    }
}
