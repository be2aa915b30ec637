using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
	/// <summary>
	/// datapoint type DPT_DemandBoiler
	/// </summary>
	public class DPTValueDemBOC : DPTU8B8<DPTValueDemBOCType>
	{
		/// <summary>
		/// Logging
		/// </summary>
		private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTValueDemBOC>();


		#region constructors

		/// <summary>
		/// constructor
		/// </summary>
		public DPTValueDemBOC() :
				base(
						"DPT237.001",
						"DPT237.001 DemandBoiler",
						new ValueLimit(0x0, 2))
		{
			// nothing to do
		}

		#endregion

		#region overriden

		/// <summary>
		/// data received
		/// </summary>
		/// <param name="payload"></param>
		/// <returns></returns>
		public override bool HandleTelegram(byte[] payload)
		{
			// Stays false unless both the base parse and the flag check pass.
			bool retVal = false;

			// if parsing of bytearray succeeded
			if ( base.HandleTelegram(payload) == true )
			{
				// Only the two stage bits may be set, so a byte value above 3 is rejected. The
				// telegram is reported as not handled, even though the base parse succeeded.
				if ( payload[2] > 3 )
				{
					_logger.Warn("Instruction {type} not supported", payload[2]);
				}
				else
				{
					retVal = true;
				}
			}


			return retVal;
		}

		#endregion
	}
}
