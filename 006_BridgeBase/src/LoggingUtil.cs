/*
 * Wraps a Logging instance so callers can log information, errors and timings without checking
 * flags themselves. Information is written only when the info flag is on, errors whenever a log
 * exists, and timers run only when the timing flag is on.
 */
using System.Diagnostics;
using BridgeBase;

namespace BridgeBase
{
    public class LoggingUtil
    {
        private readonly Logging _Log;
        private readonly bool _LogInfo;
        private readonly bool _LogTiming;

        /// <summary>
        /// Builds a Configuration, which reads the application settings under its mutex, only to
        /// create the Logging.
        /// </summary>
        public LoggingUtil(bool logInfo, bool logTiming)
        {
            var config = new Configuration();
            _Log = new Logging(config);
            _LogTiming = logTiming;
            _LogInfo = logInfo;
        }

        public LoggingUtil(Logging log, bool logInfo, bool logTiming)
        {
            _Log = log;
            _LogInfo = logInfo;
            _LogTiming = logTiming;
        }

        #region timing

        //all timings 

        public void StartTimer(Stopwatch timer)
        {
            if (_LogTiming)
            {
                timer.Start();
            }
        }

        public void LogInformation(object o, string msg, Logging.Severity severity)
        {
            if (_Log != null && _LogInfo)
            {
                _Log.Information(o, msg, severity);
            }
        }

        public void LogError(object o, string msg)
        {
            if (_Log != null)
            {
                _Log.Error(o, msg);
            }
        }

        /// <summary>
        /// Stops the timer and logs only when both flags are on; with timing on and info off, the
        /// timer keeps running.
        /// </summary>
        public void StopTimerAndLog(object o, Stopwatch timer, string msg, Logging.Severity severity = Logging.Severity.FunctionInfo)
        {
            if (_LogInfo && _LogTiming)
            {
                timer.Stop();
                _Log.Information(o, msg, severity);
            }
        }

        /// <summary>
        /// Restarts from zero for the next measured section; does nothing when timing is off.
        /// </summary>
        public void ResetAndStartTimer(Stopwatch timer)
        {
            if (_LogTiming)
            {
                timer.Reset();
                timer.Start();
            }
        }

        #endregion
    }
}
