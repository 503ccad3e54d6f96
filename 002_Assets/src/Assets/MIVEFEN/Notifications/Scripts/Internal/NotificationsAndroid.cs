using System;
using UnityEngine;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationsAndroid
    {

        private const string NotifPluginClassPath = "com.syrivex.notifications.NotificationUnityPlugin";
        private const string NotifDataClassPath = "com.syrivex.notifications.NotifData";
        private const string ChannelNotifDataClassPath = "com.syrivex.notifications.NotifChannelData";

        private static AndroidJavaClass pluginClass;

        private static DateTime unixEpoch = new DateTime(1970,1,1,0,0,0,0);

        public static void Init(bool logsEnabled)
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            if (pluginClass != null)
            {
                Debug.LogWarning("NotificationsAndroid already initialized");
            }
            AndroidJNI.AttachCurrentThread();
            pluginClass = new AndroidJavaClass(NotifPluginClassPath);
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                pluginClass.CallStatic("init", context, logsEnabled);
            }
#endif
        }

        public static int GetCurrNum()
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            if (pluginClass == null)
            {
                Debug.LogWarning(string.Format("NotificationsAndroid class was not initialized. First, call {0}.Init(). Return -1", NotifPluginClassPath));
                return -1;
            }
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                return pluginClass.CallStatic<int>("getCurrNotifNumRaw", context);
            }
#else
            return -1;
#endif
        }

        public static void SetNotification(Notification notif)
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            if (pluginClass == null)
            {
                Debug.LogWarning(string.Format("NotificationsAndroid class was not initialized. First, call {0}.Init()", NotifPluginClassPath));
                return;
            }

            using (AndroidJavaObject notifData = new AndroidJavaObject(NotifDataClassPath,notif.TimeToFire.ToString(), notif.MillisToRepeat, notif.Status)){
                pluginClass.CallStatic("setNotification", notifData);
            }
#endif
        }

        public static void CreateChannel(NotificationChannel channel)
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            if (pluginClass == null)
            {
                Debug.LogWarning(string.Format("NotificationsAndroid class was not initialized. First, call {0}.Init()", NotifPluginClassPath));
                return;
            }

            using (AndroidJavaObject channelData = new AndroidJavaObject(ChannelNotifDataClassPath, channel.Id,(int)channel.Importance,channel.DisplayName,channel.Description,channel.CustomSoundName,channel.VibrationEnabled))
            {
                pluginClass.CallStatic("createChannel", channelData);
            }
#endif
        }

        public static void Remove(int id)
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            if (pluginClass == null)
            {
                Debug.LogWarning(string.Format("NotificationsAndroid class was not initialized. First, call {0}.Init()", NotifPluginClassPath));
                return;
            }
            pluginClass.CallStatic("removeNotificationByID", id);
#endif
        }

        public static void RemoveAll(bool clearExisting = true)
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            if (pluginClass == null)
            {
                Debug.LogWarning(string.Format("NotificationsAndroid class was not initialized. First, call {0}.Init()", NotifPluginClassPath));
                return;
            }
            pluginClass.CallStatic("removeAllNotifications", clearExisting);
#endif
        }

        public static void Remove(int[] ids)
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            foreach (var id in ids)
            {
                Remove(id);
            }
#endif
        }

        
        private static long GetMillisFromDate(DateTime date)
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            return (long)(date - unixEpoch).TotalMilliseconds;
#else
            return 1L;
#endif
        } 
    }
}
