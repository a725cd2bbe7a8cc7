/*
 * Scrolls the credits text, loaded from Resources, upward from the bottom of the screen. Once its
 * top passes the screen top it fades the text out, then loads HomeScene. Holding a mouse button, a
 * touch, Shoot or Submit speeds up the scroll.
 */
using UnityEngine;

public class CreditsSceneManager : MonoBehaviour
{
  public GUISkin alzSkin;
  
  private string credits;
  private float defaultScrollSpeed = 30;
  private float fastScrollSpeed = 140;
  public float top;
  private bool buttonClicked;

  private float alpha = 1f;
  
  private GUIStyle creditsStyle;

  void Start()
  {
    var textAsset = Resources.Load("Text/credits") as TextAsset;
    credits = textAsset.text;
    top  = Screen.height;
    creditsStyle = new GUIStyle(alzSkin.label);
    creditsStyle.alignment = TextAnchor.MiddleCenter;
  }

  /// <summary>
  /// At 30 pixels per second a 1080-pixel screen takes 36 seconds to scroll, or about 7.7 seconds
  /// at 140. The fade then lowers alpha by Time.deltaTime each frame, so it lasts about one second.
  /// </summary>
  void Update()
  {
    var scrollSpeed = getScrollSpeed();
    var delta = Time.deltaTime * scrollSpeed;

    top -= delta;

    if(top <= 0)
    {
      alpha -= Time.deltaTime;
      creditsStyle.normal.textColor = new Color(1, 1, 1, alpha);
    }

    if(alpha <= 0)
        Application.LoadLevel("HomeScene");
  }

  void OnGUI()
  {
    ScaleManager.ScaleFontSmall(creditsStyle);

    var skipStyle = new GUIStyle(alzSkin.label);
    ScaleManager.ScaleFontSmall(skipStyle);
    skipStyle.normal.textColor = Color.grey;
    GUILayout.Label("PRESS TO SKIP", skipStyle);

    GUILayout.BeginArea(new Rect(0,top,Screen.width,Screen.height));
    GUILayout.Label(credits ,creditsStyle);
    if(GUILayout.Button("Visit us at: www.research-charity.example",creditsStyle))
    {
        buttonClicked = true;
        LinkUtil.Open("http://www.research-charity.example");
    }
    GUILayout.EndArea();
  }

  float getScrollSpeed()
  {
      if(Input.GetMouseButton(0) || Input.touchCount>0 || Input.GetButton("Shoot") || Input.GetButton("Submit"))
      {
          // Once the link button has been clicked, buttonClicked stays true, so the fast scroll no
          // longer applies for the rest of the scene.
          if(!buttonClicked)
          {
              return fastScrollSpeed;
          }
      }
      return defaultScrollSpeed;
  }
}
