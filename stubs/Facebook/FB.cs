// Stand-in for Facebook's Unity SDK (Facebook.Unity): FB and the result types the game uses.
// A local sign-in stand-in: an in-memory graph of test accounts (id, name, friends, score, posts)
// loaded from Facebook/test_accounts.json beside the program. The first account is the one that
// signs in. Every callback runs before the call returns. Nothing goes over the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
        UnityEngine.Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    // Stand-in only: how the next login call (read or publish) comes back.
    public enum StandInLoginOutcome
    {
        Normal,
        Cancelled,
        Error
    }

    // Stand-in only: a post made through FB.FeedShare, kept on the signed-in account.
    public class StandInPost
    {
        public string ToId;
        public string Link;
        public string LinkName;
        public string LinkCaption;
        public string LinkDescription;
        public string Picture;
        public string MediaSource;
    }

    public static class FB
    {
        private class Result : IGraphResult, ILoginResult, IShareResult
        {
            public string Error { get; set; }
            public string RawResult { get; set; }
            public bool Cancelled { get; set; }
            public UnityEngine.Texture2D Texture { get; set; }
        }

        private class Account
        {
            public string Id;
            public string Name;
            public List<string> Friends = new List<string>();
            public long Score;
            public List<StandInPost> Posts = new List<StandInPost>();
        }

        private static List<Account> s_Accounts;
        private static string s_AppId = string.Empty;
        private static string s_AccountsPath;
        private static bool s_HasPublishRights;
        private static StandInLoginOutcome s_NextLogin = StandInLoginOutcome.Normal;
        private static string s_NextLoginError;

        public static string AppId
        {
            get
            {
                Load();
                return s_AppId;
            }
        }

        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// onHideUnity is ignored and onInitComplete runs before Init returns; the Facebook SDK
        /// uses onHideUnity to report when its own UI hides or shows the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            Load();
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// No login dialog appears and every requested permission comes back as granted. With the
        /// Facebook SDK the user sees a dialog and may decline permissions.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> perms, FacebookDelegate<ILoginResult> callback)
        {
            Load();
            Result result = TakeLoginOutcome();
            if (result == null)
            {
                if (s_Accounts.Count == 0)
                {
                    result = new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" };
                }
                else
                {
                    IsLoggedIn = true;
                    result = LoginSuccess(perms);
                }
            }
            Answer(callback, result);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> perms, FacebookDelegate<ILoginResult> callback)
        {
            Load();
            Result result = TakeLoginOutcome();
            if (result == null)
            {
                if (IsLoggedIn)
                {
                    s_HasPublishRights = true;
                    result = LoginSuccess(perms);
                }
                else
                {
                    result = Failure("Publish permissions need a signed-in account.");
                }
            }
            Answer(callback, result);
        }

        /// <summary>
        /// Graph requests are answered from the in-memory accounts instead of the Graph API. Only
        /// GET me, GET me/friends, GET {id}/picture, GET {id}/scores and POST me/scores are
        /// answered; everything else fails. For example, "/me/friends?limit=5" loses its query and
        /// outer slashes, giving parts "me" and "friends" and so the friends list.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            Load();
            Answer(callback, Graph(query, method, formData));
        }

        /// <summary>
        /// The post is only stored on the signed-in account and no share dialog opens, unlike the
        /// SDK. The returned id is the account id, an underscore and the post count, e.g. "10_1"
        /// for the first post.
        /// </summary>
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            Load();
            Account me = Me();
            Result result;
            if (me == null || !s_HasPublishRights)
            {
                result = Failure("Sharing needs publish permissions.");
            }
            else
            {
                me.Posts.Add(new StandInPost
                {
                    ToId = toId,
                    Link = link != null ? link.ToString() : null,
                    LinkName = linkName,
                    LinkCaption = linkCaption,
                    LinkDescription = linkDescription,
                    Picture = picture != null ? picture.ToString() : null,
                    MediaSource = mediaSource
                });
                result = Success(new Dictionary<string, object> { { "id", me.Id + "_" + me.Posts.Count } });
            }
            Answer(callback, result);
        }

        // Stand-in only: logs out, drops publish rights and the next-login setting, and reloads the
        // accounts from the file (or from accountsPath when given), forgetting scores and posts.
        public static void StandInReset(string accountsPath = null)
        {
            IsLoggedIn = false;
            s_HasPublishRights = false;
            s_NextLogin = StandInLoginOutcome.Normal;
            s_NextLoginError = null;
            s_AccountsPath = accountsPath;
            s_Accounts = null;
            Load();
        }

        // Stand-in only: the next login call (read or publish) comes back cancelled (Cancelled true,
        // Error null) or with the given error text; login state and rights stay as they were.
        public static void StandInSetNextLogin(StandInLoginOutcome outcome, string error = "Login failed (stand-in).")
        {
            s_NextLogin = outcome;
            s_NextLoginError = error;
        }

        // Stand-in only: an account's posts (empty for an unknown id).
        public static IReadOnlyList<StandInPost> StandInGetPosts(string accountId)
        {
            Load();
            Account a = Find(accountId);
            return a != null ? a.Posts.ToArray() : new StandInPost[0];
        }

        // Stand-in only: an account's score (-1 for an unknown id).
        public static long StandInGetScore(string accountId)
        {
            Load();
            Account a = Find(accountId);
            return a != null ? a.Score : -1;
        }

        private static Result Graph(string query, HttpMethod method, IDictionary<string, string> formData)
        {
            Account me = Me();
            if (me == null)
            {
                return Failure("Not signed in.");
            }
            string path = (query ?? string.Empty).Split('?')[0].Trim('/');
            string[] parts = path.Split('/');
            Account who = parts[0] == "me" ? me : Find(parts[0]);
            if (who == null)
            {
                return Failure("Unknown object: " + query);
            }
            string edge = parts.Length == 2 ? parts[1] : (parts.Length == 1 ? string.Empty : null);
            if (edge == string.Empty && who == me && method == HttpMethod.GET)
            {
                return Success(Person(me));
            }
            if (edge == "friends" && who == me && method == HttpMethod.GET)
            {
                List<object> data = me.Friends.Select(Find).Where(f => f != null).Select(f => (object)Person(f)).ToList();
                return Success(new Dictionary<string, object> { { "data", data } });
            }
            if (edge == "picture" && method == HttpMethod.GET)
            {
                // A blank 50×50 texture with no RawResult is returned, unlike the Graph API, which
                // returns the person's profile picture.
                return new Result { Texture = new UnityEngine.Texture2D(50, 50) };
            }
            if (edge == "scores" && method == HttpMethod.GET)
            {
                Dictionary<string, object> entry = new Dictionary<string, object> { { "score", who.Score }, { "user", Person(who) } };
                return Success(new Dictionary<string, object> { { "data", new List<object> { entry } } });
            }
            if (edge == "scores" && who == me && method == HttpMethod.POST)
            {
                string text;
                long score;
                if (formData == null || !formData.TryGetValue("score", out text) || !long.TryParse(text, out score))
                {
                    return Failure("Missing or bad form field \"score\".");
                }
                // The leaderboard keeps the best score posted, from this device or another.
                me.Score = System.Math.Max(me.Score, score);
                return Success(new Dictionary<string, object> { { "success", true } });
            }
            return Failure("Unsupported request: " + method + " " + query);
        }

        private static Result TakeLoginOutcome()
        {
            StandInLoginOutcome outcome = s_NextLogin;
            s_NextLogin = StandInLoginOutcome.Normal;
            if (outcome == StandInLoginOutcome.Cancelled)
            {
                return new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" };
            }
            if (outcome == StandInLoginOutcome.Error)
            {
                return Failure(s_NextLoginError ?? "Login failed (stand-in).");
            }
            return null;
        }

        private static Result LoginSuccess(IEnumerable<string> perms)
        {
            List<object> granted = perms != null ? perms.Select(p => (object)p).ToList() : new List<object>();
            return Success(new Dictionary<string, object> { { "user_id", Me().Id }, { "granted_permissions", granted } });
        }

        private static Dictionary<string, object> Person(Account a)
        {
            return new Dictionary<string, object> { { "id", a.Id }, { "name", a.Name } };
        }

        private static Result Success(Dictionary<string, object> body)
        {
            return new Result { RawResult = JsonSerializer.Serialize(body) };
        }

        private static Result Failure(string error)
        {
            return new Result { Error = error, RawResult = JsonSerializer.Serialize(new Dictionary<string, object> { { "error", error } }) };
        }

        private static void Answer<T>(FacebookDelegate<T> callback, Result result) where T : class, IResult
        {
            if (callback != null)
            {
                callback(result as T);
            }
        }

        private static Account Me()
        {
            return IsLoggedIn && s_Accounts.Count > 0 ? s_Accounts[0] : null;
        }

        private static Account Find(string id)
        {
            return s_Accounts.FirstOrDefault(a => a.Id == id);
        }

        private static void Load()
        {
            if (s_Accounts != null)
            {
                return;
            }
            s_Accounts = new List<Account>();
            string path = s_AccountsPath ?? Path.Combine(AppContext.BaseDirectory, "Facebook", "test_accounts.json");
            if (!File.Exists(path))
            {
                UnityEngine.Debug.LogWarning("[facebook] no test accounts at " + path + "; logins come back cancelled");
                return;
            }
            Dictionary<string, object> root = Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
            if (root == null)
            {
                UnityEngine.Debug.LogWarning("[facebook] cannot read " + path);
                return;
            }
            object value;
            s_AppId = root.TryGetValue("app_id", out value) && value != null ? value.ToString() : string.Empty;
            List<object> accounts = root.TryGetValue("accounts", out value) ? value as List<object> : null;
            foreach (Dictionary<string, object> a in (accounts ?? new List<object>()).OfType<Dictionary<string, object>>())
            {
                Account account = new Account();
                account.Id = a.TryGetValue("id", out value) && value != null ? value.ToString() : string.Empty;
                account.Name = a.TryGetValue("name", out value) && value != null ? value.ToString() : string.Empty;
                account.Score = a.TryGetValue("score", out value) && value is long ? (long)value : 0;
                if (a.TryGetValue("friends", out value) && value is List<object>)
                {
                    account.Friends = ((List<object>)value).Where(f => f != null).Select(f => f.ToString()).ToList();
                }
                s_Accounts.Add(account);
            }
        }
    }
}
