/*
 * Wraps the Facebook Unity SDK for the game: SDK start-up and app activation, login with read
 * permissions, link sharing, opening page and messenger deep links, and Graph API queries for
 * likes and friends. Most calls check FB.IsInitialized or FB.IsLoggedIn first and do nothing when
 * the check fails. A successful share is the only path that reaches other game code, granting gems
 * through MainController.ShopManager.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class FacebookHelper : BaseController
{
    string FANPAGE_ID = string.Empty;

    #region Login

    /// <summary>
    /// Permissions requested by LoginWithCallBack; static, so shared by all instances.
    /// </summary>
    private static readonly List<string> readPermissions =
        new List<string>()
    {
        "email",
        "user_friends"
    };

    #endregion

    public FacebookHelper()
    {
    }

    public void Awake()
    {
        // ActivateApp is passed as the init-complete callback, so activation happens after
        // initialization whether or not the SDK was already running.
        if (!FB.IsInitialized)
        {
            FB.Init(FB.ActivateApp);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    public static string getMyAvatar()
    {
        return getAvatarUrl(getMyID());
    }

    public static string getMyID()
    {
        // Any exception while reading the current token, such as when no token exists, is
        // swallowed and null is returned.
        try
        {
            return AccessToken.CurrentAccessToken.UserId;
        }
        catch
        {
        }
        return null;
    }

    #region Login / Logout methods

    public static bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    private void LoginWithCallBack(FacebookDelegate<ILoginResult> callBack)
    {
        // When the SDK is not initialized only a log line is written and the callback is never
        // invoked.
        if (!FB.IsInitialized)
        {
            Debug.Log("=======> Facebook Not Init");
        }
        else
        {
            Debug.Log("=======> Facebook Initialized");
            FB.LogInWithReadPermissions(readPermissions, callBack);
        }
    }

    private static String getAvatarUrl(String userID)
    {
        return "https://graph.facebook.com/" + userID + "/picture?type=large";
    }

    private void OnHideUnity(bool isGameShown)
    {

    }

    public void LoginToServer()
    {
        Debug.Log("=======> LoginToServer: LoginWithCallback");
        LoginWithCallBack(HandleResult);
    }

    void HandleResult(ILoginResult result)
    {
        Debug.Log("Facebook Init Result: " + result);

        // Branches are tested in order, so an error string takes priority over the cancelled flag,
        // and both take priority over the raw payload.
        string s;
        if (result == null)
        {
            s = "Null Response";
        }
        else if (!String.IsNullOrEmpty(result.Error))
        {
            s = "Error Response: " + result.Error;
        }
        else if (result.Cancelled)
        {
            s = "Cancelled Response: " + result.RawResult;
        }
        else if (!String.IsNullOrEmpty(result.RawResult))
        {
            s = "Success Response: " + result.RawResult;
            var data = SimpleJSON.JSON.Parse(result.RawResult);
            string token = data["access_token"];
        }
        else
        {
            s = "Empty Response";
        }
    }

    public void Logout()
    {
        FB.LogOut();
    }

    #endregion

    #region Feed methods
    public void ShareFB()
    {
        FB.ShareLink(
            new Uri("https://play.google.com/store/apps/details?id=com.lorveno.ant.idle"),
            "Ant Idle: Tycoon Factory!",
            "Best Idle Tycoon 2019!",
            null,
            ShareCallback);
    }

    void ShareCallback(IShareResult result)
    {
        // The gem reward is granted only when the share was not cancelled and reported no error.
        if (!result.Cancelled && String.IsNullOrEmpty(result.Error))
        {
            MainController.ShopManager.OnCompleteShareFbGetFreeGem();
        }
    }
    #endregion

    #region Like Fanpage

    public void LikeFanpage()
    {
        Application.OpenURL("fb://page/lorveno");
    }

    #endregion

    #region Send Request / Messenger
    public void InviteMessager()
    {
        Application.OpenURL("fb-messenger://share?link=http://ant.idle&app_id=" + FB.AppId);
    }

    #endregion

    #region Check Likes

    public void CheckUserLikes()
    {
        if (FB.IsLoggedIn)
        {
            // Nothing is requested when the user is not logged in; the response is only logged by
            // APICallback.
            FB.API("/me/likes/" + FANPAGE_ID, HttpMethod.GET, APICallback);
        }
    }

    private void APICallback(IGraphResult result)
    {
        Debug.Log(result);
    }

    #endregion

    #region List Friend
    public void ListFriends()
    {
        if (FB.IsLoggedIn)
        {
            // Requests at most 25 friends in one page.
            FB.API("/me/friends?limit=25", HttpMethod.GET, ListFriendsCallback);
        }
    }

    void ListFriendsCallback(IGraphResult result)
    {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            return;
        }

        // The casts require the raw result to be a JSON object with a data array; any other shape
        // throws InvalidCastException.
        Dictionary<string, object> jsonObj = (Dictionary<string, object>)Json.Deserialize(result.RawResult);

        List<object> dataObj = (List<object>)jsonObj["data"];
    }
    #endregion
}
