using System;
using System.Collections.Generic;

public partial class GameApi : GameApiBase
{
    /// <summary>
    /// Another user's details (a chat poster's profile).
    /// </summary>
    public static void GetUserDetails(ulong aUserId, Action<TUser> aOnDone, Action aOnError)
    {
        var losPostData = new Dictionary<string, object>();
        losPostData["target_user_id"] = aUserId;

        RequestWWWAtPost("/api/user/detail", losPostData, (data) =>
        {
            aOnDone(ToUserDetail(data["user_detail"]));
        }, (e) =>
        {
            UnityEngine.Debug.LogError(e);
            if (aOnError != null)
            {
                aOnError();
            }
        });
    }
}
