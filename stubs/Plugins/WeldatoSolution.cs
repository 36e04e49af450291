// Stand-in for the WeldatoSolution device plugin (country code, local notifications, the finish
// banner). Notifications are kept in a list that the host can show; none is delivered.
using System.Collections.Generic;
using System.Globalization;

public static class WeldatoSolution
{
    public interface FinishBannerCallback
    {
        void onFinishBannerCancel();
        void onFinishBannerExit();
    }

    public static readonly List<string> Notifications = new List<string>();

    // The device's country, as the system's region gives it ("kr", "us").
    public static string GetCountryCode() { return RegionInfo.CurrentRegion.TwoLetterISORegionName.ToLowerInvariant(); }

    public static void SendLocalNotification(int id, int delaySeconds, string message)
    {
        Notifications.Add(id + " +" + delaySeconds + "s " + message);
    }
}
