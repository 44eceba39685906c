using System;
using System.Collections.Generic;
using System.Threading;
using UPnPCpLib;
using System.Runtime.InteropServices;
using System.Collections;

namespace FindManagerWrapper
{
    /// <summary>
    /// This class provides the interface for performing device and service control actions.
    /// </summary>
    public class ActionNet
    {
        /// <summary>
        /// The native Action pointer is stored as is. The wrapper neither owns nor frees it, so it
        /// must not outlive the native action.
        /// </summary>
        private unsafe UPnPCpLib.Action* _act;
        internal unsafe ActionNet(UPnPCpLib.Action* act)
        {
            _act = act;
        }

        /// <summary>
        /// Gets the number of arguments associated with the service.
        /// </summary>
        public unsafe int ArgumentCount
        {
            get
            {
                return Module1.ActionArgumentCount(_act);
            }
        }
        /// <summary>
        /// Gets the number of in-arguments (i.e. the number of arguments that presumably 
        /// has been assigned a value before calling InvokeTypeSafe). Note that the
        /// number doesn't pertain to any specific in-argument, so properly using this
        /// to handle arguments in a loop is not encouraged. Only useful to test if it's
        /// non-zero.
        /// </summary>
        public unsafe int ArgumentInCount
        {
            // Use only as a zero or non-zero test. The count is not tied to any single
            // in-argument.
            get
            {
                return Module1.ActionArgumentInCount(_act);
            }
        }
        /// <summary>
        /// Gets the parent service that this action belongs to.
        /// </summary>
        public unsafe ServiceNet ParentService
        {
            get
            {
                // A new wrapper is created on each call, so two reads do not return the same
                // object.
                return new ServiceNet(Module1.ActionParent(_act));
            }
        }
    }

    /// <summary>
    /// This class provides the COM wrapper for the Service class. It's used as the
    /// collection of services for a particular device. It also presents the interface
    /// for performing action processing.
    /// </summary>
    public class ServiceNet : IEnumerable, IDisposable
    {
        /// <summary>
        /// ServiceNet holds a native pointer it does not own. Cleanup releases nothing, so Dispose
        /// frees no native memory.
        /// </summary>
        private unsafe UPnPCpLib.Service* _srv;
        private bool _collchanged;

        internal unsafe ServiceNet(UPnPCpLib.Service* srv)
        {
            _srv = srv;
            _collchanged = false;
        }
        private void Cleanup()
        {

        }
        /// <summary>
        /// Provides enumeration over the services.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            // Resets the change flag when enumeration starts. Enumerators can then notice later
            // changes.
            _collchanged = false;
            return new ActionEnumerator(this);
        }

        /// <summary>
        /// Gets a ActionNet object at the index specified.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Action")]
        public unsafe ActionNet this[int index]
        {
            get
            {
                ActionNet itemRet;
                // Out-of-range indexes return null rather than throwing. The count is read again
                // from native code on every access.
                if (index < 0 || index >= Module1.ServiceActionCount(_srv))
                    itemRet = null;
                else
                    itemRet = new ActionNet(Module1.ServiceActionAt(_srv, (uint)(index)));
                return itemRet;
            }
        }
        /// <summary>
        /// Gets the number of actions of the service.
        /// </summary>
        public unsafe int ActionsCount
        {
            get
            {
                return Module1.ServiceActionCount(_srv);
            }
        }
        /// <summary>
        /// Gets the transport status of the last action processing
        /// (0 = successful).
        ///<para>The following correspond to the UPnP error codes on some fail cases:</para>
        ///<para>700 &#58; A device side error occurred and hence action call failed</para>
        ///<para>= 501 &#58; Action Failed</para>
        ///<para>= 402 &#58; Invalid Args</para>
        ///<para>= 405 &#58; Invalid Action</para>
        ///<para>= 401 &#58; Invalid Action</para>
        ///<para>800 &#58; A send error occurred.</para>
        ///<para>900 &#58; A byte transfer error occurred</para>
        ///<para>1000 &#58; A request timeout occurred</para>
        ///<para>1100 &#58; A connection reset/close occurred</para>
        ///<para>1200 &#58; A connection refused error occurred</para>
        ///<para>1300 &#58; The ip address is unreachable</para>
        ///<para>1400 &#58; A connection timeout occurred</para>
        /// </summary>
        public unsafe int LastTransportStatus
        {
            get
            {
                return Module1.ServiceLastTransportStatus(_srv);
            }
        }
        /// <summary>
        /// Gets the parent device that this service belongs to.
        /// </summary>
        public unsafe DeviceNet ParentDevice
        {
            get
            {
                return new DeviceNet(Module1.ServiceParent(_srv));
            }
        }

        internal bool IsCollectionChanged
        {
            // Marshalled as a one-byte bool to match the native side.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return _collchanged;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                _collchanged = value;
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/IDisposeCast"/>
        ///<param name="Disposing" type="Boolean">true, if called from user code,
        ///otherwise called by finalizer</param>
        protected virtual void Dispose([param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool Disposing)
        {
            if (Disposing)
            {
                Cleanup();
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/IDisposeImpl"/>
        public void Dispose()
        {
            Dispose(true);
            // do not execute the finalizer since we did proper cleanup
            System.GC.SuppressFinalize(this);
        }
    }

    /// <include href="XML_Comments1.xml" path="Comments/ProcessDeviceEvent"/>
    /// <seealso cref="ProcessDeviceEvent"/>
    public class ProcessDeviceArgs
        : EventArgs
    {
        ///<include href="XML_Comments1.xml" path="Comments/ProcessDeviceData"/>
        ///<seealso cref="ProcessDeviceData"/>
        private DeviceNet _device;
        ///<include href="XML_Comments1.xml" path="Comments/ProcessDeviceData"/>
        ///<seealso cref="ProcessDeviceData"/>
        private object _param;
        ///<include href="XML_Comments1.xml" path="Comments/ProcessDeviceData"/>
        ///<seealso cref="ProcessDeviceData"/>
        private int _procId;

        public ProcessDeviceArgs(DeviceNet devn, object param, int procid)
        {
            Device = devn;
            Param = param;
            ProcId = procid;
        }

        /// <include href="XML_Comments1.xml" path="Comments/ProcessDevPropDev"/>
        /// <value>
        /// <include href="XML_Comments1.xml" path="Comments/ProcessDevPropDev_Val"/>
        /// </value>
        ///<seealso cref="ProcessDeviceData"/>
        public DeviceNet Device
        {
            get
            {
                return this._device;
            }
            set
            {
                this._device = value;
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/ProcessDevPropParam"/>
        /// <value>
        /// <include href="XML_Comments1.xml" path="Comments/ProcessDevPropParam_Val"/>
        /// </value>
        ///<seealso cref="ProcessDeviceData"/>
        public object Param
        {
            get
            {
                return this._param;
            }
            set
            {
                this._param = value;
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/ProcessDevPropId"/>
        /// <value>
        /// <include href="XML_Comments1.xml" path="Comments/ProcessDevPropId_Val"/>
        /// </value>
        ///<seealso cref="ProcessDeviceData"/>
        public int ProcId
        {
            get
            {
                return this._procId;
            }
            set
            {
                this._procId = value;
            }
        }
    }

    /// <include href="XML_Comments1.xml" path="Comments/IconParamNet"/>
    public class IconParamNet
    {
        /// <include href="XML_Comments1.xml" path="Comments/IconUrl"/>
        public string Url;
        /// <include href="XML_Comments1.xml" path="Comments/IconMime"/>
        public string Mime;
        /// <include href="XML_Comments1.xml" path="Comments/IconWidth"/>
        public int Width;
        /// <include href="XML_Comments1.xml" path="Comments/IconHeight"/>
        public int Height;
        /// <include href="XML_Comments1.xml" path="Comments/IconDepth"/>
        public int Depth;

        /// <summary>
        /// Copies the icon data from native memory at fixed byte offsets: two strings at 0 and 32,
        /// then three ints at 64, 68 and 72. These offsets must match the native IconParam layout.
        /// </summary>
        internal unsafe IconParamNet(UPnPCpLib.IconParam* icoparam)
        {
            Url = new string(Module1.WideStringCStr((std.wstring*)icoparam));
            Mime = new string(Module1.WideStringCStr((std.wstring*)((byte*)icoparam + 32)));
            Width = *(int*)((byte*)icoparam + 64);
            Height = *(int*)((byte*)icoparam + 68);
            Depth = *(int*)((byte*)icoparam + 72);
        }
    }

    /// <summary>
    /// This is the wrapper for the UPnP Device class, it is used as the collection
    /// class for devices for FindManager (from the Next() method). It's also
    /// the primary class for device processing.
    /// </summary>
    public partial class DeviceNet : IEnumerable, IDisposable
    {
        /// <summary>
        /// The native device pointer is not owned by this wrapper.
        /// </summary>
        private unsafe UPnPCpLib.Device* _dev;
        private unsafe DeviceNetClient* _client;
        private ProcessDeviceEvent _evProc;
        private EnumSwitch _switch;
        private bool _collchanged;

        /// <summary>
        /// Gets the parent device, or null if it is a root device.
        /// </summary>
        public unsafe DeviceNet ParentDevice
        {
            get
            {
                DeviceNet parentdeviceRet;
                // DeviceIsRoot reports whether this is a root device. A root device has no parent, so null
                // is returned.
                if (Module1.DeviceIsRoot(_dev))
                {
                    parentdeviceRet = null;
                }
                else
                {
                    parentdeviceRet = new DeviceNet(Module1.DeviceParent(_dev));
                }
                return parentdeviceRet;
            }
        }
        /// <summary>
        /// Gets the root device of the device, or itself if it
        /// is a root device.
        /// </summary>
        public unsafe DeviceNet RootDevice
        {
            // Each read makes a new wrapper. For a root device it wraps the same native device,
            // but as a different object.
            get
            {
                return new DeviceNet(Module1.DeviceRoot(_dev));
            }
        }
        /// <summary>
        /// Gets whether the device is the root or not.
        /// </summary>
        public unsafe bool IsRoot
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Module1.DeviceIsRoot(_dev);
            }
        }
        /// <summary>
        /// Gets the XML for the device (in particular device node).
        /// </summary>
        public unsafe string GetDocumentContent()
        {
            // The document content string is read from byte offset 112 of the object returned by
            // DeviceDocument. This offset is tied to the native layout.
            return new string(Module1.WideStringCStr((std.wstring*)((byte*)Module1.DeviceDocument(_dev) + 112)));
        }
        /// <summary>
        /// Gets the device at index that this device contains (using the
        /// enumerator controlled by EnumeratorSwitch).
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe DeviceNet get_Device(int index)
        {
            DeviceNet deviceRet;
            // The empty check comes first, so count and index lookups are not made on an empty
            // collection. Out-of-range indexes give null.
            if (Module1.DeviceNestedEmpty(_dev) || index >= Module1.DeviceNestedCount(_dev) || index < 0)
            {
                deviceRet = null;
            }
            else
            {
                deviceRet = new DeviceNet(Module1.DeviceNestedAt(_dev, (uint)index));
            }
            return deviceRet;
        }
        /// <summary>
        /// Gets the number of nested devices that are contained by the device.
        /// </summary>
        public unsafe int DeviceCount
        {
            get
            {
                return Module1.DeviceNestedCount(_dev);
            }
        }
        /// <summary>
        /// Returns if device collection is empty.
        /// </summary>
        public unsafe bool IsDeviceCollectionEmpty
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Module1.DeviceNestedEmpty(_dev);
            }
        }
        /// <summary>
        /// Gets the service at index that the device contains. This is valid only service accessed via the
        /// ServicesCount property.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe ServiceNet get_Service(int index)
        {
            ServiceNet serviceRet;
            // Unlike devices and icons, there is no empty check here. The count alone sets the
            // valid range.
            if (index >= Module1.DeviceServiceCount(_dev) || index < 0)
            {
                serviceRet = null;
            }
            else
            {
                serviceRet = new ServiceNet(Module1.DeviceServiceAt(_dev, (uint)index));
            }

            return serviceRet;
        }
        /// <summary>
        /// Gets the number of services that this device contains.
        /// </summary>
        public unsafe int ServiceCount
        {
            get
            {
                return Module1.DeviceServiceCount(_dev);
            }
        }
        /// <summary>
        /// Gets the IconParam object for the Icon at index that
        /// the device contains.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Icon")]
        public unsafe IconParamNet this[int index]
        {
            get
            {
                IconParamNet itemRet;
                // Icons follow the same pattern as devices. An empty collection or a bad index
                // gives null.
                if (Module1.DeviceIconsEmpty(_dev) || index >= Module1.DeviceIconCount(_dev) || index < 0)
                    itemRet = null;
                else
                    itemRet = new IconParamNet(Module1.DeviceIconAt(_dev, (uint)index));
                return itemRet;
            }
        }
        /// <summary>
        /// Gets the number of icon parameters that the device contains.
        /// </summary>
        public unsafe int IconCount
        {
            get
            {
                return Module1.DeviceIconCount(_dev);
            }
        }
        /// <summary>
        /// Returns if the icon collection is empty or not.
        /// </summary>
        public unsafe bool IsIconCollectionEmpty
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Module1.DeviceIconsEmpty(_dev);
            }
        }

        /// <summary>
        /// Gets and sets whether enumeration a collection should
        /// enumerate the service nodes or device nodes in the underlying
        /// XML document for this device.
        /// </summary>
        public EnumSwitch EnumeratorSwitch
        {
            get
            {
                return _switch;
            }
            set
            {
                _switch = value;
            }
        }

        /// <summary>
        /// Returns an appropriate enumeration depending on the EnumeratorSwitch value.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            IEnumerator GetEnumeratorRet;
            // Clearing the flag here lets the chosen enumerator detect changes made after it was
            // created.
            _collchanged = false;
            // Any value other than Services or Icons enumerates nested devices.
            switch (_switch)
            {
                case EnumSwitch.Services:
                    {
                        GetEnumeratorRet = new ServiceEnumerator(this);
                        
                        break;
                    }
                case EnumSwitch.Icons:
                    {
                        GetEnumeratorRet = new IconEnumerator(this);
                        
                        break;
                    }
                default:
                    {
                        GetEnumeratorRet = new DeviceEnumerator(this);
                        
                        break;
                    }
            }
            return GetEnumeratorRet;
        }

        /// <summary>
        /// Event raised when the device being processed as the Param
        /// object and the dev object as the Device, process id is ProcessDevice.
        ///<para>
        /// Note: You *should not* perform processing of function calls in the FindManager instance. Control
        /// should be returned to the event handler as soon as possible. If control needs to be returned
        /// before processing is complete, consider isolating these calls in another thread.
        /// </para>
        ///</summary>
        ///<seealso cref="ProcessDeviceEvent"/>
        ///<seealso cref="DeviceNet"/>
        ///<seealso cref="ProcessDeviceArgs"/>
        public event ProcessDeviceEvent OnProcessDevice
        {
            add
            {
                // The add and remove accessors take no lock, so concurrent subscribing can lose a
                // handler.
                this._evProc = (ProcessDeviceEvent)Delegate.Combine(this._evProc, value);
            }
            remove
            {
                this._evProc = (ProcessDeviceEvent)Delegate.Remove(this._evProc, value);
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/EventInvoker"/>
        [System.Runtime.CompilerServices.SpecialName]
        public void raise_OnProcessDevice(System.Object sender, ProcessDeviceArgs e)
        {
            // Handlers run on the caller's thread. No synchronization context is used here.
            if (_evProc != null)
            {
                _evProc.Invoke(sender, e);
            }
        }

        internal bool IsCollectionChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return _collchanged;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                _collchanged = value;
            }
        }


        /// <include href="XML_Comments1.xml" path="Comments/IDisposeCast"/>
        ///<param name="Disposing" type="Boolean">true, if called from user code,
        ///otherwise called by finalizer</param>
        protected virtual void Dispose([param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool Disposing)
        {
            // Cleanup runs only for explicit disposal. A finalizer call does nothing.
            if (Disposing)
            {
                Cleanup();
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/IDisposeImpl"/>
        public void Dispose()
        {
            Dispose(true);
            // do not execute the finalizer since we did proper cleanup
            System.GC.SuppressFinalize(this);
        }
    }

    /// <include href="XML_Comments1.xml" path="Comments/StartFindEvent1"/>
    /// <seealso cref="FindManagerNet.OnStartFind"/>
    /// <seealso cref="StartFindEvent"/>
    public class StartFindArgs
        : EventArgs
    {
        /// <include href="XML_Comments1.xml" path="Comments/FindId"/>
        /// <seealso cref="StartFindData"/>
        private int _findId;

        /// <include href="XML_Comments1.xml" path="Comments/StartFindArgs_Con"/>
        /// <param name="findId" type="Integer">
        /// <include href="XML_Comments1.xml" path="Comments/FindId_1"/>
        /// </param>
        /// <seealso cref="StartFindData"/>
        public StartFindArgs(int findId)
        {
            FindId = findId;
        }

        /// <include href="XML_Comments1.xml" path="Comments/FindId"/>
        /// <seealso cref="StartFindData"/>
        public int FindId
        {
            get
            {
                return this._findId;
            }
            set
            {
                this._findId = value;
            }
        }
    }

    /// <include href="XML_Comments1.xml" path="Comments/StopFindEvent1"/>
    /// <seealso cref="FindManagerNet.OnStopFind"/>
    /// <seealso cref="StopFindEvent"/>
    public class StopFindArgs
        : EventArgs
    {
        /// <include href="XML_Comments1.xml" path="Comments/FindId"/>
        /// <seealso cref="StopFindData"/>
        private int _findId;

        /// <include href="XML_Comments1.xml" path="Comments/IsCancel"/>
        /// <seealso cref="StopFindData"/>
        private bool _isCancelled;

        /// <include href="XML_Comments1.xml" path="Comments/StopFindArgs_Con"/>
        /// <param name="findId" type="Integer">
        /// <include href="XML_Comments1.xml" path="Comments/FindId_1"/>
        /// </param>
        /// <param name="isCancel" type="Boolean">
        /// <include href="XML_Comments1.xml" path="Comments/IsCancel_1"/>
        /// </param>
        /// <seealso cref="StopFindData"/>
        public StopFindArgs(int findId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isCancel)
        {
            FindId = findId;
            IsCancelled = isCancel;
        }

        /// <include href="XML_Comments1.xml" path="Comments/FindId"/>
        /// <seealso cref="StopFindData"/>
        public int FindId
        {
            get
            {
                return this._findId;
            }
            set
            {
                this._findId = value;
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/IsCancel"/>
        /// <seealso cref="StopFindData"/>
        public bool IsCancelled
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return this._isCancelled;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                this._isCancelled = value;
            }
        }
    }

    /// <include href="XML_Comments1.xml" path="Comments/AddDeviceEvent1"/>
    /// <seealso cref="FindManagerNet.OnAddDevice"/>
    /// <seealso cref="AddDeviceEvent"/>
    public class AddDeviceArgs
        : EventArgs
    {
        /// <include href="XML_Comments1.xml" path="Comments/FindId"/>
        /// <seealso cref="AddDeviceData"/>
        private int _findId;

        /// <include href="XML_Comments1.xml" path="Comments/AddDeviceDevice"/>
        /// <seealso cref="AddDeviceData"/>
        private DeviceNet _device;

        /// <include href="XML_Comments1.xml" path="Comments/AddDeviceIndex"/>
        /// <seealso cref="AddDeviceData"/>
        private int _index;

        /// <include href="XML_Comments1.xml" path="Comments/AddDeviceArgs_Con"/>
        /// <param name="findId" type="Integer">
        /// <include href="XML_Comments1.xml" path="Comments/FindId_1"/>
        /// </param>
        /// <param name="devn" type="FindManagerWrapper.DeviceNet">
        /// <include href="XML_Comments1.xml" path="Comments/AddDeviceDevice_1"/>
        /// </param>
        /// <param name="index" type="Integer">
        /// <include href="XML_Comments1.xml" path="Comments/AddDeviceIndex_1"/>
        /// </param>
        /// <seealso cref="AddDeviceData"/>
        /// <seealso cref="DeviceNet"/>
        public AddDeviceArgs(int findId, DeviceNet devn, int index)
        {
            FindId = findId;
            Device = devn;
            Index = index;
        }

        /// <include href="XML_Comments1.xml" path="Comments/FindId"/>
        /// <seealso cref="AddDeviceData"/>
        public int FindId
        {
            get
            {
                return this._findId;
            }
            set
            {
                this._findId = value;
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/AddDeviceDevice"/>
        /// <seealso cref="AddDeviceData"/>
        public DeviceNet Device
        {
            get
            {
                return this._device;
            }
            set
            {
                this._device = value;
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/AddDeviceIndex"/>
        /// <seealso cref="AddDeviceData"/>
        public int Index
        {
            get
            {
                return this._index;
            }
            set
            {
                this._index = value;
            }
        }
    }

    /// <include href="XML_Comments1.xml" path="Comments/RemoveDeviceEvent1"/>
    /// <seealso cref="FindManagerNet.OnRemoveDevice"/>
    /// <seealso cref="RemoveDeviceEvent"/>
    public class RemoveDeviceArgs
        : EventArgs
    {
        /// <include href="XML_Comments1.xml" path="Comments/FindId"/>
        /// <seealso cref="RemoveDeviceData"/>
        private int _findId;

        /// <include href="XML_Comments1.xml" path="Comments/RemoveUDN"/>
        /// <seealso cref="RemoveDeviceData"/>
        private string _udn;

        /// <include href="XML_Comments1.xml" path="Comments/RemoveFriendlyName"/>
        /// <seealso cref="RemoveDeviceData"/>
        private string _friendlyName;

        /// <include href="XML_Comments1.xml" path="Comments/RemoveDeviceIndex"/>
        /// <seealso cref="RemoveDeviceData"/>
        private int _removedIndex;

        /// <include href="XML_Comments1.xml" path="Comments/RemoveDeviceArgs_Con"/>
        /// <param name="findId" type="Integer">
        /// <include href="XML_Comments1.xml" path="Comments/FindId_1"/>
        /// </param>
        /// <param name="udn" type="String">
        /// <include href="XML_Comments1.xml" path="Comments/RemoveUDN_1"/>
        /// </param>
        /// <param name="friendlyName" type="String">
        /// <include href="XML_Comments1.xml" path="Comments/RemoveFriendlyName_1"/>
        /// </param>
        /// <param name="removedIndex" type="Integer">
        /// <include href="XML_Comments1.xml" path="Comments/RemoveDeviceRemovedIndex_1"/>
        /// </param>
        /// <seealso cref="RemoveDeviceData"/>
        public RemoveDeviceArgs(int findId, string udn, string friendlyName, int removedIndex)
        {
            FindId = findId;
            UDN = udn;
            FriendlyName = friendlyName;
            RemovedIndex = removedIndex;
        }

        /// <include href="XML_Comments1.xml" path="Comments/FindId"/>
        /// <seealso cref="RemoveDeviceData"/>
        public int FindId
        {
            get
            {
                return this._findId;
            }
            set
            {
                this._findId = value;
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/RemoveUDN"/>
        /// <seealso cref="RemoveDeviceData"/>
        public string UDN
        {
            get
            {
                return this._udn;
            }
            set
            {
                this._udn = value;
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/RemoveFriendlyName"/>
        /// <seealso cref="RemoveDeviceData"/>
        public string FriendlyName
        {
            get
            {
                return this._friendlyName;
            }
            set
            {
                this._friendlyName = value;
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/RemoveDeviceRemovedIndex"/>
        /// <seealso cref="RemoveDeviceData"/>
        public int RemovedIndex
        {
            get
            {
                return this._removedIndex;
            }
            set
            {
                this._removedIndex = value;
            }
        }
    }

    /// <include href="XML_Comments1.xml" path="Comments/ServiceVariableChangedEvent1"/>
    /// <seealso cref="FindManagerNet.OnServiceVariableChanged"/>
    /// <seealso cref="ServiceVariableChangedEvent"/>
    public class ServiceVariableChangedArgs
        : EventArgs
    {
        /// <include href="XML_Comments1.xml" path="Comments/VarService"/>
        /// <seealso cref="ServiceVarChangedData"/>
        private ServiceNet _service;

        /// <include href="XML_Comments1.xml" path="Comments/VarName"/>
        /// <seealso cref="ServiceVarChangedData"/>
        private string _varName;

        /// <include href="XML_Comments1.xml" path="Comments/VarValue"/>
        /// <seealso cref="ServiceVarChangedData"/>
        private string _varValue;

        /// <include href="XML_Comments1.xml" path="Comments/ServiceVariableChangedArgs_Con"/>
        /// <param name="srvn" type="FindManagerWrapper.ServiceNet">
        /// <include href="XML_Comments1.xml" path="Comments/VarService_1"/>
        /// </param>
        /// <param name="varName" type="String">
        /// <include href="XML_Comments1.xml" path="Comments/VarName_1"/>
        /// </param>
        /// <param name="varValue" type="String">
        /// <include href="XML_Comments1.xml" path="Comments/VarValue_1"/>
        /// </param>
        /// <seealso cref="ServiceVarChangedData"/>
        /// <seealso cref="ServiceNet"/>
        public ServiceVariableChangedArgs(ServiceNet srvn, string varName, string varValue)
        {
            Service = srvn;
            VarName = varName;
            VarValue = varValue;
        }

        /// <include href="XML_Comments1.xml" path="Comments/VarService"/>
        /// <seealso cref="ServiceVarChangedData"/>
        public ServiceNet Service
        {
            get
            {
                return this._service;
            }
            set
            {
                this._service = value;
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/VarName"/>
        /// <seealso cref="ServiceVarChangedData"/>
        public string VarName
        {
            get
            {
                return this._varName;
            }
            set
            {
                this._varName = value;
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/VarValue"/>
        /// <seealso cref="ServiceVarChangedData"/>
        public string VarValue
        {
            get
            {

                return this._varValue;
            }
            set
            {
                this._varValue = value;
            }
        }
    }

    /// <include href="XML_Comments1.xml" path="Comments/ServiceInstanceDiedEvent1"/>
    /// <seealso cref="FindManagerNet.OnServiceInstanceDied"/>
    /// <seealso cref="ServiceInstanceDiedEvent"/>
    public class ServiceInstanceDiedArgs
        : EventArgs
    {
        /// <include href="XML_Comments1.xml" path="Comments/DiedService"/>
        /// <seealso cref="ServiceInstanceDiedData"/>
        private ServiceNet _service;

        /// <include href="XML_Comments1.xml" path="Comments/ServiceInstanceDiedArgs_Con"/>
        /// <param name="srvn" type="FindManagerWrapper.ServiceNet">
        /// <include href="XML_Comments1.xml" path="Comments/DiedService_1"/>
        /// </param>
        /// <seealso cref="ServiceVarChangedData"/>
        /// <seealso cref="ServiceNet"/>
        public ServiceInstanceDiedArgs(ServiceNet srvn)
        {
            Service = srvn;
        }

        /// <include href="XML_Comments1.xml" path="Comments/DiedService"/>
        /// <seealso cref="ServiceInstanceDiedData"/>
        public ServiceNet Service
        {
            get
            {
                return this._service;
            }
            set
            {
                this._service = value;
            }
        }
    }

    internal class WrapperInitializer
    {
        public WrapperInitializer()
        {
        }
    }

    ///<include href="XML_Comments1.xml" path="Comments/FindManagerNet" />
    public partial class FindManagerNet : IEnumerable, IDisposable
    {
        /// <summary>
        /// The native finder and its client pointers. Dispose hands their release to Cleanup.
        /// </summary>
        private unsafe UPnPCpLib.FindManager* _finder;
        private unsafe FinderClient* _fclient;

        private bool _collchanged;

        private StartFindEvent _evStart;
        private StopFindEvent _evStop;
        private AddDeviceEvent _evAdd;
        private RemoveDeviceEvent _evRemove;
        private ServiceVariableChangedEvent _evVar;
        private ServiceInstanceDiedEvent _evDied;
        /// <summary>
        /// When this is set, most events are posted to this context instead of being invoked on the
        /// native callback thread.
        /// </summary>
        private SynchronizationContext _synContext;

        ///<include href="XML_Comments1.xml" path="Comments/Start"/>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool Start()
        {
            // Returns the native result directly. Events may be raised before this returns.
            return Module1.FindManagerStart(_finder);
        }
        ///<include href="XML_Comments1.xml" path="Comments/StopFind"/>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool Stop()
        {
            return Module1.FindManagerStop(_finder);
        }
        ///<include href="XML_Comments1.xml" path="Comments/GetEnumerator"/>
        public virtual IEnumerator GetEnumerator()
        {
            // Resets the flag, so that adds or removes during enumeration can be detected by the
            // enumerator.
            this._collchanged = false;
            return new FoundDeviceEnumerator(this);
        }
        ///<include href="XML_Comments1.xml" path="Comments/ItemIndex"/>
        [System.Runtime.CompilerServices.IndexerName("Device")]
        public unsafe DeviceNet this[int index]
        {
            get
            {
                DeviceNet itemRet;
                // An empty collection or an index outside the range gives null. The size is read
                // again on each access, because devices can arrive or leave at any time.
                if (Module1.FindManagerIsEmpty(_finder) || index < 0 || index >= Module1.FindManagerCount(_finder))
                    // return null item
                    itemRet = null;
                else
                    itemRet = new DeviceNet(Module1.FindManagerDeviceAt(_finder, (uint)index));
                return itemRet;
            }
        }
        ///<include href="XML_Comments1.xml" path="Comments/CollectionSize"/>
        public unsafe int CollectionSize
        {
            get
            {
                return Module1.FindManagerCount(_finder);
            }
        }
        ///<include href="XML_Comments1.xml" path="Comments/IsEmpty"/>
        public unsafe bool IsCollectionEmpty
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return Module1.FindManagerIsEmpty(_finder);
            }
        }
        ///<include href="XML_Comments1.xml" path="Comments/GetFindId"/>
        public unsafe int FindId
        {
            get
            {
                return Module1.FindManagerFindId(_finder);
            }
        }

        internal bool IsCollectionChanged
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return _collchanged;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                _collchanged = value;
            }    
        }

   
        ///<include href="XML_Comments1.xml" path="Comments/OnStartFind"/>
        ///<seealso cref="StartFindEvent"/>
        ///<seealso cref="FindManagerNet.Start"/>
        ///<seealso cref="StartFindArgs"/>
        public event StartFindEvent OnStartFind
        {
            add
            {
                _evStart = (StartFindEvent)System.Delegate.Combine(_evStart, value);
            }
            remove
            {
                _evStart = (StartFindEvent)System.Delegate.Remove(_evStart, value);
            }
        }
        /// <summary>
        /// This invokes the delegate that handles the OnStartFind event.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
            public void raise_OnStartFind(System.Object sender, StartFindArgs e)
        {
            // Unlike the other events, start-find always runs synchronously on the caller's
            // thread, even when a sync context is set.
            if (!(this._evStart == null)) _evStart(sender, e);
            return;
        }
        ///<include href="XML_Comments1.xml" path="Comments/OnStopFind"/>
        ///<seealso cref="StopFindEvent"/>
        ///<seealso cref="FindManagerNet.Stop"/>
        ///<seealso cref="StopFindArgs"/>
        public event StopFindEvent OnStopFind
        {
            add
            {
                this._evStop = (StopFindEvent)Delegate.Combine(this._evStop, value);
            }
            remove
            {
                this._evStop = (StopFindEvent)Delegate.Remove(this._evStop, value);
            }
        }
        /// <summary>
        /// This invokes the delegate that handles the OnStopFind event.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void raise_OnStopFind(System.Object sender, StopFindArgs e)
        {
            if (this._evStop != null)
            {
                // Post is asynchronous. The handler runs later on the context's thread, and sender
                // is replaced with this.
                if (this._synContext != null)
                {
                    // invoke the event handler in the thread provided to the constructor
                    this._synContext.Post(new System.Threading.SendOrPostCallback(StopFindSyncHandler), e);
                }
                else
                {
                    this._evStop.Invoke(sender, e);
                }
            }
        }
        ///<include href="XML_Comments1.xml" path="Comments/OnAddDevice"/>
        ///<seealso cref="AddDeviceEvent"/>
        ///<seealso cref="DeviceNet"/>
        ///<seealso cref="FindManagerNet.Start"/>
        ///<seealso cref="AddDeviceArgs"/>
        public event AddDeviceEvent OnAddDevice
        {
            add
            {
                this._evAdd = (AddDeviceEvent)Delegate.Combine(this._evAdd, value);
            }
            remove
            {
                this._evAdd = (AddDeviceEvent)Delegate.Remove(this._evAdd, value);
            }
        }
        /// <summary>
        /// This invokes the delegate that handles the OnAddDevice event.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void raise_OnAddDevice(System.Object sender, AddDeviceArgs e)
        {
            // The flag is set before any handler runs, even when nobody has subscribed, so active
            // enumerators always see the change.
            this._collchanged = true;
            if (_evAdd != null)
            {
                if (this._synContext != null)
                {
                    // invoke the event handler in the thread provided to the constructor
                    this._synContext.Post(new System.Threading.SendOrPostCallback(AddDeviceSyncHandler), e);
                }
                else
                {
                    this._evAdd.Invoke(sender, e);
                }
            }
            return;
        }
        ///<include href="XML_Comments1.xml" path="Comments/OnRemoveDevice"/>
        ///<seealso cref="RemoveDeviceEvent"/>
        ///<seealso cref="DeviceNet"/>
        ///<seealso cref="FindManagerNet.Start"/>
        ///<seealso cref="RemoveDeviceArgs"/>
        public event RemoveDeviceEvent OnRemoveDevice
        {
            add
            {
                this._evRemove = (RemoveDeviceEvent)Delegate.Combine(this._evRemove, value);
            }
            remove
            {
                this._evRemove = (RemoveDeviceEvent)Delegate.Remove(this._evRemove, value);
            }
        }
        /// <summary>
        /// This invokes the delegate that handles the OnRemoveDevice event.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void raise_OnRemoveDevice(System.Object sender, RemoveDeviceArgs e)
        {
            // Removal marks the collection changed, just as adding does.
            this._collchanged = true;
            if (_evRemove != null)
            {
                if (this._synContext != null)
                {
                    // invoke the event handler in the thread provided to the constructor
                    this._synContext.Post(new System.Threading.SendOrPostCallback(RemoveDeviceSyncHandler), e);
                }
                else
                {
                    this._evRemove.Invoke(sender, e);
                }
            }
            return;
        }
        ///<include href="XML_Comments1.xml" path="Comments/OnServiceVariableChanged"/>
        ///<seealso cref="ServiceVariableChangedEvent"/>
        ///<seealso cref="ServiceNet"/>
        ///<seealso cref="FindManagerNet.Start"/>
        ///<seealso cref="ServiceVariableChangedArgs"/>
        public event ServiceVariableChangedEvent OnServiceVariableChanged
        {
            add
            {
                this._evVar = (ServiceVariableChangedEvent)Delegate.Combine(this._evVar, value);
            }
            remove
            {
                this._evVar = (ServiceVariableChangedEvent)Delegate.Remove(this._evVar, value);
            }
        }
        /// <summary>
        /// This invokes the delegate that handles the OnServiceVariableChanged event.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void raise_OnServiceVariableChanged(System.Object sender, ServiceVariableChangedArgs e)
        {
            // Variable changes do not touch the collection flag, because the device list is
            // unchanged.
            if (this._evVar != null)
            {
                if (this._synContext != null)
                {
                    // invoke the event handler in the thread provided to the constructor
                    this._synContext.Post(new System.Threading.SendOrPostCallback(ServiceVariableChangedSyncHandler), e);
                }
                else
                {
                    this._evVar.Invoke(sender, e);
                }
            }
            return;
        }
        ///<include href="XML_Comments1.xml" path="Comments/OnServiceInstanceDied"/>
        ///<seealso cref="ServiceInstanceDiedEvent"/>
        ///<seealso cref="ServiceNet"/>
        ///<seealso cref="FindManagerNet.Start"/>
        ///<seealso cref="ServiceInstanceDiedArgs"/>
        public event ServiceInstanceDiedEvent OnServiceInstanceDied
        {
            add
            {
                this._evDied = (ServiceInstanceDiedEvent)Delegate.Combine(this._evDied, value);
            }
            remove
            {
                this._evDied = (ServiceInstanceDiedEvent)Delegate.Remove(this._evDied, value);
            }
        }
        /// <summary>
        /// This invokes the delegate that handles the OnServiceInstanceDied event.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void raise_OnServiceInstanceDied(System.Object sender, ServiceInstanceDiedArgs e)
        {
            if (this._evDied != null)
            {
                if (this._synContext != null)
                {
                    // invoke the event handler in the thread provided to the constructor
                    this._synContext.Post(new System.Threading.SendOrPostCallback(ServiceInstanceDiedSyncHandler), e);
                }
                else
                {
                    this._evDied.Invoke(sender, e);
                }
            }
            return;
        }

        ///<include href="XML_Comments1.xml" path="Comments/IsICSConnectionEnabled"/>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool IsICSConnectionEnabled()
        {
            return Module1.IsICSConnectionEnabled();
        }
        ///<include href="XML_Comments1.xml" path="Comments/ControlSSDPService"/>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool ControlSSDPService([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool start)
        {
            return Module1.ControlSSDPService(start);
        }
        ///<include href="XML_Comments1.xml" path="Comments/CheckFirewall"/>
        public static Int32 CheckFirewallPortState(int portNumber, Protocol protocol)
        {
            // Protocol is cast directly to the native enum, so the numeric values of the two enums
            // must match.
            return Module1.CheckFirewallPortState(portNumber, (UPnPCpLib.transport_protocol)protocol);
        }
        ///<include href="XML_Comments1.xml" path="Comments/SetFirewallPorts"/>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool ControlUPnPPorts([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool open)
        {
            return Module1.ControlUPnPPorts(open);
        }

        ///<include href="XML_Comments1.xml" path="Comments/GetTypeCount"/>
        public static int DeviceTypeCount
        {
            get
            {
                return Module1.StandardDeviceTypeCount();
            }
        }

        /// <summary>
        /// Invokes the delegate in the sync context, that handles the OnStopFind event.
        /// </summary>
        private void StopFindSyncHandler(object param)
        {
            _evStop?.Invoke(this, (StopFindArgs)param);
        }
        /// <summary>
        /// Invokes the delegate in the sync context, that handles the OnAddDevice event.
        /// </summary>
        private void AddDeviceSyncHandler(object param)
        {
            _evAdd?.Invoke(this, (AddDeviceArgs)param);
        }
        /// <summary>
        /// Invokes the delegate in the sync context, that handles the OnRemoveDevice event.
        /// </summary>
        private void RemoveDeviceSyncHandler(object param)
        {
            _evRemove?.Invoke(this, (RemoveDeviceArgs)param);
        }
        /// <summary>
        /// Invokes the delegate in the sync context, that handles the OnServiceVariableChanged event.
        /// </summary>
        private void ServiceVariableChangedSyncHandler(object param)
        {
            _evVar?.Invoke(this, (ServiceVariableChangedArgs)param);
        }
        /// <summary>
        /// Invokes the delegate in the sync context, that handles the OnServiceInstanceDied event.
        /// </summary>
        private void ServiceInstanceDiedSyncHandler(object param)
        {
            _evDied?.Invoke(this, (ServiceInstanceDiedArgs)param);
        }

        /// <include href="XML_Comments1.xml" path="Comments/IDisposeCast"/>
        ///<param name="Disposing" type="Boolean">true, if called from user code,
        ///otherwise called by finalizer</param>
        protected virtual void Dispose([param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool Disposing)
        {
            // Cleanup runs only for explicit disposal. A finalizer call releases nothing.
            if (Disposing)
            {
                Cleanup();
            }
        }

        /// <include href="XML_Comments1.xml" path="Comments/IDisposeImpl"/>
        public void Dispose()
        {
            Dispose(true);
            // do not execute the finalizer since we did proper cleanup
            System.GC.SuppressFinalize(this);
        }
    }
}
