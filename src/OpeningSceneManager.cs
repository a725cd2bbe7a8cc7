/*
 * Shows the branding logo centred on screen. After timeUntilNextScreen seconds (3 by default) it
 * loads AboutScene on mobile platforms or HomeScene elsewhere.
 */
using UnityEngine;

public class OpeningSceneManager : MonoBehaviour
{
    public Texture2D logo;
    public GUISkin skin;
    public float timeUntilNextScreen = 3f;

    void Start()
    {
        logo = ImageLoader.LoadImage("branding-logo");
    }

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        // The logo is drawn as a button in the label style. Its return value is ignored, so
        // clicking it does nothing.
        GUILayoutFactory.Button(skin.label, string.Empty, logo);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.EndArea();
    }

    void Update()
    {
        // The check runs before the decrement, so the load is requested on the frame after the
        // timer first drops below zero.
        if (timeUntilNextScreen < 0)
        {
            if (Platform.IsMobile())
            {
                Application.LoadLevel("AboutScene");
            }
            else
            {
                Application.LoadLevel("HomeScene");
            }
        }

        timeUntilNextScreen -= Time.deltaTime;
    }
}
