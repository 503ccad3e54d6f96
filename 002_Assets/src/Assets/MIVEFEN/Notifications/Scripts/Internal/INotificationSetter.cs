/*
 * Contract for a platform notification backend: set up logging and channels, schedule
 * notifications, remove them by id or all at once, and set a Windows Phone tile.
 */
using System;
using System.Collections.Generic;

namespace MIVEFEN.Notifications.Internal
{
    public interface INotificationSetter
    {
        void Init(bool logsEnabled);
        void InitChannels(List<NotificationChannel> channels);
        int GetCurrentStartNotifId();
        void SetNotification(Notification notification);
        void Remove(int[] ids);
        void RemoveAll(bool clearExisting = true);
        void SetTileNotificationWP8(string id, DateTime dateTime);
    }
}
