/*
 * Direction of a call: Inbound from Dialing, Outbound from Ringing.
 */
namespace CylaRio.Domain
{
    public enum CallDirection
    {
        Inbound,
        Outbound
    }
}
