/*
 * Base MonoBehaviour that fetches the Image, Text and Button on its own GameObject on first use
 * and caches them. Each flag makes its lookup run once, even when the component is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UISysComponents : MonoBehaviour
{
	UnityEngine.UI.Image _Image;
	UnityEngine.UI.Text _Text;
	UnityEngine.UI.Button _Button;

	bool _ImageF;
	bool _TextF;
	bool _ButtonF;

	protected UISysComponents()
	{
	}

	/// <summary>
	/// The flags stay set, so after Dispose the getters return null instead of looking the
	/// components up again.
	/// </summary>
	public virtual void Dispose()
	{
		if (_Image)
		{
			_Image.sprite = null;
			_Image = null;
		}

		_Text = null;
		_Button = null;
	}

	public UnityEngine.UI.Image _image
	{
		get
		{
			if (!_ImageF)
			{
				_Image = GetComponent<Image>();
				_ImageF = true;
			}
			return _Image;
		}
	}
	public UnityEngine.UI.Text _text
	{
		get
		{
			if (!_TextF)
			{
				_Text = GetComponent<UnityEngine.UI.Text>();
				_TextF = true;
			}
			return _Text;
		}
	}
	public UnityEngine.UI.Button _button
	{
		get
		{
			if (!_ButtonF)
			{
				_Button = GetComponent<Button>();
				_ButtonF = true;
			}
			return _Button;
		}
	}
}
