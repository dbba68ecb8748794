/// <summary>
/// A material the player holds: m_material id and count.
/// </summary>
public class TMaterial : BaseData
{
    public DB.Master.m_material mMaterial
    {
        get { return MasterBase<DB.Master.m_material>.GetAll().Find(a => a.id == Id); }
    }
}
