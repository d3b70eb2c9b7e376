/*
 * Stores the logging and publishing options given to the constructor in private fields; the
 * constructor does nothing else with them.
 */
using BridgeBase.Interfaces;


namespace BridgeBase
{
	public class ConditionalPublishing
	{
		private bool _logTiming;
		private Logging _log;
		private bool _logInformation;
		private bool _ignoreUnusedConditions;
		private bool _authorFlag;
		private bool _useAspCache;

		public ConditionalPublishing(bool logTiming, Logging log, bool logInformation, string xmlInputFile, bool ignoreUnusedConditions, bool authorFlag, bool useAspCache)
		{
			_logTiming = logTiming;
			_log = log;
			_logInformation = logInformation;
			_authorFlag = authorFlag;
			_ignoreUnusedConditions = ignoreUnusedConditions;
			_useAspCache = useAspCache;
		}
	}
}
