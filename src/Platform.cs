/*
 * Classifies the running Unity platform: IsPC covers the macOS and Windows editor, standalone and
 * web players plus WebGL, IsMobile covers Android and iPhone, and any other platform makes both
 * return false.
 */
using UnityEngine;

public class Platform
{
    public static bool IsPC()
    {
        return Application.platform == RuntimePlatform.OSXWebPlayer ||
        Application.platform == RuntimePlatform.OSXEditor ||
        Application.platform == RuntimePlatform.OSXPlayer ||
        Application.platform == RuntimePlatform.WindowsWebPlayer ||
        Application.platform == RuntimePlatform.WindowsEditor ||
        Application.platform == RuntimePlatform.WindowsPlayer ||
        Application.platform == RuntimePlatform.WebGLPlayer;
    }

    public static bool IsMobile()
    {
        return Application.platform == RuntimePlatform.Android ||
        Application.platform == RuntimePlatform.IPhonePlayer;
    }
}
