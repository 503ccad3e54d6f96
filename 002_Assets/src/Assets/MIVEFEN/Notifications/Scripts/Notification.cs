/*
 * Holds the settings for one notification: its id, the time it should fire, a repeat interval,
 * status, title, body text, icon name, whether earlier notifications are cleared, and its channel.
 * Id, IdString and Channel have private setters, so the constructor fixes them. Every other
 * property can be changed after construction.
 */
using System;
using MIVEFEN.Notifications.Internal;

namespace MIVEFEN.Notifications
{
    public class Notification
    {
        private int id;

        public int Id
        {
            get { return id; }
            private set { id = value; }
        }

        private string idString;

        public string IdString
        {
            get { return idString; }
            private set { idString = value; }
        }

        private DateTime timeToFire;

        public DateTime TimeToFire
        {
            get { return timeToFire; }
            set { timeToFire = value; }
        }

        private long millisToRepeat;

        public long MillisToRepeat
        {
            get { return millisToRepeat; }
            set { millisToRepeat = value; }
        }

        private string status;

        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        private string title;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string content;

        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        private string iconName;

        public string IconName
        {
            get { return iconName; }
            set { iconName = value; }
        }


        /// <summary>
        /// Starts as true, so callers must set it to false explicitly to keep earlier
        /// notifications.
        /// </summary>
        private bool clearPreviousNotifications = true;

        public bool ClearPreviousNotifications
        {
            get { return clearPreviousNotifications; }
            set { clearPreviousNotifications = value; }
        }

        private NotificationChannel channel;

        public NotificationChannel Channel
        {
            get { return channel; }
            private set { channel = value; }
        }

        /// <summary>
        /// Both id and channel are required here, because no public setter can supply them later.
        /// </summary>
        public Notification(int id,NotificationChannel channel)
        {
            this.id = id;
            // Computed once from id, for example 7 becomes "7". It stays in sync because id cannot
            // be reassigned from outside.
            this.idString = id.ToString();
            this.channel = channel;
        }
    }
}
