/*
 * This contract lets callers dispatch notifications and list identifiers that have handlers.
 */
using System.Collections.Generic;

namespace SYMERIO.VELTADOR.NotificationHandler.Logic.Interfaces
{
    public interface INotificationDispatcher
    {
        void HandleNotification(string NotificationIdentifier, byte[] NotificationArgs);
        List<string> NotificationAddins();
    }
}
