/*
 * Downloads and uploads ghost race paths over HTTP as JSON and signs each request body with a
 * salted MD5 checksum header. GetPaths and SavePath each start a coroutine and return a deferred
 * or promise. It resolves with the parsed server response or true, and it is rejected on network
 * or parse failure. When the player has no saved result for a level, a path file bundled in
 * Resources is used instead of the network if one exists. The instance registers itself in
 * Dependencies on Awake, and both coroutines share one headers dictionary whose checksum entry is
 * overwritten for each request.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using fenladex;
using LitJson;
using Promises;
using UnityEngine;

public class GhostStorage : MonoBehaviour
{
    public bool FailChecksum;

    private const string urlRemote = "https://ghost-storage.example/silly/";
    private const string urlLocal = "http://127.0.0.1:8888/silly/";
    private const string checksumSalt = "CHECKSUM_SALT_PLACEHOLDER";

    /// <summary>
    /// UseRemote is read on every access, so changing it redirects later requests.
    /// </summary>
    private string Url
    {
        get { return UseRemote ? urlRemote : urlLocal; }
    }

    private Dictionary<string, string> headers;
    public bool UseRemote = true;

    private void Awake()
    {
        Dependencies.Set(this);

        headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
    }

    /// <summary>
    /// The Deferred itself is returned, not only its promise.
    /// </summary>
    public Deferred<Response> GetPaths(LevelInfo level)
    {
        var def = new Deferred<Response>();
        StartCoroutine(GetPathsDo(def, level));
        return def;
    }

    private IEnumerator GetPathsDo(Deferred<Response> def, LevelInfo level)
    {
        string url = Url + "getpaths";
        var req = new Request();
        req.LevelId = level.Id + "-" + level.Version;
        // The -1 values stay in place when there is no saved result; otherwise the saved time and
        // its skill level replace them below.
        req.Time = -1;
        req.SkillLevel = -1;
        req.UserId = Dependencies.Get<SocialWrapper>().UserName;

        req.AppVersion = Application.version;

        var result = Dependencies.Get<Persistent>().SavedData.GetResult(level.Id);
        string data = null;
        if (result == null) // no saved result, this is final fallback, try remote or bundled
        {
            Debug.Log("Trying local path: " + req.LevelId);
            var asset = Resources.Load<TextAsset>("Paths/" + req.LevelId);
            if (asset == null)
            {
                Debug.Log("local ghosts not found");
            }
            else
            {
                data = asset.text;
                Debug.Log("using bundled ghosts");
                yield return new WaitForSecondsRealtime(1f);
            }
        }
        else
        {
            req.Time = result.Time;
            req.SkillLevel = GetSkillLevel(result.Time);
        }

        // This is reached when a saved result exists or when no bundled file was found.
        if (data == null)
        {
            var json = JsonMapper.ToJson(req);
            // The checksum covers the exact JSON that is sent, so it must be computed after every
            // request field is set.
            headers["Json-Checksum"] = CalculateMD5(json);
            var www = new WWW(url, Encoding.UTF8.GetBytes(json), headers);
            yield return new WaitForSecondsRealtime(1f);

            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("GhostStorage.GetPaths : " + www.error + "\n" + www.text);
                var err = new Response();
                err.Error = www.error;
                def.Reject(err);
                yield break;
            }

            data = www.text;
        }

        // If LitJson cannot map the body, or maps it to null, the deferred is rejected with an
        // error Response instead of the exception leaving the coroutine.
        Response paths;
        try
        {
            paths = JsonMapper.ToObject<Response>(data);
        }
        catch (JsonException)
        {
            paths = null;
        }

        if (paths == null)
        {
            Debug.LogWarning("Failed to parse Response");
            var err = new Response();
            err.Error = "Failed to parse Response";
            def.Reject(err);
        }
        else
        {
            def.Resolve(paths);
        }

    }

    /// <summary>
    /// Puts a time into 30-unit bands, rounding up: 45 gives 2, 60 gives 2, 61 gives 3 and 0 gives
    /// 0.
    /// </summary>
    private int GetSkillLevel(float time)
    {
        return Mathf.CeilToInt(time / 30);
    }

    public class Response
    {
        public string Error;
        public List<RecordedPath> Paths;
        public long Timestamp;
    }

    /// <summary>
    /// JsonMapper serializes these fields into the POST body of getpaths.
    /// </summary>
    public class Request
    {
        public string AppVersion;
        public string LevelId;
        public int SkillLevel;
        public float Time;
        public string UserId;
    }

    public class ErrorResponse
    {
        public string Error;
        public bool Ok;
    }

    #region save

    public Promise<bool> SavePath(RecordedPath newPath)
    {
        var def = new Deferred<bool>();
        StartCoroutine(SavePathDo(def, newPath));
        return def.Promise();
    }

    /// <summary>
    /// The path is stamped with the current Unix time and its skill level before serializing, so
    /// both values go out in the uploaded JSON.
    /// </summary>
    private IEnumerator SavePathDo(Deferred<bool> def, RecordedPath newPath)
    {
        yield return new WaitForSecondsRealtime(.5f);

        float time = Time.realtimeSinceStartup;

        newPath.TimeStamp = UnixTimeNow();
        newPath.SkillLevel = GetSkillLevel(newPath.Time);
        var json = JsonMapper.ToJson(newPath);

        yield return new WaitForSecondsRealtime(.5f);

        headers["Json-Checksum"] = CalculateMD5(json);

        Debug.Log("Saved path, serialize time: " + (Time.realtimeSinceStartup - time));

        string url = Url + "savepath";

        var www = new WWW(url, Encoding.UTF8.GetBytes(json), headers);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(url);
            Debug.LogWarning("GhostStorage.SavePath : " + www.error);
            // Any WWW error rejects the promise with no value; the server's response text is only
            // logged on success.
            def.Reject();
        }
        else
        {
            Debug.Log("Saved path, json length: " + json.Length);
            Debug.Log("Resp: " + www.text);
            def.Resolve(true);
        }
    }

    /// <summary>
    /// Returns whole seconds since the Unix epoch, truncated to int.
    /// </summary>
    private static int UnixTimeNow()
    {
        return (int) (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
    }

    private string CalculateMD5(string json)
    {
        using (var md5 = MD5.Create())
        {
            // The salt is added after the JSON before hashing, so a matching checksum needs the
            // same salt appended to the same text.
            var buffer = System.Text.Encoding.UTF8.GetBytes(json + checksumSalt);
            var hash = md5.ComputeHash(buffer);
            string hash_string = System.BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            // Leading zeros are removed from the lowercase hex digest, so the header can be
            // shorter than 32 characters; for example, a digest that starts "00a1" is sent
            // starting "a1".
            while (hash_string.StartsWith("0"))
            {
                hash_string = hash_string.Substring(1);
            }
            Debug.Log(hash_string);
            return hash_string;
        }
    }

    #endregion
}
