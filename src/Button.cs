/*
 * Scene button: a mouse release over its collider switches on the Destination set in the
 * inspector, either loading a scene by name through Application.LoadLevel or, for Donate, opening
 * a web page via LinkUtil.Open.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
    public ButtonDestination Destination;

    /// <summary>
    /// Captured once when the component is constructed, so it holds whatever PlayerData.Instance
    /// was at that moment.
    /// </summary>
    protected readonly PlayerData PlayerData = PlayerData.Instance; 

    private void OnMouseOver()
    {
        
    }

    void OnMouseUp()
    {
        switch (Destination)
        {
            case ButtonDestination.Home:
                Application.LoadLevel("HomeScene");
                break;
            
            case ButtonDestination.Stats:
                Application.LoadLevel("StatsScene");
                break;

            case ButtonDestination.LevelSelect:
                Application.LoadLevel("LevelSelect");
                break;

            case ButtonDestination.Donate:
                LinkUtil.Open("http://www.research-charity.example/donate-to-us/");
                break;

            case ButtonDestination.Credits:
                Log.Debug("Something should happen");
                Application.LoadLevel("CreditsScene");
                break;

            // Destinations without a case, such as Tutorial and TutorialPowerups, only log here.
            default:
                Log.Debug("Unknown destination: " + Destination);
                break;
        }
    }

    public enum ButtonDestination
    {
        Home,
        Stats,
        LevelSelect,
        Donate,
        Tutorial,
        TutorialPowerups,
        Credits
    }
}
