/*
 * Saves an object to a file as JSON using Newtonsoft.Json and loads it back. Write lets exceptions
 * reach the caller, while Read catches every failure and returns default(T), so callers treat null
 * as "no data".
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace TaldaLor.Installer.Utilities
{
    public class JsonSerializer
    {
        public static void Write<T>(string filePath, T objectToWrite, bool append = false) where T : new()
        {
            TextWriter writer = null;
            try
            {
                var contentsToWriteToFile = JsonConvert.SerializeObject(objectToWrite);
                // With append true, the new JSON is added after any existing file content instead
                // of replacing it.
                writer = new StreamWriter(filePath, append);
                writer.Write(contentsToWriteToFile);
            }
            finally
            {
                // The writer is closed even when serialization or writing throws, and the
                // exception still propagates.
                if (writer != null)
                    writer.Close();
            }
        }

        public static T Read<T>(string filePath) where T : new()
        {
            TextReader reader = null;
            try
            {

                reader = new StreamReader(filePath);
                var fileContents = reader.ReadToEnd();
                return JsonConvert.DeserializeObject<T>(fileContents);
            }
            catch (Exception)
            {
                // Covers a missing file, access errors and malformed JSON alike, so the caller
                // cannot tell them apart.
                return default(T);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }
    }
}
