/*
 * Holds the settings for one notification channel, with an id fixed at construction and every
 * other setting mutable. NotificationsAndroid.CreateChannel copies these values, including
 * Importance cast to int, into a native channel object.
 */
using UnityEngine;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationChannel
    {
        /// <summary>
        /// Values 0 to 4 are sent as plain integers, so their order and numbers matter.
        /// </summary>
        public enum ChannelImportance
        {
            None = 0,
            Min = 1,
            Low = 2,
            Default = 3,
            High = 4,
        }

        private string id;

        public string Id
        {
            get { return id; }
            private set { id = value; }
        }

        private ChannelImportance importance = ChannelImportance.Default;

        public ChannelImportance Importance
        {
            get { return importance; }
            set { importance = value; }
        }

        private string displayName;

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        private string description;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private string customSoundName;

        public string CustomSoundName
        {
            get { return customSoundName; }
            set { customSoundName = value; }
        }

        private bool vibrationEnabled;

        public bool VibrationEnabled
        {
            get { return vibrationEnabled; }
            set { vibrationEnabled = value; }
        }

        public NotificationChannel(string id)
        {
            Id = id;
        }

        public bool DoesImportanceAllowSounds()
        {
            // True only for Default (3) and High (4); None, Min and Low return false.
            return Importance >= ChannelImportance.Default;
        }
    }
}
