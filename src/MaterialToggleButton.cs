using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One owned part as a toggle in the merge's material select popup.
/// </summary>
public class MaterialToggleButton : MonoBehaviour
{
    /// <summary>What one toggle shows and whether it is on.</summary>
    public class Data
    {
        public int buttonNum;
        public string laval;
        public int partsId;
        public ulong uid;
        public string gearName;
        public string partsTymeName;
        public ReactiveProperty<bool> _isToggleOn = new ReactiveProperty<bool>(false);
    }

    public Toggle toggle;
    public Text label;

    IDisposable m_subscription;
    Data m_data;
    Action<Data> m_onChange;

    /// <summary>Shows aData; a tap sets its state and hands it to aOnChange.</summary>
    public void SetData(Data aData, Action<Data> aOnChange)
    {
        if (m_subscription != null)
        {
            m_subscription.Dispose();
        }
        if (m_data == null)
        {
            toggle.onValueChanged.AddListener(OnValueChanged);
        }
        m_data = aData;
        m_onChange = aOnChange;
        label.text = aData.laval + " " + aData.partsTymeName;
        m_subscription = aData._isToggleOn.Subscribe(on => toggle.isOn = on);
    }

    void OnValueChanged(bool aOn)
    {
        if (m_data._isToggleOn.Value != aOn)
        {
            m_data._isToggleOn.Value = aOn;
            m_onChange(m_data);
        }
    }
}
