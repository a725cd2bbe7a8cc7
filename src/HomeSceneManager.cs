/*
 * Runs the home menu: the title, four main buttons, an About button, the branding logo, and a
 * footer with social buttons, a rotating tweet line and a settings button. Each button records its
 * click in buttonPresses under its control name, and Submit marks whichever control has keyboard
 * focus. After drawing, OnGUI handles at most one pressed flag per pass, clearing it before it
 * loads a scene or opens a link. When threading is available, tweets arrive from a background
 * thread into a locked queue, and on mobile the social buttons fade in once the network checker
 * reports a connection.
 */
using System.Collections.Generic;
using System.Threading;
using Events;
using UnityEngine;

public class HomeSceneManager : MonoBehaviour 
{
    public GUISkin rendatraSkin;
    public GUISkin footerSkin;
    public GUISkin blueSkin;
    public GUISkin greySkin;
    public GUISkin orangeSkin;
    public GUISkin purpleSkin;

    private Texture2D brandingAruk;
    private Texture2D twitterButton;
    private Texture2D facebookButton;
    private Texture2D settingsButton;

    private Texture2D careerIcon;
    private Texture2D arcadeIcon;
    private Texture2D statsIcon;
    private Texture2D donateIcon;

    private string _currentMessage;
    private float _messageDisplayTime;
    /// <summary>
    /// Seconds per tweet phase: a tweet fades in over 4 s and holds until 8 s. If another tweet
    /// waits, it fades out by 12 s and is then replaced.
    /// </summary>
    private int MessagePause = 4;
    private float showButtonRate = 0.1f;
    /// <summary>
    /// Social buttons start at 20% opacity and gain 0.1 every 0.1 s while connected, reaching full
    /// opacity in about 0.8 s.
    /// </summary>
    private float showButtonOpacity = 0.2f;
    private float showButtonTime;
    private FacebookIntegration _facebookIntegration;
    private TwitterLinkIntegration _twitterLinkIntegration;
    private bool focused;
    private bool submitPressed;
    private readonly Queue<string> _tweetsQueue = new Queue<string>();
    private readonly NetworkChecker _networkChecker = NetworkCheckerFactory.GetNetworkChecker();
    /// <summary>
    /// One pressed flag per named control; the keys must match the names passed to
    /// GUILayoutFactory.Button, so that Submit can set a flag through the focused control's name.
    /// </summary>
    private IDictionary<string, bool> buttonPresses = new Dictionary<string, bool>();

	void Start () 
    {
        brandingAruk = ImageLoader.LoadImage("branding-aruk");
        twitterButton = ImageLoader.LoadImage("button-twitter");
        facebookButton = ImageLoader.LoadImage("button-facebook");
        settingsButton = ImageLoader.LoadImage("button-settings");

        careerIcon = ImageLoader.LoadImage("icon-career");
        arcadeIcon = ImageLoader.LoadImage("icon-arcade");
        statsIcon = ImageLoader.LoadImage("icon-stats");
        donateIcon = ImageLoader.LoadImage("icon-donate");

        buttonPresses.Add("HomeScene.About", false);
        buttonPresses.Add("HomeScene.Donate", false);
        buttonPresses.Add("HomeScene.Facebook", false);
        buttonPresses.Add("HomeScene.Career", false);
        buttonPresses.Add("HomeScene.Arcade", false);
        buttonPresses.Add("HomeScene.Settings", false);
        buttonPresses.Add("HomeScene.Stats", false);
        buttonPresses.Add("HomeScene.Twitter", false);

	    _facebookIntegration = new FacebookIntegration();
        _twitterLinkIntegration = new TwitterLinkIntegration();

        // The tweets fill the queue on a background thread while DrawFooter dequeues on the main
        // thread; both lock the queue.
        if (PlatformInfo.HasThreading())
            new Thread(() => TweetLoader.LoadTweets(_tweetsQueue)).Start();

        EventBus.Raise(new SceneLoadedEvent("HomeScene", false));
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();

        // Submit is only latched here; OnGUI turns it into a press of the focused control after
        // the buttons are drawn.
        if (Input.GetButtonDown("Submit"))
            submitPressed = true;

        // This timer drives tweet fading and rotation in DrawFooter.
        _messageDisplayTime += Time.deltaTime;
        FadeInButtons();
    }

    void OnGUI()
    {
        ScaleManager.ScaleFontLarge(rendatraSkin.label);
        ScaleManager.ScaleFontMedium(blueSkin.button);
        ScaleManager.ScaleFontMedium(greySkin.button);
        ScaleManager.ScaleFontMedium(orangeSkin.button);
        ScaleManager.ScaleFontMedium(purpleSkin.button);

        //top bar
        {
            GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height * 0.85f));//Top 85% is allocated to the top part of the page
            GUILayout.BeginVertical();

            // Horizontal positioning
            GUILayout.BeginHorizontal();
            DrawLogo();
            GUILayout.FlexibleSpace();
            DrawAboutButton();
            GUILayout.EndHorizontal();
			GUILayoutFactory.BeginCenteredButtonContainer(0.6f);
			GUILayoutFactory.Label("AMYLOIDS", GUILayoutFactory.GetLargeFontSize(), rendatraSkin);
			// Each call overwrites its flag with this pass's result, so a press is seen only by
			// the dispatch at the end of the same pass.
			buttonPresses["HomeScene.Career"] = GUILayoutFactory.Button("HomeScene.Career", blueSkin.button, "CAMPAIGN PLAY", careerIcon);
			buttonPresses["HomeScene.Arcade"] = GUILayoutFactory.Button("HomeScene.Arcade", greySkin.button, "QUICK PLAY", arcadeIcon);
			buttonPresses["HomeScene.Stats"] = GUILayoutFactory.Button("HomeScene.Stats", purpleSkin.button, "STATS", statsIcon);
            buttonPresses["HomeScene.Donate"] = GUILayoutFactory.Button("HomeScene.Donate", orangeSkin.button, "DONATE", donateIcon);

            GUILayoutFactory.EndCenteredButtonContainer();

			GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        //bottom bar
        {
            GUILayout.BeginArea(new Rect(0, Screen.height * 0.85f, Screen.width, Screen.height * 0.15f)); // The bottom 15% is allocated to the bottom part of the page
            GUILayout.BeginHorizontal();
            DrawFooter();
            GUILayout.EndHorizontal();
            GUILayout.EndArea();
        }


        // On the first pass keyboard focus goes to the campaign button, so pressing Submit before
        // any navigation starts a campaign.
        if (!focused)
        {
            GUI.FocusControl("HomeScene.Career");
            focused = true;
        }

        if(submitPressed)
        {
            // Sets the flag keyed by the focused control's name; with focus on Career this acts
            // the same as clicking it.
            buttonPresses[GUI.GetNameOfFocusedControl()] = true;
            submitPressed = false;
        }

        // Only the first set flag in this order is handled per pass, and each branch clears its
        // flag before acting so the action does not repeat.
        if (buttonPresses["HomeScene.About"])
        {
            buttonPresses["HomeScene.About"] = false;

            Application.LoadLevel("AboutScene");
        }
        else if (buttonPresses["HomeScene.Donate"])
        {
            buttonPresses["HomeScene.Donate"] = false;

            GameAnalytics.Capture("donateClicked");
            LinkUtil.Open("https://donate.charity.example/publicnew/?utm_source=amyloids&utm_medium=referral&utm_content=button&utm_campaign=donate");
        }
        else if (buttonPresses["HomeScene.Facebook"] && Platform.IsMobile())
        {
            // Like the Twitter branch, this one also needs a mobile platform, matching DrawFooter,
            // which draws these buttons only there.
            buttonPresses["HomeScene.Facebook"] = false;

            GameAnalytics.Capture("facebookClicked");
            _facebookIntegration.LoadFacebook();
        }
        else if (buttonPresses["HomeScene.Career"])
        {
            buttonPresses["HomeScene.Career"] = false;

            GameStateManager.Instance.Mode = GameMode.Career;
            // Records the home scene as the last level before leaving it.
            PlayerData.Instance.lastLevelName = Application.loadedLevelName;

            if (PlayerData.Instance.CareerGamesPlayed > 0 || Platform.IsMobile())//Got to go through the level select if a mobile is selected due to the users needing to place the game into landscape mode
                Application.LoadLevel("LevelSelect");
            else
                Application.LoadLevel("AboutScene");
        }
        else if (buttonPresses["HomeScene.Arcade"])
        {
            buttonPresses["HomeScene.Arcade"] = false;

            GameStateManager.Instance.Mode = GameMode.Arcade;
            PlayerData.Instance.lastLevelName = Application.loadedLevelName;
            Application.LoadLevel("LevelSelect");
        }
        else if (buttonPresses["HomeScene.Settings"])
        {
            buttonPresses["HomeScene.Settings"] = false;

            Application.LoadLevel("SettingsScene");
        }
        else if (buttonPresses["HomeScene.Stats"])
        {
            buttonPresses["HomeScene.Stats"] = false;

            Application.LoadLevel("StatsScene");
        }
        else if (buttonPresses["HomeScene.Twitter"] && Platform.IsMobile())
        {
            buttonPresses["HomeScene.Twitter"] = false;

           
            GameAnalytics.Capture("twitterClicked");
            _twitterLinkIntegration.LoadTwitter();
        }
    }	

    void FadeInButtons()
    {
        // Opacity rises only while Connected has a value that is true; an unknown or false state
        // leaves it where it is.
        if(_networkChecker.Connected.HasValue && _networkChecker.Connected.Value && showButtonOpacity < 1f)
        {
            showButtonTime += Time.deltaTime;
            if(showButtonTime > showButtonRate)
            {
                showButtonOpacity += 0.1f;
                showButtonTime = 0;
            }
        }
    }

    void DrawLogo()
    {
        GUIStyle buttonStyle = new GUIStyle (GUI.skin.button);
        buttonStyle.normal.background = null;
        buttonStyle.hover.background = null;
        buttonStyle.active.background = null;
        
        //Branding Businesspartner Text (top left)
        // The style has no backgrounds, so only the branding image shows; a click opens the link
        // only on mobile.
        if (!GUILayoutFactory.Button(buttonStyle, string.Empty, brandingAruk)) return;
        if(Platform.IsMobile())
            LinkUtil.Open("http://www.charity.example/?utm_source=amyloids&utm_medium=referral&utm_content=logo&utm_campaign=amyloids");
    }

    void DrawAboutButton ()
    {
        var aboutButtonStyle = new GUIStyle (greySkin.button);
        // Changes a copy of the grey button style, with no top margin and 5-pixel padding, so the
        // shared skin stays unchanged.
        aboutButtonStyle.margin.top = 0;
        aboutButtonStyle.padding = new RectOffset (5, 5, 5, 5);

        buttonPresses["HomeScene.About"] = GUILayoutFactory.Button("HomeScene.About", aboutButtonStyle, "ABOUT");
    }

    void DrawFooter()
    {
        //Footer
        if (Platform.IsMobile())
        {
            //opacity
            var previousColor = GUI.color;
            // Without a confirmed connection the social buttons are drawn at a fixed 20% opacity.
            GUI.color = new Color(1, 1, 1, (_networkChecker.Connected.HasValue && _networkChecker.Connected.Value) ? showButtonOpacity : 0.2f);
            //Twitter button (bottom left)
            buttonPresses["HomeScene.Twitter"] = GUILayoutFactory.Button("HomeScene.Twitter", footerSkin.button, string.Empty, twitterButton);
            //Facebook button (bottom left)
            buttonPresses["HomeScene.Facebook"] = GUILayoutFactory.Button("HomeScene.Facebook", footerSkin.button, string.Empty, facebookButton);
            GUI.color = previousColor;
        }

        GUILayout.FlexibleSpace();

        // This is the skin's own label style, not a copy, so the alpha set below carries over and
        // is read back on the next pass. Between 4 and 8 s, or while no other tweet waits, the
        // alpha stays at its last value.
        var style = footerSkin.label;
        var color = style.normal.textColor;

        // Locked because the loader thread enqueues at the same time; the first tweet shows at
        // once, and later ones replace the current one only after 12 s.
        lock (_tweetsQueue)
        {
            if (_tweetsQueue.Count > 0)
            {
                if(_currentMessage == null || _messageDisplayTime > MessagePause * 3)
                {
                    _currentMessage = _tweetsQueue.Dequeue();
                    _messageDisplayTime = 0;
                }
            }
        }

        // Alpha ramps up over the first 4 s (at 2 s it is 2/4 = 0.5). After 8 s, and only if
        // another tweet is queued, it ramps down: at 10 s it is 1 − (10 − 8)/4 = 0.5, and at 12 s
        // it is 0, when the next tweet is dequeued.
        if (_messageDisplayTime < MessagePause)
            color.a = (float)(1d / MessagePause * _messageDisplayTime);
        else if (_tweetsQueue.Count > 0 && _messageDisplayTime > MessagePause * 2)
            color.a = (float)(1d - (1d / MessagePause * (_messageDisplayTime - (MessagePause * 2))));

        style.normal.textColor = color;

        if(_currentMessage != null)
            GUILayout.Label(_currentMessage, style);
         
        GUILayout.FlexibleSpace();  

        GUILayout.Space(settingsButton.width);
        // Settings button (bottom right hand corner of screen)
        buttonPresses["HomeScene.Settings"] = GUILayoutFactory.Button("HomeScene.Settings", footerSkin.button, string.Empty, settingsButton);
    }
}
