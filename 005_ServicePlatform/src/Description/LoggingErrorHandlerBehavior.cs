/*
 * Error handler behavior whose handler logs unhandled exceptions. For each endpoint it asks the
 * log-level factory delegate for a specifier chosen for that endpoint and dispatcher. It pairs
 * that specifier with the shared logger in a new LoggingErrorHandler.
 */
using System;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using ServicePlatform.Channels;

namespace ServicePlatform.Description
{
    internal class LoggingErrorHandlerBehavior
        : ErrorHandlerBehaviorBase, ILoggingErrorHandlerBehavior
    {
        /// <summary>
        /// Both arguments are required; every handler built by this behavior shares the one logger.
        /// </summary>
        public LoggingErrorHandlerBehavior(
            LogLevelSpecifierFactory logLevelSpecifierFactory,
            IUnhandledExceptionLogger logger)
        {
            if (logLevelSpecifierFactory == null)
            {
                throw new ArgumentNullException("logLevelSpecifierFactory");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            _logLevelSpecifierFactory = logLevelSpecifierFactory;
            _logger = logger;
        }

        protected override IErrorHandler Create(
            ServiceEndpoint endpoint,
            EndpointDispatcher endpointDispatcher)
        {
            // Called once per endpoint during dispatch setup, so the factory can return a
            // different specifier per endpoint.
            var logLevelSpecifier =
                _logLevelSpecifierFactory.Invoke(endpoint, endpointDispatcher);
            return new LoggingErrorHandler(logLevelSpecifier, _logger);
        }

        private readonly LogLevelSpecifierFactory _logLevelSpecifierFactory;
        private readonly IUnhandledExceptionLogger _logger;
    }
}
