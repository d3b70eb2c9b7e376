/*
 * Lets the configuration system build subscription entries, creating each child element as a
 * SubscriptionConfigElement keyed by its NotificationID. An index setter replaces the element at a
 * given position.
 */
using System.Configuration;

namespace PSLNotificationController.Configuration
{
    public class SubscriptionConfigElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new SubscriptionConfigElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((SubscriptionConfigElement)element).NotificationID;
        }

        public SubscriptionConfigElement this[int index]
        {
            get { return (SubscriptionConfigElement)BaseGet(index); }
            // An element already at the index is removed first, so the new value takes its place
            // rather than being inserted alongside it.
            set
            {
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }
    }
}
