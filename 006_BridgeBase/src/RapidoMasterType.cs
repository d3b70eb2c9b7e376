/*
 * Declares RapidoMasterType: EsvAi (0), Master (1), and the master lists EK_RD and IPC of the offline bridge.
 */
namespace BridgeBase
{
    public enum RapidoMasterType
    {
        EsvAi,
        Master,
        EK_RD,
        IPC
    };
}
