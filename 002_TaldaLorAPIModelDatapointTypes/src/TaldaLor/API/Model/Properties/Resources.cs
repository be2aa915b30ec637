/*
 * Holds compile-time text constants for the datapoint types: KNX IDs in "main.sub" form paired
 * with their DPT_ names, plus format strings for log lines, ToString output and telegram errors.
 * Callers fill the format strings with string.Format, which matches each {n} placeholder to the
 * argument at that position. Every member is const, so its value is copied into each assembly that
 * uses it at compile time. A changed text or ID therefore only shows up after those callers are
 * rebuilt.
 */
namespace TaldaLor.API.Model.Properties
{
    /// <summary>
    /// Texts of the datapoint types (IDs and names after the KNX datapoint standard, log and
    /// display formats).
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Each type has an _ID and a _Name constant side by side; when adding or changing a type,
        /// keep both in step.
        /// </summary>
        public const string DPTDayNight_ID = "1.024";
        public const string DPTDayNight_Name = "DPT_DayNight";
        public const string DPTDeltaTimeMsec_ID = "8.002";
        public const string DPTDeltaTimeMsec_Name = "DPT_DeltaTimeMsec";
        public const string DPTDeltaTime10Msec_ID = "8.003";
        public const string DPTDeltaTime10Msec_Name = "DPT_DeltaTime10Msec";
        public const string DPTDeltaTime100Msec_ID = "8.004";
        public const string DPTDeltaTime100Msec_Name = "DPT_DeltaTime100Msec";
        public const string DPTDeltaTimeSec_ID = "8.005";
        public const string DPTDeltaTimeSec_Name = "DPT_DeltaTimeSec";
        public const string DPTDeltaTimeMin_ID = "8.006";
        public const string DPTDeltaTimeMin_Name = "DPT_DeltaTimeMin";
        public const string DPTDeltaTimeHrs_ID = "8.007";
        public const string DPTDeltaTimeHrs_Name = "DPT_DeltaTimeHrs";
        /// <summary>
        /// The 205.00x IDs use the same sub-numbers as the 8.00x ones above, and their names are
        /// the 8.x names with a _Z suffix.
        /// </summary>
        public const string DPTDeltaTimeMsecZ_ID = "205.002";
        public const string DPTDeltaTimeMsecZ_Name = "DPT_DeltaTimeMsec_Z";
        public const string DPTDeltaTime10MsecZ_ID = "205.003";
        public const string DPTDeltaTime10MsecZ_Name = "DPT_DeltaTime10Msec_Z";
        public const string DPTDeltaTime100MsecZ_ID = "205.004";
        public const string DPTDeltaTime100MsecZ_Name = "DPT_DeltaTime100Msec_Z";
        public const string DPTDeltaTimeSecZ_ID = "205.005";
        public const string DPTDeltaTimeSecZ_Name = "DPT_DeltaTimeSec_Z";
        public const string DPTDeltaTimeMinZ_ID = "205.006";
        public const string DPTDeltaTimeMinZ_Name = "DPT_DeltaTimeMin_Z";
        public const string DPTDeltaTimeHrsZ_ID = "205.007";
        public const string DPTDeltaTimeHrsZ_Name = "DPT_DeltaTimeHrs_Z";
        public const string DPTDateTimeDataPoint_ID = "19.001";
        public const string DPTDateTimeDataPoint_Name = "DPT_DateTime";
        public const string DPTDecimalFactor_ID = "5.005";
        public const string DPTDecimalFactor_Name = "DPT_DecimalFactor";
        /// <summary>
        /// Takes sixteen arguments, {0} to {15}. The first is padded to four digits and {1}, {2}
        /// and {4} to {6} to two digits, so 7 prints as "07". Passing fewer than sixteen arguments
        /// makes string.Format throw a FormatException.
        /// </summary>
        public const string DPTDateTimeType = "{0:0000}-{1:00}-{2:00} ({3}) {4:00}:{5:00}:{6:00} Fault: {7}, WorkingDay: {8} (valid: {9}), YearValid: {10}, MonthAndDayValid: {11}, DayInWeekValid: {12}, TimeValid: {13}, SummerTime: {14}, ClockQuality: {15}";
        public const string DPTData_payload_does_not_match_requirements_ = "Payload length {0} does not match the data length {1}";
        public const string DPTSceneConfigType_ToString = "Scene number: {0}, activation: {1}, storage function: {2}";
        /// <summary>
        /// The four unused-bits messages share one text but are separate constants, so each can
        /// change without touching the others.
        /// </summary>
        public const string DPTSceneConfig_HandleTelegram_unused_bits_ = "Unused bits set in byte 0: {0}, expected {1}";
        public const string DPTSceneControlType_ToString = "Scene control: {0}, scene number: {1}";
        public const string DPTSceneControl_HandleTelegram_unused_bits_ = "Unused bits set in byte 0: {0}, expected {1}";
        /// <summary>
        /// Unlike the other scene-control message, this one takes no arguments.
        /// </summary>
        public const string DPTSceneControl_HandleTelegram_ = "Reserved bit set in the scene control byte";
        public const string DPTSceneInfoType_ToString = "Scene info: {0}, scene number: {1}";
        public const string DPTSceneInfo_HandleTelegram_unused_bits_ = "Unused bits set in byte 0: {0}, expected {1}";
        public const string DPTSceneInfo_HandleTelegram_reserved_bits_ = "Reserved bit set in byte 1: {0}";
        public const string DPTSceneNumber_HandleTelegram_unused_bits_ = "Unused bits set in byte 0: {0}, expected {1}";
        public const string DPTSceneNumber_HandleTelegram_reserved_bits_ = "Reserved bits set in byte 1: {0}";
    }
}
