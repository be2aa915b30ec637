/*
 * Carries a group address reference's Id, RefId, Name and Role as settable properties, filled
 * either through the setters or by copying from a GroupAddressRef.
 */
using System;

using TaldaLor.ETS.Project.Import.ETS.Model;

namespace TaldaLor.ETS.Project.Import.Model
{
    public class EtsGroupAddressRef
    {
        public string Id { get; set; }

        public string RefId { get; set; }

        public string Name { get; set; }

        public string Role { get; set; }


        public EtsGroupAddressRef() { }


        public EtsGroupAddressRef(GroupAddressRef groupAddressRef)
        {
            // A null source fails at once instead of leaving every property unset.
            if (groupAddressRef == null) throw new ArgumentNullException(nameof(groupAddressRef));

            Id = groupAddressRef.Id;
            RefId = groupAddressRef.RefId;
            Name = groupAddressRef.Name;
            Role = groupAddressRef.Role;
        }
    }
}
