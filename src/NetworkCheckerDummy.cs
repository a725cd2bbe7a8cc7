/// <summary>
/// Reports a connection at once without any request, setting Connected to true synchronously.
/// </summary>
public class NetworkCheckerDummy : NetworkChecker
{
    public override void CheckNetwork()
    {
        Log.Debug("Dummy implementation - assume web connected!");
        Connected = true;
    }
}
