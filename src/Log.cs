/*
 * Wraps Unity's Debug logging behind the static LOG_OUT switch; while it is false, as set here,
 * Debug, Warning and Error print nothing.
 */
using UnityEngine;

public class Log : MonoBehaviour
{
    private static bool LOG_OUT = false;

    public static void Debug(string logMsg)
    {
        if (LOG_OUT)
        {
            UnityEngine.Debug.Log(logMsg);
        }
    }

    public static void Warning(string logMsg)
    {
        if (LOG_OUT)
        {
            UnityEngine.Debug.LogWarning(logMsg);
        }
    }

    public static void Error(string logMsg)
    {
        if (LOG_OUT)
        {
            UnityEngine.Debug.LogError(logMsg);
        }
    }
}
