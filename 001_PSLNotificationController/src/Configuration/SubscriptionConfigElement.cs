/*
 * Holds one configuration entry that pairs an external notification identifier with an internal
 * one, and both attributes must be present for the entry to load.
 */
using System.Configuration;

namespace PSLNotificationController.Configuration
{
    public class SubscriptionConfigElement:ConfigurationElement
    {
        /// <summary>
        /// IsKey makes this the value the collection's GetElementKey returns, so it identifies the
        /// entry within the collection.
        /// </summary>
        [ConfigurationProperty("NotificationID",IsKey = true, IsRequired = true)]
        public string NotificationID
        {
            get { return (string)this["NotificationID"]; } 
            set { this["NotificationID"] = value; }
        }

        [ConfigurationProperty("InternalNotificationID", IsRequired = true)]
        public string InternalNotificationID
        {
            get { return (string)this["InternalNotificationID"]; }
            set { this["InternalNotificationID"] = value; }
        }
    }
}
