// Stand-in for the game's server: the user's name (the story's name input and the profile's rename).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        static readonly Random NameRandom = new Random();
        static readonly string[] NameSyllables = { "ア", "カ", "サ", "タ", "ナ", "ハ", "マ", "ヤ", "ラ", "ワ", "リ", "ル", "ミ", "ケ", "ト" };

        /// <summary>
        /// A name of three to five random syllables.
        /// </summary>
        Dictionary<string, object> RandomName(User u, JObject body)
        {
            string name = string.Empty;
            lock (NameRandom)
            {
                int n = NameRandom.Next(3, 6);
                for (int i = 0; i < n; i++)
                {
                    name += NameSyllables[NameRandom.Next(NameSyllables.Length)];
                }
            }
            return new Dictionary<string, object> { { "name", name } };
        }
    }
}
