namespace NotificationInterface.Logic.Interfaces
{
    /// <summary>
    /// A notification add-in: exported with the metadata NotificationIdentifier and PluginName, run by the
    /// notification handler engine for each notification of its identifier.
    /// </summary>
    public interface INotificationAction
    {
        void Execute(byte[] NotificationArgs);
    }
}
