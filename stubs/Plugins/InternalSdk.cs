// Stand-in for the native SDK behind PluginManager.internalSDk: alerts and "rate us" go to stdout.
using System.Collections.Generic;
using UnityEngine;

public class InternalSdk
{
    // Remembered for tests.
    public readonly List<string> Alerts = new List<string>();
    public int RateUsCount;

    public void popAlertDialog(string message)
    {
        Debug.Log("Alert: " + message);
        Alerts.Add(message);
    }

    public void rateUs()
    {
        Debug.Log("Rate us");
        RateUsCount++;
    }
}
