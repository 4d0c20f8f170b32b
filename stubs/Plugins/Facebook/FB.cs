// Stand-in for the Facebook SDK for Unity 7.x (Facebook.Unity): Facebook is not reached. Log-in signs in the local
// player of the sign-in settings file (UnityEngine.SocialPlatforms.SignIn), the Graph calls for the profile and the
// friends are answered from that file, and app requests and feed shares are accepted and kept in FB.SentRequests and
// FB.Shares. Every callback runs at once, on the caller's thread, with results shaped as the SDK's own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Facebook.Unity
{
    /// <summary>
    /// Every call builds a Result with Of, Failed or WasCancelled and passes it to its callback. A
    /// log-in keeps the settings in player and sets the current access token. IsLoggedIn, API and
    /// SendRequest's friend picker read that state, so they answer from the signed-in file only
    /// after a log-in, and LogOut clears both.
    /// </summary>
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    internal sealed class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppInviteResult, IShareResult
    {
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }

        public static Result Of(Dictionary<string, object> dictionary)
        {
            return new Result { ResultDictionary = dictionary, RawResult = JsonSerializer.Serialize(dictionary) };
        }

        public static Result Failed(string error)
        {
            return new Result { Error = error, RawResult = JsonSerializer.Serialize(new { error }) };
        }

        public static Result WasCancelled()
        {
            return new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" };
        }
    }

    public class AccessToken
    {
        internal AccessToken(string userId)
        {
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }
    }

    public static class FB
    {
        // An app request as the stand-in's request dialog sent it.
        public sealed class Request
        {
            public string RequestId;
            public string Message;
            public OGActionType? ActionType;
            public string ObjectId;
            public List<string> To;
            public string Data;
            public string Title;
        }

        // A feed post as the stand-in's share dialog posted it.
        public sealed class Share
        {
            public string ToId;
            public Uri Link;
            public string LinkName;
            public string LinkCaption;
            public string LinkDescription;
            public Uri Picture;
            public string MediaSource;
        }

        public static readonly List<Request> SentRequests = new List<Request>();
        public static readonly List<Share> Shares = new List<Share>();

        private static SignIn player;

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// onHideUnity is ignored and never called here, unlike the SDK, which calls it when Unity
        /// is to be hidden or shown again.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            Debug.Log("FB: init");
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null,
            FacebookDelegate<ILoginResult> callback = null)
        {
            var settings = SignIn.Load();
            Result result;
            if (settings == null || settings.Cancel)
            {
                result = Result.WasCancelled();
            }
            else
            {
                player = settings;
                AccessToken.CurrentAccessToken = new AccessToken(settings.Id);
                result = Result.Of(new Dictionary<string, object>
                {
                    { "user_id", settings.Id },
                    { "access_token", "token-" + settings.Id },
                    { "permissions", string.Join(",", permissions ?? Enumerable.Empty<string>()) }
                });
            }
            Debug.Log("FB: log-in " + (result.Cancelled ? "cancelled" : "as " + player.Name + " (" + player.Id + ")"));
            if (callback != null) callback(result);
        }

        public static void LogOut()
        {
            Debug.Log("FB: log-out");
            AccessToken.CurrentAccessToken = null;
            player = null;
        }

        /// <summary>
        /// Only writes a log line, whereas the SDK's call also logs an app-activation event with
        /// Facebook.
        /// </summary>
        public static void ActivateApp()
        {
            Debug.Log("FB: app activated");
        }

        // Graph API: "me", "<id>" (the player or a friend), "me/friends", "me/apprequests"; DELETE of a request.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Debug.Log("FB: " + method + " " + query);
            // Query parameters such as fields are dropped, so every profile comes back with the
            // same fields, unlike the Graph API, which returns only the fields asked for.
            var path = query.Split('?')[0].Trim('/');
            Result result;
            // Any DELETE reports success whatever it names, and me/apprequests is always empty
            // even while SentRequests holds requests; both differ from the Graph API.
            if (!IsLoggedIn)
                result = Result.Failed("An active access token must be used to query information about the current user.");
            else if (method == HttpMethod.DELETE)
                result = Result.Of(new Dictionary<string, object> { { "success", true } });
            else if (path == "me" || path == player.Id)
                result = Result.Of(Profile(player.Id, player.Name));
            else if (path == "me/friends")
                result = Result.Of(new Dictionary<string, object>
                {
                    { "data", player.Friends.Select(f => (object)Profile(f.Id, f.Name)).ToList() }
                });
            else if (path == "me/apprequests")
                result = Result.Of(new Dictionary<string, object> { { "data", new List<object>() } });
            else if (player.Friends.Any(f => f.Id == path))
                result = Result.Of(Profile(path, player.Friends.First(f => f.Id == path).Name));
            else
                result = Result.Failed("Unsupported get request: " + path);
            if (callback != null) callback(result);
        }

        private static Dictionary<string, object> Profile(string id, string name)
        {
            return new Dictionary<string, object>
            {
                { "id", id },
                { "name", name },
                { "first_name", name.Split(' ')[0] },
                {
                    "picture", new Dictionary<string, object>
                    {
                        {
                            "data", new Dictionary<string, object>
                            {
                                { "url", "https://graph.facebook.com/" + id + "/picture?type=square" },
                                { "is_silhouette", false }
                            }
                        }
                    }
                }
            };
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to,
            string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            SendRequest(message, actionType, objectId, to, null, null, null, data, title, callback);
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId,
            IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null,
            string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            SendRequest(message, actionType, objectId, null, filters, excludeIds, maxRecipients, data, title, callback);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            SendRequest(message, null, null, to, filters, excludeIds, maxRecipients, data, title, callback);
        }

        // The request dialog: given recipients are sent to; otherwise the friend picker picks every friend of the
        // settings file that is not excluded, up to maxRecipients; the filter "app_non_users" leaves out friends who play
        // (a user row under their Facebook id in the cloud store). Nobody to send to closes the dialog (cancelled).
        private static void SendRequest(string message, OGActionType? actionType, string objectId,
            IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients,
            string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            var recipients = to != null ? to.ToList() : new List<string>();
            if (to == null && player != null)
            {
                var excluded = excludeIds ?? Enumerable.Empty<string>();
                var nonUsers = filters != null && filters.Contains("app_non_users");
                recipients = player.Friends.Select(f => f.Id).Where(id => !excluded.Contains(id))
                    .Where(id => !nonUsers || !Parse.ParseObject.GetQuery("UserInfo").WhereEqualTo("faceBookID", id).FindAsync().Result.Any())
                    .Take(maxRecipients ?? int.MaxValue).ToList();
            }
            Result result;
            if (recipients.Count == 0)
            {
                result = Result.WasCancelled();
            }
            else
            {
                var request = new Request
                {
                    RequestId = (1000000 + SentRequests.Count + 1).ToString(),
                    Message = message,
                    ActionType = actionType,
                    ObjectId = objectId,
                    To = recipients,
                    Data = data,
                    Title = title
                };
                SentRequests.Add(request);
                result = Result.Of(new Dictionary<string, object>
                {
                    { "request", request.RequestId },
                    { "to", string.Join(",", recipients) }
                });
            }
            Debug.Log("FB: app request \"" + message + "\" " + (result.Cancelled ? "cancelled" : "to " + string.Join(",", recipients)));
            if (callback != null) callback(result);
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
            string linkDescription = "", Uri picture = null, string mediaSource = "",
            FacebookDelegate<IShareResult> callback = null)
        {
            // No dialog is shown, so a share here is never cancelled or failed, unlike the SDK's
            // share dialog.
            Shares.Add(new Share
            {
                ToId = toId,
                Link = link,
                LinkName = linkName,
                LinkCaption = linkCaption,
                LinkDescription = linkDescription,
                Picture = picture,
                MediaSource = mediaSource
            });
            Debug.Log("FB: feed share \"" + linkDescription + "\"" + (string.IsNullOrEmpty(toId) ? "" : " on " + toId));
            if (callback != null)
                callback(Result.Of(new Dictionary<string, object> { { "id", (toId ?? "me") + "_" + Shares.Count } }));
        }
    }
}
