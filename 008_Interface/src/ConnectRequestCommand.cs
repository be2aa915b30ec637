/*
 * Builds the byte payload for a connect request and stores it in CommandData when the command is
 * created. ProvideCommandData writes a run of header bytes, including the total length split into
 * four bytes. It then appends the destination address bytes, the encoded port and the caller's
 * connection data, in that order. ToString returns a fixed resource string.
 */
using System;
using System.Net;
using TaldaLor.Interface;
using TaldaLor.IP.Interface;
using TaldaLor.IP.Interface.Commands;

internal class ConnectRequestCommand : BaseCommand
{
	private const byte connectionHeaderLength = 0x08;

	internal ConnectRequestCommand(IPAddress aIPAddress, int aPort, byte[] aConnectionData) : base(null, null)
	{
		// The payload is built once here; a null aConnectionData or aIPAddress throws, since their
		// members are read while sizing the array.
		CommandData = ProvideCommandData(aIPAddress, aPort, aConnectionData);
		IsMulticast = ArrayResources.GetInt(1) != 0;
	}

	public override string ToString()
	{
		return string.Format(StringResources.GetString(24551), Array.Empty<object>());
	}

	private static byte[] ProvideCommandData(IPAddress aIPAddress, int aPort, byte[] aConnectionData)
	{
		var hDestinationAddressBytes = aIPAddress.GetAddressBytes();
		var hEncodedPort = Extensions.Encode(aPort);
		// The total length is a header size from resources plus the address bytes (4 for IPv4, 16
		// for IPv6), the encoded port and the connection data.
		var hLength = ArrayResources.GetInt(19) + hDestinationAddressBytes.Length + hEncodedPort.Length + aConnectionData.Length;
		var hData = new byte[hLength];

		var hIndex = ArrayResources.GetInt(1);
		hData[hIndex] = (byte)ArrayResources.GetInt(19);
		hIndex += ArrayResources.GetInt(7);
		hData[hIndex] = Constants.TunnelLayerCode;
		hIndex += ArrayResources.GetInt(7);
		hData[hIndex] = (byte)ArrayResources.GetInt(15);
		hIndex += ArrayResources.GetInt(7);
		hData[hIndex] = (byte)ArrayResources.GetInt(2);
		hIndex += ArrayResources.GetInt(7);
		// hLength is stored across four bytes, each from a different shift of the same value, so
		// the receiver can rebuild the full length.
		hData[hIndex] = (byte)(hLength >> ArrayResources.GetInt(40));
		hIndex += ArrayResources.GetInt(7);
		hData[hIndex] = (byte)(hLength >> ArrayResources.GetInt(10) & ArrayResources.GetInt(15));
		hIndex += ArrayResources.GetInt(7);
		hData[hIndex] = (byte)(hLength >> ArrayResources.GetInt(19) & ArrayResources.GetInt(15));
		hIndex += ArrayResources.GetInt(7);
		hData[hIndex] = (byte)(hLength & ArrayResources.GetInt(15));
		hIndex += ArrayResources.GetInt(7);

		// Each copy advances hIndex by the length it copied, so the address, port and connection
		// data sit back to back after the header.
		Array.Copy(hDestinationAddressBytes, ArrayResources.GetInt(1), hData, hIndex, hDestinationAddressBytes.Length);
		hIndex += hDestinationAddressBytes.Length;

		Array.Copy(hEncodedPort, ArrayResources.GetInt(1), hData, hIndex, hEncodedPort.Length);
		hIndex += hEncodedPort.Length;

		Array.Copy(aConnectionData, ArrayResources.GetInt(1), hData, hIndex, aConnectionData.Length);
		hIndex += aConnectionData.Length;

		return hData;
	}
}
