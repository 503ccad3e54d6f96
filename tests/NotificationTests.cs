/*
 * Checks through the recorded plugin calls that local reminders are scheduled and removed as the
 * game's rules require. The first test traces one reminder from a starter pack's hide date to the
 * notification plugin. The second shows that reminders too near, at night or for a pack already
 * handled add nothing to Scheduled.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 20: the game schedules and removes its local notifications through the platform's setter, which on
// Android hands them to the notification plugin (the Android stand-in records the calls).
public class NotificationTests : GameTest
{
    const string Plugin = "com.syrivex.notifications.NotificationUnityPlugin";

    /// <summary>
    /// Filters by both class and method name, so calls to other plugin methods, such as init, are
    /// not counted.
    /// </summary>
    static int Scheduled { get { return AndroidJavaObject.calls.Count(c => c.className == Plugin && c.methodName == "setNotification"); } }

    [Fact]
    public void AStarterPackOfferSchedulesItsReminderAndTheGameCanRemoveIt()
    {
        Boot();
        Assert.Contains(AndroidJavaObject.calls, c => c.className == Plugin && c.methodName == "init");
        // The reminder is noon tomorrow, and the pack's display duration ends one hour after it.
        // So the test expects the reminder an hour before the pack hides, in the daytime and more
        // than an hour away.
        var reminder = DateTime.Today.AddDays(1).AddHours(12);
        new InGameTSVManager.StarterPack { ID = 7, DisplayDuration = reminder.AddHours(1) - DateTime.Now }.SetHideDate();
        Assert.Equal(1, Scheduled);
        Assert.Contains(AndroidJavaObject.calls, c => c.methodName == "<init>" && c.className.EndsWith("NotifData") && (string)c.args[0] == reminder.ToString());
        Notifications.instance.RemoveNotification(1);
        Assert.True(Called("removeNotificationByID", 1));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void RemindersUnderAnHourAwayAtNightOrForAPackAlreadyShownAreNotScheduled()
    {
        Boot();
        Notifications.instance.CreateNotification(DateTime.Now.AddMinutes(30), Translations.Get("notification_daily"), 2);
        var day = new InGameTSVManager.StarterPack { ID = 8, DisplayDuration = DateTime.Today.AddDays(1).AddHours(13) - DateTime.Now };
        day.SetHideDate();
        Assert.Equal(1, Scheduled);
        day.SetHideDate();
        new InGameTSVManager.StarterPack { ID = 9, DisplayDuration = DateTime.Today.AddDays(1).AddHours(4) - DateTime.Now }.SetHideDate();
        Assert.Equal(1, Scheduled);
        Assert.Equal("1", PlayerPrefs.GetString("shouldIncreaseHideDate"));
        Assert.Empty(Exceptions);
    }
}
