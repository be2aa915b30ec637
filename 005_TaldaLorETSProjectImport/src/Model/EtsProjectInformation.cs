/*
 * Holds summary data for one ETS project: its identifiers, name, device count and group-address
 * style.
 */
using System;
using TaldaLor.ETS.Project.Import.Exceptions;

namespace TaldaLor.ETS.Project.Import.Model
{
    public class EtsProjectInformation
    {
        public string ProjectId { get; set; }
        public string Name { get; set; }
        public int DeviceCount { get; set; }
        public EEtsAddressStyle GroupAddressStyle { get; set; }
        public string Guid { get; set; }
        public EtsProjectInformation()
        {
        }
        public EtsProjectInformation(string ProjectId, string Name, int DeviceCount, string GroupAddressStyle, string guid)
        {
            this.ProjectId = ProjectId;
            this.Name = Name;
            this.DeviceCount = DeviceCount;
            // Enum.Parse is case-sensitive here. It throws ArgumentNullException for null and
            // ArgumentException for a name that is not defined. A numeric string is accepted as
            // that value.
            this.GroupAddressStyle = (EEtsAddressStyle) Enum.Parse(typeof(EEtsAddressStyle), GroupAddressStyle);
            this.Guid = guid;
        }
    }
}
