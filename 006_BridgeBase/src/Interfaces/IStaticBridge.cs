/*
 * One operation takes XML text and an applicability string and returns a string.
 */
namespace BridgeBase.Interfaces
{
    public interface IStaticBridge
    {
        string ConditionalPublishing(string xmlIn, string applicability);
    }
}
