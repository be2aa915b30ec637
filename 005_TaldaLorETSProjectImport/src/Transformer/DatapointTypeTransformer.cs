/*
 * Converts imported datapoint types into EtsDatapointType objects, each holding its subtypes as
 * further EtsDatapointType entries whose number joins the parent's number with the subtype's.
 */
using TaldaLor.ETS.Project.Import.ETS.Model;
using TaldaLor.ETS.Project.Import.Model;
using System.Collections.Generic;

namespace TaldaLor.ETS.Project.Import.Transformer
{
    internal static class DatapointTypeTransformer
    {
        internal static List<EtsDatapointType> CreateEtsDatapointTypes(IEnumerable<DatapointType> datapointTypes)
        {
            var result = new List<EtsDatapointType>();

            foreach (var datapointType in datapointTypes)
            {
                // The returned sequence is lazy: subtype entries are built, and SizeInBit parsed,
                // only when it is enumerated.
                var subtypes = CreateEtsDatapointSubtypes(datapointType);

                result.Add(new EtsDatapointType(datapointType, subtypes));
            }

            return result;
        }

        private static IEnumerable<EtsDatapointType> CreateEtsDatapointSubtypes(DatapointType datapointType)
        {
            foreach (var datapointSubtype in datapointType.DatapointSubtypes)
            {
                // Every subtype takes its size from the parent's SizeInBit, so a non-numeric value
                // makes int.Parse throw a FormatException.
                yield return new EtsDatapointType
                {
                    Id = datapointSubtype.Id,
                    Name = datapointSubtype.Name,
                    Description = datapointSubtype.Text,
                    Number = ConvertDpstNumber(datapointType, datapointSubtype),
                    Size = int.Parse(datapointType.SizeInBit),
                };
            }
        }

        private static string ConvertDpstNumber(DatapointType datapointType, DatapointSubtype datapointSubtype)
        {
            var number = default(string);

            // For example, type number "9" and subtype number "1" give "9-001"; subtype numbers
            // longer than three characters are kept whole.
            number = datapointType.Number + "-" + datapointSubtype.Number.PadLeft(3, '0');

            return number;
        }
    }
}
