using UnityEngine;

public class FocusManager
{
    public static void FocusUp()
    {
        GetNavigable().Up();
    }

    public static void FocusRight()
    {
        GetNavigable().Right();
    }

    public static void FocusDown()
    {
        GetNavigable().Down();
    }

    public static void FocusLeft()
    {
        GetNavigable().Left();
    }

    /// <summary>
    /// A focused control with no navigation entry, or no focus at all, moves nowhere.
    /// </summary>
    private static Navigable GetNavigable()
    {
        string focus = GUI.GetNameOfFocusedControl();
        Log.Debug("Got current focus: " + focus);
        return Focusable.GetNavigable(focus);
    }
}
