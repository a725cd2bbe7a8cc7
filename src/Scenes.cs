/*
 * Holds the scene names passed to Application.LoadLevel; each must match a scene name in the
 * build.
 */
using UnityEngine;

class Scenes {
	public const string Home = "HomeScene";
	public const string Tutorial = "TutorialScene";
	public const string TutorialPowerups = "TutorialPowerupsScene";
	public const string LevelSelection = "LevelSelect";
	public const string Loading = "LoadingScene";
	public const string Main = "MainScene";
	public const string Stats = "StatsScene";
	public const string Settings = "SettingsScene";
	public const string Credits = "CreditsScene";
	public const string About = "AboutScene";
    public const string GameComplete = "GameCompleteScene";
}
