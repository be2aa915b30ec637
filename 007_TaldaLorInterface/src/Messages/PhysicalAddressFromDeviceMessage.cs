/*
 * Message wrapping an IndividualAddress taken from the device; the address is fixed at
 * construction and printed through its own string form.
 */
using TaldaLor.Interface.Driver;
namespace TaldaLor.Interface.Messages
{
	public class PhysicalAddressFromDeviceMessage : BaseMessage
	{
		public IndividualAddress Address { get; private set; }

		public PhysicalAddressFromDeviceMessage(IndividualAddress address)
		{
			Address = address;
		}

		public override string ToString()
		{
			return string.Format("Address = {0}", this.Address);
		}
	}
}
