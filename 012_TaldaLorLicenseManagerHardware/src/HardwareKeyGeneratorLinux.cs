/*
 * Builds a short Linux machine key from the output of two bash scripts, one for the ethernet
 * address and one for the disk serial. Each value is fetched by running its script, reading all of
 * its standard output and caching the text in a static field. A failure caches an empty string,
 * which the emptiness check treats as uncached. GenerateHardwareKey joins the two texts, hashes
 * them with MD5 and keeps nine hex characters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TaldaLor.LicenseManager.Hardware
{
    using Common.Utils.CommonLogging;

    internal class HardwareKeyGeneratorLinux
    {
        private static readonly LogManagerFactory Log = LogManager.GetLogger<HardwareKeyGeneratorLinux>();
        private const string DISK_SERIAL_SCRIPT = @"/opt/taldalor/rest-service/Resources/LinuxScripts/get_disk_serial.sh";
        /// <summary>
        /// These static caches are shared by all calls in the process; null or empty means no value
        /// has been cached yet.
        /// </summary>
        private static string eth0SerialCache = null;
        private static string diskSerialCache = null;

        internal static string GenerateHardwareKey()
        {
            // The ethernet text comes first, then the disk text; either can be empty after a
            // script failure, and a key is still produced from what remains.
            string input = string.Format("{0}{1}", EthernetSerial, DiskSerial);
            Log.Info(@"HardwareKeyGenerator - GenerateHardwareKey = {0}", input);
            // MD5 yields 32 hex characters, and Substring(2, 9) keeps indices 2 through 10, so a
            // hash starting 0123456789ab gives 23456789a.
            string key = GetHash(input).Substring(2, 9);
            return key;
        }

        private static string EthernetSerial
        {
            get
            {
                if (string.IsNullOrEmpty(eth0SerialCache))
                {
                    Process proc = new Process();
                    proc.StartInfo = new ProcessStartInfo
                    {
                        FileName = @"/bin/bash",
                        Arguments = @"/opt/taldalor/rest-service/Resources/LinuxScripts/get_eth0_address.sh",
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardOutput = true
                    };

                    StreamReader output = null;
                    try
                    {
                        proc.Start();

                        output = proc.StandardOutput;
                        // The read blocks until the script closes its output, and the text is
                        // stored untrimmed, so a trailing newline becomes part of the key input.
                        string tempOutput = output.ReadToEnd();
                        proc.Kill();
                        proc.WaitForExit();

                        Log.Info(@"GetEthernetSerial: " + tempOutput);
                        eth0SerialCache = tempOutput;
                    }
                    catch (Exception e)
                    {
                        Log.Warn(@"GetEthernetSerial exception: {0}", e);
                        // An empty string fails the IsNullOrEmpty check, so the next access reruns
                        // the script instead of keeping the failure.
                        eth0SerialCache = String.Empty;
                    }
                    finally
                    {
                        if (output != null) output.Close();
                    }
                }

                return eth0SerialCache;

            }
        }

        private static string DiskSerial
        {
            get
            {

                // This follows the same run, read and cache steps as EthernetSerial, but uses the
                // disk script path constant.
                if (string.IsNullOrEmpty(diskSerialCache))
                {
                    var proc = new Process();
                    proc.StartInfo = new ProcessStartInfo
                    {
                        FileName = @"/bin/bash",
                        Arguments = DISK_SERIAL_SCRIPT,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardOutput = true
                    };

                    StreamReader output = null;
                    try
                    {
                        proc.Start();

                        output = proc.StandardOutput;
                        string tempOutput = output.ReadToEnd();
                        proc.Kill();
                        proc.WaitForExit();

                        Log.Info(@"diskSerialCache: " + tempOutput);
                        diskSerialCache = tempOutput;
                    }
                    catch (Exception e)
                    {
                        Log.Warn(@"GetDiskSerial exception: {0}", e);
                        diskSerialCache = String.Empty;
                    }
                    finally
                    {
                        if (output != null) output.Close();
                    }
                }
                return diskSerialCache;
            }
        }

        private static string GetHexString(IList<byte> bt)
        {
            string s = string.Empty;
            // Each byte becomes two lowercase hex digits with no separator, so bytes 0x0A and 0xFF
            // give 0aff.
            return string.Join(s, bt.Select(byt => byt.ToString("x2")));
        }

        /// <summary>
        /// Returns the MD5 of the ASCII bytes of s as 32 lowercase hex characters; any non-ASCII
        /// character is encoded as '?' before hashing.
        /// </summary>
        private static string GetHash(string s)
        {
            //initialize the MD5
            MD5 sec = new MD5CryptoServiceProvider();
            //convert the string to bytes
            byte[] byt = Encoding.ASCII.GetBytes(s);
            //hash the bytes
            byte[] hash = sec.ComputeHash(byt);
            //convert the hash bytes to a hexadecimal string
            string res = GetHexString(hash);
            return res;
        }
    }
}
