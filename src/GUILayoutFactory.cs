using UnityEngine;

// ReSharper disable once CheckNamespace
public class GUILayoutFactory
{
	/// <summary>
	/// Wrapper method for GUILayout.Button
	/// </summary>
	/// <param name="style">The style of the button</param>
	/// <param name="text">The text to display on the button</param>
	/// <param name="image">A image to display on the button</param>
	/// <param name="options">The LayoutOption of the button</param>
	public static bool Button(GUIStyle style, string text = "", Texture2D image = null, GUILayoutOption options = null) {

		GUIContent content = new GUIContent();
		content.text = text;

		if (image != null)
			content.image = image;

        // The null check is needed because passing a null option would put a null entry into the
        // layout options array.
        return options != null ? GUILayout.Button(content, style, options) : GUILayout.Button(content, style);

	}

	/// <summary>
	/// Overload method of above to allow setting the button control name
	/// </summary>
	/// <param name="controlName">The name given to the button control (to allow programatically changing focus)</param>
	/// <param name="style">The style of the button</param>
	/// <param name="text">The text to display on the button</param>
	/// <param name="image">A image to display on the button</param>
	/// <param name="options">The LayoutOption of the button</param>
	public static bool Button(string controlName, GUIStyle style, string text = "", Texture2D image = null, GUILayoutOption options = null)
	{
        // The name applies to the next control drawn, so it must be set right before the button
        // call; this name is what GUI.FocusControl and GetNameOfFocusedControl use.
        GUI.SetNextControlName(controlName);

		return Button(style, text, image, options);
	}

	/// <summary>
	/// Draws the icon in the top left of a full-screen area; it is only a label, so clicks are not
	/// reported here.
	/// </summary>
	public static void BackIcon(Texture2D icon, int headerHeight)
    {
        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
			GUILayout.BeginHorizontal();
			// A copy of the skin style is made so that changing the padding does not alter the
			// shared label style.
			GUIStyle style = new GUIStyle (GUI.skin.label);
			style.padding.left = 10;

			// Centres the icon vertically in the header, e.g. a 60 px header and a 20 px icon give
			// top padding 30 - 10 = 20.
			if (headerHeight > 0)
				style.padding.top = (int)(headerHeight / 2 - icon.height / 2f);

			GUILayout.Label(icon, style);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	public static void Label(string text, int size, GUISkin skin, FontStyle fontStyle = FontStyle.Normal, TextAnchor alignment = TextAnchor.MiddleCenter, params GUILayoutOption[] options)
    {
		Label(null, text, size, skin, fontStyle, alignment, options);
	}

    public static void Label(Texture2D image, string text, int size, GUISkin skin, FontStyle fontStyle = FontStyle.Normal, TextAnchor alignment = TextAnchor.MiddleCenter, params GUILayoutOption[] options)
    {
	    GUIContent content = new GUIContent();

		content.image = image;
		content.text = text;

        // Copied so that changing size, alignment and font style leaves the skin's own label style
        // as it was.
        GUIStyle style = new GUIStyle(skin.label);
        style.alignment = alignment;
        style.fontSize = size;
        style.fontStyle = fontStyle;

        GUILayout.Label(content, style, options);
    }

    /// <summary>
    /// Must be paired with EndCenteredButtonContainer, which closes the vertical and horizontal
    /// groups in reverse order.
    /// </summary>
    public static void BeginCenteredButtonContainer(float widthRatio)
    {
        GUILayout.BeginHorizontal();							
        GUILayout.FlexibleSpace();								
        
        // The column width is a fraction of the screen, e.g. 0.6 on a 1000 px screen gives 600 px,
        // with flexible space on each side to centre it.
        GUILayout.BeginVertical(GUILayout.Width(Screen.width * widthRatio));
		GUILayout.FlexibleSpace ();
    }

    public static void EndCenteredButtonContainer()
    {
		GUILayout.FlexibleSpace();
        GUILayout.EndVertical();

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

	/// <summary>
	/// Fits the entries, with a gap of one line each, into half the screen height, e.g. 800 px and
	/// 5 entries give 400 / 10 = 40; zero entries divide by zero.
	/// </summary>
	public static int GetLeaderboardFontSize(int numberOfEntries) {
		return Screen.height / 2 / (numberOfEntries * 2);
	}

	/// <summary>
	/// Font sizes scale with screen width using integer division, e.g. 800 px gives 20 for small,
	/// 32 for medium, 53 for large and 80 for extra large.
	/// </summary>
	public static int GetSmallFontSize() {
		return Screen.width / 40;
	}
	
	public static int GetMediumFontSize() {
		return Screen.width / 25;
	}
	
	public static int GetLargeFontSize() {
		return Screen.width / 15;
	}
	
	public static int GetXLargeFontSize() {
		return Screen.width / 10;
	}
}
