/*
 * Keeps one shared logger that writes each message or exception to every configured trace source
 * whose name starts with a fixed prefix, and reloads those sources when the application's
 * configuration file changes. Current builds the instance, loads the sources from the
 * system.diagnostics section and starts a file watcher. A change event tries a reload at once; if
 * it fails, a one-second timer retries until a retry limit is passed. Write calls and reloads
 * share the source dictionary under one lock, and failures inside the logger go to the Windows
 * event log instead of back to callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Configuration;
using System.Timers;

namespace SYMERIO.Veltador.ApplicationBlocks.Logging
{
    public class Log
    {
        /// <summary>
        /// Volatile so the unlocked null check in Current sees a fully built instance published by
        /// another thread.
        /// </summary>
        private static volatile Log mCurrent;
        private static readonly object mCreateLock = new object();
        /// <summary>
        /// Per thread, counts StartCorrelation calls that were dropped at the depth limit so that
        /// matching StopCorrelation calls do not pop operations they never pushed.
        /// </summary>
        [ThreadStatic]
        private static int mSkippedCorrelations;
        private const int MAXCORRELATIONLEVEL = 6;
        /// <summary>
        /// Keyed by trace source name; each writer and reload locks this dictionary before touching
        /// it.
        /// </summary>
        private Dictionary<string, TraceSource> mTraceSources = new Dictionary<string, TraceSource>();
        private static FileSystemWatcher mConfig;
        private Timer mReloadTimer;
        private const int MAXRELOADRETRIES = 3;
        private int mRetries;
        private const string TRACESOURCEPREFIX="SYMERIO.Veltador.ApplicationBlocks.Logging";

        public static Log Current
        {
            get
            {
                if (mCurrent == null)
                {
                    // Double-checked locking: only the first caller builds the instance, and later
                    // callers return it without taking the lock.
                    lock (mCreateLock)
                    {
                        if (mCurrent == null)
                        {
                            Log log = new Log();
                            log.LoadTraceSources();
                            log.mReloadTimer = new Timer(1000);
                            log.mReloadTimer.Elapsed += new ElapsedEventHandler(reloadTimer_Elapsed);
                            log.mRetries = 0;
                            mCurrent = log;
                            // Watches only the configuration file's name in the application base
                            // directory, and the filter passes only last-write changes.
                            mConfig = new FileSystemWatcher(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, Path.GetFileName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));
                            mConfig.NotifyFilter = NotifyFilters.LastWrite;
                            mConfig.Changed += new FileSystemEventHandler(mConfig_Changed);
                            mConfig.EnableRaisingEvents = true;
                        }
                    }
                }
                return mCurrent;
            }

        }

        private static void mConfig_Changed(object sender, FileSystemEventArgs e)
        {

            lock (mCurrent)
            {
                try
                {
                    // An enabled timer means a retry is already pending, so this event leaves the
                    // reload to that retry.
                    if (mCurrent.mReloadTimer.Enabled == false)
                    {
                        Trace.Refresh();
                        mCurrent.ReloadSources();
                        mCurrent.mReloadTimer.Enabled = false;
                        mCurrent.mRetries = 0;
                    }

                }
                catch (Exception ex)
                {
                    mCurrent.WriteToEventLog(ex);
                    // Hands the failed reload to the timer, which first fires one second later.
                    mCurrent.mReloadTimer.Enabled = true;
                }

            }
        }

        private static void reloadTimer_Elapsed(object sender, ElapsedEventArgs e)
        {

            lock (mCurrent)
            {
                try
                {
                    if (mCurrent.mReloadTimer.Enabled == true)
                    {
                        // Disabled first, so an exception below leaves it off unless the retry
                        // count allows another try.
                        mCurrent.mReloadTimer.Enabled = false;
                        Trace.Refresh();
                        mCurrent.ReloadSources();
                        mCurrent.mRetries = 0;
                    }

                }
                catch (Exception ex)
                {
                    mCurrent.WriteToEventLog(ex);
                    mCurrent.mRetries += 1;
                    // With a limit of 3, timer attempts after a failed change reload stop when the
                    // count reaches 4, so the timer tries at most four times.
                    if (mCurrent.mRetries <= MAXRELOADRETRIES)
                    {
                        mCurrent.mReloadTimer.Enabled = true;
                    }
                    else
                    {
                        mCurrent.WriteToEventLog(new Exception("Maximum number of reload retries reached, configuration is not updated"));
                    }
                }

            }
        }

        private void ReloadSources()
        {
            // Holding the lock keeps writers from reaching closed or missing sources while the set
            // is rebuilt.
            lock (mTraceSources)
            {
                // delete old sources
                foreach (TraceSource ts in mTraceSources.Values)
                {
                    ts.Close();
                }
                mTraceSources.Clear();
                LoadTraceSources();
            }
        }

        public void WriteLog(string logMessage)
        {
            WriteLog(TraceEventType.Verbose, GetMilliSecondsToday(), logMessage);
        }

        public void WriteLog(TraceEventType eventType, string logMessage)
        {
            WriteLog(eventType, GetMilliSecondsToday(), logMessage);
        }

        /// <summary>
        /// The message ID goes unchanged to every matching source; a source that throws is logged
        /// to the event log and the others still get the message.
        /// </summary>
        public void WriteLog(TraceEventType eventType, int messageID, string logMessage)
        {


            lock (mTraceSources)
            {
                foreach (TraceSource ts in mTraceSources.Values)
                {
                    try
                    {
                        ts.TraceData(eventType, messageID, logMessage);
                    }
                    catch (Exception ex)
                    {
                        WriteToEventLog(ex);
                    }
                }
            }

        }

        public void WriteException(Exception ex)
        {
            WriteException(TraceEventType.Error, GetMilliSecondsToday(), ex);
        }

        public void WriteException(TraceEventType eventType, Exception ex)
        {
            WriteException(eventType, GetMilliSecondsToday(), ex);
        }

        public void WriteException(TraceEventType eventType, int messageID, Exception ex)
        {

            lock (mTraceSources)
            {
                foreach (TraceSource ts in mTraceSources.Values)
                {
                    try
                    {
                        ts.TraceData(eventType, messageID, ex);
                    }
                    catch (Exception ex2)
                    {

                        WriteToEventLog(ex2);
                    }
                }
            }
        }

        public void StartCorrelation()
        {
            try
            {
                // The logical operation stack is capped at 6 entries; calls past that only raise
                // the skipped counter.
                if (Trace.CorrelationManager.LogicalOperationStack.Count < MAXCORRELATIONLEVEL)
                {
                    Trace.CorrelationManager.StartLogicalOperation();
                }
                else
                {
                    mSkippedCorrelations++;
                }
            }
            catch (Exception ex)
            {
                WriteToEventLog(ex);
            }
        }

        public void StopCorrelation()
        {
            try
            {
                // Skipped starts are undone before real ones. At depth 6, one extra start makes
                // the count 1; the next stop resets it to 0 and leaves the stack at 6.
                if (mSkippedCorrelations > 0)
                {
                    mSkippedCorrelations--;
                }
                else if (Trace.CorrelationManager.LogicalOperationStack.Count > 0)
                {
                    Trace.CorrelationManager.StopLogicalOperation();
                }
            }
            catch (Exception ex)
            {
                WriteToEventLog(ex);
            }
        }

        /// <summary>
        /// Used as the default message ID. At 13:45:30.250 it gives 46800000 + 2700000 + 30000 +
        /// 250 = 49530250; the largest value, 86399999, fits in an int.
        /// </summary>
        private int GetMilliSecondsToday()
        {

            DateTime dt = DateTime.Now;
            return dt.Hour * 3600000 + dt.Minute * 60000 + dt.Second * 1000 + dt.Millisecond;

        }

        private void LoadTraceSources()
        {
            try
            {
                ConfigurationSection ts = (ConfigurationSection)ConfigurationManager.GetSection("system.diagnostics");
                // Reads the sources collection through the section's element information.
                ConfigurationElementCollection sources = ts.ElementInformation.Properties["sources"].Value as ConfigurationElementCollection;
                foreach (ConfigurationElement ce in sources)
                {
                    if (((string)(ce.ElementInformation.Properties["name"].Value)).StartsWith(TRACESOURCEPREFIX))
                    {
                        // A repeated name makes Dictionary.Add throw, which is logged and rethrown
                        // below.
                        mTraceSources.Add((string)(ce.ElementInformation.Properties["name"].Value), new TraceSource((string)ce.ElementInformation.Properties["name"].Value));
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToEventLog(ex);
                // Rethrown so that Current or a reload handler sees the failure; when Current is
                // first built, mCurrent then stays null.
                throw;
            }
        }

        private void WriteToEventLog(Exception ex)
        {
            try
            {
                // Any failure here is swallowed, so the logger's own error path cannot throw to
                // its callers.
                EventLog.WriteEntry("Logging block", ex.ToString(), EventLogEntryType.Error);
            }
            catch { }
        }

    }
}
