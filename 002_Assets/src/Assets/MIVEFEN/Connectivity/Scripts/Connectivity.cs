/*
 * Makes the base's reachability check public and, after the base raises its own event, re-raises
 * each change on networkStateChange.
 */
using System;
using MIVEFEN.Connectivity.Internal;

public class Connectivity : ConnectivityBase
{
    public static event Action<bool> networkStateChange;

    public static bool IsInternetConnected()
    {
        return IsConnected();
    }

    protected override void OnNetworkStateChange(bool isConnected)
    {
        base.OnNetworkStateChange(isConnected);
        if (networkStateChange != null) networkStateChange(isConnected);
    }
}
