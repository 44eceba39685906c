using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace UPnPCpLib
{
    /// <summary>
    /// The finder: its clients, the devices found, the current find id and the handle of the
    /// FindContext that runs its network work.
    /// </summary>
    internal unsafe struct FindManager
    {
        internal FindManagerWrapper.FinderClient* _client;
        internal FindManagerWrapper.FinderClient* _serviceClient;
        internal std.device_list _devices;
        internal int _findId;
        internal void* _context;
    }

    /// <summary>
    /// A root or nested device. _doc holds the XML of its own device element.
    /// </summary>
    internal unsafe struct Device
    {
        internal Device* _parent;
        internal CMarkup* _doc;
        internal std.wstring _udn;
        internal std.wstring _friendlyName;
        internal std.device_list _devices;
        internal std.service_list _services;
        internal std.icon_list _icons;
    }

    /// <summary>
    /// A service with its actions in one array, the status of its last HTTP exchange and its
    /// event subscription URL.
    /// </summary>
    internal unsafe struct Service
    {
        internal Device* _parent;
        internal Action* _actions;
        internal int _actionCount;
        internal int _lastTransportStatus;
        internal std.wstring _eventSubUrl;
    }

    internal unsafe struct Action
    {
        internal Service* _parent;
        internal int _argumentCount;
        internal int _argumentInCount;
    }

    internal struct IconParam
    {
        internal std.wstring url;
        internal std.wstring mime;
        internal int width;
        internal int height;
        internal int depth;
    }

    internal enum transport_protocol
    {
        Tcp = 0,
        Udp = 1,
        Any = 2
    }

    /// <summary>
    /// The managed side of a finder: the lock that guards its collection and callbacks, the socket
    /// of the running find, the event listener and the subscriptions by SID.
    /// </summary>
    internal sealed unsafe class FindContext
    {
        internal FindManager* _finder;
        internal UdpClient _search;
        internal TcpListener _events;
        internal readonly Dictionary<string, Subscription> _subscriptions = new Dictionary<string, Subscription>();
        internal bool _disposed;
    }

    internal sealed unsafe class Subscription
    {
        internal FindContext _context;
        internal Service* _service;
        internal string _sid;
        internal Timer _renewal;
    }
}
