/*
 * Recognizes a router status indication: TryParse checks that the bytes are non-empty and that
 * IndicationHelper.CheckResponseHeader accepts them for the BelriniaIpRouter service with the
 * ConnectedRouterStatus kind. It then returns an instance wrapping the raw bytes without reading
 * any payload.
 */
using System;
using TaldaLor.Common;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface;
using TaldaLor.IP.Interface.Indications;

internal class ConnectedRouterStatusIndication : BaseIndication
{

    private static readonly LogManagerFactory logger = LogManager.GetLogger<ConnectedRouterStatusIndication>();

    internal ConnectedRouterStatusIndication([CanBeNull]byte[] data)
        : base(data)
    { }

    #region public
    [CanBeNull]
    public static ConnectedRouterStatusIndication TryParse([CanBeNull]byte[] data)
    {
        if (data == null || data.Length == 0)
        {
            logger.Error("Failed to parse data - not enough bytes");
            return null;
        }

        int index = 0;
        var response = new ConnectedRouterStatusIndication(data);
        // A return of -1 means the header did not match the expected service type and kind. In
        // that case the bytes are logged in hex and null is returned.
        index = IndicationHelper.CheckResponseHeader(data, TaldaLor.IP.Interface.ProtocolData.ServiceFamily.ServiceType.BelriniaIpRouter, StatusKind.ConnectedRouterStatus);
        bool headerError = index == -1;
        if (headerError)
        {
            logger.Warn("failed to check the response header <{data}>", BitConverter.ToString(data));
            return null;
        }

        return response;
    }

    public override string ToString()
        => $"ConnectedRouterIndication";
    #endregion
}
