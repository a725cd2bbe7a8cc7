/*
 * Opens a URL in a way that depends on the platform: WebGL builds call a native browser function,
 * the Windows web player runs a script that sends the top window to the URL, and every other
 * platform uses Application.OpenURL.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class LinkUtil
{

    [DllImport("__Internal")]
    private static extern void OpenLink(string url);

    public static void Open(string url)
    {

        Log.Debug("Opening url '" + url + "' on platform: " + Application.platform);
        switch (Application.platform)
        {
            default:
                Application.OpenURL(url);
                break;
            case RuntimePlatform.WebGLPlayer:
                OpenLink(url);
                break;
            case RuntimePlatform.WindowsWebPlayer:
                Application.ExternalEval("window.top.location.href = '" + EscapeForScript(url) + "';");
                break;
        }
    }

    private static string EscapeForScript(string value)
    {
        if (value == null)
        {
            return null;
        }
        // Backslashes are escaped first so the backslashes added for quotes and line breaks are
        // not doubled again; for example a'b becomes a\'b inside the single-quoted script string.
        return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
    }

}
