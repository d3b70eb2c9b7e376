/*
 * Contract with a single method returning a string.
 */
namespace BridgeBase.Interfaces
{
    public interface IHelloWorld
    {
        string GiveHelloWorld();
    }
}
