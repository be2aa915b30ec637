/*
 * Turns a raw frame into a device configuration indication. TryParse checks the header through
 * IndicationHelper. It then reads a body that must open with the length byte 0x04, followed by a
 * channel id and a 16-bit object index. A rejected or malformed frame is logged and produces null
 * instead of a partly filled object.
 */
using TaldaLor.Common.Utils.CommonLogging;
using System;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData;
using TaldaLor.IP.Interface.ProtocolData.DIB;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;
using TaldaLor.Interface;

internal class DeviceConfigurationIndication : BaseIndication
{
    internal byte ChannelId { get; set; }
    internal ushort ObjectIndex { get; set; }
    private static readonly LogManagerFactory logger = LogManager.GetLogger<DeviceConfigurationIndication>();
    private const byte minimumPacketSize = 4;
    internal DeviceConfigurationIndication(byte[] data) : base(data) { }
    public static DeviceConfigurationIndication TryParse(byte[] data)
    {
        int position = 0; DeviceConfigurationIndication ret; bool invalidMessage = false;
        // Null or sub-4-byte input is refused before any indexing. A frame that passes this check
        // but ends early after the header throws on indexing, and the catch below turns that into
        // null.
        if (data == null || data.Length < 4) { logger.Error("The data container for parsing does not satisfy the required minimum size of 4 bytes."); ret = null; }

        else
        {
            ret = new DeviceConfigurationIndication(data);
            try
            {
                // Returns the offset of the first body byte, or -1 when the header is not a
                // routing frame of the lost-message kind.
                position = IndicationHelper.CheckResponseHeader(data, ServiceType.Routing, ResultKind.RoutingLostMessage);
                invalidMessage = position == -1;
                if (invalidMessage) { logger.Warn("Invalid message structure", BitConverter.ToString(data)); ret = null; }
                else
                {
                    // The body length counts itself plus the channel id and the two index bytes,
                    // so only 4 is accepted.
                    if (data[position++] != 0x4) { logger.Warn("Unsupported frame structure length, 0x04 expected", BitConverter.ToString(data)); ret = null; }
                    else
                    {
                        ret.ChannelId = data[position++];

                        ret.ObjectIndex = Extensions.DecodeUInt16(data, position);
                        position += 2;
                    }
                }
            }
            catch (Exception)
            {
                logger.Warn("The message could not be parsed", BitConverter.ToString(data));
                ret = null;
            }
        }
        return ret;
    }

    /// <summary>
    /// Hex dump of the whole raw frame, such as "0A-1B-2C".
    /// </summary>
    public override string ToString() => $"{BitConverter.ToString(IndicationData)}";
    
}
