// Stand-in for the Google Universal Analytics plug-in's Analytics.gua tracker: event hits are
// printed to the console (while not disabled) instead of being sent anywhere.
using System;
using System.Collections.Generic;

public static class Analytics
{
    private static readonly AnalyticsTracker s_Tracker = new AnalyticsTracker();

    public static AnalyticsTracker gua
    {
        get { return s_Tracker; }
    }
}

public class AnalyticsTracker
{
    private readonly List<string> m_SentHits = new List<string>();

    public bool analyticsDisabled;

    // Stand-in only: the hits sent so far, as printed without the prefix,
    // e.g. "RateWindow/Show" or "Category/Action/label=5".
    public IReadOnlyList<string> StandInSentHits
    {
        get { return m_SentHits; }
    }

    // Stand-in only: forgets the sent hits.
    public void StandInClearSentHits()
    {
        m_SentHits.Clear();
    }

    public void sendEventHit(string eventCategory, string eventAction, string eventLabel, int eventValue)
    {
        if (analyticsDisabled)
        {
            return;
        }
        string hit = eventCategory + "/" + eventAction;
        if (!string.IsNullOrEmpty(eventLabel))
        {
            hit += "/" + eventLabel;
        }
        if (eventValue >= 0)
        {
            hit += "=" + eventValue;
        }
        m_SentHits.Add(hit);
        Console.WriteLine("[analytics] " + hit);
    }
}
