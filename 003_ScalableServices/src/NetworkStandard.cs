/*
 * Lists the kinds of network link, with None as the zero default.
 */
namespace Scalable.Services
{
	public enum NetworkStandard
	{
		None = 0,
		Ethernet = 1,
		WiFi = 2,
	}
}
