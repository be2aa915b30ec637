/*
 * Gathers the datapoint layer's constants into small static classes by kind: error and log format
 * strings, KNX IDs paired with DPT_ names, numeric bounds, data lengths and display formats. The
 * only runtime logic is a keyed text lookup that falls back to the key. The format strings are
 * meant for string.Format, so the number of {n} placeholders in each fixes how many arguments a
 * caller must pass. A second namespace holds the per-colour texts of the relative-control and
 * alarm types. A third holds the unit factors and the update-indicator enum.
 */
using System.Collections.Generic;

namespace TaldaLor.API.Model
{
    // Texts and figures of the datapoint types: IDs, names and ranges after the KNX datapoint
    // standard, log and display formats.

    public static class Strings
    {
        /// <summary>
        /// Argument counts differ: the status text takes three, the telegram-length and
        /// minor-version texts take two, and the rest take one.
        /// </summary>
        public const string NOT_SUPPORTED_ID_FOR_DPTTYPE__0_ = "Not supported ID for this datapoint type: {0}";
        public const string NOT_SUPPORTED_NAME_FOR_DPTTYPE__0_ = "Not supported name for this datapoint type: {0}";
        public const string STATUS__0__COMMAND__1__ISSTATUS__2_ = "Status: {0}, Command: {1}, IsStatus: {2}";
        public const string TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_ = "Telegram length {0} doesn't match the datapoint type's data length {1}";
        public const string TWO_BYTES_VALUE_OUT_OF_RANGE__0_ = "Value out of range: {0}";
        public const string UNKNOWN_MINOR_VERSION__0__FOR_TYPE__1_ = "Unknown minor version {0} for type {1}";
        public const string VALUE_0__OUT_OF_BOUNDS = "Value {0} out of bounds";
    }

    public static class Labels
    {
        public const string DPTWindowDoor = "1.019";
        public const string DPTWindowDoor_Name = "DPT_Window_Door";
        public const string DPTValueWsp = "9.005";
        public const string DPTValueWsp_Name = "DPT_Value_Wsp";
        public const string DPTValueTime1 = "9.010";
        public const string DPTValueTime1_Name = "DPT_Value_Time1";
        public const string DPTValueTime2 = "9.011";
        public const string DPTValueTime2_Name = "DPT_Value_Time2";
        public const string DPTValueVolt = "9.020";
        public const string DPTValueVolt_Name = "DPT_Value_Volt";
        public const string DPTValueVolumeFlow = "9.025";
        public const string DPTValueVolumeFlow_Name = "DPT_Value_Volume_Flow";
        public const string DPTValueWspkmh = "9.028";
        public const string DPTValueWspkmh_Name = "DPT_Value_Wsp_kmh";
        /// <summary>
        /// Sub-numbers can have four digits, which is one reason IDs are kept as strings: as a
        /// number, "12.1200" would read back as 12.12.
        /// </summary>
        public const string DPTVolumeLiquidLitre = "12.1200";
        public const string DPTVolumeLiquidLitre_Name = "DPT_VolumeLiquid_Litre";
        public const string DPTVolumem3 = "12.1201";
        public const string DPTVolumem3_Name = "DPT_Volume_m3";
        public const string DPTValueTorque = "14.075";
        public const string DPTValueTorque_Name = "DPT_Value_Torque";
        public const string DPTValueVolume = "14.076";
        public const string DPTValueVolume_Name = "DPT_Value_Volume";
        public const string DPTValueVolumeFlux = "14.077";
        public const string DPTValueVolumeFlux_Name = "DPT_Value_Volume_Flux";
        public const string DPTValueWeight = "14.078";
        public const string DPTValueWeight_Name = "DPT_Value_Weight";
        public const string DPTValueWork = "14.079";
        public const string DPTValueWork_Name = "DPT_Value_Work";
        public const string DPTValveMode = "20.108";
        public const string DPTValveMode_Name = "DPT_ValveMode";
        public const string DPTWindSpeedZ = "203.101";
        public const string DPTWindSpeedZ_Name = "DPT_WindSpeed_Z";
        public const string DPTVersion = "217.001";
        public const string DPTVersion_Name = "DPT_Version";
        public const string DPTVersion_ToString_Format = "Magic number: {0}, version: {1}, revision: {2}";
        public const string DPTVolumeLiterZ = "218.001";
        public const string DPTVolumeLiterZ_Name = "DPT_VolumeLiter_Z";
    }

    public static class Limits
    {
        /// <summary>
        /// The 9.xxx types here share the upper bound 670760.96. Time, Volt and VolumeFlow also
        /// share one lower bound, while the two wind-speed types start at 0.
        /// </summary>
        public const double DPTValueTime_LowerValue = -671088.64;
        public const double DPTValueTime_UpperValue = 670760.96;
        public const double DPTValueVolt_LowerValue = -671088.64;
        public const double DPTValueVolt_UpperValue = 670760.96;
        public const double DPTValueVolumeFlow_LowerValue = -671088.64;
        public const double DPTValueVolumeFlow_UpperValue = 670760.96;
        public const double DPTValueWsp_LowerValue = 0;
        public const double DPTValueWsp_UpperValue = 670760.96;
        public const double DPTValueWspkmh_LowerValue = 0;
        public const double DPTValueWspkmh_UpperValue = 670760.96;
        /// <summary>
        /// int.MinValue and int.MaxValue convert to double exactly, so this range is the full
        /// signed 32-bit span, -2147483648 to 2147483647.
        /// </summary>
        public const double DPTVolumeLiterZ_LowerValue = int.MinValue;
        public const double DPTVolumeLiterZ_UpperValue = int.MaxValue;
        public const double DPTWindSpeedZ_LowerValue = 0;
        public const double DPTWindSpeedZ_UpperValue = 655.35;
    }

    public static class Datapointx
    {
        /// <summary>
        /// Data lengths are in bits, matching the KNX sizes of these types: 1.019 is one bit,
        /// 20.108 one octet and 217.001 two octets.
        /// </summary>
        public const int DPTWindowDoor_ValueDataLength = 1;
        public const int DPTValveMode_ValueDataLength = 8;
        public const int DPTVersion_ValueDataLength = 16;
        public const int DPTVersion_Data_Invalid = 0;
        public const double DPTVolumeLiterZ_QuantityInUnknownUnit = 1;
    }

    public static class Log
    {
        public const string DPTIncorrectPayloadLengthMessage = "Incorrect payload length {0}, expected {1}";
        public const string DPTVersionInvalidMessage = "Invalid version data {0}, at most {1} expected";
    }

    public static class Resource
    {
        /// <summary>
        /// Keys use the default ordinal, case-sensitive comparer, so "invalidbytecount" finds
        /// nothing and falls back to the key.
        /// </summary>
        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            { "NotSupportedDpt", "Not supported datapoint type ID: {0}" },
            { "InvalidByteCount", "Invalid byte count {0}, expected {1}" },
            { "InvalidSubsequentByte", "Invalid leading byte {0}, expected {1}" },
        };

        /// <summary>
        /// Never returns null for a non-null key, because a missing key comes back unchanged:
        /// GetResource("Missing") returns "Missing". A caller's later string.Format then prints the
        /// key instead of failing. A null key makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public static string GetResource(string key)
        {
            return Texts.TryGetValue(key, out var text) ? text : key;
        }
    }

    public static class Constants
    {
        /// <summary>
        /// Pads the first two arguments to two digits and the third to four, so 1, 2 and 3 print as
        /// "01.02.0003".
        /// </summary>
        public const string Format_DateType = "{0:00}.{1:00}.{2:0000}";
    }

    public static class IDs
    {
        public const string DPT_STATUSAHU = "21.106";
        public const string DPT_STATUS_ACT = "207.105";
    }

    public static class LabelsDPTTypeV2
    {
        public const string DPT_CombinedInfoOnOffID = "27.001";
        public const string DPT_CombinedInfoOnOffName = "DPT_CombinedInfoOnOff";
        public const string WrongTelegramLength = "Wrong telegram length {0}, expected {1}";
        public const string WrongAdressType = "Wrong leading byte {0}, expected {1}";
    }
}

namespace TaldaLor.API.Model.Globalization
{
    public static class DPTLanguageResource
    {
        /// <summary>
        /// Each colour text ends in "; " so the segments can be appended one after another into a
        /// single line; each takes the direction first, then the step code.
        /// </summary>
        public const string RelativeControl_StepCodeDirectionRed = "Red: direction {0}, step code {1}; ";
        public const string RelativeControl_StepCodeDirectionGreen = "Green: direction {0}, step code {1}; ";
        public const string RelativeControl_StepCodeDirectionBlue = "Blue: direction {0}, step code {1}; ";
        public const string RelativeControl_StepCodeDirectionWhite = "White: direction {0}, step code {1}; ";
        public const string AlarmCommand_ValueValidRed = "Valid: red {0}, green {1}, blue {2}, white {3}";
    }
}

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Scaling factor named by the unsigned 16-bit types: the value goes on the bus unscaled.
    /// </summary>
    public static class Encoding
    {
        public const float Unsigned = 1;
    }

    /// <summary>
    /// Unit factor of types whose value carries no unit: the value goes on the bus unscaled.
    /// </summary>
    public static class UoM
    {
        public const float NONE = 1;
    }

    /// <summary>
    /// Update indicator of the boiler and burner status types, 0 to 2.
    /// </summary>
    public enum UpdateIndicator
    {
        /// <summary>
        /// The numbers are explicit, so casting an int gives the member with that number whatever
        /// order the members are declared in.
        /// </summary>
        ValueUpdatedInData = 0, ConflictInData = 2
    }
}
