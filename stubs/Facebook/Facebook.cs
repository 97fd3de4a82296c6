// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a local sign-in as the machine's user; graph queries answer that user.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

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

    public interface IShareResult : IResult
    {
    }

    class Result : ILoginResult, IGraphResult, IShareResult
    {
        public Result(Dictionary<string, object> data, string error = null)
        {
            ResultDictionary = data;
            RawResult = JsonConvert.SerializeObject(data);
            Error = error;
        }

        public string Error { get; }
        public IDictionary<string, object> ResultDictionary { get; }
        public string RawResult { get; }
        /// <summary>
        /// Results are never cancelled here; in the SDK a user who closes the login or share dialog
        /// gets Cancelled true.
        /// </summary>
        public bool Cancelled => false;

        public override string ToString() => RawResult;
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        static string Name => Environment.UserName;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;
        public static string AppId => "local";

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp() => Debug.Log("Facebook: app activated");

        /// <summary>
        /// Permissions are ignored and no dialog appears: sign-in always succeeds at once as the
        /// local user.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = new AccessToken { UserId = "local-" + Name };
            Debug.Log("Facebook: signed in as " + Name);
            callback(new Result(new Dictionary<string, object>
            {
                ["access_token"] = Guid.NewGuid().ToString("N"),
                ["user_id"] = AccessToken.CurrentAccessToken.UserId
            }));
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("Facebook: signed out");
        }

        /// <summary>
        /// Nothing is sent to the Graph API and method is ignored; once signed in, any query
        /// starting with /me/ gets an empty data list and every other query gets the local user.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result;
            if (!IsLoggedIn)
            {
                result = new Result(new Dictionary<string, object>(), "An active access token must be used to query information about the current user.");
            }
            else if (query.StartsWith("/me/"))
            {
                result = new Result(new Dictionary<string, object> { ["data"] = new List<object>() });
            }
            else
            {
                result = new Result(new Dictionary<string, object>
                {
                    ["id"] = AccessToken.CurrentAccessToken.UserId,
                    ["name"] = Name,
                    ["first_name"] = Name.Split(' ', '.', '_')[0]
                });
            }
            callback(result);
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            Debug.Log("Facebook: shared " + contentURL);
            callback(new Result(new Dictionary<string, object> { ["postId"] = Guid.NewGuid().ToString("N") }));
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Setup() => Engine.OnReset += () =>
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
        };
    }
}
