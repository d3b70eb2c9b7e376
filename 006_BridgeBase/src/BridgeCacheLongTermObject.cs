/*
 * Exposes a cache key string as a public static field; it is not readonly, so it can be reassigned
 * at run time.
 */
namespace BridgeBase
{
    public class BridgeCacheLongTermObject
    {
        public static string LongTermBridgeCacheKey = @"LongTermBridgeCacheKey";
    }
}
