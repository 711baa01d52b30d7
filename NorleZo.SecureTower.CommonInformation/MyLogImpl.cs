using System;
using System.Globalization;
using log4net;
using log4net.Core;
using log4net.Util;

namespace NorleZo.SecureTower.CommonInformation
{
    /// <summary>
    /// ILog over a log4net logger that names Log as the boundary of the call stack, so the caller
    /// that the file layout prints is the code that called Log, not Log itself.
    /// </summary>
    public class MyLogImpl : LoggerWrapperImpl, ILog
    {
        /// <summary>
        /// log4net locates the caller as the first frame above the last frame of this type. It must
        /// stay the Log class that callers call, or the printed location becomes Log itself.
        /// </summary>
        private static readonly Type DeclaringType = typeof(Log);

        public MyLogImpl(ILogger logger) : base(logger)
        {
        }

        public bool IsDebugEnabled
        {
            // True when the logger's effective level is Debug or finer. Only the Format overloads
            // check it first.
            get { return Logger.IsEnabledFor(Level.Debug); }
        }

        public void Debug(object message)
        {
            // No level check here, because the logger drops the event itself. The message object
            // is handed over as it is and rendered only if the event is logged.
            Logger.Log(DeclaringType, Level.Debug, message, null);
        }

        public void Debug(object message, Exception exception)
        {
            Logger.Log(DeclaringType, Level.Debug, message, exception);
        }

        public void DebugFormat(string format, params object[] args)
        {
            // Without a provider, formatting uses the invariant culture, so 1.5 prints as "1.5" in
            // every locale, never "1,5".
            DebugFormat(CultureInfo.InvariantCulture, format, args);
        }

        public void DebugFormat(string format, object arg0)
        {
            // The fixed-arity overloads all end in the provider overload and its params array.
            DebugFormat(CultureInfo.InvariantCulture, format, arg0);
        }

        public void DebugFormat(string format, object arg0, object arg1)
        {
            DebugFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
        }

        public void DebugFormat(string format, object arg0, object arg1, object arg2)
        {
            DebugFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
        }

        public void DebugFormat(IFormatProvider provider, string format, params object[] args)
        {
            // The check comes before SystemStringFormat is built, so a disabled level allocates
            // nothing. The format string is applied only when the event is rendered, not here.
            if (IsDebugEnabled)
            {
                // The exception is always null here. An Exception passed among the args appears
                // only as its formatted text.
                Logger.Log(DeclaringType, Level.Debug, new SystemStringFormat(provider, format, args), null);
            }
        }

        public bool IsInfoEnabled
        {
            get { return Logger.IsEnabledFor(Level.Info); }
        }

        public void Info(object message)
        {
            Logger.Log(DeclaringType, Level.Info, message, null);
        }

        public void Info(object message, Exception exception)
        {
            Logger.Log(DeclaringType, Level.Info, message, exception);
        }

        public void InfoFormat(string format, params object[] args)
        {
            InfoFormat(CultureInfo.InvariantCulture, format, args);
        }

        public void InfoFormat(string format, object arg0)
        {
            InfoFormat(CultureInfo.InvariantCulture, format, arg0);
        }

        public void InfoFormat(string format, object arg0, object arg1)
        {
            InfoFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
        }

        public void InfoFormat(string format, object arg0, object arg1, object arg2)
        {
            InfoFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Same as DebugFormat, at Info level.
        /// </summary>
        public void InfoFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (IsInfoEnabled)
            {
                Logger.Log(DeclaringType, Level.Info, new SystemStringFormat(provider, format, args), null);
            }
        }

        public bool IsWarnEnabled
        {
            get { return Logger.IsEnabledFor(Level.Warn); }
        }

        public void Warn(object message)
        {
            Logger.Log(DeclaringType, Level.Warn, message, null);
        }

        public void Warn(object message, Exception exception)
        {
            Logger.Log(DeclaringType, Level.Warn, message, exception);
        }

        public void WarnFormat(string format, params object[] args)
        {
            WarnFormat(CultureInfo.InvariantCulture, format, args);
        }

        public void WarnFormat(string format, object arg0)
        {
            WarnFormat(CultureInfo.InvariantCulture, format, arg0);
        }

        public void WarnFormat(string format, object arg0, object arg1)
        {
            WarnFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
        }

        public void WarnFormat(string format, object arg0, object arg1, object arg2)
        {
            WarnFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Same as DebugFormat, at Warn level.
        /// </summary>
        public void WarnFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (IsWarnEnabled)
            {
                Logger.Log(DeclaringType, Level.Warn, new SystemStringFormat(provider, format, args), null);
            }
        }

        public bool IsErrorEnabled
        {
            get { return Logger.IsEnabledFor(Level.Error); }
        }

        public void Error(object message)
        {
            Logger.Log(DeclaringType, Level.Error, message, null);
        }

        public void Error(object message, Exception exception)
        {
            Logger.Log(DeclaringType, Level.Error, message, exception);
        }

        public void ErrorFormat(string format, params object[] args)
        {
            ErrorFormat(CultureInfo.InvariantCulture, format, args);
        }

        public void ErrorFormat(string format, object arg0)
        {
            ErrorFormat(CultureInfo.InvariantCulture, format, arg0);
        }

        public void ErrorFormat(string format, object arg0, object arg1)
        {
            ErrorFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
        }

        public void ErrorFormat(string format, object arg0, object arg1, object arg2)
        {
            ErrorFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Same as DebugFormat, at Error level.
        /// </summary>
        public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (IsErrorEnabled)
            {
                Logger.Log(DeclaringType, Level.Error, new SystemStringFormat(provider, format, args), null);
            }
        }

        public bool IsFatalEnabled
        {
            get { return Logger.IsEnabledFor(Level.Fatal); }
        }

        public void Fatal(object message)
        {
            Logger.Log(DeclaringType, Level.Fatal, message, null);
        }

        public void Fatal(object message, Exception exception)
        {
            Logger.Log(DeclaringType, Level.Fatal, message, exception);
        }

        public void FatalFormat(string format, params object[] args)
        {
            FatalFormat(CultureInfo.InvariantCulture, format, args);
        }

        public void FatalFormat(string format, object arg0)
        {
            FatalFormat(CultureInfo.InvariantCulture, format, arg0);
        }

        public void FatalFormat(string format, object arg0, object arg1)
        {
            FatalFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
        }

        public void FatalFormat(string format, object arg0, object arg1, object arg2)
        {
            FatalFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Same as DebugFormat, at Fatal level.
        /// </summary>
        public void FatalFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (IsFatalEnabled)
            {
                Logger.Log(DeclaringType, Level.Fatal, new SystemStringFormat(provider, format, args), null);
            }
        }
    }
}
