/*
 * Wraps the Facebook SDK for login and for loading the player's own profile. Awake creates empty
 * profile holders and starts SDK initialization. When init finishes, InitCallback activates the
 * app and loads the profile if a session already exists. Login reuses an existing session through
 * CheckAutoLogin; otherwise, once the SDK is ready, it stores the caller's callbacks in two fields
 * and starts a read-permission login. HandleResult routes that login's result to the stored
 * callbacks, and a success leads to FetchMyInfo, which fills MyInfo from the access token and a
 * Graph API request.
 */
using UnityEngine;
using UnityEngine.Events;
using Facebook.Unity;
using System.Collections.Generic;
using System;

public class FacebookController : BaseController
{
    public UserInfoEntity.Param MyInfo;
    public UserInfoEntity FriendsInfo;
    /// <summary>
    /// True only after a profile fetch has stored a non-empty user id; the empty MyInfo created in
    /// Awake does not count.
    /// </summary>
    public bool LoginAndGetInfoSuccess => MyInfo != null && !string.IsNullOrEmpty(MyInfo.UserId);
    private static readonly List<string> READ_PERMISSIONS = new List<string>()
    {
        "public_profile"
    };
    UnityEvent onFacebookInit;
    Action<string> onFacebookLoginSuccess;
    Action<string> onFacebookLoginFailed;

    public override void Awake()
    {
        base.Awake();
        FriendsInfo = new UserInfoEntity();
        MyInfo = new UserInfoEntity.Param();

        onFacebookInit = new UnityEvent();
        // Registered before InitFB, so the init completion callback already has InitCallback to
        // run.
        onFacebookInit.AddListener(InitCallback);
        InitFB();
    }

    void InitFB()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            // When the SDK was initialized earlier, InitCallback is not triggered, so an existing
            // session is checked here directly.
            CheckAutoLogin();
        }
        else
        {
            //Handle FB.Init
            FB.Init(() =>
            {
                InvokeAction(onFacebookInit);
            }, OnHideUnity);
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Freezes time-scaled game updates while the SDK hides the game, and restores normal
            // speed when the game is shown again.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    public void CheckAutoLogin(Action onLoginSuccess = null, Action<string> onLoginFailed = null)
    {
        // When there is no active session, neither callback is invoked.
        if (IsLoggedIn())
        {
            if (MyInfo.UserId != null)
            {
                InvokeAction(onLoginSuccess);
            }
            else
            {
                FetchMyInfo(onLoginSuccess, onLoginFailed);
            }
        }
    }

    public void Login(Action onLoginSuccess = null, Action<string> onLoginFailed = null)
    {
        if (IsLoggedIn())
        {
            CheckAutoLogin(onLoginSuccess, onLoginFailed);
        }
        else
        {
            if (!FB.IsInitialized)
            {
                // The SDK is not ready yet, so the login waits until the init callback fires.
                onFacebookInit.AddListener(() => { CallLoginAfterCheckInit(onLoginSuccess, onLoginFailed); });
            }
            else
            {
                CallLoginAfterCheckInit(onLoginSuccess, onLoginFailed);
            }
        }
    }
    void CallLoginAfterCheckInit(Action onLoginSuccess, Action<string> onLoginFailed)
    {
        // These fields are replaced on each call, so HandleResult reports to the callbacks of the
        // latest login request.
        onFacebookLoginFailed = new Action<string>((message) =>
        {
            InvokeAction(onLoginFailed, message);
        });
        onFacebookLoginSuccess = new Action<string>((result) =>
        {
            print("Login Facebook Success: " + result);
            FetchMyInfo(onLoginSuccess, onLoginFailed);
        });

        FB.LogInWithReadPermissions(READ_PERMISSIONS, HandleResult);
    }
    void HandleResult(ILoginResult result)
    {
        // Checks run in this order, and the first match reports failure; for example, a cancelled
        // login with no error reports "Cancelled".
        if (result == null)
        {
            InvokeAction(onFacebookLoginFailed, "Null Response");
            return;
        }
        if (!string.IsNullOrEmpty(result.Error))
        {
            InvokeAction(onFacebookLoginFailed, result.Error);
            return;
        }
        if (result.Cancelled)
        {
            InvokeAction(onFacebookLoginFailed, "Cancelled");
            return;
        }
        if (string.IsNullOrEmpty(result.RawResult))
        {
            InvokeAction(onFacebookLoginFailed, "Empty Response");
            return;
        }
        InvokeAction(onFacebookLoginSuccess, result.RawResult);
    }

    void FetchMyInfo(Action onGetInfoSuccess = null, Action<string> onGetInfoFailed = null)
    {
        FB.API("/me?fields=name,first_name", HttpMethod.GET, result =>
        {
            if (result.Error != null)
            {
                print("Get My Info Failed: " + result.Error);
                InvokeAction(onGetInfoFailed, result.Error);
                return;
            }
            print("Get My Info Success!!");
            // The id and avatar come from the current access token, not from the response; if no
            // token can be read, the id is null.
            MyInfo.UserId = getMyID();
            MyInfo.UrlAvatar = getMyAvatar();
            MyInfo.IsMe = true;
            MyInfo.Name = result.ResultDictionary["name"].ToString();
            MyInfo.FirstName = result.ResultDictionary["first_name"].ToString();
            // Falls back to the full name when the response has an empty first name.
            if (string.IsNullOrEmpty(MyInfo.FirstName))
            {
                MyInfo.FirstName = MyInfo.Name;
            }
            print(SerializeObject(result.ResultDictionary));
            InvokeAction(onGetInfoSuccess);
        });
    }
    
    public static bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
            if (IsLoggedIn())
            {
                FetchMyInfo();
            }
        }
        else
        {
            Debug.Log("Failed to initialize the Facebook SDK");
        }
    }

    static string getMyAvatar()
    {
        return getAvatarUrl(getMyID());
    }

    static string getMyID()
    {
        // Any exception while reading the token is swallowed and turns into a null id.
        try
        {
            return AccessToken.CurrentAccessToken.UserId;
        }
        catch
        {
        }
        return null;
    }

    static string getAvatarUrl(string userID)
    {
        return string.Format("https://graph.facebook.com/{0}/picture?type=large", userID);
    }
}
