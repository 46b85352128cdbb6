// Stand-in for the maker's GarnodorTools toolkit: analytics kept in memory, the install referrer, local notifications and child lookups.
using System.Collections.Generic;
using UnityEngine;

namespace GarnodorTools
{
    /// <summary>
    /// Keeps what would be sent.
    /// </summary>
    public static class Analytics
    {
        public static List<string> sent = new List<string>();

        public static void Init(string trackingId, string appName, string appVersion, bool enabled, string conversionId, string conversionLabel)
        {
            sent.Add("init " + trackingId + " " + appName + " " + appVersion);
        }

        public static void SetDimension(int index, string value)
        {
            sent.Add("dimension " + index + " " + value);
        }

        public static void LogScreen(string screenName)
        {
            sent.Add("screen " + screenName);
        }
    }

    public static class Tools
    {
        /// <summary>
        /// The install referrer; empty until the host sets it.
        /// </summary>
        public static string referrer = string.Empty;
    }

    public static class Notification
    {
        public class Scheduled
        {
            public long delay;
            public string message;
            public string tag;
        }

        /// <summary>
        /// The notifications waiting to be shown, by id.
        /// </summary>
        public static Dictionary<int, Scheduled> pending = new Dictionary<int, Scheduled>();

        private static int lastId;

        public static int scheduleNotification(long delay, string title, string message, string ticker, string tag, string smallIcon, string largeIcon, int color)
        {
            Scheduled n = new Scheduled();
            n.delay = delay;
            n.message = message;
            n.tag = tag;
            pending[++lastId] = n;
            return lastId;
        }

        public static void cancelNotification(int id)
        {
            pending.Remove(id);
        }
    }

    /// <summary>
    /// Finds a named descendant, active or not, and returns its component.
    /// </summary>
    public static class GetChild
    {
        public static UIToggle Toggle(GameObject parent, string name)
        {
            return Find(parent.transform, name).GetComponent<UIToggle>();
        }

        public static UISlider Slider(GameObject parent, string name)
        {
            return Find(parent.transform, name).GetComponent<UISlider>();
        }

        public static UILabel Label(GameObject parent, string name)
        {
            return Find(parent.transform, name).GetComponent<UILabel>();
        }

        public static UILabel Label(GameObject parent, string name, string childName)
        {
            return Label(Find(parent.transform, name).gameObject, childName);
        }

        private static Transform Find(Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                Transform found = child.name == name ? child : Find(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
