/*
 * Builds the byte payload for a search request and stores it in CommandData when the command is
 * created. The header holds the service family id, the tunnel layer code, two bytes from resources
 * and an encoded total length. The destination address bytes and the encoded port follow.
 */
using System;
using System.Net;
using TaldaLor.Interface;
using TaldaLor.IP.Interface;
using TaldaLor.IP.Interface.Commands;

internal class SearchRequestCommand : BaseCommand
{
	private const byte connectionHeaderLength = 0x06;

	internal SearchRequestCommand(IPAddress aIPAddress, int aPort) : base(null, null)
	{
		CommandData = ProvideCommandData(aIPAddress, aPort);
		IsMulticast = ArrayResources.GetInt(1) != 0;
	}

	public override string ToString()
	{
		return string.Format(StringResources.GetString(24530), Array.Empty<object>());
	}

	private static byte[] ProvideCommandData(IPAddress aIPAddress, int aPort)
	{
		var hDestinationAddressBytes = aIPAddress.GetAddressBytes();
		var hEncodedPort = Extensions.Encode(aPort);
		// The array size is a header size from resources plus the address and encoded port
		// lengths; the same sum is encoded as the length field below.
		var hData = new byte[ArrayResources.GetInt(9) + hDestinationAddressBytes.Length + hEncodedPort.Length];
		var hIndex = ArrayResources.GetInt(1);

		hData[hIndex] = Constants.ServiceFamilyId;
		hIndex += ArrayResources.GetInt(7);
		hData[hIndex] = Constants.TunnelLayerCode;
		hIndex += ArrayResources.GetInt(7);
		hData[hIndex] = (byte)ArrayResources.GetInt(15);
		hIndex += ArrayResources.GetInt(7);
		hData[hIndex] = (byte)ArrayResources.GetInt(25);
		hIndex += ArrayResources.GetInt(7);

		// The cast to ushort keeps only the low 16 bits, so a sum above 65535 would wrap.
		var hEncodedLength = Extensions.Encode((ushort)(ArrayResources.GetInt(9) + hDestinationAddressBytes.Length + hEncodedPort.Length));
		// hIndex advances by however many bytes Encode returns, so the header does not depend on a
		// fixed width for the length field.
		Array.Copy(hEncodedLength, ArrayResources.GetInt(1), hData, hIndex, hEncodedLength.Length);
		hIndex += hEncodedLength.Length;

		Array.Copy(hDestinationAddressBytes, ArrayResources.GetInt(1), hData, hIndex, hDestinationAddressBytes.Length);
		hIndex += hDestinationAddressBytes.Length;

		Array.Copy(hEncodedPort, ArrayResources.GetInt(1), hData, hIndex, hEncodedPort.Length);
		hIndex += hEncodedPort.Length;

		return hData;
	}
}
