using System;

namespace TaldaLor.Common.Utils.CommonLogging
{
	/// <summary>
	/// Hands out a LogManagerFactory around Serilog's global logger, with the caller's type as source context.
	/// </summary>
	public static class LogManager
	{
		public static LogManagerFactory GetLogger<T>()
		{
			return GetLogger(typeof(T));
		}

		public static LogManagerFactory GetLogger(Type type)
		{
			return new LogManagerFactory(Serilog.Log.ForContext(type));
		}
	}
}
