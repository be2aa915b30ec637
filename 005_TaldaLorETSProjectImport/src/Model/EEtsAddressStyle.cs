using System;

namespace TaldaLor.ETS.Project.Import.Model
{
    /// <summary>
    /// Group address style of a project; the names match ProjectInformation@GroupAddressStyle.
    /// </summary>
    public enum EEtsAddressStyle
    {
        unknown,
        Free,
        [Obsolete("Two-level group addresses are deprecated by KNX.")]
        TwoLevel,
        ThreeLevel
    }
}
