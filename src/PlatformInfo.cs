/*
 * Reports threading as available on every platform except a WebGL player.
 */
using UnityEngine;

public class PlatformInfo
{
    public static bool HasThreading()
    {
        return Application.platform != RuntimePlatform.WebGLPlayer;
    }
}
