// Stand-in for the Windows host services that FindManagerNet's static helpers drive: the
// firewall, the SSDP discovery service and Internet connection sharing. None exists on this
// platform, so this file keeps their state in memory: every firewall port closed at first, the
// SSDP service running, and no shared connection unless a caller sets icsShared.
using System.Collections.Generic;

internal partial class Module1
{
	internal static bool icsShared;
	internal static bool ssdpServiceRunning = true;
	private static readonly HashSet<long> openFirewallPorts = new HashSet<long>();

	internal static bool IsICSConnectionEnabled()
	{
		return icsShared;
	}

	internal static bool ControlSSDPService(bool start)
	{
		ssdpServiceRunning = start;
		return true;
	}

	/// <summary>
	/// 1 when the port is open for the protocol (Any: for either), 0 when closed, -1 for a port
	/// outside 1..65535.
	/// </summary>
	internal static int CheckFirewallPortState(int port, UPnPCpLib.transport_protocol protocol)
	{
		if (port < 1 || port > 65535)
		{
			return -1;
		}
		lock (openFirewallPorts)
		{
			bool open = protocol == UPnPCpLib.transport_protocol.Any
				? openFirewallPorts.Contains(FirewallPortKey(port, UPnPCpLib.transport_protocol.Tcp)) || openFirewallPorts.Contains(FirewallPortKey(port, UPnPCpLib.transport_protocol.Udp))
				: openFirewallPorts.Contains(FirewallPortKey(port, protocol));
			return open ? 1 : 0;
		}
	}

	/// <summary>
	/// Opens or closes the ports UPnP needs: UDP 1900 for SSDP and TCP 2869 for events.
	/// </summary>
	internal static bool ControlUPnPPorts(bool open)
	{
		lock (openFirewallPorts)
		{
			foreach (long key in new[] { FirewallPortKey(1900, UPnPCpLib.transport_protocol.Udp), FirewallPortKey(2869, UPnPCpLib.transport_protocol.Tcp) })
			{
				if (open)
				{
					openFirewallPorts.Add(key);
				}
				else
				{
					openFirewallPorts.Remove(key);
				}
			}
		}
		return true;
	}

	private static long FirewallPortKey(int port, UPnPCpLib.transport_protocol protocol)
	{
		return ((long)protocol << 32) | (uint)port;
	}
}
