/*
 * Picks a connectivity checker by platform. On WebGL and the Windows web player the dummy runs at
 * once and returns with Connected already true. Elsewhere the real check runs on a new thread, so
 * the caller gets the checker back immediately and must treat a null Connected as still pending.
 */
using System.Threading;
using UnityEngine;

public class NetworkCheckerFactory
{
    public static NetworkChecker GetNetworkChecker()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            NetworkChecker networkChecker = new NetworkCheckerDummy();
            networkChecker.CheckNetwork();
            return networkChecker;
        }
        else
        {
            NetworkChecker networkChecker = new NetworkCheckerImpl();
            new Thread(networkChecker.CheckNetwork).Start();
            return networkChecker;
        }
    }
}
