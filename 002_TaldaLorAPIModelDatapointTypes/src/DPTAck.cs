/*
 * Declares enumerated datapoint type "1.016" as a 1-bit value whose starting value is DPTAckValues
 * 0.
 */
using System;
using TaldaLor.API.Model.Templates;
using TaldaLor.API.Model;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.DatapointTypes;

namespace TaldaLor.API.Model.DatapointTypes {

	public class DPTAck : EnumeratedDPT<DPTAckValues> {
		private const Int32 MaskDPT002Data = 1;

		public DPTAck() {
			ID = "1.016";
			Name = "DPT_Ack";
			DataLengthInBits = 1;
			Value = (DPTAckValues)0;
		}
	}
}
