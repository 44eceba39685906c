/*
 * Declares the finder's event delegates, the enums that pick enumeration content and port
 * protocol, and empty fixed-size structs that stand for native layouts reached by byte offsets.
 * FindManagerNet and DeviceNet each allocate a zeroed native client block, put a handle to the
 * managed object at byte 8, and release both in Cleanup. For FindManagerNet, the native finder
 * receives that block, so Cleanup stops and destroys the finder before freeing the block it points
 * into. The index enumerators read count, item and change flag live through delegates on their
 * owner.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;

namespace FindManagerWrapper
{
    /// <summary>
    /// Handler signatures for the events FindManagerNet raises; each passes the sender and a typed
    /// argument object.
    /// </summary>
    public delegate void StartFindEvent(object sender, StartFindArgs e);
    public delegate void StopFindEvent(object sender, StopFindArgs e);
    public delegate void AddDeviceEvent(object sender, AddDeviceArgs e);
    public delegate void RemoveDeviceEvent(object sender, RemoveDeviceArgs e);
    public delegate void ServiceVariableChangedEvent(object sender, ServiceVariableChangedArgs e);
    public delegate void ServiceInstanceDiedEvent(object sender, ServiceInstanceDiedArgs e);
    public delegate void ProcessDeviceEvent(object sender, ProcessDeviceArgs e);

    /// <summary>
    /// What enumerating a DeviceNet yields.
    /// </summary>
    public enum EnumSwitch
    {
        /// <summary>
        /// Devices is 0, so it is the value of an EnumSwitch nobody has set.
        /// </summary>
        Devices = 0,
        Services,
        Icons
    }

    /// <summary>
    /// The protocol of a firewall port. The values match UPnPCpLib.transport_protocol.
    /// </summary>
    public enum Protocol
    {
        Tcp = 0,
        Udp = 1,
        Any = 2
    }

    /// <summary>
    /// The finder's client: the handle of its FindManagerNet sits at byte 8. Find callbacks get its
    /// address, service callbacks its address + 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct FinderClient
    {
    }

    /// <summary>
    /// The device's client: the handle of its DeviceNet sits at byte 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct DeviceNetClient
    {
    }

    /// <summary>
    /// Native enumerator helpers: the current iterator at byte 0 and the end iterator at byte 12.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct SecondEnumerator
    {
    }

    /// <summary>
    /// Same layout as SecondEnumerator: its destructor in Module1 destroys the iterator at byte 12
    /// first, then the one at byte 0.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct ThirdEnumerator
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct FirstEnumerator
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct FourthEnumerator
    {
    }

    public partial class FindManagerNet
    {
        public unsafe FindManagerNet()
        {
            // @new zeroes the 16 bytes, so every slot of the client starts as 0 before the handle
            // and the finder fill it.
            _fclient = (FinderClient*)Module1.@new((uint)sizeof(FinderClient));
            // The handle at byte 8 refers back to this object, which is how native callbacks given
            // the client reach the managed finder.
            Module1.ManagerHandleConstruct((ManagerHandle*)((byte*)_fclient + 8), this);
            // Runs after the handle is stored, so the client the native finder receives already
            // refers to this object.
            _finder = Module1.FindManagerConstruct(_fclient, (FinderClient*)((byte*)_fclient + 4));
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the native finder exists before the context
        /// is stored.
        /// </summary>
        public FindManagerNet(SynchronizationContext context)
            : this()
        {
            _synContext = context;
        }

        private unsafe void Cleanup()
        {
            // _finder is set to null below, so a second Cleanup does nothing.
            if (_finder != null)
            {
                // The finder is stopped, then destroyed, before the handle and the client block it
                // was given are released.
                Module1.FindManagerStop(_finder);
                Module1.FindManagerDestructor(_finder);
                _finder = null;
                Module1.ManagerHandleDestructor((ManagerHandle*)((byte*)_fclient + 8));
                Module1.delete(_fclient);
                _fclient = null;
            }
        }
    }

    public partial class DeviceNet
    {
        /// <summary>
        /// Wraps an existing native device; Cleanup frees only the client block and its handle,
        /// never _dev.
        /// </summary>
        internal unsafe DeviceNet(UPnPCpLib.Device* dev)
        {
            _dev = dev;
            _client = (DeviceNetClient*)Module1.@new((uint)sizeof(DeviceNetClient));
            Module1.DeviceHandleConstruct((DeviceHandle*)((byte*)_client + 8), this);
        }

        private unsafe void Cleanup()
        {
            // Nulling _client makes a repeated Cleanup a no-op.
            if (_client != null)
            {
                Module1.DeviceHandleDestructor((DeviceHandle*)((byte*)_client + 8));
                Module1.delete(_client);
                _client = null;
            }
        }
    }

    /// <summary>
    /// Walks an owner by index through its indexer and count. MoveNext throws once the owner's
    /// collection has changed since GetEnumerator.
    /// </summary>
    internal class IndexEnumerator : IEnumerator
    {
        private readonly Func<int> _count;
        private readonly Func<int, object> _item;
        private readonly Func<bool> _changed;
        /// <summary>
        /// Starts before the first item, so the first MoveNext lands on index 0.
        /// </summary>
        private int _index = -1;

        internal IndexEnumerator(Func<int> count, Func<int, object> item, Func<bool> changed)
        {
            _count = count;
            _item = item;
            _changed = changed;
        }

        public object Current
        {
            get
            {
                // Reads the owner each time instead of caching, so Current before the first
                // MoveNext passes -1 to the item delegate.
                return _item(_index);
            }
        }

        /// <summary>
        /// Checks the change flag before advancing; with a count of 2, calls return true at 0, true
        /// at 1 and false at 2.
        /// </summary>
        public bool MoveNext()
        {
            if (_changed())
            {
                throw new InvalidOperationException("The collection was changed during enumeration.");
            }
            _index++;
            return _index < _count();
        }

        public void Reset()
        {
            // Only rewinds the index; the owner's change flag is not touched.
            _index = -1;
        }
    }

    internal class ActionEnumerator : IndexEnumerator
    {
        internal ActionEnumerator(ServiceNet owner)
            : base(() => owner.ActionsCount, index => owner[index], () => owner.IsCollectionChanged)
        {
        }
    }

    internal class ServiceEnumerator : IndexEnumerator
    {
        internal ServiceEnumerator(DeviceNet owner)
            : base(() => owner.ServiceCount, owner.get_Service, () => owner.IsCollectionChanged)
        {
        }
    }

    internal class IconEnumerator : IndexEnumerator
    {
        internal IconEnumerator(DeviceNet owner)
            : base(() => owner.IconCount, index => owner[index], () => owner.IsCollectionChanged)
        {
        }
    }

    internal class DeviceEnumerator : IndexEnumerator
    {
        internal DeviceEnumerator(DeviceNet owner)
            : base(() => owner.DeviceCount, owner.get_Device, () => owner.IsCollectionChanged)
        {
        }
    }

    internal class FoundDeviceEnumerator : IndexEnumerator
    {
        internal FoundDeviceEnumerator(FindManagerNet owner)
            : base(() => owner.CollectionSize, index => owner[index], () => owner.IsCollectionChanged)
        {
        }
    }
}
