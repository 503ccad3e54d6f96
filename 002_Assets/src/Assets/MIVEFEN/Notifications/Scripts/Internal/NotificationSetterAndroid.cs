/*
 * Android implementation of INotificationSetter that forwards each call to the static
 * NotificationsAndroid bridge. Init must run first, since the bridge logs a warning and skips each
 * call while its plugin class is unset.
 */
using System;
using System.Collections.Generic;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationSetterAndroid : INotificationSetter
    {
        public void Init(bool logsEnabled)
        {
            NotificationsAndroid.Init(logsEnabled);
        }

        public int GetCurrentStartNotifId()
        {
            return NotificationsAndroid.GetCurrNum();
        }

        public string GetCurrentStartNotifIdString()
        {
            // Off-device the bridge returns -1, so this gives "-1".
            return GetCurrentStartNotifId().ToString();
        }

        public void InitChannels(List<NotificationChannel> channels)
        {
            foreach (var channel in channels)
            {
                // One native channel is created per entry, in list order.
                NotificationsAndroid.CreateChannel(channel);
            }
        }

        public void Remove(int[] ids)
        {
            NotificationsAndroid.Remove(ids);
        }

        public void RemoveAll(bool clearExisting=true)
        {
            NotificationsAndroid.RemoveAll(clearExisting);
        }

        /// <summary>
        /// Deliberately empty on Android; no tile is set.
        /// </summary>
        public void SetTileNotificationWP8(string id, DateTime dateTime)
        {
        }

        public void SetNotification(Notification notification)
        {
            NotificationsAndroid.SetNotification(notification);
        }
    }
}
