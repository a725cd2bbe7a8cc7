/*
 * Types out the end-of-game message one character at a time with a blinking underscore cursor,
 * then offers to continue. Update advances the text and raises a TypeWriterEvent for each
 * character, flagged true for spaces. OnGUI redraws the bulb, the text so far and a footer button
 * every frame. A mouse release skips to the full text, and once the text is complete it loads the
 * credits scene.
 */
using Events;
using UnityEngine;

// Use this screen to display text in a TypeWriter mode and then load the credits screen
public class GameComplete : MonoBehaviour
{
    private const string STATE_LOADING = "SKIP...";
    private const string STATE_NEXT = "CONTINUE";
    private string text = @"Excellent work, few have made it this far...

Your game may be complete, but the real fight to defeat dementia continues. People with dementia are depending on you to fund research to find a cure.

Text DEFEAT to 00000 to donate £3 to help fund vital research.

Thank you. Together we will defeat dementia.";
    private string displayedText;
    private bool canContinue = false;
    private bool includeUnderscore;

    /// <summary>
    /// Seconds between characters. The timer restarts at zero and at most one character is added
    /// per frame, so low frame rates slow the typing further.
    /// </summary>
    private float letterPause = 0.1f;
    private float timer;
    private int textIndex;
    private float underscoreTimer;
    private float continueFlashRate = 1f;
    private float underscoreFlashRate = 0.5f;
    private int page;
    private string status;
    private Texture2D gamecompleteBulb, loadingIcon, nextIcon;

    public GUISkin loadingSkin;
    public GUISkin alzSkin;

    private void Start()
    {
        gamecompleteBulb = ImageLoader.LoadImage("misc-gamecomplete");
        loadingIcon = ImageLoader.LoadImage("icon-loading");
        nextIcon = ImageLoader.LoadImage("icon-next");

        EventBus.Raise(new SceneLoadedEvent("LoadingScene", false));

        status = STATE_LOADING;
    }

    private void Update()
    {
        // Once textIndex reaches the end, the whole text is assigned and continuing is enabled.
        // This also fills in the rest of the text after OnMouseUp jumps textIndex to the end.
        if (text.Length > textIndex)
        {
            status = STATE_LOADING;
            timer += Time.deltaTime;
            underscoreTimer += Time.deltaTime;
            // Flips the cursor every 0.5 seconds; flipping stops with the typing, so the cursor
            // keeps its last state.
            if (underscoreTimer > underscoreFlashRate)
            {
                underscoreTimer = 0.0f;
                includeUnderscore = !includeUnderscore;
            }

            if (timer > letterPause)
            {
                timer = 0;
                displayedText += text[textIndex].ToString();
                EventBus.Raise(new TypeWriterEvent(text[textIndex] == ' ' ));
                textIndex++;
            }
        }
        else
        {
            displayedText = text;
            status = STATE_NEXT;
            canContinue = true;
        }
    }

    private void OnGUI()
    {
        ScaleManager.ScaleFontMedium(loadingSkin.button);
        ScaleManager.ScaleFontXSmall(alzSkin.label);

        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));

        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Box(gamecompleteBulb, loadingSkin.box);
        DrawInfoText();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        DrawFooter();
        GUILayout.EndVertical();

        GUILayout.EndArea();
    }

    private void OnMouseUp()
    {
        if (canContinue)
        {
            Application.LoadLevel("CreditsScene");
        }
        else
        {
            //if we click the text box to skip the typewriter jump to the end of the text
            textIndex = text.Length;
        }
    }

    private void DrawInfoText()
    {
        var textToDisplay = string.Format("{0}{1}",
                                          displayedText,
                                          includeUnderscore ? "_" : string.Empty
            );
        GUILayout.Label(textToDisplay,
                        alzSkin.label,
                        GUILayout.Width(Screen.width/2));
    }

    private void DrawFooter()
    {
        Texture2D image = loadingIcon;
        // The footer icon follows status: loading while typing, next once the text is complete.
        if (status.Equals(STATE_NEXT))
        {
            image = nextIcon;
        }
        GUILayoutFactory.Button(loadingSkin.button, status, image);
    }
}
