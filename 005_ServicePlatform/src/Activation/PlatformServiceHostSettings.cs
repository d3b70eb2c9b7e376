/*
 * Holds the log-level specifier factory and the unhandled-exception logger used by the host's
 * logging behavior. New instances start with process-wide defaults. Setters work until
 * MakeReadOnly is called; after that every setter throws, and nothing makes the object writable
 * again.
 */
using System;
using ServicePlatform.Channels;

namespace ServicePlatform.Activation
{
  public class PlatformServiceHostSettings
  {
    private static readonly LogLevelSpecifierFactory DefaultLogLevelSpecifierFactory;
    private static readonly IUnhandledExceptionLogger DefaultUnhandledExceptionLogger;
    private LogLevelSpecifierFactory _logLevelSpecifierFactory;

    private IUnhandledExceptionLogger _unhandledExceptionLogger;
    private bool _readOnly;

    static PlatformServiceHostSettings()
    {
      // The default factory delegate picks an MSMQ-aware specifier when the endpoint's binding
      // contains an MSMQ binding element, and a plain specifier otherwise.
      DefaultLogLevelSpecifierFactory = new LogLevelSpecifierFactory(new DefaultLogLevelSpecifierFactory().Create);
      DefaultUnhandledExceptionLogger = new DefaultUnhandledExceptionLogger();
    }

    public PlatformServiceHostSettings()
    {
      _logLevelSpecifierFactory = DefaultLogLevelSpecifierFactory;
      _unhandledExceptionLogger = DefaultUnhandledExceptionLogger;
    }

    public LogLevelSpecifierFactory LogLevelSpecifierFactory
    {
      get { return _logLevelSpecifierFactory; }
      set
      {
        ValidateWriteable();
        _logLevelSpecifierFactory = value;
      }
    }

    public IUnhandledExceptionLogger UnhandledExceptionLogger
    {
      get { return _unhandledExceptionLogger;}
      set
      {
        ValidateWriteable();
        _unhandledExceptionLogger = value;
      }
    }

    public void MakeReadOnly()
    {
      _readOnly = true;
    }
    
    private void ValidateWriteable()
    {
      if (_readOnly)
      {
        throw new InvalidOperationException("Settings cannot be changed when this object is read-only.");
      }
    }
  }
}
