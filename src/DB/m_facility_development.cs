/*
 * Row type for a MasterBase table of facility development levels, keyed by type and lv. Two
 * computed members read the Player singleton.
 */
namespace DB
{
    namespace Master
    {
        public class m_facility_development : MasterBase<m_facility_development>
        {
            /// <summary>
            /// True when the player's level, converted with ToInt, is at least this row's cap_lv.
            /// </summary>
            public bool _isLvOk { get { return Player.Instance.Lv.ToInt() >= this.cap_lv; } }

            /// <summary>
            /// Finds the player's facility whose master row has type 2. It then returns
            /// effect_value1 of the development row that has type 2 and that facility's lv.
            /// </summary>
            public static int _factoryDisctount
            {
                get
                {
                    var currentLv = Player.Instance.Facilitys.Find(a => a._mFacility.type == 2).lv;
                    return m_facility_development.Find(a => a.type == 2 &&
                       a.lv == currentLv).effect_value1;
                }
            }

            public int id;
            public int type;
            public int lv;
            public int facility_visual;
            public int cap_lv;
            public int mny_type;
            public int price;
            public int effect_value1;
            public int effect_value2;
            public int effect_value3;
            public string description;
            public string enabled_from;
            public string enabled_to;
        }
    }
}
