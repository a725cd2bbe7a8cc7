/*
 * Decides connectivity by fetching the Google home page with a blocking GET and checking that the
 * body contains "Google Search". The factory runs it on a separate thread. Any exception,
 * including a timeout, sets Connected to false.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using UnityEngine;

public class NetworkCheckerImpl : NetworkChecker
{
    public override void CheckNetwork()
    {
        WebRequest request = WebRequest.Create("https://www.google.com");
        request.Method = "GET";
        // WebRequest.Timeout is in milliseconds, so this is 10 seconds.
        request.Timeout = 10000;
        try
        {
            WebResponse response = request.GetResponse();
            Stream responseStream = response.GetResponseStream();
            if (responseStream != null)
            {
                StreamReader reader = new StreamReader(responseStream);
                string strIn = reader.ReadToEnd();
                Log.Debug("Got page: " + strIn);
                // A page that arrives but lacks that phrase counts as not connected.
                Connected = strIn.Contains("Google Search");
                Log.Debug("Network access availability: " + Connected);
            }
            else
            {
                Log.Debug("Could not get stream");
                Connected = false;
            }
        }
        catch
        {
            Log.Debug("Error accessing google");
            Connected = false;
        }
    }
}
