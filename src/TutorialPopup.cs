/*
 * Runs a step-by-step tutorial as an on-screen window. StartTutorial builds the ordered list of
 * steps, with control text that depends on the platform and actions that spawn units through the
 * event bus, and selects the first step. Update times each step's Duration before its buttons
 * appear and records Submit presses. OnGUI places a window using the step's ratios, alignments and
 * offsets, and the window callback draws the text and buttons, then moves to the next step or ends
 * the tutorial. Mouse buttons and keyboard Submit write into the same buttonPresses dictionary,
 * keyed by control name, so a press from either source is handled the same way.
 */
using Events;
using UnityEngine;
using System.Collections.Generic;
using System;
using Spawning;

public class TutorialPopup : MonoBehaviour
{
    #region UI references
    /// <summary>
    /// Supplies the box style that frames the step's header, content and buttons inside the window.
    /// </summary>
    public GUISkin skin;
    /// <summary>
    /// Its button style draws every tutorial button and is re-aligned and font-scaled each time
    /// buttons are drawn.
    /// </summary>
    public GUISkin ButtonSkin;
    /// <summary>
    /// One pressed flag per named button control, set either by a click in the current GUI call or
    /// by a Submit press on the focused control; StartTutorial adds both keys, so it must run
    /// before the window callback reads them.
    /// </summary>
    protected IDictionary<string, bool> buttonPresses = new Dictionary<string, bool>();
    #endregion UI references
    #region Fields
    /// <summary>
    /// Ordered steps built by StartTutorial; currentStep mirrors tutorialSteps[stepIndex] until the
    /// tutorial ends, when currentStep becomes null.
    /// </summary>
    private IList<TutorialContent> tutorialSteps;
    private int stepIndex;
    private TutorialContent currentStep;
    /// <summary>
    /// Seconds spent on the current step while its buttons are hidden; reset to zero when they
    /// appear, so each new step starts counting from zero.
    /// </summary>
    private float timer;
    /// <summary>
    /// False while a step's Duration is still running; set back to false on each advance so the new
    /// step waits again before its buttons show.
    /// </summary>
    private bool showNextButton;
    /// <summary>
    /// Moves keyboard focus to the Continue-key button only once per step, so later GUI calls do
    /// not keep pulling focus away from the Yes button.
    /// </summary>
    private bool focused;
    /// <summary>
    /// Set by Update on Submit and consumed only once buttons are showing, so a press made during
    /// the delay fires as soon as the buttons appear.
    /// </summary>
    protected bool submitPressed = false;
    /// <summary>
    /// Static, so it is shared by every instance; OnGUI draws nothing unless it is true.
    /// </summary>
    public static bool IsInTutorial = false;

    /// <summary>
    /// Upper bound in pixels on the window width; for example 1920 × 0.5 = 960 is cut to 600.
    /// </summary>
    private float maxWidth = 600;
    #endregion Fields
    #region Custom Types
    private enum HorizontalAlignment
    {
        Left,
        Middle,
        Right
    }
    private enum VerticalAlignment
    {
        Bottom,
        Middle,
        Top
    }
    /// <summary>
    /// One tutorial screen: the ratios size the window as fractions of the screen, the alignments
    /// and offsets place it, Duration is the wait in seconds before buttons show, and Action, when
    /// set, runs once as the step becomes current.
    /// </summary>
    private class TutorialContent
    {
        public float XOffset { get; set; }
        public float YOffset { get; set; }
        public string Content { get; set; }
        public float Duration { get; set; }
        public string Header { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public bool IsQuestion { get; set; }
        public float ScreenHeightRatio { get; set; }
        public float ScreenWidthRatio { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public Action Action { get; set; }
    }
    #endregion Custom Types
    #region Methods
    /// <summary>
    /// Builds the step list and starts at step 0; Dictionary.Add throws on an existing key, so a
    /// second call on the same instance throws at the first Add.
    /// </summary>
    public void StartTutorial(GameMode gameMode)
    {
        GameStateManager.Instance.IsShowingTutorial = true;
        enabled = true;
        IsInTutorial = true;
        buttonPresses.Add("MainScene.Tutorial.Cont", false);
        buttonPresses.Add("MainScene.Tutorial.Yes", false);
        // Vertical offset unit for the resources step: 20 normally, 40 on screens taller than 800
        // pixels, giving a YOffset of 60 or 120.
        var offsetRatio = 20f;
        if (Screen.height > 800)
        {
            offsetRatio = 40;
        }
        // Captured by the step actions below; the prefab fields such as HealthyCell are read from
        // this loader only when each action runs.
        var levelLoader = FindObjectOfType<LevelLoader>();


        // The first two steps are shared by all platforms: a yes/no question with Duration 0, then
        // a welcome screen. Their height ratio is chosen by screen width (over 2000 gives 0.5,
        // otherwise 0.4) and their width ratio by screen height (over 1300 gives 0.6, otherwise
        // 0.5).
        this.tutorialSteps = new List<TutorialContent>()
        {
            new TutorialContent
            {
                Header = "Have you played Amyloids before?",
                Duration = 0,
                HorizontalAlignment = HorizontalAlignment.Middle,
                IsQuestion = true,
                VerticalAlignment = VerticalAlignment.Middle,
                ScreenHeightRatio = Screen.width > 2000 ? 0.5f : 0.4f,
                ScreenWidthRatio = Screen.height > 1300 ? 0.6f : 0.5f
            },
            new TutorialContent
            {
                Content = "Learn how to navigate around the brain and protect precious nerve cells from Alzheimer’s and other dementias.",
                Duration = 1f,
                Header = "Welcome to the Amyloids training program",
                HorizontalAlignment = HorizontalAlignment.Middle,
                VerticalAlignment = VerticalAlignment.Middle,
                ScreenHeightRatio = Screen.width > 2000 ? 0.5f : 0.4f,
                ScreenWidthRatio = Screen.height > 1300 ? 0.6f : 0.5f
            }

        };
        // Both branches add exactly two steps, which differ only in control instructions and box
        // height, so every later step has the same index on every platform.
        if (Platform.IsPC())
        {
            tutorialSteps.Add(new TutorialContent
            {
                Content = "Use the left and right arrow keys to turn and the up and down arrows keys to move.\r\nTry it now.",
                Duration = 3f,
                Header = "Moving around the brain",
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                ScreenHeightRatio = 0.4f,
                ScreenWidthRatio = 0.3f
            });
            tutorialSteps.Add(new TutorialContent
            {
                Content = "Use the space bar to break up amyloids and other harmful proteins. Try to protect healthy brain cells and target unhealthy brain cells to heal them.",
                Duration = 3f,
                Header = "Targeting proteins",
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                ScreenHeightRatio = 0.45f,
                ScreenWidthRatio = 0.3f
            });
        }
        else
        {
            tutorialSteps.Add(new TutorialContent
            {
                Content = "Press your thumb on the left side hand side to manoeuvre.\r\nA small movement will allow you to change direction. Then a bigger movement will allow you to move.\r\nTry it now.",
                Duration = 3f,
                Header = "Moving around the brain",
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                ScreenHeightRatio = 0.7f,
                ScreenWidthRatio = 0.3f
            });
            tutorialSteps.Add(new TutorialContent
            {
                Content = "Tap your thumb on the right hand side of the screen to break up amyloids and other harmful proteins. Try to protect healthy brain cells and target unhealthy brain cells to heal them.",
                Duration = 3f,
                Header = "Targeting proteins",
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                ScreenHeightRatio = 0.45f,
                ScreenWidthRatio = 0.3f
            });
        }
        tutorialSteps.Add(new TutorialContent
        {
            Content = "Tackling dementia takes time, money and energy. The harder you work, the more time you’ll need to re-stock your research resources. Pay attention to the bar at the bottom of the screen to make sure you’re not using up supplies too quickly. If you do, you’ll have to wait for more before you start again.",
            Duration = 3f,
            Header = "Targeting proteins",
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Top,
            ScreenHeightRatio = 0.6f,
            ScreenWidthRatio = 0.4f,
            YOffset = offsetRatio * 3
        });
        tutorialSteps.Add(new TutorialContent
        {
            Content = "Be careful to dodge amyloids and other harmful proteins. Above you can see you have three lives left. Make sure you don’t lose them all.",
            Duration = 2.5f,
            Header = "Health",
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Top,
            ScreenHeightRatio = 0.5f,
            ScreenWidthRatio = 0.3f,
            YOffset = 130
        });
        // This step's Action runs when it is entered: it takes a life and spawns a healthy cell so
        // the player can win the life back.
        tutorialSteps.Add(new TutorialContent
        {
            Action = () =>
            {
                GameStateManager.Instance.SimulateLifeLost();
                EventBus.Raise(new SpawnUnitEvent(levelLoader.HealthyCell));
            },
            Content = "We have removed one of your lives to show you how healthy cells help you in the game. Connect with a healthy cell by flying over it to restore one of your three lives.",
            Duration = 2.5f,
            Header = "Health",
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Top,
            ScreenHeightRatio = 0.5f,
            ScreenWidthRatio = 0.3f,
            YOffset = 130
        });
        // Both branches spawn a super drug pickup at (0.5, 0.5) and two amyloids when the step is
        // entered; only the activation instruction differs.
        if (Platform.IsPC())
        {
            tutorialSteps.Add(new TutorialContent
            {
                Action = () =>
                {
                    EventBus.Raise(new SpawnUnitEvent(levelLoader.SuperdrugPickup, new Vector3(0.5f, 0.5f)));
                    EventBus.Raise(new SpawnUnitEvent(levelLoader.Amyloid));
                    EventBus.Raise(new SpawnUnitEvent(levelLoader.Amyloid));
                },
                Content = "We need research to deliver treatments with the power to defeat dementia. Collect the super drug and press the left Ctrl key to see how such a treatment could work.",
                Duration = 2.5f,
                Header = "Super drug",
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                ScreenHeightRatio = 0.6f,
                ScreenWidthRatio = 0.4f,
                YOffset = 130
            });
        }
        else
        {
            tutorialSteps.Add(new TutorialContent
            {
                Action = () =>
                {
                    EventBus.Raise(new SpawnUnitEvent(levelLoader.SuperdrugPickup, new Vector3(0.5f, 0.5f)));
                    EventBus.Raise(new SpawnUnitEvent(levelLoader.Amyloid));
                    EventBus.Raise(new SpawnUnitEvent(levelLoader.Amyloid));
                },
                Content = "We need research to deliver treatments with the power to defeat dementia. Collect the super drug and shake your device to see how such a treatment could work.",
                Duration = 2.5f,
                Header = "Super drug",
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                ScreenHeightRatio = 0.6f,
                ScreenWidthRatio = 0.4f,
                YOffset = 130
            });
        }
        // On entry, spawns a protective drug pickup at (0.5, 0.5) and two amyloids.
        tutorialSteps.Add(new TutorialContent
        {
            Action = () =>
            {
                EventBus.Raise(new SpawnUnitEvent(levelLoader.ProtectivedrugPickup, new Vector3(0.5f, 0.5f)));
                EventBus.Raise(new SpawnUnitEvent(levelLoader.Amyloid));
                EventBus.Raise(new SpawnUnitEvent(levelLoader.Amyloid));
            },
            Content = "By successfully targeting amyloids and other harmful proteins you may unlock a shield. While there isn’t yet a shield from the effects of dementia in real life, collecting a shield in this game will give you improved defences for a short time. " +
            "\r\nTry it now",
            Duration = 2.5f,
            Header = "Shield",
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Top,
            ScreenHeightRatio = 0.6f,
            ScreenWidthRatio = 0.4f,
            YOffset = 130
        });
        // Final step, index 9 on every platform since the list always holds ten steps; it shows a
        // Play button whose press ends the tutorial.
        tutorialSteps.Add(new TutorialContent
        {
            Content = "Thank you for taking the time to follow this tutorial.\r\n\r\nGood luck!",
            Duration = 1f,
            Header = "Training complete",
            HorizontalAlignment = HorizontalAlignment.Middle,
            VerticalAlignment = VerticalAlignment.Middle,
            ScreenHeightRatio = 0.55f,
            ScreenWidthRatio = 0.3f,
        });
        // Step 0 has no Action, and actions run only when a step is entered by advancing, so
        // nothing spawns until the player moves past the question.
        currentStep = tutorialSteps[0];
        enabled = true;
    }
    /// <summary>
    /// GUI window for the current tutorial step
    /// </summary>
    /// <param name="windowID">ID of the window</param>
    private void ShowCurrentTutorialStep(int windowID)
    {
        // Runs as the GUI.Window callback on every GUI event; on step 0 the focus controller is on
        // and the player controllers are off, and from step 1 onward it is the other way round,
        // re-applied on each call.
        var focusController = FindObjectOfType<FocusController>();
        Debug.Log("focusController = " + focusController + " stepIndex = " + stepIndex);
        if (focusController != null)
            focusController.enabled = this.stepIndex == 0;

        var controllers = FindObjectsOfType<PlayerControllerBase>();
        foreach (var playerController in controllers)
            playerController.enabled = this.stepIndex > 0;
        if (currentStep != null)
        {
            // Recomputes the same clamped width and the same height as OnGUI so the area fills the
            // window; coordinates here are relative to the window.
            float width = Screen.width * currentStep.ScreenWidthRatio;
            if (width > maxWidth)
                width = maxWidth;
            GUIStyle headerStyle = new GUIStyle(GUI.skin.label);
            GUIStyle contentStyle = new GUIStyle(GUI.skin.label);
            // Screens taller than 1000 pixels get fonts one size smaller for both the header and
            // the content.
            if (Screen.height > 1000)
            {
                ScaleManager.ScaleFontXSmall(headerStyle);
                ScaleManager.ScaleFontXXSmall(contentStyle);
            }
            else
            {
                ScaleManager.ScaleFontSmall(headerStyle);
                ScaleManager.ScaleFontXSmall(contentStyle);
            }
            headerStyle.alignment = TextAnchor.UpperCenter;
            contentStyle.alignment = TextAnchor.UpperCenter;
            float height = Screen.height * currentStep.ScreenHeightRatio;

            GUILayout.BeginArea(new Rect(0, 0, width, height), skin.box);
            GUILayout.BeginVertical();
            GUILayout.Label(currentStep.Header, headerStyle);
            GUILayout.Label(currentStep.Content, contentStyle);
            // Buttons appear only after the step's Duration has passed, as timed in Update.
            if (showNextButton)
            {
                var buttonStyle = ButtonSkin.button;
                buttonStyle.alignment = TextAnchor.MiddleCenter;
                ScaleManager.ScaleFontSmall(buttonStyle);
                // On the last step the only button is Play, stored under the Continue key so the
                // Continue branch below ends the tutorial; every button result is ignored while
                // Shoot is held.
                if (this.stepIndex == this.tutorialSteps.Count - 1)
                    this.buttonPresses["MainScene.Tutorial.Cont"] = GUILayoutFactory.Button("MainScene.Tutorial.Cont", ButtonSkin.button, "Play", null, null) && !UnityEngine.Input.GetButton("Shoot");
                else if (currentStep.IsQuestion)
                {
                    // On the question step No is stored under the Continue key and advances to the
                    // welcome step, while Yes has its own key and ends the tutorial.
                    GUILayout.BeginHorizontal();
                    this.buttonPresses["MainScene.Tutorial.Cont"] = GUILayoutFactory.Button("MainScene.Tutorial.Cont", ButtonSkin.button, "No", null, null) && !UnityEngine.Input.GetButton("Shoot");// next step
                    GUILayout.Label(string.Empty);
                    this.buttonPresses["MainScene.Tutorial.Yes"] = GUILayoutFactory.Button("MainScene.Tutorial.Yes", ButtonSkin.button, "Yes", null, null) && !UnityEngine.Input.GetButton("Shoot");// finish
                    GUILayout.EndHorizontal();
                }
                else
                    this.buttonPresses["MainScene.Tutorial.Cont"] = GUILayoutFactory.Button("MainScene.Tutorial.Cont", ButtonSkin.button, "Next", null, null) && !UnityEngine.Input.GetButton("Shoot");// next step

                // Focus goes to the button stored under the Continue key (No, Next or Play), which
                // Submit then presses.
                if (!this.focused)
                {
                    focused = true;
                    GUI.FocusControl("MainScene.Tutorial.Cont");
                }
            }
            GUILayout.EndVertical();
            GUILayout.EndArea();
            // A Submit press sets the flag of whichever control holds keyboard focus; this runs
            // after the buttons have written their flags, so the button code does not overwrite
            // it.
            if (submitPressed && showNextButton)
            {
                this.buttonPresses[GUI.GetNameOfFocusedControl()] = true;
                this.submitPressed = false;
            }
            // Continue is checked before Yes, so only one of the two is handled per call.
            if (this.buttonPresses["MainScene.Tutorial.Cont"]) //  Continue
            {
                this.buttonPresses["MainScene.Tutorial.Cont"] = false; // reset button so we don't skip a step
                Log.Debug("this.stepIndex = " + this.stepIndex);
                // The last step ends the tutorial the same way the Yes branch does.
                if (this.stepIndex == this.tutorialSteps.Count - 1) // last step - finish tutorial
                {
                    GameStateManager.Instance.IsShowingTutorial = false;
                    currentStep = null;
                    IsInTutorial = false;
                    EventBus.Raise(new TutorialCompletedEvent());
                    enabled = false;
                    focused = false;

                }
                else // - No 
                {
                    // Advancing hides the buttons so the new step's Duration is timed again,
                    // clears focused so focus is set again, and runs the new step's Action once.
                    showNextButton = false;
                    this.stepIndex++;
                    currentStep = this.tutorialSteps[this.stepIndex];
                    focused = false;
                    if (currentStep.Action != null)
                    {
                        currentStep.Action();
                    }
                }
            }
            else if (this.buttonPresses["MainScene.Tutorial.Yes"]) // Yes 
            {
                this.buttonPresses["MainScene.Tutorial.Yes"] = false; // reset button so we don't skip a step
                // Yes skips every remaining step.
                GameStateManager.Instance.IsShowingTutorial = false;
                currentStep = null;
                IsInTutorial = false;
                EventBus.Raise(new TutorialCompletedEvent());
                enabled = false;
                focused = false;

            }
        }
    }
    /// <summary>
    /// Show the window for the tutorial
    /// </summary>
    void OnGUI()
    {
        // Needs both a current step and the static flag; either one being cleared stops the
        // drawing.
        if (currentStep != null && IsInTutorial)
        {
            var width = Screen.width * currentStep.ScreenWidthRatio;
            if (width > maxWidth)
                width = maxWidth;
            var height = Screen.height * currentStep.ScreenHeightRatio;
            var x = currentStep.XOffset;
            // Left uses XOffset alone, Middle centres the window and Right aligns it to the right
            // edge, each with XOffset added; for example a screen width of 1280 with ratio 0.5
            // gives 640, which is capped to 600, and Middle gives x = 640 − 300 = 340.
            switch (this.currentStep.HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    break;
                case HorizontalAlignment.Middle:
                    x += (Screen.width / 2) - (width / 2);
                    break;
                case HorizontalAlignment.Right:
                    x += (Screen.width - width);
                    break;
            }
            var y = currentStep.YOffset;
            // Top uses YOffset alone, Bottom pushes the window to the lower edge and Middle
            // centres it; for example a height of 720 with ratio 0.5 gives 360, and Middle gives y
            // = 360 − 180 = 180.
            switch (currentStep.VerticalAlignment)
            {
                case VerticalAlignment.Bottom:
                    y += (Screen.height - height);
                    break;
                case VerticalAlignment.Middle:
                    y += (Screen.height / 2) - (height / 2);
                    break;
                case VerticalAlignment.Top:
                    break;
            }
            // A copy of the window style with the on-state background removed, used with an empty
            // title.
            var noBackgroundStyle = new GUIStyle(GUI.skin.window);
            noBackgroundStyle.onNormal.background = null;
            // Uses the fixed window ID 1; the content is drawn by ShowCurrentTutorialStep.
            GUI.Window(1, new Rect(x, y, width, height), ShowCurrentTutorialStep, string.Empty, noBackgroundStyle);
        }
    }

    void Update()
    {
        // Counts time only while a step is active and its buttons are hidden; the comparison is
        // strict, so even a Duration of 0 needs one frame with elapsed time before the buttons
        // show.
        if (currentStep != null)
        {
            if (!this.showNextButton)
            {
                this.timer += Time.deltaTime;
                if (this.timer > currentStep.Duration)
                {
                    this.showNextButton = true;
                    this.timer = 0;
                }
            }
        }
        // Submit is polled here and passed to the GUI callback through submitPressed.
        if (Input.GetButtonDown("Submit"))
        {
            submitPressed = true;
        }
    }
    #endregion Methods
}
