using DB.Master;

/// <summary>
/// A material's icon in a list row; its widgets show the m_material given.
/// </summary>
public class UIMaterial : UISysMMaterialRoot
{
    public void SetData(m_material aData)
    {
        _data = aData;
    }
}
