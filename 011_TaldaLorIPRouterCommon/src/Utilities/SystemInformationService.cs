/*
 * Builds short display strings about the local machine by querying WMI: total installed memory,
 * the first processor's name, caption and manufacturer, and the operating system's caption,
 * version and architecture. The three methods share no state and can be called in any order. Each
 * one opens and disposes its own query.
 */
using System;
using System.Management;

namespace TaldaLor.IP.Router.Common.Utilities
{
    /// <summary>
    /// Kapselt die Abfrage der Systeminformationen.
    /// </summary>
    public static class SystemInformationService
    {
        /// <summary>
        /// Läd den physikallischen Speicher des Raechners.
        /// </summary>
        /// <returns>physikalische Speicher</returns>
        public static string GetPhysicalMemory()
        {
            var scope = new ManagementScope();
            var q = new ObjectQuery("SELECT Capacity FROM Win32_PhysicalMemory");
            using (var searcher = new ManagementObjectSearcher(scope, q))
            using (var collection = searcher.Get())
            {
                Int64 memSize = 0;
                Int64 mCap = 0;
                foreach (ManagementObject memory in collection)
                {
                    using (memory)
                    {
                        mCap = Convert.ToInt64(memory["Capacity"]);
                        memSize += mCap;
                    }
                }

                // Capacity is given per module in bytes, so the sum covers all modules, and
                // integer division truncates it to whole megabytes. For example, two
                // 8589934592-byte modules give 16384, returned as "16384 MB"; no modules gives "0
                // MB".
                memSize = (memSize / 1024) / 1024;

                return memSize + @" MB";
            }
        }

        /// <summary>
        /// Läd die Prozessorinformationen von diesem Computer.
        /// </summary>
        /// <returns>Prozessorinformationen</returns>
        public static string GetProcessorInformation()
        {
            var searcher = new ManagementClass(@"win32_Processor").GetInstances();
            var strReturnValue = string.Empty;

            foreach (ManagementObject queryObj in searcher)
            {
                var name = (string)queryObj[@"Name"];
                // Adding a space after (TM) and (R) twice and then halving double spaces twice
                // leaves one space after each mark when the raw name had none or one. For example,
                // "Core(TM)i7" and "Core(TM) i7" both end as "Core(TM) i7".
                name = name.Replace("(TM)", "(TM) ")
                        .Replace("(TM)", "(TM) ")
                        .Replace("(R)", "(R) ")
                        .Replace("(R)", "(R) ")
                        .Replace("CPU  ", "CPU ")
                        .Replace("CPU  ", "CPU ")
                        .Replace("  ", " ")
                        .Replace("  ", " ");
                strReturnValue = name + @" - " + queryObj[@"Caption"] + @" - " + queryObj[@"Manufacturer"];
                // Only the first instance is read; with no instances, the method returns an empty
                // string.
                break;
            }

            return strReturnValue;
        }

        /// <summary>
        /// Läd die Betriebsystem Informationen für dies Computer.
        /// </summary>
        /// <returns>Betriebssystem Informationen</returns>
        public static string GetOSInformation()
        {
            using (var managementObjectSearcher = new ManagementObjectSearcher(@"SELECT * FROM Win32_OperatingSystem"))
            using (var managementCollection = managementObjectSearcher.Get())
            {
                foreach (ManagementObject managementObject in managementCollection)
                {
                    // A failed read, such as a null Caption, moves on to the next instance. The
                    // finally block disposes each object either way, and the fallback text is
                    // returned if no instance succeeds.
                    try
                    {
                        return (((string)managementObject[@"Caption"]).Trim() + @" - " + managementObject[@"Version"] + @" - " + managementObject[@"OSArchitecture"]);
                    }
                    catch
                    {
                        continue;
                    }
                    finally
                    {
                        managementObject.Dispose();
                    }
                }

                return "Information not available";
            }
        }
    }

}
