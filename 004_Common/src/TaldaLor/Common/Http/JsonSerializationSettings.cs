/*
 * Lazily builds and caches one shared Newtonsoft.Json settings object on first read; the setter
 * can replace it. Defaults write enums as names, embed type names and indent output.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TaldaLor.Common.Http
{
	/// <summary>
	/// Sets the serialization settings for json
	/// </summary>
	internal static class JsonSerializationSettings
	{
		private static JsonSerializerSettings _jsonSettings;
		internal static JsonSerializerSettings JsonSettings
		{
			get
			{
				// Assigning null makes the next read rebuild the defaults.
				if (_jsonSettings == null)
				{
					var jsonSettings = InitializeSettings();
					_jsonSettings = jsonSettings;
				}

				return _jsonSettings;
			}
			set
			{
				_jsonSettings = value;
			}
		}

		/// <summary>
		/// Initializes settings for JSON serialization
		/// </summary>
		private static JsonSerializerSettings InitializeSettings()
		{
			var settings = new JsonSerializerSettings();

			settings.Converters.Add(new StringEnumConverter());
			// Adds a $type entry to objects and collections.
			settings.TypeNameHandling = TypeNameHandling.All;

			settings.Formatting = Formatting.Indented;

			return settings;
		}
	}
}
