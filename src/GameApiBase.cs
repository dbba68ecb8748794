using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSON;
using UnityEngine;
using UnityEngine.Networking;
using Util;

/// <summary>
/// The game's link to its server: posts MiniJSON to the API host and hands the parsed answer on,
/// completed on the frame loop. Keeps the server clock and the ids the login gives.
/// </summary>
public class GameApiBase
{
    /// <summary>
    /// The game's API host; PlayerPrefs DEBUG_HOST replaces it when set.
    /// </summary>
    public const string API_HOST = "https://api.game.example";
    /// <summary>
    /// The header every request carries the user id in.
    /// </summary>
    public const string USER_ID_HEADER = "X-User-Id";

    /// <summary>
    /// Token of the realtime socket, from the login answer.
    /// </summary>
    public static string SocketLoginToken = string.Empty;
    /// <summary>
    /// Where the master SQLite is downloaded, from the login answer.
    /// </summary>
    public static string MasterSqliteUrl = string.Empty;

    // Server clock minus this machine's clock, in seconds, from the last answer.
    static long _ServerTimeOffset;

    public static long NowServerTimeUnix
    {
        get { return UnixTime.Now() + _ServerTimeOffset; }
    }

    /// <summary>
    /// The server's time, as local time.
    /// </summary>
    public static DateTime NowServerTimeDateTime
    {
        get { return UnixTime.FromUnixTime(NowServerTimeUnix); }
    }

    /// <summary>
    /// The saved user id (PlayerPrefs USER_ID); 0 before the first login.
    /// </summary>
    public static ulong RegisterUserId
    {
        get
        {
            ulong id;
            ulong.TryParse(PlayerPrefs.GetString(Def.PlayerPrefs.USER_ID), out id);
            return id;
        }
        set
        {
            PlayerPrefs.SetString(Def.PlayerPrefs.USER_ID, value.ToString());
            PlayerPrefs.Save();
        }
    }

    public static string ApiHost
    {
        get
        {
            string host = PlayerPrefs.GetString(Def.PlayerPrefs.DEBUG_HOST);
            return string.IsNullOrEmpty(host) ? API_HOST : host;
        }
    }

    /// <summary>
    /// dict[k1][k2], or null when either is missing.
    /// </summary>
    public static object GetValue(Dictionary<string, object> dict, string k1, string k2)
    {
        if (dict == null || !dict.ContainsKey(k1))
        {
            return null;
        }
        var inner = dict[k1] as Dictionary<string, object>;
        if (inner == null || !inner.ContainsKey(k2))
        {
            return null;
        }
        return inner[k2];
    }

    /// <summary>
    /// Posts body as JSON to the API host's path. on_ok gets the answer; on_ng gets the message of
    /// a transport error, an HTTP error status or the server's error field.
    /// </summary>
    public static void RequestWWWAtPost(string path, Dictionary<string, object> body, Action<Dictionary<string, object>> on_ok, Action<string> on_ng)
    {
        Runner.StartCoroutine(Post(ApiHost + path, body, on_ok, on_ng));
    }

    static IEnumerator Post(string url, Dictionary<string, object> body, Action<Dictionary<string, object>> on_ok, Action<string> on_ng)
    {
        string json = Json.Serialize(body ?? new Dictionary<string, object>());
        var request = new UnityWebRequest(url, "POST");
        request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json));
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader(USER_ID_HEADER, RegisterUserId.ToString());
        request.SendWebRequest();
        while (!request.isDone)
        {
            yield return null;
        }

        string text = request.downloadHandler.text;
        long status = request.responseCode;
        string error = request.error;
        request.Dispose();

        var res = string.IsNullOrEmpty(text) ? null : Json.Deserialize(text) as Dictionary<string, object>;
        if (res != null && res.ContainsKey("server_time") && res["server_time"] != null)
        {
            _ServerTimeOffset = res["server_time"].ToLong() - UnixTime.Now();
        }

        string ng = null;
        if (res != null && res.ContainsKey("error") && res["error"] != null)
        {
            var msg = GetValue(res, "error", "msg");
            ng = msg != null ? msg.ToString() : res["error"].ToString();
        }
        else if (status == 0)
        {
            ng = string.IsNullOrEmpty(error) ? "no answer from " + url : error;
        }
        else if (status != 200)
        {
            ng = "HTTP " + status + (string.IsNullOrEmpty(error) ? string.Empty : ": " + error);
        }
        else if (res == null)
        {
            ng = "not a JSON object from " + url;
        }

        if (ng != null)
        {
            Debug.LogWarning("API " + url + " failed: " + ng);
            if (on_ng != null)
            {
                on_ng(ng);
            }
            yield break;
        }
        if (on_ok != null)
        {
            on_ok(res);
        }
    }

    static ApiRunner _Runner;

    /// <summary>
    /// A hidden object whose coroutines carry the requests; made again after a scene reset
    /// destroyed it.
    /// </summary>
    static ApiRunner Runner
    {
        get
        {
            if (_Runner == null)
            {
                var go = new GameObject("GameApiRunner");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _Runner = go.AddComponent<ApiRunner>();
            }
            return _Runner;
        }
    }

    public class ApiRunner : MonoBehaviour
    {
    }
}
