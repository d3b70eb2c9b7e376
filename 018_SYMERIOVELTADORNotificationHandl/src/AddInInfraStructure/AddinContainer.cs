using SYMERIO.VELTADOR.NotificationHandler.Logic.AddInInfraStructure;
using SYMERIO.VELTADOR.NotificationHandler.Logic.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Reflection;
using SYMERIO.Veltador.ApplicationBlocks.Logging;

namespace SYMERIO.VELTADOR.NotificationHandler.Logic.AddInInfraStructure
{
    /// <summary>
    /// A class allow to load all the methods with NotificationAction export attribute from the provided Path
    /// </summary>
    public class AddinContainer : IDisposable
    {
        [Import(typeof(INotificationDispatcher))]
        private INotificationDispatcher _dispatcher = null;

        /// <summary>
        /// An instance of NotificationDispatcher class
        /// </summary>
        public INotificationDispatcher dispatcher { get { return _dispatcher; } }
        private CompositionContainer _container = null;
        private const Int32 eventID = 20002;

        /// <summary>
        /// Intializes a new instance of Addincontainer class
        /// </summary>
        /// <param name="Addinpath">Represent full path of the Directory to aggregate all the add-ins to the notification handler</param>
        public AddinContainer(string Addinpath)
        {
            Log.Current.WriteLog(TraceEventType.Information, eventID,
              string.Format("{0} Start; Addinpath = {1}",
              MethodBase.GetCurrentMethod().Name, Addinpath));

            try
            {
                var aggregateCatalog = new AggregateCatalog();

                //add current assembly parts
                aggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(AddinContainer).Assembly));

                //add all the parts that is provided by the plugin developer.
                aggregateCatalog.Catalogs.Add(new DirectoryCatalog(Addinpath));

                //create the CompositionContainer with a Parts in above aggregateCatalog
                this._container = new CompositionContainer(aggregateCatalog, true);

                try
                {
                    //fill the imports of this object
                    this._container.ComposeParts(this);
                }
                catch (CompositionException ex)
                {
                    Log.Current.WriteLog(TraceEventType.Information, eventID,
                string.Format("{0} Exception; Addinpath : {1}, Reason: {2} ",
                MethodBase.GetCurrentMethod().Name, Addinpath, ex.ToString()));
                    throw;
                }
            }
            catch (Exception ex)
            {
                Log.Current.WriteLog(TraceEventType.Critical, eventID,
                 string.Format("{0} Failed; Addinpath : {1}, Reason: {2}",
                 MethodBase.GetCurrentMethod().Name, Addinpath, ex.Message));
                throw;
            }
            finally
            {
                Log.Current.WriteLog(TraceEventType.Information, eventID,
               string.Format("{0} End; Addinpath : {1} ",
               MethodBase.GetCurrentMethod().Name, Addinpath));
            }
        }

        /// <summary>
        /// Dispose the AddincontainerClass
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            //If disposing equals false, the method has been called by the finalizer, and you should not reference other objects.
            //only unmanaged resources can be disposed.  
            GC.SuppressFinalize(this);
        }

        ~AddinContainer()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                //Managed resource can dispose
                if (_container != null)
                {
                    _container.Dispose();
                    _container = null;
                }
            }
        }
    }
}
