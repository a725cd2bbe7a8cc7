/*
 * Sets GUI font sizes in proportion to screen size, with integer division. On an 800-pixel-wide
 * screen, Medium gives 800 / 25 = 32 and XLarge gives 80.
 */
using UnityEngine;

public static class ScaleManager
{
	public static void ScaleFontSize(GUIStyle style)
	{
		style.fontSize = Screen.width / 40;
	}

	public static void ScaleFontXXSmall(GUIStyle style)
	{
		// Unlike the other methods, this one scales by height.
		style.fontSize = Screen.height / 60;
	}

	public static void ScaleFontXSmall(GUIStyle style)
	{
		style.fontSize = Screen.width / 50;
	}

	public static void ScaleFontSmall(GUIStyle style)
	{
		style.fontSize = Screen.width / 40;
	}

	public static void ScaleFontMedium(GUIStyle style)
	{
		style.fontSize = Screen.width / 25;
	}

	public static void ScaleFontLarge(GUIStyle style)
	{
		style.fontSize = Screen.width / 15;
	}

	public static void ScaleFontXLarge(GUIStyle style)
	{
		style.fontSize = Screen.width / 10;
	}
}
