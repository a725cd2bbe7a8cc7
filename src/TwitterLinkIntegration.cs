/*
 * Opens a prefilled tweet-composer link only when the network checker reports a connection, and
 * otherwise shows a popup saying the check is still pending or that there is no connection.
 */
using Events;
using UnityEngine;

public class TwitterLinkIntegration
{
    private readonly NetworkChecker _networkChecker = NetworkCheckerFactory.GetNetworkChecker();
    private readonly PopupMessage _message = PopupMessage.Create();
    public void LoadTwitter()
    {
        // Connected has three states: null while the check is pending, then true or false.
        if (_networkChecker.Connected == null)
        {
            _message.ShowMessage("Checking for internet connection");
        }
        else if (_networkChecker.Connected == false)
        {
            _message.ShowMessage("No internet connection available");
        }
        else
        {
            LinkUtil.Open("https://twitter.com/intent/tweet?text=I%27m+playing+Amyloids+by+@ARUKnews,+a+fun+way+to+understand+the+battle+scientists+are+undertaking+to+defeat+dementia%21%20%20http://www.amyloids-game.example/amyloids");
        }
    }
}
