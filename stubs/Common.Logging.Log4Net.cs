// Stand-in for the Common.Logging.Log4Net adapter package (not served): a Common.Logging factory
// adapter that configures log4net from the "configFile" property ("configType" FILE-WATCH also
// watches the file for changes) and writes every Common.Logging call through a log4net logger.
namespace Common.Logging.Log4Net
{
    using System;
    using System.IO;
    using System.Reflection;
    using Common.Logging.Configuration;
    using Common.Logging.Factory;
    using log4net.Core;

    public class Log4NetLoggerFactoryAdapter : AbstractCachingLoggerFactoryAdapter
    {
        private readonly Assembly repositoryAssembly = Assembly.GetEntryAssembly() ?? typeof(Log4NetLoggerFactoryAdapter).Assembly;

        public Log4NetLoggerFactoryAdapter(NameValueCollection properties) : base(true)
        {
            var repository = log4net.LogManager.GetRepository(this.repositoryAssembly);
            var configFile = new FileInfo(properties["configFile"]);
            // In this stub, every configType other than FILE-WATCH, including INLINE and EXTERNAL,
            // reads configFile. The public adapter configures log4net from the application
            // configuration for INLINE and leaves it untouched for EXTERNAL.
            if (properties["configType"] == "FILE-WATCH")
            {
                log4net.Config.XmlConfigurator.ConfigureAndWatch(repository, configFile);
            }
            else
            {
                log4net.Config.XmlConfigurator.Configure(repository, configFile);
            }
        }

        protected override ILog CreateLogger(string name)
        {
            return new Log4NetLogger(log4net.LogManager.GetLogger(this.repositoryAssembly, name).Logger);
        }
    }

    internal class Log4NetLogger : AbstractLogger
    {
        private readonly ILogger logger;

        public Log4NetLogger(ILogger logger)
        {
            this.logger = logger;
        }

        private static Level ToLevel(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Trace: return Level.Trace;
                case LogLevel.Debug: return Level.Debug;
                case LogLevel.Info: return Level.Info;
                case LogLevel.Warn: return Level.Warn;
                case LogLevel.Error: return Level.Error;
                default: return Level.Fatal;
            }
        }

        protected override void WriteInternal(LogLevel level, object message, Exception exception)
        {
            this.logger.Log(typeof(AbstractLogger), ToLevel(level), message, exception);
        }

        public override bool IsTraceEnabled { get { return this.logger.IsEnabledFor(Level.Trace); } }
        public override bool IsDebugEnabled { get { return this.logger.IsEnabledFor(Level.Debug); } }
        public override bool IsInfoEnabled { get { return this.logger.IsEnabledFor(Level.Info); } }
        public override bool IsWarnEnabled { get { return this.logger.IsEnabledFor(Level.Warn); } }
        public override bool IsErrorEnabled { get { return this.logger.IsEnabledFor(Level.Error); } }
        public override bool IsFatalEnabled { get { return this.logger.IsEnabledFor(Level.Fatal); } }
    }
}
