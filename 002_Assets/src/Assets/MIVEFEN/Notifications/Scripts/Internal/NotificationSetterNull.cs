/*
 * No-op INotificationSetter that NotificationsBase picks on every platform other than Android and
 * iPhone. Every call does nothing, and the start id reads as 0 or "0".
 */
using System;
using System.Collections.Generic;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationSetterNull : INotificationSetter
    {
        public void Init(bool logsEnabled)
        {
        }

        public int GetCurrentStartNotifId()
        {
            return 0;
        }

        public string GetCurrentStartNotifIdString()
        {
            return "0";
        }

        public void InitChannels(List<NotificationChannel> channels)
        {
        }

        public void SetNotification(Notification notification)
        {
        }

        public void Remove(int[] ids)
        {
        }

        public void RemoveAll(bool clearExisting=true)
        {
        }

        public void SetTileNotificationWP8(string id, DateTime dateTime)
        {
        }
    }
}
