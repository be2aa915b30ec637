/*
 * Holds the decoded fields of a shading status value: two byte positions, a DriveState and
 * thirteen flags. The class has plain settable properties and a ToString that prints them as a
 * brace-wrapped list of key and value pairs.
 */
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTStatusSABType
    {
        public byte HeightPosition { get; set; }
        public byte SlatsPosition { get; set; }
        public bool Locked { get; set; }
        public bool LocalOverride { get; set; }
        public bool Failure { get; set; }
        public bool ValidHeightPos { get; set; }
        public bool ValidSlatsPos { get; set; }
        public bool UpperEndPos { get; set; }
        public bool LowerEndPos { get; set; }
        public bool LowerPredefPos { get; set; }

        public DriveState DriveState { get; set; }
        public bool TargetHPosRestrict { get; set; }

        public bool TargetSPosRestrict { get; set; }
        public bool WeatherAlarm { get; set; }
        public bool Forced { get; set; }

        /// <summary>
        /// Leaves every field at its default, so both positions are 0, all flags are false and
        /// DriveState is its zero value.
        /// </summary>
        public DPTStatusSABType()
        {

        }

        /// <summary>
        /// Prints all fifteen values in a fixed order that differs from the declaration order. The
        /// doubled braces print as literal braces, and tools reading this text must match the keys
        /// exactly as they are written here.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{{ HeightPosition: {0}, SlatsPosition: {1}, UpperEndPos: {2}, LowerEndPos: {3}, " +
                        "LowerPredefPos: {4}, DriveState: {5}, TargeHPosRestrict: {6}, TargeSPosRestrict: {7}, WeatherAlarm: {8}, " +
                        "Forced: {9}, Locked: {10}, LocalOverride: {11}, Failure: {12}, ValidHeightPos: {13}, ValidSlatsPos: {14} }}",
                HeightPosition,
                SlatsPosition,
                UpperEndPos,
                LowerEndPos,
                LowerPredefPos,
                DriveState,
                TargetHPosRestrict,
                TargetSPosRestrict,
                WeatherAlarm,
                Forced,
                Locked,
                LocalOverride,
                Failure,
                ValidHeightPos,
                ValidSlatsPos);
        }

    }
}
