/*
 * Checks FindManagerNet's static host helpers against the state Module1 keeps for the process.
 * Because that state is static and shared, each test leaves it as it found it.
 */
using Xunit;

namespace FindManagerWrapper.Tests
{
    public class HostTests
    {
        [Fact]
        public void ModuleStartSetsUpTheExitListOnce()
        {
            Assert.True(Module1.IsLockInitialized());
            Assert.Equal(1, Module1.initializedCount);
            // The two exit list sizes must add up to 32.
            Assert.Equal(32u, Module1.__exit_list_size + Module1.__exit_list_size_app_domain);
        }

        [Fact]
        public void UPnPPortsOpenAndCloseInTheFirewall()
        {
            // The port starts closed; opening and then closing it at the end keeps the other tests
            // independent of this one.
            Assert.Equal(0, FindManagerNet.CheckFirewallPortState(1900, Protocol.Udp));
            Assert.True(FindManagerNet.ControlUPnPPorts(true));
            Assert.Equal(1, FindManagerNet.CheckFirewallPortState(1900, Protocol.Udp));
            Assert.Equal(1, FindManagerNet.CheckFirewallPortState(2869, Protocol.Tcp));
            Assert.Equal(1, FindManagerNet.CheckFirewallPortState(2869, Protocol.Any));
            // 1900 is opened for UDP only, so a TCP query gives 0, while Any gives 1 when either
            // protocol is open.
            Assert.Equal(0, FindManagerNet.CheckFirewallPortState(1900, Protocol.Tcp));
            Assert.True(FindManagerNet.ControlUPnPPorts(false));
            Assert.Equal(0, FindManagerNet.CheckFirewallPortState(1900, Protocol.Udp));
            Assert.Equal(0, FindManagerNet.CheckFirewallPortState(2869, Protocol.Any));
            // Ports outside 1..65535 give -1 instead of 0.
            Assert.Equal(-1, FindManagerNet.CheckFirewallPortState(0, Protocol.Udp));
            Assert.Equal(-1, FindManagerNet.CheckFirewallPortState(65536, Protocol.Tcp));
        }

        [Fact]
        public void ConnectionSharingFollowsTheHost()
        {
            Assert.False(FindManagerNet.IsICSConnectionEnabled());
            Module1.icsShared = true;
            Assert.True(FindManagerNet.IsICSConnectionEnabled());
            // The flag is reset because it is static and shared by every test in the process.
            Module1.icsShared = false;
        }

        [Fact]
        public void DeviceTypeTableStartsWithTheSearchTarget()
        {
            Assert.Equal(18, FindManagerNet.DeviceTypeCount);
            Assert.Equal("upnp:rootdevice", Module1.standardDeviceTypes[0]);
        }
    }
}
