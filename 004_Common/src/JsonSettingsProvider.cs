/*
 * Provides one shared Newtonsoft.Json settings object, built on first read with enums written as
 * their names, indented output and automatic type names, and replaceable by callers through the
 * setter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

internal static class JsonSettingsProvider
{
    private static JsonSerializerSettings _defaultSerializerSettings;

    internal static JsonSerializerSettings JsonSettings
    {
        get
        {
            var settings = _defaultSerializerSettings;

            if (settings == null)
            {
                settings = CreateDefaultSerializationSettings();

                _defaultSerializerSettings = settings;
            }

            return settings;
        }
        // Assigning null makes the next read build and store a fresh default instance.
        set { _defaultSerializerSettings = value; }
    }

    private static JsonSerializerSettings CreateDefaultSerializationSettings()
    {
        var settings = new JsonSerializerSettings();

        settings.Converters.Add(new StringEnumConverter());

        settings.Formatting = Formatting.Indented;

        settings.TypeNameHandling = TypeNameHandling.Auto;

        return settings;
    }
}
