/*
 * Holds a metering reading: a signed 32-bit count, an info byte and a StatusCommand built from the
 * flag passed to the constructor. ToString joins the three with commas.
 */
using System;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTMeteringValueType
    {
        public Int32 CountVal { get; set; } = 0;
        public byte ValInfField { get; set; } = 0;
        public StatusCommand StatusCommand { get; set; }

        #region  ctor
        /// <summary>
        /// There is no parameterless constructor, so the flag must always be supplied; it goes
        /// straight into the new StatusCommand.
        /// </summary>
        public DPTMeteringValueType(Boolean isReadDatapoint)
        {
            this.StatusCommand = new StatusCommand(isReadDatapoint);
        }
        #endregion


        public override string ToString()
        {
            var result = $"{this.CountVal}, {this.ValInfField}, {this.StatusCommand}";
            return result;
        }
    }
}
