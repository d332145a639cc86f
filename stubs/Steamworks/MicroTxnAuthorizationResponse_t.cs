/*
 * Stands in for Steamworks.NET's MicroTxnAuthorizationResponse_t: Steam's answer to an in-game
 * purchase. Steam is not running, so no answer arrives; an answer made here is unpaid
 * (m_bAuthorized 0).
 */
namespace Steamworks
{
    public struct MicroTxnAuthorizationResponse_t
    {
        public ulong m_ulOrderID;
        public byte m_bAuthorized;
    }
}
