/*
 * Converts group addresses between slash-separated text and a two-byte form. Text is split on '/'
 * and the segment count picks the parser. Bytes are rendered as one, two or three levels from the
 * same 16 bits: the top 5 bits are the main group, then 3 middle bits, then the low byte.
 * ConvertGroupAddress chains parsing and formatting to re-render an address at another level.
 */
using System;
using System.Linq;
using System.Text;
namespace TaldaLor.Common.GroupAddress
{
    public static partial class GroupAddressUtil
    {
        public static byte[] GetGroupAddress(string groupAddress)
        {
            // Surrounding whitespace is trimmed before splitting, so " 1/2/5 " yields three
            // segments.
            var groupAdSegments = groupAddress.Trim().Split('/');
            int partsOfGroupAddress = groupAdSegments.Length; // 1,2 oder 3;

            switch (partsOfGroupAddress)
            {
                case 1:
                    return HandleOnlyGroupAddres(groupAdSegments);
                case 2:
                    return Handle2LevelGroupAddress(groupAdSegments);
                case 3:
                    return Handle3LevelGroupAddress(groupAdSegments);
            }
            // Four or more segments fall through to the single-number parser.
            return HandleOnlyGroupAddres(groupAdSegments);
        }

        public static string ConvertGroupAddress(string groupAddress, int hierarchyLevel)
        {
            bool isAddressEmpty = false;

            string convertedGroupAddress = string.Empty;

            // Null or empty input skips parsing and yields an empty string.
            if (string.IsNullOrEmpty(groupAddress))
            {

                isAddressEmpty = true;
            }

            if (isAddressEmpty == false)
            {
                var groupAd = GetGroupAddress(groupAddress);
                convertedGroupAddress = GroupAddressToString(groupAd, hierarchyLevel);
            }

            return convertedGroupAddress;
        }

        private static byte[] HandleOnlyGroupAddres(string[] groupAddressSegments)
        {
            byte[] groupAddress = null;
            //1 slot (only group address convert to byte)

            System.Diagnostics.Debug.Assert(groupAddressSegments.Length == 1);

            // An unparseable segment leaves the result null rather than throwing.
            if (int.TryParse(groupAddressSegments[0], out int groupAd))
            {
                groupAddress = new byte[2];

                // Splits the number into a high byte and a low byte, so 2565 becomes { 0x0A, 0x05
                // }.
                groupAddress[0] = (byte)(groupAd >> 8);
                groupAddress[1] = (byte)(groupAd & 0xff);
            }
            return groupAddress;
        }

        public static string GroupAddressToString(byte[] groupAddress, int levelOfHierarchy)
        {
            // Levels 1 to 9 pass this check. Only 2 and 3 have their own layout; 1 and 4 to 9 use
            // the single-number form.
            if (levelOfHierarchy < 1 || levelOfHierarchy > 9) throw new ArgumentException(nameof(levelOfHierarchy) + " muss grösser gleich 2 oder kleiner gleich 9 sein");

            var partsOfGroupAddress = levelOfHierarchy;

            switch (partsOfGroupAddress)
            {
                case 2:
                    return Handle2LevelGroupAddress(groupAddress);
                case 3:
                    return Handle3LevelGroupAddress(groupAddress);

                default:
                    return Handle1LevelGroupAddress(groupAddress);
            }
        }

        private static string Handle3LevelGroupAddress(byte[] groupAddress)
        {
            var stringBuilder = new StringBuilder();

            // The top 5 bits give the main group. For { 0x0A, 0x05 }: 10 >> 3 = 1, 10 & 7 = 2,
            // giving "1/2/5".
            int main = groupAddress[0] >> 3;

            stringBuilder.Append(main.ToString());
            stringBuilder.Append('/');

            int middle = groupAddress[0] & 0x07;
            stringBuilder.Append(middle.ToString());
            stringBuilder.Append('/');
            stringBuilder.Append(groupAddress[1].ToString());

            string operand = stringBuilder.ToString();

            return operand;
        }

        private static string Handle2LevelGroupAddress(byte[] groupAddress)
        {
            var stringBuilder = new StringBuilder();
            int main = (groupAddress[0] >> 3);

            stringBuilder.Append((main).ToString());
            stringBuilder.Append('/');

            // The low 3 bits of the first byte join the second byte into an 11-bit value. For {
            // 0x0A, 0x05 }: (2 << 8) | 5 = 517, giving "1/517".
            int middle = (groupAddress[0] & 0x07) << 8 | groupAddress[1];

            stringBuilder.Append((middle).ToString());

            string operand = stringBuilder.ToString();

            return operand;
        }

        private static string Handle1LevelGroupAddress(byte[] groupAddress)
        {
            // Reads both bytes as one 16-bit number, so { 0x0A, 0x05 } gives "2565".
            int operand = (groupAddress[0] << 8) + groupAddress[1];
            return operand.ToString();
        }

    }
}
