namespace DB.Master
{
    /// <summary>
    /// Key/value settings of the game (value as text). The factor statics turn a raw part
    /// stat into its shown value and back into SPEC, one factor per stat.
    /// </summary>
    public class m_system_config : MasterBase<m_system_config>
    {
        public int id;
        public string key;
        public string value;

        public static int _hpFactor { get { return Factor("param_factor.hp"); } }
        public static int _attackFactor { get { return Factor("param_factor.attack"); } }
        public static int _defenseFactor { get { return Factor("param_factor.defense"); } }
        public static int _luckFactor { get { return Factor("param_factor.luck"); } }
        public static int _mobilityFactor { get { return Factor("param_factor.mobility"); } }
        public static int _conversionFactor { get { return Factor("param_factor.conversion"); } }

        /// <summary>
        /// The most friend-bonus percent a supporter gives in a quest.
        /// </summary>
        public static int FriendBonusLimitNum { get { return Factor("friend_bonus_limit_num"); } }

        private static int Factor(string aKey)
        {
            return int.Parse(Find(a => a.key == aKey).value);
        }
    }
}
