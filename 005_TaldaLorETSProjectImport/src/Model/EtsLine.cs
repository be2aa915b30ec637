/*
 * Holds one topology line with its identifiers, text fields, numeric address and devices, copied
 * from an ETS Line plus a prebuilt device sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TaldaLor.ETS.Project.Import.ETS.Model;

namespace TaldaLor.ETS.Project.Import.Model
{
    public class EtsLine
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Comment { get; set; }
        public int Address { get; set; }
        public IList<EtsDevice> Devices { get; set; }


        public EtsLine() { }


        public EtsLine(Line line, IEnumerable<EtsDevice> DeviceList)
        {
            if (line == null) throw new ArgumentNullException(nameof(line));

            Id = line.Id;
            Name = line.Name;
            Description = line.Description;
            Comment = line.Comment;
            // The line address text must parse as an integer, or int.Parse throws.
            Address = int.Parse(line.Address);
            // The devices are copied into a new list, and a null DeviceList makes ToList throw.
            Devices = DeviceList.ToList();
        }
    }
}
