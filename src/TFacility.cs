using DB.Master;

/// <summary>
/// One of the player's town facilities: its type (m_facility.type) and level, with the
/// development rows of this level and the next.
/// </summary>
public class TFacility
{
    public int type;
    public int lv;

    public m_facility _mFacility
    {
        get { return m_facility.FindIgnoreNull(a => a.type == type); }
    }

    /// <summary>
    /// The development row of the current level; null when the master has none.
    /// </summary>
    public m_facility_development _mFacilityDevelopment
    {
        get { return m_facility_development.FindIgnoreNull(a => a.type == type && a.lv == lv); }
    }

    /// <summary>
    /// The development row of the next level; null at the highest level.
    /// </summary>
    public m_facility_development _mFacilityDevelopmentNextLv
    {
        get { return m_facility_development.FindIgnoreNull(a => a.type == type && a.lv == lv + 1); }
    }

    /// <summary>
    /// Whether the player's level reaches the current level's cap_lv (a facility below it is
    /// locked).
    /// </summary>
    public bool isUserLvOK
    {
        get
        {
            var dev = _mFacilityDevelopment;
            return dev != null && dev._isLvOk;
        }
    }
}
