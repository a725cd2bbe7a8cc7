/*
 * Posts a game message to Facebook and rewards the player with extra lives. LoadFacebook first
 * consults the network checker and shows a popup while the connection state is unknown or offline.
 * On Windows, macOS and WebGL it opens a share link in the browser. Elsewhere it initialises the
 * SDK once, logs in through AuthCallback if needed, and posts to the feed, whose callback
 * increases lives.
 */
using UnityEngine;

class FacebookIntegration
{
    private readonly NetworkChecker _networkChecker = NetworkCheckerFactory.GetNetworkChecker();
    private readonly PopupMessage _message = PopupMessage.Create();
    private bool _facebookInit;

    public void LoadFacebook()
    {
        // A null Connected value is treated as a check still in progress, so the caller has to
        // invoke this again later.
        if (_networkChecker.Connected == null)
        {
            _message.ShowMessage("Checking for internet connection");
            return;
        }

        if (_networkChecker.Connected.Value == false)
        {
            _message.ShowMessage("No internet connection available");
            return;
        }

        if (IsOnPc())
        {
            //Show hard coded Facebook Post
            //Had to get around colon issue
            LinkUtil.Open("https://www.facebook.com/sharer/sharer.php?u=http%3A//www.memorycure.example/amyloids");

        }
        else
        {
            // Init runs only on the first call for this instance; later calls go straight to the
            // login-or-post decision in InitComplete.
            if (!_facebookInit)
            {
                Log.Debug("Doing Facebook init");
                FB.Init(InitComplete, OnHideUnity);
                _facebookInit = true;
            }
            else
            {
                InitComplete();
            }
        }
    }

    private static void InitComplete()
    {
        if (!FB.IsLoggedIn)
        {
            Log.Debug("Not logged in");
            FB.Login("email", AuthCallback);
        }
        else
        {
            AddMessageToFeed();
        }
    }

    private static void AddMessageToFeed()
    {
        FB.Feed(
            string.Empty,
            "http://www.memorycure.example/amyloids",
            "Memory Cure Trust",
            "Amyloids",
            "I'm playing Amyloids by Memory Cure Trust. A fun way to understand the battle scientists are undertaking in the lab to defeat dementia. Play it at www.memorycure.example/amyloids",
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            null,
            (response) =>
            {
                PlayerData.Instance.IncreaseLives();
            }
        );
    }

    private static void OnHideUnity(bool isGameShown)
    {
        // Stops game time while the SDK hides the game and restores normal speed when it is shown
        // again.
        Time.timeScale = !isGameShown ? 0 : 1;
    }

    private static void AuthCallback(FBResult result)
    {
        if (FB.IsLoggedIn)
        {
            Log.Debug("Logged into Facebook: " + FB.UserId);
            AddMessageToFeed();
        }
        else
        {
            Log.Debug("User cancelled login");
        }
    }

    private static bool IsOnPc()
    {
        // These platforms count as PC and use the share link instead of the SDK.
        return Application.platform == RuntimePlatform.WindowsEditor ||
               Application.platform == RuntimePlatform.WindowsWebPlayer ||
               Application.platform == RuntimePlatform.WindowsPlayer ||
               Application.platform == RuntimePlatform.WebGLPlayer ||
               Application.platform == RuntimePlatform.OSXWebPlayer ||
               Application.platform == RuntimePlatform.OSXPlayer ||
               Application.platform == RuntimePlatform.OSXEditor;
    }
}
