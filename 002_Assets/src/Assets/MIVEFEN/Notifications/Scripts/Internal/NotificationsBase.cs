/*
 * Generic MonoBehaviour base that chooses a platform setter when the component is created and
 * routes all notification calls through it. Subclasses fill channels in InitChannels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MIVEFEN.Notifications.Internal
{
    public abstract class NotificationsBase<T> : MonoBehaviour where T : NotificationsBase<T>
    {
        private static string logTag = "[NotificationsBase] ";

        /// <summary>
        /// Android and iPhone get their own setters; every other platform, the editor included,
        /// gets the no-op setter.
        /// </summary>
        private INotificationSetter notifSetter = Application.platform == RuntimePlatform.Android ? new NotificationSetterAndroid() : Application.platform == RuntimePlatform.IPhonePlayer ? (INotificationSetter)new NotificationSetterIos() : new NotificationSetterNull();

        protected List<NotificationChannel> channels = new List<NotificationChannel>();

        /// <summary>
        /// Order matters: the setter is initialized first, then the subclass fills channels, then
        /// the filled list is registered with the setter.
        /// </summary>
        protected void InitInternal(bool enableLogs)
        {
            notifSetter.Init(enableLogs);
            InitChannels();
            notifSetter.InitChannels(channels);
        }

        protected int GetCurrentStartNotifId()
        {
            return notifSetter.GetCurrentStartNotifId();
        }

        protected string GetCurrentStartNotifIdString()
        {
            // Built from the int id, so on iOS this returns "-1" rather than the setter's empty
            // string.
            return GetCurrentStartNotifId().ToString();
        }

        protected void SetNotification(Notification notification)
        {
            notifSetter.SetNotification(notification);
        }

        protected NotificationChannel GetChannel(string id)
        {
            // List.Find returns null when no channel has this id.
            return channels.Find(c=>c.Id == id);
        }

        protected void Remove(int[] ids)
        {
            foreach (var i in ids)
            {
            }
            notifSetter.Remove(ids);
        }

        protected void RemoveAll(bool clearExisting = true)
        {
            notifSetter.RemoveAll(clearExisting);
        }

        protected void SetTileNotificationWP8(string id,DateTime dateTime)
        {
            notifSetter.SetTileNotificationWP8(id,dateTime);
        }

        protected abstract void InitChannels();
        protected string GetTag()
        {
            return "[" + gameObject.name + "] ";
        }
    }
}
