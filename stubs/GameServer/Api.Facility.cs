// Stand-in for the game's server: the town's facilities, the achievements and the tutorial saves.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        Dictionary<string, object> FacilityInfo(User u, JObject body)
        {
            return new Dictionary<string, object>
            {
                { "user_facility", u.facilities.OrderBy(kv => kv.Key).Select(kv => (object)FacilityView(kv.Key, kv.Value)).ToList() },
            };
        }

        /// <summary>
        /// Raises a facility one level at the price of the next level's development row (mny_type
        /// 1 coin, else aura stone), once the user's level reaches that row's cap_lv.
        /// </summary>
        Dictionary<string, object> FacilityInvestment(User u, JObject body)
        {
            int type = Int(body["type"]);
            if (!u.facilities.TryGetValue(type, out int lv))
            {
                throw new ApiError(8001, "施設がありません");
            }
            var next = Master.Row("SELECT cap_lv, mny_type, price FROM m_facility_development WHERE type = $t AND lv = $lv", ("$t", type), ("$lv", lv + 1));
            if (next == null)
            {
                throw new ApiError(8002, "これ以上レベルを上げられません");
            }
            if (u.lv < MasterData.Int(next, "cap_lv"))
            {
                throw new ApiError(8003, "ユーザーレベルが足りません");
            }
            var answer = Answer();
            ulong price = (ulong)MasterData.Int(next, "price");
            if (MasterData.Int(next, "mny_type") == 1)
            {
                TakeCoin(u, price, answer);
            }
            else
            {
                TakeStone(u, price, answer);
            }
            u.facilities[type] = lv + 1;
            answer["user_facility"] = FacilityView(type, lv + 1);
            return answer;
        }

        static Dictionary<string, object> FacilityView(int type, int lv)
        {
            return new Dictionary<string, object> { { "type", type }, { "lv", lv } };
        }

        Dictionary<string, object> AchievementInfo(User u, JObject body)
        {
            return new Dictionary<string, object>
            {
                { "achievement", u.achievements.Select(a => (object)new Dictionary<string, object>
                    {
                        { "id", a.id }, { "count", a.count }, { "max_count", a.max_count }, { "is_done", a.is_done }, { "is_receive", a.is_receive },
                    }).ToList() },
            };
        }

        Dictionary<string, object> SaveFirstTutorialStep(User u, JObject body)
        {
            u.first_tutorial_step = Int(body["step"]);
            return Answer();
        }

        Dictionary<string, object> SaveFinishedIndividualTutorial(User u, JObject body)
        {
            int type = Int(body["type"]);
            if (!u.finished_tutorials.Contains(type))
            {
                u.finished_tutorials.Add(type);
            }
            return Answer();
        }
    }
}
