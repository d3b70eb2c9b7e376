/*
 * Each exported action exposes this metadata, which is used for routing and logging.
 */
namespace SYMERIO.VELTADOR.NotificationHandler.Logic.Interfaces
{
    public interface INotificationMetaData
    {
        string NotificationIdentifier { get; }
        string PluginName { get; }
    }
}
