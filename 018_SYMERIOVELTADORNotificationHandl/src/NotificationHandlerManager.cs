using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SYMERIO.VELTADOR.NotificationHandler.Logic.AddInInfraStructure;
using SYMERIO.VELTADOR.NotificationHandler.Logic.Interfaces;
using SYMERIO.Veltador.ApplicationBlocks.Logging;

namespace SYMERIO.VELTADOR.NotificationHandler.Logic
{
    /// <summary>
    /// A singleton class to load all the addins from provided path, to dispatch coming notification to the all the addins subscribed to 
    /// that particular notification.
    /// </summary>
    public class NotificationHandlerManager
    {
        private static AddinContainer _AddInContainer = null;
        private static NotificationHandlerManager _current = null;
        private const Int32 eventID = 20002;

        private NotificationHandlerManager() { }

        private NotificationHandlerManager(string addinPath)
        {
            _AddInContainer = new AddinContainer(addinPath);
        }

        /// <summary>
        /// Initializes a new instance of NotificationHandlerManager class with provided AddinPath
        /// </summary>
        /// <param name="addinPath"></param>
        /// <returns></returns>
        public static NotificationHandlerManager CreateNotificationHandlerEngine(string addinPath)
        {
            if (_current == null)
            {
                _current = new NotificationHandlerManager(addinPath);
            }
            return _current;
        }

        /// <summary>
        /// Allows to process the incomming notification asynchronously
        /// 1.Verify the Identifier for the given Notification
        /// 2.Converts the object to ByteArray using C# Serialize method or use our SerializationHelper class
        /// 3.Call the following method with givn inputs
        /// </summary>
        /// <param name="notificationID"> Represents the given notification identifier</param>
        /// <param name="payload">Serialized byte array based on the given notification (should have a implementation to convert the 
        /// byte array back to given data format on individual plugin)</param>
        public void HandleNotification(string notificationID, byte[] payload)
        {
            Log.Current.WriteLog(TraceEventType.Information, eventID,
            string.Format("{0} Start; NotificationID = {1}",
            MethodBase.GetCurrentMethod().Name, notificationID));

            try
            {
                Task.Run(() =>
                {
                    _AddInContainer.dispatcher.HandleNotification(notificationID, payload);
                });
            }
            catch(Exception ex)
            {
                Log.Current.WriteLog(TraceEventType.Critical, eventID,
                 string.Format("{0} Failed; NotificationID : {1}, Reason: {2}",
                 MethodBase.GetCurrentMethod().Name, notificationID, ex.Message));
                throw;
            }
            finally
            {
                Log.Current.WriteLog(TraceEventType.Information, eventID,
               string.Format("{0} End; NotificationID : {1} ",
               MethodBase.GetCurrentMethod().Name, notificationID));
            }
        }
    }
}
