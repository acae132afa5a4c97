/*
 * Declares an internal class whose private constructor blocks creating instances from outside it.
 */
using CableInterface;

namespace DiagTransportInterface;

internal class ElmBluetooth
{
	private ElmBluetooth()
	{
	}
}
