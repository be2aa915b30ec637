using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Region codes of DPT 234.002 (ISO 3166 alpha-2, upper case) with their English names, read
    /// from the platform's region data.
    /// </summary>
    public static class DPTRegionCodeAlpha2ASCII
    {
        internal static readonly Dictionary<string, string> REGIN_CODE_ALPHA2_ASCII = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
            .Select(culture => new RegionInfo(culture.Name))
            .Where(region => region.TwoLetterISORegionName.All(char.IsLetter))
            .GroupBy(region => region.TwoLetterISORegionName)
            .ToDictionary(group => group.Key, group => group.First().EnglishName);
    }
}
