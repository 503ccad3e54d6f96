/*
 * INotificationSetter in which every member throws NotSupportedException. The platform switch in
 * NotificationsBase does not choose it, so these throws happen only where code creates it
 * directly.
 */
using System;
using System.Collections.Generic;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationSetterWp8 : INotificationSetter
    {
        public void Init(bool logsEnabled)
        {
            throw new NotSupportedException();
        }

        public void InitChannels(List<NotificationChannel> channels)
        {
            throw new NotSupportedException();
        }

        public int GetCurrentStartNotifId()
        {
            throw new NotSupportedException();
        }

        public string GetCurrentStartNotifIdString()
        {
            throw new NotSupportedException();
        }

        public void Remove(int[] ids)
        {
            throw new NotSupportedException();
        }

        public void RemoveAll(bool clearExisting=true)
        {
            throw new NotSupportedException();
        }

        public void SetTileNotificationWP8(string id, DateTime dateTime)
        {
            throw new NotSupportedException();
        }

        public void SetNotification(Notification notification)
        {
            throw new NotSupportedException();
        }
    }
}
