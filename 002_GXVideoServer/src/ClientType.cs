/*
 * Enumerates client kinds; None is zero, so it is the default value.
 */
using System.Net.Sockets;

namespace GXVideoServer
{
	public enum ClientType
	{
		None = 0, 
		Application = 1,
		Service = 2
	}
}
