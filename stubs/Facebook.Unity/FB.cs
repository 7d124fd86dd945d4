// Stand-in for the social network's Unity SDK (Facebook.Unity). Sign-in and the dialogs are plain
// stand-ins that answer what the host set in GraphServer (a user, or cancel); the Graph API is a
// small working in-memory server for the run (GraphServer); app events are recorded; Canvas.Pay is
// billing and answers unpaid. Every answer arrives on a later frame. Not the SDK's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IAppInviteResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IPayResult : IResult { }

    class Result : ILoginResult, IGraphResult, IAppInviteResult, IAppRequestResult, IPayResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }
        public static Result Of(Dictionary<string, object> data) => new Result { ResultDictionary = data, RawResult = JsonSerializer.Serialize(data) };
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }
        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = permissions.ToList();
        }
    }

    public static class Utilities
    {
        public static string ToCommaSeparateList(IEnumerable<string> list) => string.Join(",", list);
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>
        /// onHideUnity is never called here, and the callback only waits a frame. The SDK calls
        /// onHideUnity when the game is hidden or shown on Canvas.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            Engine.Later(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp() => GraphServer.AppEvents.Add("fb_mobile_activate_app");

        /// <summary>
        /// The parameters are ignored here, and only the name and value are added to AppEvents as
        /// text. The SDK sends all three to the social network's analytics.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            GraphServer.AppEvents.Add(valueToSum.HasValue ? logEvent + " " + valueToSum.Value : logEvent);

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => LogIn(permissions, callback);
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => LogIn(permissions, callback);

        /// <summary>The login dialog signs in the user the host set, granting what was asked, or is cancelled.</summary>
        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (!IsInitialized) throw new InvalidOperationException("The SDK is not initialized: call FB.Init first.");
            var asked = permissions.ToList();
            Engine.Later(() =>
            {
                var result = new Result();
                if (!Engine.Internet) result.Error = "net::ERR_INTERNET_DISCONNECTED";
                else if (GraphServer.SigninId == null) { result.Cancelled = true; result.RawResult = "{\"cancelled\":true}"; }
                else
                {
                    var token = AccessToken.CurrentAccessToken;
                    var granted = new List<string> { "public_profile" };
                    if (token != null && token.UserId == GraphServer.SigninId) granted = token.Permissions.ToList();
                    granted.AddRange(asked.Where(p => !granted.Contains(p)));
                    GraphServer.users[GraphServer.SigninId] = GraphServer.SigninName;
                    AccessToken.CurrentAccessToken = new AccessToken(GraphServer.SigninId, granted);
                    result.RawResult = JsonSerializer.Serialize(new { user_id = GraphServer.SigninId, permissions = string.Join(",", granted) });
                }
                callback?.Invoke(result);
            });
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        /// <summary>
        /// Answers come from the in-memory GraphServer, which knows only app scores, score posts
        /// and pictures. The SDK sends the query to the Graph API over the network.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            Engine.Later(() => callback?.Invoke(GraphServer.Request(query, method, formData)));
        }

        /// <summary>
        /// No dialog opens here, and message, excludeIds, maxRecipients and data are ignored. The
        /// SDK shows the request dialog to the player.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            var sent = to != null ? "\"to\":\"" + string.Join(",", to) + "\"" : "\"filters\":\"" + string.Join(",", filters ?? new object[0]) + "\"";
            Engine.Later(() => callback?.Invoke(GraphServer.Dialog("{\"request\":\"" + ++GraphServer.requests + "\"," + sent + ",\"title\":\"" + title + "\"}")));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                // previewImageUrl is ignored, and no invite dialog is shown; the answer depends
                // only on the host's sign-in setting.
                Engine.Later(() => callback?.Invoke(GraphServer.Dialog("{\"didComplete\":true,\"app_link_url\":\"" + appLinkUrl + "\"}")));
            }
        }

        public static class Canvas
        {
            /// <summary>Billing is not rebuilt: every payment answers unpaid.</summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
                string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                var raw = JsonSerializer.Serialize(new { product, action, quantity, status = "unpaid" });
                Engine.Later(() => callback?.Invoke(new Result { Error = "Payment not completed: unpaid", RawResult = raw }));
            }
        }
    }

    /// <summary>The in-memory Graph API server for the run, and the answer the host set for sign-in and dialogs.</summary>
    public static class GraphServer
    {
        internal static readonly Dictionary<string, string> users = new Dictionary<string, string>();
        internal static readonly Dictionary<string, int> scores = new Dictionary<string, int>();
        internal static int requests;
        public static string SigninId { get; private set; }
        public static string SigninName { get; private set; }
        public static List<string> AppEvents { get; } = new List<string>();

        /// <summary>The host's `signin ID NAME`; a null id is `signin cancel`.</summary>
        public static void SignIn(string id, string name)
        {
            SigninId = id;
            SigninName = name;
        }

        internal static Result Dialog(string sent) =>
            SigninId == null ? new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" } : new Result { RawResult = sent };

        internal static Result Request(string query, HttpMethod method, IDictionary<string, string> form)
        {
            var token = AccessToken.CurrentAccessToken;
            if (!Engine.Internet) return new Result { Error = "net::ERR_INTERNET_DISCONNECTED" };
            if (token == null) return new Result { Error = "An active access token must be used to query information about the current user." };
            var path = query.Split('?')[0];
            if (path == "/app/scores" && method == HttpMethod.GET)
            {
                var data = scores.OrderByDescending(s => s.Value).Select(s => (object)new Dictionary<string, object>
                {
                    ["user"] = new Dictionary<string, object> { ["id"] = s.Key, ["name"] = users[s.Key] },
                    ["score"] = s.Value,
                }).ToList();
                return Result.Of(new Dictionary<string, object> { ["data"] = data });
            }
            if (path == "/me/scores" && method == HttpMethod.POST)
            {
                if (!token.Permissions.Contains("publish_actions")) return new Result { Error = "(#200) Requires extended permission: publish_actions" };
                scores[token.UserId] = int.Parse(form["score"]);
                return Result.Of(new Dictionary<string, object> { ["success"] = true });
            }
            var parts = path.Split('/');
            if (parts.Length == 3 && parts[2] == "picture" && method == HttpMethod.GET)
            {
                if (!users.ContainsKey(parts[1])) return new Result { Error = "(#803) Some of the aliases you requested do not exist: " + parts[1] };
                var args = query.Contains('?') ? query.Split('?')[1].Split('&').Select(a => a.Split('=')).ToDictionary(a => a[0], a => a[1]) : new Dictionary<string, string>();
                int w = args.TryGetValue("width", out var ws) ? int.Parse(ws) : 50, h = args.TryGetValue("height", out var hs) ? int.Parse(hs) : w;
                return new Result { Texture = new Texture2D(w, h), RawResult = "", ResultDictionary = new Dictionary<string, object>() };
            }
            return new Result { Error = "Unknown path components: " + path };
        }
    }
}
