/*
 * Names the two acknowledge-request options, stored as 0 and 1.
 */
namespace TaldaLor.Interface.Driver.CEmi
{
    enum LDataAcknowledgeRequest
    {
        DoesNotRequest = 0,
        DoesRequestMemoryOrObjectsByAL = 1
    }
}
