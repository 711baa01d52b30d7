/*
 * Builds one process-wide log4net logger on the first read of MainLog and routes every call
 * through it. The constructor creates a coloured console appender and a file appender at LogPath,
 * activates both, and attaches them to the default repository's root logger. It then wraps a
 * logger from that repository as the ILog that every level method and enabled-check forwards to.
 * LogPath must be set before MainLog is first read, because the file target is fixed when the
 * instance is built.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Core;
using log4net.Config;
using log4net.Appender;
using log4net.Layout;
using System.Diagnostics;

namespace NorleZo.SecureTower.CommonInformation
{
    public class Log
    {
        /// <summary>
        /// Null until the first MainLog read, then the single shared instance for the process.
        /// </summary>
        private static Log _instance;
        private static readonly object _instanceLock = new object();
        /// <summary>
        /// The wrapped logger that all forwarding members below call.
        /// </summary>
        private readonly ILog _mainLog;

        private static readonly string _configPath = Path.Combine(ProjectCommonInformation.DataPath, "log4net.config");
        /// <summary>
        /// Default target is the data folder plus the executable's file name and ".log", so
        /// Tower.exe logs to Tower.exe.log there.
        /// </summary>
        private static string _logPath = Path.Combine(ProjectCommonInformation.DataPath, string.Format("{0}.log", Path.GetFileName(System.Windows.Forms.Application.ExecutablePath)));

        private Log()
        {
            // %-5level left-justifies the level and pads it to five characters, so an info line
            // prints as "INFO  started".
            PatternLayout infoLayout = new PatternLayout("%-5level %message%newline");
            ColoredConsoleAppender consoleAppender = new ColoredConsoleAppender()
            {
                Layout = infoLayout
            };
            // log4net applies the properties set above only when ActivateOptions runs, so it must
            // come before the appender is attached.
            consoleAppender.ActivateOptions();

            // File lines add a timestamp and the caller's class and method (%C.%M), which log4net
            // takes from the call's location info.
            PatternLayout fileLayout = new PatternLayout("%d %-5level [%C.%M] %message%newline");
            // With AppendToFile this header is written ahead of the appender's output, marking
            // where a new run's lines begin in the shared file.
            fileLayout.Header = Environment.NewLine + "==========================================" + Environment.NewLine;
            // AppendToFile keeps earlier runs, ImmediateFlush flushes after each event, and
            // MinimalLock holds the file open only while writing each event, so other processes
            // can reach it between writes.
            FileAppender fileAppender = new FileAppender()
            {
                AppendToFile = true,
                File = LogPath,
                ImmediateFlush = true,
                LockingModel = new FileAppender.MinimalLock(),
                Name = "FileAppender",
                Layout = fileLayout,

            };

            // Opens the target using LogPath as it is now, so later changes to LogPath don't move
            // it.
            fileAppender.ActivateOptions();

            // Tell log4net to use this new object
            BasicConfigurator.Configure(fileAppender);

            // Each Configure call adds its appender to the root logger of the default repository,
            // so every event goes to both the file and the console.
            BasicConfigurator.Configure(consoleAppender);

            // The repository is picked by the assembly of the method that invoked this
            // constructor, which is the MainLog getter; the logger is named after the Log type.
            ILogger logger = LoggerManager.GetLogger(Assembly.GetCallingAssembly(), typeof (Log));
            _mainLog = new MyLogImpl(logger);
        }

        public static Log MainLog
        {
            get
            {
                // The first access builds and registers the appenders. Later accesses reuse that
                // instance, and the lock keeps two threads from registering them twice.
                lock (_instanceLock)
                {
                    if (_instance == null)
                    {
                        _instance = new Log();
                    }
                }
                return _instance;
            }
        }

        //Specifying the log path
        public static string LogPath
        {
            get { return _logPath; }
            // The setter does no checks and only takes effect if it runs before the first MainLog
            // read.
            set { _logPath = value; }
        }

        /// <summary>
        /// Exposes the raw ILog for members this class doesn't forward.
        /// </summary>
        public ILog Logger
        {
            get { return _mainLog; }
        }

        /// <summary>
        /// Lets callers skip building costly messages when a level is off; each of these checks
        /// asks the wrapped logger.
        /// </summary>
        public bool IsDebugEnabled
        {
            get { return _mainLog.IsDebugEnabled; }
        }

        public bool IsInfoEnabled
        {
            get { return _mainLog.IsInfoEnabled; }
        }

        public bool IsWarnEnabled
        {
            get { return _mainLog.IsWarnEnabled; }
        }

        public bool IsErrorEnabled
        {
            get { return _mainLog.IsErrorEnabled; }
        }

        public bool IsFatalEnabled
        {
            get { return _mainLog.IsFatalEnabled; }
        }

        /// <summary>
        /// Each level has the same overload set: a message, a message plus an exception, and Format
        /// variants, all passed unchanged to _mainLog.
        /// </summary>
        public void Debug(object message)
        {
            _mainLog.Debug(message);
        }

        /// <summary>
        /// Neither layout has an exception pattern, so log4net writes the exception text after the
        /// formatted line.
        /// </summary>
        public void Debug(object message, Exception exception)
        {
            _mainLog.Debug(message, exception);
        }

        public void DebugFormat(string format, params object[] args)
        {
            _mainLog.DebugFormat(format, args);
        }

        public void DebugFormat(string format, object arg0)
        {
            _mainLog.DebugFormat(format, arg0);
        }

        public void DebugFormat(string format, object arg0, object arg1)
        {
            _mainLog.DebugFormat(format, arg0, arg1);
        }

        public void DebugFormat(string format, object arg0, object arg1, object arg2)
        {
            _mainLog.DebugFormat(format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Like the other Format overloads it uses String.Format placeholders, but formats them
        /// with the given provider, such as a culture.
        /// </summary>
        public void DebugFormat(IFormatProvider provider, string format, params object[] args)
        {
            _mainLog.DebugFormat(provider, format, args);
        }

        public void Info(object message)
        {
            _mainLog.Info(message);
        }

        public void Info(object message, Exception exception)
        {
            _mainLog.Info(message, exception);
        }

        public void InfoFormat(string format, params object[] args)
        {
            _mainLog.InfoFormat(format, args);
        }

        public void InfoFormat(string format, object arg0)
        {
            _mainLog.InfoFormat(format, arg0);
        }

        public void InfoFormat(string format, object arg0, object arg1)
        {
            _mainLog.InfoFormat(format, arg0, arg1);
        }

        public void InfoFormat(string format, object arg0, object arg1, object arg2)
        {
            _mainLog.InfoFormat(format, arg0, arg1, arg2);
        }

        public void InfoFormat(IFormatProvider provider, string format, params object[] args)
        {
            _mainLog.InfoFormat(provider, format, args);
        }

        public void Warn(object message)
        {
            _mainLog.Warn(message);
        }

        public void Warn(object message, Exception exception)
        {
            _mainLog.Warn(message, exception);
        }

        public void WarnFormat(string format, params object[] args)
        {
            _mainLog.WarnFormat(format, args);
        }

        public void WarnFormat(string format, object arg0)
        {
            _mainLog.WarnFormat(format, arg0);
        }

        public void WarnFormat(string format, object arg0, object arg1)
        {
            _mainLog.WarnFormat(format, arg0, arg1);
        }

        public void WarnFormat(string format, object arg0, object arg1, object arg2)
        {
            _mainLog.WarnFormat(format, arg0, arg1, arg2);
        }

        public void WarnFormat(IFormatProvider provider, string format, params object[] args)
        {
            _mainLog.WarnFormat(provider, format, args);
        }

        public void Error(object message)
        {
            _mainLog.Error(message);
        }

        public void Error(object message, Exception exception)
        {
            _mainLog.Error(message, exception);
        }

        public void ErrorFormat(string format, params object[] args)
        {
            _mainLog.ErrorFormat(format, args);
        }

        public void ErrorFormat(string format, object arg0)
        {
            _mainLog.ErrorFormat(format, arg0);
        }

        public void ErrorFormat(string format, object arg0, object arg1)
        {
            _mainLog.ErrorFormat(format, arg0, arg1);
        }

        public void ErrorFormat(string format, object arg0, object arg1, object arg2)
        {
            _mainLog.ErrorFormat(format, arg0, arg1, arg2);
        }

        public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
        {
            _mainLog.ErrorFormat(provider, format, args);
        }

        public void Fatal(object message)
        {
            _mainLog.Fatal(message);
        }

        public void Fatal(object message, Exception exception)
        {
            _mainLog.Fatal(message, exception);
        }

        public void FatalFormat(string format, params object[] args)
        {
            _mainLog.FatalFormat(format, args);
        }

        public void FatalFormat(string format, object arg0)
        {
            _mainLog.FatalFormat(format, arg0);
        }

        public void FatalFormat(string format, object arg0, object arg1)
        {
            _mainLog.FatalFormat(format, arg0, arg1);
        }

        public void FatalFormat(string format, object arg0, object arg1, object arg2)
        {
            _mainLog.FatalFormat(format, arg0, arg1, arg2);
        }

        public void FatalFormat(IFormatProvider provider, string format, params object[] args)
        {
            _mainLog.FatalFormat(provider, format, args);
        }
    }
}
