/*
 * Wraps a Serilog logger and forwards each call to the level of the same name, with Info mapped to
 * Information and Warn to Warning. Verbose and Debug pass the message template and property values
 * through untouched. Info, Warn, Error and Fatal first run the template through EncodeMailAddress
 * and the values through RemoveEmailFromPropertyValues, which applies the same rewriting to each
 * string element. The generic overloads of these masking levels gather their values into an object
 * array, so they reach Serilog through its params overloads rather than its generic ones. The
 * Format methods at the end reuse the array-taking Debug, Info and Warn overloads.
 */
using System;
using System.Linq;
using ILogger = Serilog.ILogger;

namespace TaldaLor.Common.Utils.CommonLogging
{
	public class LogManagerFactory
	{
		/// <summary>
		/// Set only by the internal constructor and never reassigned. No null check is made, so a
		/// null logger shows up as a NullReferenceException on the first logging call.
		/// </summary>
		private ILogger Logger;
		/// <summary>
		/// Internal, so instances are created only from within this assembly, which decides which
		/// Serilog logger backs each wrapper.
		/// </summary>
		internal LogManagerFactory(ILogger logger)
		{
			Logger = logger;
		}

		/// <summary>
		/// Rewrites text with six regular expressions from PatternRegistry, in a fixed order. Each
		/// step runs on the output of the step before it, so reordering the steps or inserting one
		/// between them changes what later patterns see. A null or empty string is returned as it
		/// came in.
		/// </summary>
		private string EncodeMailAddress(string text)
		{
			if (String.IsNullOrEmpty(text))
				return text;

			try
			{
				// Whole matches become the fixed string "***@***.***".
				text = PatternRegistry.PrimaryPattern.Replace(text, "***@***.***");
				text = PatternRegistry.SecondaryPattern.Replace(text, "-");
				// The evaluator keeps everything before the first '@' of the match and replaces
				// the rest, so a match of "name@host" becomes "name@***.***". If a match held no
				// '@', split[0] is the whole match and "@***.***" is still appended.
				text = PatternRegistry.TertiaryPattern.Replace(text, match =>
				{
					string[] split = match.Value.Split('@');
					return split[0] + "@***.***";
				});
				text = PatternRegistry.QuaternaryPattern.Replace(text, "-");
				// "$1.." keeps the first capture group of each match and appends two dots,
				// dropping the rest of the match.
				text = PatternRegistry.QuinaryPattern.Replace(text, "$1..");
				text = PatternRegistry.SenaryPattern.Replace(text, "-");
				return text;
			}
			catch
			{
				// text is reassigned after each step, so when a step throws, the result is the
				// text as rewritten by the steps that finished before it, not the original input.
				return text;
			}
		}

		/// <summary>
		/// Returns the values to hand to Serilog as positional properties, with each string element
		/// run through EncodeMailAddress. Elements of other types keep their reference, so only a
		/// runtime type of string decides whether a value is masked. Example: [5, "x"] becomes a
		/// new array [5, EncodeMailAddress("x")].
		/// </summary>
		private object[] RemoveEmailFromPropertyValues(params object[] propertyValues)
		{
			// Null and empty arrays go back unchanged.
			if (propertyValues == null || propertyValues.Length == 0) return propertyValues;
			// When no element is a string, the caller's array itself is returned rather than a
			// copy, so nothing is allocated for purely non-string values.
			if (!propertyValues.Any(p => p is string)) return propertyValues;
			// Masking into a new array leaves the caller's params array as it was.
			var retVal = new object[propertyValues.Length];
			for (var i = 0; i < propertyValues.Length; i++)
			{
				// as yields null both for non-strings and for null elements, so null entries fall
				// into the else branch and are copied as null.
				var val = propertyValues[i] as string;
				if (val != null)
					retVal[i] = EncodeMailAddress(val);
				else
					retVal[i] = propertyValues[i];
			}

			return retVal;
		}

		/// <summary>
		/// Verbose overloads forward directly with no masking, so addresses in the template or in
		/// string values are logged as given.
		/// </summary>
		public void Verbose(string message)
		{
			Logger.Verbose(message);
		}

		/// <summary>
		/// The value goes to Serilog's generic overload, which keeps its type T instead of boxing
		/// it into an array.
		/// </summary>
		public void Verbose<T>(string message, T propertyValue)
		{
			Logger.Verbose(message, propertyValue);
		}

		public void Verbose<T0, T1>(string message, T0 propertyValue0, T1 propertyValue1)
		{
			Logger.Verbose(message, propertyValue0, propertyValue1);
		}

		public void Verbose<T0, T1, T2>(string message, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2)
		{
			Logger.Verbose(message, propertyValue0, propertyValue1, propertyValue2);
		}

		public void Verbose(string message, params object[] propertyValues)
		{
			Logger.Verbose(message, propertyValues);
		}

		/// <summary>
		/// Serilog takes the exception first. A call of Verbose("text", ex) binds here rather than
		/// to Verbose&lt;T&gt;, because C# prefers the non-generic overload when both match equally
		/// well.
		/// </summary>
		public void Verbose(string message, Exception exception)
		{
			Logger.Verbose(exception, message);
		}

		public void Verbose<T>(string message, Exception exception, T propertyValue)
		{
			Logger.Verbose<T>(exception, message, propertyValue);
		}

		public void Verbose<T0, T1>(string message, Exception exception, T0 propertyValue0, T1 propertyValue1)
		{
			Logger.Verbose<T0, T1>(exception, message, propertyValue0, propertyValue1);
		}

		public void Verbose<T0, T1, T2>(string message, Exception exception, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2)
		{
			Logger.Verbose<T0, T1, T2>(exception, message, propertyValue0, propertyValue1, propertyValue2);
		}

		public void Verbose(string message, Exception exception, params object[] propertyValues)
		{
			Logger.Verbose(exception, message, propertyValues);
		}


		/// <summary>
		/// Debug mirrors Verbose: every overload forwards unmasked at Debug level.
		/// </summary>
		public void Debug(string message)
		{
			Logger.Debug(message);
		}

		public void Debug<T>(string message, T propertyValue)
		{
			Logger.Debug(message, propertyValue);
		}

		public void Debug<T0, T1>(string message, T0 propertyValue0, T1 propertyValue1)
		{
			Logger.Debug(message, propertyValue0, propertyValue1);
		}

		public void Debug<T0, T1, T2>(string message, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2)
		{
			Logger.Debug(message, propertyValue0, propertyValue1, propertyValue2);
		}

		public void Debug(string message, params object[] propertyValues)
		{
			Logger.Debug(message, propertyValues);
		}

		public void Debug(string message, Exception exception)
		{
			Logger.Debug(exception, message);
		}

		public void Debug<T>(string message, Exception exception, T propertyValue)
		{
			Logger.Debug<T>(exception, message, propertyValue);
		}

		public void Debug<T0, T1>(string message, Exception exception, T0 propertyValue0, T1 propertyValue1)
		{
			Logger.Debug<T0, T1>(exception, message, propertyValue0, propertyValue1);
		}

		public void Debug<T0, T1, T2>(string message, Exception exception, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2)
		{
			Logger.Debug<T0, T1, T2>(exception, message, propertyValue0, propertyValue1, propertyValue2);
		}

		public void Debug(string message, Exception exception, params object[] propertyValues)
		{
			Logger.Debug(exception, message, propertyValues);
		}

		/// <summary>
		/// From here on the template itself is masked, so a placeholder name that one of the
		/// patterns matched would be rewritten and no longer line up with its value. Exception
		/// objects, where present, are passed through as they are.
		/// </summary>
		public void Info(string message)
		{
			Logger.Information(EncodeMailAddress(message));
		}

		/// <summary>
		/// params wraps the single value into a one-element object array, so a string T is masked
		/// and any other T is boxed and forwarded unchanged. The call then binds to Serilog's
		/// Information(string, params object[]).
		/// </summary>
		public void Info<T>(string message, T propertyValue)
		{
			Logger.Information(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue));
		}

		public void Info<T0, T1>(string message, T0 propertyValue0, T1 propertyValue1)
		{
			Logger.Information(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1));
		}

		public void Info<T0, T1, T2>(string message, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2)
		{
			Logger.Information(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1, propertyValue2));
		}

		public void Info(string message, params object[] propertyValues)
		{
			Logger.Information(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValues));
		}

		/// <summary>
		/// The exception is placed first, as Serilog's signature orders it, and only the template
		/// is masked.
		/// </summary>
		public void Info(string message, Exception exception)
		{
			Logger.Information(exception, EncodeMailAddress(message));
		}

		public void Info<T>(string message, Exception exception, T propertyValue)
		{
			Logger.Information(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue));
		}

		public void Info<T0, T1>(string message, Exception exception, T0 propertyValue0, T1 propertyValue1)
		{
			Logger.Information(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1));
		}

		public void Info<T0, T1, T2>(string message, Exception exception, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2)
		{
			Logger.Information(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1, propertyValue2));
		}

		public void Info(string message, Exception exception, params object[] propertyValues)
		{
			Logger.Information(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValues));
		}

		/// <summary>
		/// Warn overloads follow the Info pattern at Warning level, masking the template and string
		/// values.
		/// </summary>
		public void Warn(string message)
		{
			Logger.Warning(EncodeMailAddress(message));
		}

		public void Warn<T>(string message, T propertyValue)
		{
			Logger.Warning(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue));
		}

		public void Warn<T0, T1>(string message, T0 propertyValue0, T1 propertyValue1)
		{
			Logger.Warning(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1));
		}

		public void Warn<T0, T1, T2>(string message, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2)
		{
			Logger.Warning(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1, propertyValue2));
		}

		public void Warn(string message, params object[] propertyValues)
		{
			Logger.Warning(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValues));
		}

		public void Warn(string message, Exception exception)
		{
			Logger.Warning(exception, EncodeMailAddress(message));
		}

		public void Warn<T>(string message, Exception exception, T propertyValue)
		{
			Logger.Warning(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue));
		}

		public void Warn<T0, T1>(string message, Exception exception, T0 propertyValue0, T1 propertyValue1)
		{
			Logger.Warning(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1));
		}

		public void Warn<T0, T1, T2>(string message, Exception exception, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2)
		{
			Logger.Warning(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1, propertyValue2));
		}

		public void Warn(string message, Exception exception, params object[] propertyValues)
		{
			Logger.Warning(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValues));
		}

		/// <summary>
		/// Error overloads follow the same masking as Info, at Error level.
		/// </summary>
		public void Error(string message)
		{
			Logger.Error(EncodeMailAddress(message));
		}

		public void Error<T>(string message, T propertyValue)
		{
			Logger.Error(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue));
		}

		public void Error<T0, T1>(string message, T0 propertyValue0, T1 propertyValue1)
		{
			Logger.Error(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1));
		}

		public void Error<T0, T1, T2>(string message, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2)
		{
			Logger.Error(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1, propertyValue2));
		}

		public void Error(string message, params object[] propertyValues)
		{
			Logger.Error(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValues));
		}

		public void Error(string message, Exception exception)
		{
			Logger.Error(exception, EncodeMailAddress(message));
		}

		public void Error<T>(string message, Exception exception, T propertyValue)
		{
			Logger.Error(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue));
		}

		public void Error<T0, T1>(string message, Exception exception, T0 propertyValue0, T1 propertyValue1)
		{
			Logger.Error(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1));
		}

		public void Error<T0, T1, T2>(string message, Exception exception, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2)
		{
			Logger.Error(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1, propertyValue2));
		}

		public void Error(string message, Exception exception, params object[] propertyValues)
		{
			Logger.Error(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValues));
		}

		/// <summary>
		/// Fatal overloads follow the same masking as Info, at Fatal level.
		/// </summary>
		public void Fatal(string message)
		{
			Logger.Fatal(EncodeMailAddress(message));
		}

		public void Fatal<T>(string message, T propertyValue)
		{
			Logger.Fatal(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue));
		}

		public void Fatal<T0, T1>(string message, T0 propertyValue0, T1 propertyValue1)
		{
			Logger.Fatal(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1));
		}

		public void Fatal<T0, T1, T2>(string message, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2)
		{
			Logger.Fatal(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1, propertyValue2));
		}

		public void Fatal(string message, params object[] propertyValues)
		{
			Logger.Fatal(EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValues));
		}

		public void Fatal(string message, Exception exception)
		{
			Logger.Fatal(exception, EncodeMailAddress(message));
		}

		public void Fatal<T>(string message, Exception exception, T propertyValue)
		{
			Logger.Fatal(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue));
		}

		public void Fatal<T0, T1>(string message, Exception exception, T0 propertyValue0, T1 propertyValue1)
		{
			Logger.Fatal(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1));
		}

		public void Fatal<T0, T1, T2>(string message, Exception exception, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2)
		{
			Logger.Fatal(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValue0, propertyValue1, propertyValue2));
		}

		public void Fatal(string message, Exception exception, params object[] propertyValues)
		{
			Logger.Fatal(exception, EncodeMailAddress(message), RemoveEmailFromPropertyValues(propertyValues));
		}

		/// <summary>
		/// Format-style calls: {0}, {1} ... bind by position, as Serilog binds them, and Info and
		/// Warn mask as their plain forms do.
		/// </summary>
		public void DebugFormat(string format, params object[] args)
		{
			// args binds to Debug(string, params object[]) in its normal form, so the array's
			// elements become the positional values and nothing is masked.
			Debug(format, args);
		}

		public void InfoFormat(string format, params object[] args)
		{
			// Binds to Info(string, params object[]), so the format string and each string in args
			// are masked before logging.
			Info(format, args);
		}

		public void WarnFormat(string format, params object[] args)
		{
			Warn(format, args);
		}
	}
}
