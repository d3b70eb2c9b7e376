/*
 * Exposes the subscription entries as the section's unnamed default collection, so entries sit
 * directly inside the section element, and the collection is required.
 */
using System.Configuration;

namespace PSLNotificationController.Configuration
{
    public class SubscriptionConfigSection:ConfigurationSection
    {
        [ConfigurationProperty("", IsDefaultCollection = true, IsRequired = true)]
        [ConfigurationCollection(typeof(SubscriptionConfigElementCollection))]
        public SubscriptionConfigElementCollection Subscriptions
        {
            get
            {
                return (SubscriptionConfigElementCollection)this[""];
            }
        }
    }
}
