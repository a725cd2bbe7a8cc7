/*
 * Shows the mission briefing as typewriter text before MainScene loads. Each page is revealed one
 * character at a time with a blinking underscore, and a TypeWriterEvent is raised for every
 * character. One action (Shoot, Submit, OnMouseUp or the footer button) runs ProgressToNextStage.
 * That call finishes the current page at once, turns to the next page, or loads MainScene after
 * the last page. The footer's label and icon follow loadingStatus, which Update sets from how far
 * the reveal has got.
 */
using System.Collections.Generic;
using Events;
using UnityEngine;

public class Loading : MonoBehaviour
{
    /// <summary>
    /// Shown while a page is still typing; pressing at that point reveals the rest of the page.
    /// </summary>
    private const string STATE_LOADING = "SKIP...";
    private const string STATE_NEXT = "NEXT...";
    private const string STATE_PLAY = "PLAY!";

    public GUISkin loadingSkin;
    public GUISkin alzSkin;

    private Texture2D loadingBulb;
    private Texture2D loadingIcon;
    private Texture2D nextIcon;
    private Texture2D playIcon;

    private string text;
    private string displayedText;
    private bool canContinue;
    /// <summary>
    /// Seconds per character at most once per frame, so a 400-character page takes at least 40 s to
    /// type out.
    /// </summary>
    private readonly float letterPause = 0.1f;
    private bool includeUnderscore;
    private float timer = 0;
    private int textIndex;
    private float underscoreFlashRate = 0.5f;
    private float underscoreTimer;
    private int page;
    private readonly List<string> pages = new List<string>
    {
        // @formatter:off
		"[Priority one]\r\n\r\nWe have reached crisis point. 850,000 people in the UK are affected by dementia. "
		+ "Dementia challenges our very being, altering behaviour and personality and jeopardising precious memories.\r\n\r\n"
		+ "Your mission is to defeat dementia. You must do this by stopping harmful proteins from building up inside the brain and damaging brain cells. "
		+ "This goal can only be achieved through research.",

		"Our intelligence suggests that the proteins amyloid and tau are forming groups which are harmful to brain cells. "
		+ "Using your world-class scientific skills, you must enter the brain to break up the gathering amyloid army and heal brain cells that are under the grip of tau.\r\n\r\n"
		+ "Good luck. We are depending on you."
        // @formatter:on
    };

    private string loadingStatus;

    void Start()
    {
        loadingBulb = ImageLoader.LoadImage("misc-loading");
        loadingIcon = ImageLoader.LoadImage("icon-loading");
        nextIcon = ImageLoader.LoadImage("icon-next");
        playIcon = ImageLoader.LoadImage("icon-play");
        EventBus.Raise(new SceneLoadedEvent("LoadingScene", false));
        text = pages[0];
        loadingStatus = STATE_LOADING;
    }

    void Update()
    {
        // textIndex below the page length means characters are still left to reveal.
        if (text.Length > textIndex)
        {
            loadingStatus = STATE_LOADING;
            timer += Time.deltaTime;
            underscoreTimer += Time.deltaTime;
            if (underscoreTimer > underscoreFlashRate)
            {
                underscoreTimer = 0;
                includeUnderscore = !includeUnderscore;
            }

            if (timer > letterPause)
            {
                timer = 0;
                // displayedText starts null, and C# concatenation treats null as empty, so the
                // first character is appended cleanly.
                displayedText += text[textIndex].ToString();
                // The event's flag is true when the revealed character is a space.
                EventBus.Raise(new TypeWriterEvent(text[textIndex] == ' '));
                textIndex++;
            }
        }
        else
        {
            // The whole page is shown. It shows NEXT while more pages follow; on the last page it
            // shows PLAY and sets canContinue, which makes the next action load MainScene.
            if (page < pages.Count - 1)
            {
                displayedText = text;
                loadingStatus = STATE_NEXT;
            }
            else
            {
                displayedText = text;
                loadingStatus = STATE_PLAY;
                canContinue = true;
            }
        }

        if (Input.GetButtonDown("Shoot") || Input.GetButtonDown("Submit"))
        {
            ProgressToNextStage();
        }
    }

    void OnGUI()
    {
        ScaleManager.ScaleFontMedium(loadingSkin.button);
        ScaleManager.ScaleFontSmall(alzSkin.label);

        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));

        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace();
        GUILayout.Box(loadingBulb, loadingSkin.box);
        DrawInfoText();
        GUILayout.FlexibleSpace();

        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        DrawFooter();
        GUILayout.EndVertical();

        GUILayout.EndArea();
    }

    void OnMouseUp()
    {
        ProgressToNextStage();
    }

    /// <summary>
    /// Example on the last page: the first press while typing sets textIndex to the end. The next
    /// Update then sets canContinue, so a second press loads MainScene. On earlier pages a press
    /// after the page is complete clears the text and moves to the next page.
    /// </summary>
    private void ProgressToNextStage()
    {
        if (canContinue)
        {
            Application.LoadLevel("MainScene");
        }
        else if (textIndex == text.Length && page < pages.Count - 1)
        {
            displayedText = string.Empty;
            page++;
            text = pages[page];
            textIndex = 0;
        }
        else
        {
            textIndex = text.Length;
        }
    }

    private void DrawInfoText()
    {
        // The underscore only toggles while typing, so after a page finishes it keeps whichever
        // state it was last in.
        string composite = string.Format("{0}{1}", displayedText, includeUnderscore ? "_" : string.Empty);
        GUILayout.Label(composite, alzSkin.label, GUILayout.Width(Screen.width / 2));
    }

    private void DrawFooter()
    {
        Texture2D icon = loadingIcon;
        if (loadingStatus.Equals(STATE_NEXT))
        {
            icon = nextIcon;
        }
        else if (loadingStatus.Equals(STATE_PLAY))
        {
            icon = playIcon;
        }

        if (GUILayoutFactory.Button(loadingSkin.button, loadingStatus, icon))
        {
            ProgressToNextStage();
        }
    }
}
