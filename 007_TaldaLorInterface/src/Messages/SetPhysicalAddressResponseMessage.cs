/*
 * Message reporting the result of setting a physical address, pairing a success flag with the
 * address; both are fixed at construction.
 */
using TaldaLor.Interface.Driver;
namespace TaldaLor.Interface.Messages
{
	public class SetPhysicalAddressResponseMessage : BaseMessage
	{
		public bool Success { get; private set; }

		public IndividualAddress Address { get; private set; }

		public SetPhysicalAddressResponseMessage(bool success, IndividualAddress address)
		{
			Success = success;
			Address = address;
		}

		/// <summary>
		/// The address appears through its type's own ToString.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Success: {0}, Address: {1}", this.Success, this.Address);
		}
	}
}
