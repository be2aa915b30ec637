/*
 * Four kinds of procedure: a read request, two write requests and a required disconnect.
 */
namespace TaldaLor.IP.LLD.Queue
{
    internal enum ProcedureType
    {
        ReadRequest,
        WriteRequest,
        WriteRequest2,
        DisconnectRequired
    }
}
