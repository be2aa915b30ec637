using System.Text.RegularExpressions;

/// <summary>
/// Holds six regular expressions that are built once and shared through read-only static fields.
/// </summary>
internal static class PatternRegistry
{
    public static readonly Regex PrimaryPattern;
    public static readonly Regex SecondaryPattern;
    public static readonly Regex TertiaryPattern;
    public static readonly Regex QuaternaryPattern;
    public static readonly Regex QuinaryPattern;
    public static readonly Regex SenaryPattern;

    /// <summary>
    /// Runs once, before any field is first used. Each pattern text comes from Resources, and all
    /// six share one options value. A pattern that fails to parse makes the whole type unusable,
    /// surfacing as TypeInitializationException.
    /// </summary>
    static PatternRegistry()
    {
        PrimaryPattern = new Regex(Resources.GetString(36698), (RegexOptions)ArrayData.GetInt(5));
        SecondaryPattern = new Regex(Resources.GetString(36572), (RegexOptions)ArrayData.GetInt(5));
        TertiaryPattern = new Regex(Resources.GetString(36839), (RegexOptions)ArrayData.GetInt(5));
        QuaternaryPattern = new Regex(Resources.GetString(36469), (RegexOptions)ArrayData.GetInt(5));
        QuinaryPattern = new Regex(Resources.GetString(36825), (RegexOptions)ArrayData.GetInt(5));
        SenaryPattern = new Regex(Resources.GetString(36359), (RegexOptions)ArrayData.GetInt(5));
    }
}
