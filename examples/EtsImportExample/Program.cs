/*
 * Imports an ETS project from the path given as the first argument, using an optional password
 * from the second. For a .knxproj file it first reports whether the file is password protected and
 * shows its project GUID. It then prints the project, walking areas, lines, devices and their
 * datapoints, and finally the nested group ranges. The exit code is 0 on success; it is 1 for a
 * missing argument, a null import or an EtsImportException. Any other exception is not caught.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaldaLor.ETS.Project.Import;
using TaldaLor.ETS.Project.Import.Exceptions;
using TaldaLor.ETS.Project.Import.Model;

namespace EtsImportExample
{
    /// <summary>
    /// Imports an ETS export (.knxproj or .esf) with Importer and prints the topology and the group ranges.
    /// Usage: EtsImportExample &lt;file.knxproj|file.esf&gt; [password]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: EtsImportExample <file.knxproj|file.esf> [password]");
                return 1;
            }
            string file = args[0];
            // Without a second argument, the password stays null and is passed on as null.
            string password = args.Length > 1 ? args[1] : null;
            try
            {
                // The extension check ignores case, so ".KNXPROJ" matches too; .esf files skip the
                // protection and GUID calls.
                if (file.EndsWith(".knxproj", StringComparison.OrdinalIgnoreCase))
                {
                    Console.WriteLine($"Password protected: {Importer.IsPasswordProtected(file)}");
                    Console.WriteLine($"Project GUID: {Importer.GetProjectGuid(file, password)}");
                }
                EtsProjectData data = Importer.Import(file, password);
                if (data == null)
                {
                    Console.WriteLine("Nothing imported: the file is neither .knxproj nor .esf.");
                    return 1;
                }
                Console.WriteLine($"Project: {data.ProjectInformation.Name}, address style {data.ProjectInformation.GroupAddressStyle}");
                // A null Topology or a null Areas list both fall back to an empty list, so no
                // areas are printed.
                foreach (EtsArea area in data.Topology?.Areas ?? new List<EtsArea>())
                {
                    Console.WriteLine($"Area {area.Address} {area.Name}");
                    foreach (EtsLine line in area.Lines)
                    {
                        Console.WriteLine($"  Line {area.Address}.{line.Address} {line.Name}");
                        foreach (EtsDevice device in line.Devices)
                        {
                            EtsIndividualAddress address = device.PhysicalAddress;
                            // A device without a device number prints as, for example, "1.1.- Name
                            // (Type)".
                            Console.WriteLine($"    Device {address.Area}.{address.Line}.{address.DeviceAddress?.ToString() ?? "-"} {device.Name} ({device.DeviceType})");
                            foreach (EtsDatapoint datapoint in device.Datapoints)
                                Console.WriteLine($"      {datapoint.Name}: {datapoint.DatapointType?.Id ?? "no DPT"} -> {string.Join(", ", datapoint.GroupAddresses.Select(x => x.Address))}");
                        }
                    }
                }
                PrintRanges(data.GroupRanges, "");
                return 0;
            }
            catch (EtsImportException ex)
            {
                Console.WriteLine($"{ex.GetType().Name}: {ex.Message}");
                return 1;
            }
        }

        /// <summary>
        /// Each level of nesting adds two spaces of indent. A null list prints nothing, which ends
        /// the recursion at ranges whose GroupRanges is null.
        /// </summary>
        private static void PrintRanges(IEnumerable<EtsGroupRange> ranges, string indent)
        {
            foreach (EtsGroupRange range in ranges ?? Enumerable.Empty<EtsGroupRange>())
            {
                Console.WriteLine($"{indent}Group range {range.Name}");
                foreach (EtsGroupAddress groupAddress in range.GroupAddresses ?? new List<EtsGroupAddress>())
                    Console.WriteLine($"{indent}  {groupAddress.Address} {groupAddress.Name}, length {groupAddress.Length}, {groupAddress.DatapointType?.Id ?? "no DPT"}");
                PrintRanges(range.GroupRanges, indent + "  ");
            }
        }
    }
}
