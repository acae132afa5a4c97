/*
 * Receive timeouts: 400 for an ack and 600 for data.
 */
namespace DortaVan.Ecu.Client.Connection.Standard;

public static class TimeoutConsts
{
    public const int ReceiveAckTimeout = 400;
    public const int ReceiveDataTimeout = 600;
}
