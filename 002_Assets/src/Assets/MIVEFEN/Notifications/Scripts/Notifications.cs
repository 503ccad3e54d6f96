/*
 * Schedules local notifications through the NotificationsBase layer. Awake stores the singleton
 * and initializes it, and the date helper finds the next matching weekday. CreateNotification then
 * builds a Notification whose channel is named after its id and hands it to SetNotification.
 */
using System;
using UnityEngine;

using MIVEFEN.Notifications;
using MIVEFEN.Notifications.Internal;

public class Notifications : NotificationsBase< Notifications >
{
    static readonly string defaultTitle     = "Start The Engine";
    public static Notifications instance;

    const string defaultMessage = "Become Racing Legend";

    void Awake()
    {
        instance = this;
        Init();
    }

    public void Init()
    {
        InitInternal( true );
    }

    public DateTime CreateNotificationNextWeekday
            ( DayOfWeek day
            , int       hour
            , TimeSpan  offset
            , string    message     = defaultMessage
            , int       id          = 0 )
    {
        // A result under four hours away, including one already past, is moved seven days later.
        DateTime selectedDate = NearestDay( day, hour, offset );

        // check how much time left in hours.
        if ( ( selectedDate - DateTime.Now ).TotalHours < 4 )
        {
            // to early to show, move to next week
            selectedDate = selectedDate.AddDays( 7 );
        }

        CreateNotification( selectedDate, defaultTitle, message, id );

        return selectedDate;
    }

    public void CreateNotification( DateTime date, string title, string message, int id = 0 )
    {
        // Dates less than 59 minutes ahead, or already in the past, are dropped without scheduling
        // anything.
        if( ( date.Subtract( DateTime.Now ) ).TotalMinutes < 59 )
        {
            return;
        }

        Notification toSend
                = new Notification( id, new NotificationChannel( id.ToString() ) );

        toSend.Title            = title;
        toSend.Content          = message;
        toSend.TimeToFire       = date;

        SetNotification( toSend );
    }

    public void CreateNotification( DateTime date, string message, int id = 0 )
    {
        CreateNotification( date, defaultTitle, message, id );
    }

    public void RemoveNotification( int id = 0 )
    {
        Remove( new[] { id } );
    }

    /// <summary>
    /// Finds the next given weekday, counting today, at the given hour plus offset. From Monday,
    /// Wednesday gives (3-1+7)%7 = 2 days ahead and Sunday gives (0-1+7)%7 = 6. The same weekday
    /// gives 0 even when that hour has passed.
    /// </summary>
    static DateTime NearestDay( DayOfWeek dayOfWeek, int hour, TimeSpan offset )
    {
        DateTime now = DateTime.Now;

        var dayOffset = (int)dayOfWeek - (int)now.DayOfWeek;

        // do mod 
        dayOffset = (dayOffset + 7) % 7;

        
        DateTime day = now.AddDays( dayOffset );

        DateTime result = new DateTime(day.Year, day.Month, day.Day, hour, 0, 0, 0);
        result = result.Add( offset );

        return result;
    }

    protected override void InitChannels()
    {
    }
}
