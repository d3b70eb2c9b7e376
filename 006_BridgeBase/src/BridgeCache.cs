/*
 * Stores and reads shared objects in the ASP.NET cache of the running application, using sliding
 * expirations measured in hours from a configuration object created once for the type. Long-lived
 * entries get high priority and short-lived ones low priority, so memory pressure evicts the
 * temporary ones first. GetDOMFile only reads XML documents that have already been cached, and it
 * makes sure the long-term object exists before looking.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.Xml;

namespace BridgeBase
{
    public class BridgeCache
    {
        /// <summary>
        /// Add an object to the cache which is not removed after a short time
        /// Use this cache only for system data
        /// </summary>
        /// <param name="key">key to retrieve the object</param>
        /// <param name="value">value to store</param>
        public static void AddLongTime(string key, object value)
        {
            // Cache.Add keeps any existing entry under the same key rather than replacing it, and
            // the sliding window restarts on each access, so an entry read at least once every
            // LongCacheTimeOut hours stays cached.
            ApplicationCache.Add(
                key,
                value,
                null,
                System.Web.Caching.Cache.NoAbsoluteExpiration,
                new TimeSpan(BridgeCache._config.LongCacheTimeOut, 0, 0),
                CacheItemPriority.High,
                null);
        }

        /// <summary>
        /// Add an object to the cache which is stored only for the shortest time period
        /// This should be used for temp data
        /// </summary>
        /// <param name="key">key to retrieve the object</param>
        /// <param name="value">value to store</param>
        public static void AddShortTime(string key, object value)
        {
            ApplicationCache.Add(
                key,
                value,
                null,
                System.Web.Caching.Cache.NoAbsoluteExpiration,
            new TimeSpan(BridgeCache._config.ShortCacheTimeOut, 0, 0),
                CacheItemPriority.Low, 
                null);
        }

        /// <summary>
        /// Get the cache of this application
        /// </summary>
        public static Cache ApplicationCache
        {
            get
            {
                //if we are inside a web application
                if (HttpContext.Current != null)
                {
                    // Outside a request, for example on a background thread, HttpContext.Current
                    // is null and the runtime cache is used instead.
                    return HttpContext.Current.Cache;
                }
                else
                {
                    return HttpRuntime.Cache;
                }
            }
        }


        /// <summary>
        /// Check whether the cache mechanisms are activated by the user
        /// </summary>
        public static bool IsCacheActivated
        {
            get
            {
                return BridgeCache._config.UseAspCache;
            }
        }

        public static XmlDocument GetDOMFile(string fileName)
        {
            // With caching switched off, nothing is created or looked up and the method returns
            // null.
            if (BridgeCache.IsCacheActivated)
            {
                BridgeCacheLongTermObject longTermObject =
                    (BridgeCacheLongTermObject)BridgeCache.ApplicationCache[BridgeCacheLongTermObject.LongTermBridgeCacheKey];
                if (longTermObject == null)
                {
                    // Created on first use so that later callers find the shared long-term object
                    // in the cache.
                    longTermObject = new BridgeCacheLongTermObject();
                    BridgeCache.AddLongTime(BridgeCacheLongTermObject.LongTermBridgeCacheKey, longTermObject);
                }

                string key = "RapidoDOM_" + fileName;
                // Yields null when no document is cached under this file name; the file is never
                // loaded here.
                XmlDocument document = BridgeCache.ApplicationCache[key] as XmlDocument;
                if (document != null)
                {
                    return document;
                }
            }
            return null;
        }

        private static Configuration _config = new Configuration();
    }
}
