/*
 * Maps a property name to an id, also reporting whether the property holds a string.
 */
namespace BridgeBase.Parser
{
    public interface IPropertyFinder
    {
        string GetId(string name, out bool isString);
    }
}
