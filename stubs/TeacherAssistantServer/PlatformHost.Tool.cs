// Part of the stand-in for the platform back end of TeacherAssistant (018): the licence of the
// interactive class the tool center starts (Authority: state and seats), and the usage rankings
// (RankingViewModel) counted from the client's usage records (PlatformHost.User.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TeacherAssistantServer
{
    public sealed partial class PlatformHost
    {
        partial void AddToolRoutes()
        {
            routes["ClientAuthorityUrl"] = ClientAuthority;
            routes["QueryAllCount"] = r => Ranking(r, null, false);
            routes["QueryUseCount"] = r => Ranking(r, null, true);
            routes["QueryAllResource"] = r => Ranking(r, Field(r.Body, "sourceType"), false);
            routes["QueryResource"] = r => Ranking(r, Field(r.Body, "sourceType"), true);
        }

        /// <summary>
        /// The interactive class's licence of the caller: this stand-in sells none, so it is
        /// always state 0 (not active) with no seats (maxClientCount 0).
        /// </summary>
        private JObject ClientAuthority(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            return Ok(new JProperty("data", new JObject(new JProperty("state", 0),
                new JProperty("needVerify", true), new JProperty("maxClientCount", 0))));
        }

        /// <summary>
        /// A ranking of the users by their recorded uses (of the resource kind sourceType when
        /// given); orderType 3 ranks within the caller's school only. Without ownDays: the first
        /// ten {sortNum, count}. With ownDays: the caller's last seven days {createTime, count,
        /// sortNum}, days without use left out.
        /// </summary>
        private JObject Ranking(Request r, string sourceType, bool ownDays)
        {
            string orgId = Field(r.Body, "orderType") == "3" ? Field(r.Body, "orgId") : null;
            var uses = Uses(u => (sourceType == null || (string)u["sourceType"] == sourceType) &&
                                 (orgId == null || (string)(store.UserById((string)u["userId"]) ?? new JObject())["orgId"] == orgId));
            Func<IEnumerable<JObject>, List<IGrouping<string, JObject>>> rank = list =>
                list.GroupBy(u => (string)u["userId"]).OrderByDescending(g => g.Count()).ThenBy(g => g.Key, StringComparer.Ordinal).ToList();
            if (!ownDays)
            {
                var ranked = rank(uses);
                return Ok(new JProperty("data", new JObject(new JProperty("list", new JArray(ranked.Take(10).Select((g, i) => new JObject(
                    new JProperty("sortNum", i + 1), new JProperty("count", g.Count().ToString(CultureInfo.InvariantCulture)))))))));
            }
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            string userId = (string)user["personId"];
            var days = new JArray();
            for (int back = 6; back >= 0; back--)
            {
                DateTime day = DateTime.Today.AddDays(-back);
                var ranked = rank(uses.Where(u => ((DateTime)u["time"]).Date == day));
                int place = ranked.FindIndex(g => g.Key == userId);
                if (place < 0) continue;
                days.Add(new JObject(new JProperty("createTime", day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                    new JProperty("count", ranked[place].Count().ToString(CultureInfo.InvariantCulture)), new JProperty("sortNum", place + 1)));
            }
            return Ok(new JProperty("data", days));
        }
    }
}
