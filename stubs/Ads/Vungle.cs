// Stand-ins for the Vungle ads SDK and the Oculus plugin: there is no ad network and no headset.
// Vungle's init finishes at the next frame, loadAd makes a placement playable, and playAd starts and
// finishes a completed view; OVRPlugin keeps the CPU and GPU levels set on it.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    static readonly HashSet<string> playable = new HashSet<string>();

    public static event Action<string> onAdStartedEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string> onLogEvent;
    public static event Action onInitializeEvent;

    public static void init(string appId, string[] placements)
    {
        StandIn.World.AtNextFrame(() => { onLogEvent?.Invoke("initialized " + appId); onInitializeEvent?.Invoke(); });
    }

    public static void loadAd(string placementID)
    {
        playable.Add(placementID);
        adPlayableEvent?.Invoke(placementID, true);
    }

    public static void playAd(string placementID)
    {
        if (!playable.Remove(placementID)) return;
        adPlayableEvent?.Invoke(placementID, false);
        onAdStartedEvent?.Invoke(placementID);
        onAdFinishedEvent?.Invoke(placementID, new AdFinishedEventArgs { IsCompletedView = true });
    }

    public static void onPause() { }
    public static void onResume() { }

    internal static void Reset()
    {
        playable.Clear();
        onAdStartedEvent = null; onAdFinishedEvent = null; adPlayableEvent = null; onLogEvent = null; onInitializeEvent = null;
    }
}

/// <summary>Stand-in for the Oculus plugin: it keeps the CPU and GPU levels set on it.</summary>
public static class OVRPlugin
{
    public static int cpuLevel { get; set; }
    public static int gpuLevel { get; set; }
}
