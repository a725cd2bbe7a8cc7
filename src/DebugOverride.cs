/*
 * Debug switch stored in PlayerPrefs as an int where 1 means true; an absent key or any other
 * value reads as false.
 */
using UnityEngine;

public class DebugOverride
{
    private const string bypassLevelRestriction = "debug_bypassLevelRestriction";

    public bool BypassLevelRestriction
    {
        get
        {
            if (PlayerPrefs.HasKey(bypassLevelRestriction))
            {
                return PlayerPrefs.GetInt(bypassLevelRestriction) == 1;
            }

            return false;
        }

        set
        {
            PlayerPrefs.SetInt(bypassLevelRestriction, value ? 1 : 0);
        }
    }
}
