/*
 * iOS implementation of INotificationSetter whose members do nothing and report an id of -1 with
 * an empty string. Only SetTileNotificationWP8 throws.
 */
using System;
using System.Collections.Generic;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationSetterIos : INotificationSetter
    {
        public void Init(bool logsEnabled)
        {
            
        }

        public void InitChannels(List<NotificationChannel> channels)
        {
        }

        public int GetCurrentStartNotifId()
        {
            return -1;
        }

        public string GetCurrentStartNotifIdString()
        {
            return string.Empty;
        }

        public void Remove(int[] ids)
        {
        }

        public void RemoveAll(bool clearExisting=true)
        {
        }

        public void SetTileNotificationWP8(string id, DateTime dateTime)
        {
            // Throws NotSupportedException, unlike the Android and no-op setters, which ignore
            // this call.
            throw new NotSupportedException();
        }

        public void SetNotification(Notification notification)
        {
        }
    }
}
