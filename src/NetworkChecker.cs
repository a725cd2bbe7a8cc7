/*
 * Base for connectivity checks: CheckNetwork sets Connected, which stays null until a check
 * finishes.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

public abstract class NetworkChecker
{
    public bool? Connected;

    public abstract void CheckNetwork();
}
