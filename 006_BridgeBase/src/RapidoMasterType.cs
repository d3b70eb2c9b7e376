/*
 * Declares RapidoMasterType with two values, EsvAi (0) and Master (1).
 */
namespace BridgeBase
{
    public enum RapidoMasterType
    {
        EsvAi,
        Master
    };
}
