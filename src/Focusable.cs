/*
 * Maps each named GUI control to a Navigable holding its neighbours for controller navigation,
 * with targets given in the order up, down, left, right, as the level-select grid shows. The
 * static constructor fills the fixed screens. The first GetNavigable call runs Initialise, which
 * adds the level-select grid and the platform-dependent home entries.
 * UpdateLevelCompleteNavigation rebuilds the level-complete entries when GameStateManager changes
 * mode. FocusManager looks up the focused control's name here, so keys must match the names the
 * screens give their controls.
 */
using System.Collections.Generic;

public class Focusable
{
	//----------------HOME SCREEN--------------------
	public const string HOME_ABOUT = "HomeScene.About";
	public const string HOME_DONATE = "HomeScene.Donate";
	public const string HOME_FACEBOOK = "HomeScene.Facebook";
    public const string HOME_CAREER = "HomeScene.Career";
	public const string HOME_ARCADE = "HomeScene.Arcade";
	public const string HOME_SETTINGS = "HomeScene.Settings";
	public const string HOME_STATS = "HomeScene.Stats";
	public const string HOME_TWITTER = "HomeScene.Twitter";

	// ------------LEVEL SELECT SCREEN -------------
	public const string LEVELSELECT_BACK = "LevelSelectScene.Back";
	public const string LEVELSELECT_PREFIX = "LevelSelectScene.";

	//-------------- MAIN SCREEN ----------------------
	public const string MAIN_TUTORIAL_CONT = "MainScene.Tutorial.Cont";
	public const string MAIN_TUTORIAL_YES = "MainScene.Tutorial.Yes";
	public const string MAIN_GAMEOVER_MENU = "MainScene.GameOver.Menu";
	public const string MAIN_GAMEOVER_RESTART = "MainScene.GameOver.Restart";
    public const string MAIN_GAMEOVER_CONTINUE = "MainScene.GameOver.Continue";
    public const string MAIN_GAMEOVER_SUBMIT = "MainScene.GameOver.Submit";
	public const string MAIN_LEVELCOMPLETE_MENU = "MainScene.LevelComplete.Menu";
	public const string MAIN_LEVELCOMPLETE_NEXTLEVEL = "MainScene.LevelComplete.NextLevel";
	public const string MAIN_LEVELCOMPLETE_RESTART = "MainScene.LevelComplete.Restart";

	public const string MAIN_PAUSE_MENU = "MainScene.Pause.Menu";
	public const string MAIN_PAUSE_RESTART = "MainScene.Pause.Restart";
	public const string MAIN_PAUSE_RESUME = "MainScene.Pause.Resume";

	public const string MAIN_ENEMY_RESUME = "MainScene.Enemy.Resume";

	//--------------- SETTINGS SCREEN ------------------
	public const string SETTINGS_BACK = "SettingsScene.Back";
	public const string SETTINGS_CREDITS = "SettingsScene.Credits";
	public const string SETTINGS_DEBUG = "SettingsScene.Debug";
	public const string SETTINGS_RESET = "SettingsScene.Reset";
	public const string SETTINGS_SOUNDS = "SettingsScene.Sounds";
    public const string SETTINGS_VISIT = "SettingsScene.Visit";
    public const string SETTINGS_RESET_NO = "SettingsScene.Reset.No";
    public const string SETTINGS_RESET_YES = "SettingsScene.Reset.Yes";

	//--------------- STATS SCREEN ------------------
	public const string STATS_BACK = "StatsScene.Back";

	/// <summary>
	/// One map shared by every screen. Dictionary.Add throws on a duplicate key, which is why
	/// Initialise checks for its marker entry and UpdateLevelCompleteNavigation removes old entries
	/// before adding.
	/// </summary>
	private static Dictionary<string, Navigable> navigations;
	
	//Controller navigation order for all defined focusable controls. Set up once on loading	
	static Focusable()
	{
	    // Built in a local and assigned at the end, so the field is only set once the fixed
	    // entries are in place.
	    Dictionary<string, Navigable> navs = new Dictionary<string, Navigable>();

        // The home screen is a vertical list: About, Career, Arcade, Stats. Stats already points
        // down to Donate, whose own entry is added only in Initialise because it depends on the
        // platform.
        navs.Add(HOME_ABOUT, new Navigable(null, HOME_CAREER, null, null));
        navs.Add(HOME_CAREER, new Navigable(HOME_ABOUT, HOME_ARCADE, null, null));
        navs.Add(HOME_ARCADE, new Navigable(HOME_CAREER, HOME_STATS, null, null));
        navs.Add(HOME_STATS, new Navigable(HOME_ARCADE, HOME_DONATE, null, null));

        // The tutorial's two buttons sit side by side, linked only left and right.
        navs.Add(MAIN_TUTORIAL_CONT, new Navigable(null, null, null, MAIN_TUTORIAL_YES));
        navs.Add(MAIN_TUTORIAL_YES, new Navigable(null, null, MAIN_TUTORIAL_CONT, null));

        navs.Add(MAIN_GAMEOVER_RESTART, new Navigable(null, MAIN_GAMEOVER_MENU, null, null));
        navs.Add(MAIN_GAMEOVER_MENU, new Navigable(MAIN_GAMEOVER_RESTART, null, null, null));
		//LevelCompleteDialog, updateLevelCompleteNavigation also valid for ArcadeMode
        navs.Add(MAIN_LEVELCOMPLETE_NEXTLEVEL, new Navigable(null, MAIN_LEVELCOMPLETE_RESTART, null, null));
        navs.Add(MAIN_LEVELCOMPLETE_RESTART, new Navigable(MAIN_LEVELCOMPLETE_NEXTLEVEL, MAIN_LEVELCOMPLETE_MENU, null, null));
        navs.Add(MAIN_LEVELCOMPLETE_MENU, new Navigable(MAIN_LEVELCOMPLETE_RESTART, null, null, null));

        navs.Add(MAIN_PAUSE_RESUME, new Navigable(null, MAIN_PAUSE_RESTART, null, null));
        navs.Add(MAIN_PAUSE_RESTART, new Navigable(MAIN_PAUSE_RESUME, MAIN_PAUSE_MENU, null, null));
        navs.Add(MAIN_PAUSE_MENU, new Navigable(MAIN_PAUSE_RESTART, null, null, null));

        // This control stands alone, with no neighbour in any direction.
        navs.Add(MAIN_ENEMY_RESUME, new Navigable(null, null, null, null));

        navs.Add(SETTINGS_BACK, new Navigable(null, SETTINGS_SOUNDS, null, null));
        navs.Add(SETTINGS_SOUNDS, new Navigable(SETTINGS_BACK, SETTINGS_DEBUG, null, null));
        navs.Add(SETTINGS_DEBUG, new Navigable(SETTINGS_SOUNDS, SETTINGS_CREDITS, null, null));
        navs.Add(SETTINGS_CREDITS, new Navigable(SETTINGS_DEBUG, SETTINGS_VISIT, null, null));
        navs.Add(SETTINGS_VISIT, new Navigable(SETTINGS_CREDITS, SETTINGS_RESET, null, null));
        navs.Add(SETTINGS_RESET, new Navigable(SETTINGS_VISIT, null, null, null));
        // The reset confirmation buttons form their own vertical pair, apart from the settings
        // list.
        navs.Add(SETTINGS_RESET_YES, new Navigable(null, SETTINGS_RESET_NO, null, null));
        navs.Add(SETTINGS_RESET_NO, new Navigable(SETTINGS_RESET_YES, null, null, null));

        navigations = navs;
	}

    /// <summary>
    /// Not all controls are setup in static initialisation, so need to add these as static objects are instantiated
    /// </summary>
    private static void Initialise()
    {
        //Only initialise once
        if (navigations.ContainsKey(LEVELSELECT_BACK))
        {
            // LEVELSELECT_BACK marks that this has already run, since GetNavigable calls it on
            // every lookup.
            return;
        }

        //LevelSelectScene controls
        for (var i = 1; i <= 24; i++)
        {
            // Levels 1 to 24 form three rows of eight. Up and down step by 8, left and right by 1,
            // so row ends wrap to the neighbouring row. E.g. level 10 goes up to 2, down to 18,
            // left to 9 and right to 11. Level 1 goes up and left to Back; levels 17 to 24 have no
            // down, and level 24 has no right.
            navigations.Add(LEVELSELECT_PREFIX + i,
                            new Navigable((i > 8) ? LEVELSELECT_PREFIX + (i - 8) : LEVELSELECT_BACK,
                                          (i < 17) ? LEVELSELECT_PREFIX + (i + 8) : null,
                                          (i > 1) ? LEVELSELECT_PREFIX + (i - 1) : LEVELSELECT_BACK,
                                          (i < 24) ? LEVELSELECT_PREFIX + (i + 1) : null));
        }
        // Back leads down to level 1, written as the literal name the loop builds for i = 1.
        navigations.Add(LEVELSELECT_BACK, new Navigable(null, "LevelSelectScene.1", null, null));

        //HomeScene controls (slightly different as facebook and twitter not available on PC)
        if (Platform.IsPC())
        {
            // PC gets only Donate and Settings below Stats, with Settings also reached by moving
            // right from Donate.
            navigations.Add(HOME_DONATE, new Navigable(HOME_STATS, HOME_SETTINGS, null, HOME_SETTINGS));
            navigations.Add(HOME_SETTINGS, new Navigable(HOME_DONATE, null, HOME_DONATE, null));
        }
        else
        {
            // Elsewhere Facebook sits below and to the left of Donate, Twitter left of Facebook,
            // and Settings to the right of both Donate and Facebook.
            navigations.Add(HOME_DONATE, new Navigable(HOME_STATS, HOME_FACEBOOK, HOME_FACEBOOK, HOME_SETTINGS));
            navigations.Add(HOME_FACEBOOK, new Navigable(HOME_DONATE, null, HOME_TWITTER, HOME_SETTINGS));
            navigations.Add(HOME_TWITTER, new Navigable(HOME_DONATE, null, null, HOME_FACEBOOK));
            navigations.Add(HOME_SETTINGS, new Navigable(HOME_DONATE, null, HOME_FACEBOOK, null));
        }

    }

    /// <summary>
    /// Called from the Mode setter. It removes all three level-complete entries whether present or
    /// not, then adds the set for the new mode, so repeated calls never hit a duplicate key.
    /// </summary>
    public static void UpdateLevelCompleteNavigation(GameMode mode)
    {
		//LevelCompleteDialog has differing options based on mode
        if (navigations.ContainsKey(MAIN_LEVELCOMPLETE_NEXTLEVEL))
        {
            navigations.Remove(MAIN_LEVELCOMPLETE_NEXTLEVEL);
        }

		if (navigations.ContainsKey(MAIN_LEVELCOMPLETE_RESTART))
        {
            navigations.Remove(MAIN_LEVELCOMPLETE_RESTART);
        }

		if (navigations.ContainsKey(MAIN_LEVELCOMPLETE_MENU))
        {
            navigations.Remove(MAIN_LEVELCOMPLETE_MENU);
        }

        // Arcade has no Restart entry, so Next Level and Menu link straight to each other. Every
        // other mode gets the same three-button chain the static constructor sets up.
        switch (mode)
        {
            case GameMode.Arcade:
                navigations.Add(MAIN_LEVELCOMPLETE_NEXTLEVEL, new Navigable(null, MAIN_LEVELCOMPLETE_MENU, null, null));
                navigations.Add(MAIN_LEVELCOMPLETE_MENU, new Navigable(MAIN_LEVELCOMPLETE_NEXTLEVEL, null, null, null));
                break;

            default:
                navigations.Add(MAIN_LEVELCOMPLETE_NEXTLEVEL, new Navigable(null, MAIN_LEVELCOMPLETE_RESTART, null, null));
                navigations.Add(MAIN_LEVELCOMPLETE_RESTART, new Navigable(MAIN_LEVELCOMPLETE_NEXTLEVEL, MAIN_LEVELCOMPLETE_MENU, null, null));
                navigations.Add(MAIN_LEVELCOMPLETE_MENU, new Navigable(MAIN_LEVELCOMPLETE_RESTART, null, null, null));
                break;
        }
    }

    public static Navigable GetNavigable(string focusable)
    {
        Initialise();
        Log.Debug("Trying to find navigable for control '" + focusable + "'");
        // Initialise must run before the lookup because some keys only exist after it. A control
        // with no entry, or no focus at all, gets one that moves nowhere.
        Navigable navigable;
        return navigations.TryGetValue(focusable, out navigable) ? navigable : new Navigable();
    }

}
