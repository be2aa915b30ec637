using System;
using System.Diagnostics;
using System.Text;

// ReSharper disable once CheckNamespace
namespace TaldaLor.Interface.Util
{
    /// <summary>
    /// Utility class for dealing with KNX group addresses.
    /// </summary>
    public static partial class GroupAddressUtil
    {
        /// <summary>
        /// Creates a byte representation of a given group address.
        /// </summary>
        /// <param name="groupAddress">Group address to create a byte representation for.</param>
        /// <returns>Byte representation of the given group address.</returns>
        public static byte[] GetGroupAddress(string groupAddress)
        {
            // Only surrounding whitespace is trimmed. The number of slash-separated parts picks
            // the parser: three parts, two parts, or anything else.
            var addresses = groupAddress.Trim().Split(new [] { '/' });

            switch (addresses.Length)
            {
                case 3:
                    return GetGroupAddress3Level(addresses);
                case 2:
                    return GetGroupAddress2Level(addresses);
                default:
                    return GetGroupAddressFreeLevel(addresses);
            }
        }

        /// <summary>
        /// Converts a group address into a specific format with a fixed count of levels where the parts
        /// are separated by slashes.
        /// </summary>
        /// <param name="groupAddress">Group address to convert.</param>
        /// <param name="hierarchyLevel">Count of levels to convert the GA into. Allowed: 2 or 3.</param>
        public static string ConvertGroupAddress(string groupAddress, int hierarchyLevel)
        {
            // A null or empty input gives an empty string and is never parsed.
            var result = string.Empty;

            if (!string.IsNullOrEmpty(groupAddress))
            {
                var ga = GetGroupAddress(groupAddress);
                result = GroupAddressToString(ga, hierarchyLevel);
            }
            return result;
        }

        #region Private methods

        /// <summary>
        /// Free format: one decimal number split into two bytes, high byte first. Returns null when
        /// the text is not an integer.
        /// </summary>
        private static byte[] GetGroupAddressFreeLevel(string[] b)
        {
            Debug.Assert(b.Length == 1);

            byte[] result = null;
            var number = 0;
            var success = int.TryParse(b[0], out number);

            if (success)
            {
                result = new byte[2];
                // Example: 4660 gives 0x12 then 0x34.
                result[0] = (byte) (number >> 8);
                result[1] = (byte)(number & 255);
            }
            return result;
        }

        /// <summary>
        /// Converts a byte representation of a group address with a given level of hierarchy into the
        /// string representation.
        /// </summary>
        /// <param name="groupAddress">Group address to convert.</param>
        /// <param name="levelOfHierarchy">Levels of hierarchy to use.</param>
        /// <returns>String representation of the given group address with the hierarchy level.</returns>
        public static string GroupAddressToString(byte[] groupAddress, int levelOfHierarchy)
        {
            if (levelOfHierarchy < 2 && levelOfHierarchy > 7)
            {
                throw new ArgumentException("Hierarchy level is not in the supported range of 2 .. 7");
            }

            // Any level other than 2 or 3 falls through to the single-number format.
            switch (levelOfHierarchy)
            {
                case 3:
                    return GroupAddressToString3Level(groupAddress);
                case 2:
                    return GroupAddressToString2Level(groupAddress);
                default:
                    return GroupAddressToStringFreeLevel(groupAddress);
            }
        }

        private static string GroupAddressToString3Level(byte[] b)
        {
            var builder = new StringBuilder();

            // The top five bits of the first byte are the first part and its low three bits the
            // second. The second byte is the last part. Example: 0x0A, 0x05 gives "1/2/5".
            builder.Append(((byte)((int)b[0] >> 3)).ToString());
            builder.Append(@"/");
            builder.Append(((byte)(b[0] & 7)).ToString());
            builder.Append(@"/");
            builder.Append(b[1].ToString());

            return builder.ToString();
        }

        private static string GroupAddressToString2Level(byte[] b)
        {
            var builder = new StringBuilder();

            builder.Append(((byte)((int)b[0] >> 3)).ToString());
            builder.Append(@"/");

            // The low three bits of the first byte and the whole second byte form one number.
            // Example: 0x0A, 0x05 gives "1/517" (2*256+5).
            var bb = ((b[0] & 7) * 256) + b[1];
            builder.Append(bb.ToString());

            return builder.ToString();
        }

        private static string GroupAddressToStringFreeLevel(byte[] b)
        {
            // Both bytes read as one 16-bit number, high byte first. Example: 0x0A, 0x05 gives
            // 2565.
            var bb = (b[0] << 8) + b[1];

            return bb.ToString();
        }
        #endregion
    }
}
