using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// Loads language support for the module. The stored handle message is the text reported if
    /// loading fails. The counter is bumped in an empty try with the work in finally, so the
    /// increment cannot be cut off by a thread abort. bComplete is set only after that, and it
    /// decides whether the failure path must undo the count.
    /// </summary>
    [DebuggerStepThrough()]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void InitializeLanguageSupport(CrtImplementationDetails.LanguageSupport* e)
    {
        bool bComplete = false;
        Exception ex = null;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // The message must be stored before anything can throw. Both catch blocks read it back
            // from the handle to build the reported error.
            SetHandleMessage((MessageHandle*)e, "The C++ module failed to load.\n");
            // This inner constrained region keeps the increment and the flag update together. If
            // the order changes, a failure between the two steps could leave the count raised with
            // no matching undo.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref initializedCount);
                bComplete = true;
            }
            // Only this call runs the real setup. Anything it throws goes to the catch blocks
            // below, with bComplete already true.
            InitializeExitList(e);
        }
        catch (Exception caught)
        {
            ex = caught;
            // UndoInitialize is called only when the increment has happened, so the count is never undone
            // twice and never undone without a prior increment.
            if (bComplete)
            {
                UndoInitialize(e, ex);
            }
            ThrowModuleLoadException(GetHandleMessage((MessageHandle*)e), ex);
        }
        catch
        {
            // This catch takes non-Exception throws from native code. There is no exception object
            // to pass, so null is handed on.
            if (bComplete)
            {
                UndoInitialize(e, null);
            }
            ThrowModuleLoadException(GetHandleMessage((MessageHandle*)e), null);
        }
    }

    /// <summary>
    /// The handle slot is set up in the native object's storage before use. SetHandleMessage and
    /// GetHandleMessage read that slot and would fail on an unallocated handle.
    /// </summary>
    internal static unsafe CrtImplementationDetails.LanguageSupport* ConstructLanguageSupport(CrtImplementationDetails.LanguageSupport* e)
    {
        AllocateHandle((MessageHandle*)e);
        return e;
    }

    /// <summary>
    /// This frees the handle allocated by ConstructLanguageSupport. It must run exactly once per
    /// construct.
    /// </summary>
    internal static unsafe void DestructLanguageSupport(CrtImplementationDetails.LanguageSupport* e)
    {
        FreeHandle((MessageHandle*)e);
    }

    /// <summary>
    /// Allocates an empty GCHandle and writes its raw value into the first pointer-sized slot of
    /// the native object. Managed data can then be attached to native memory that the GC does not
    /// track.
    /// </summary>
    [DebuggerStepThrough()]
    internal static unsafe MessageHandle* AllocateHandle(MessageHandle* e)
    {
        IntPtr handle = (IntPtr)GCHandle.Alloc(null);
        *(void**)e = handle.ToPointer();
        return e;
    }

    /// <summary>
    /// The slot is set to null after freeing, so no stale handle value is left behind. Calling this
    /// a second time would cast null to a GCHandle.
    /// </summary>
    [DebuggerStepThrough()]
    internal static unsafe void FreeHandle(MessageHandle* e)
    {
        IntPtr pointer = new IntPtr(*(void**)e);
        GCHandle handle = (GCHandle)pointer;
        handle.Free();
        *(void**)e = null;
    }

    /// <summary>
    /// Replaces the handle's target with the message string. The string stays reachable until the
    /// handle is freed. Returns e so calls can be chained.
    /// </summary>
    [DebuggerStepThrough()]
    internal static unsafe MessageHandle* SetHandleMessage(MessageHandle* e, string message)
    {
        IntPtr pointer = new IntPtr(*(void**)e);
        GCHandle handle = (GCHandle)pointer;
        handle.Target = message;
        return e;
    }

    /// <summary>
    /// The target is cast straight to string. Only SetHandleMessage should set the target, or this
    /// cast throws.
    /// </summary>
    internal static unsafe string GetHandleMessage(MessageHandle* e)
    {
        IntPtr pointer = new IntPtr(*(void**)e);
        GCHandle handle = (GCHandle)pointer;
        return (string)handle.Target;
    }

    /// <summary>
    /// Exception filter. It ends the process when a native C++ exception reaches it, and returns 0
    /// in every other case so the search for a handler goes on. The record's first field is its
    /// exception code.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe int ExceptionFilter(_EXCEPTION_POINTERS* pExPtrs)
    {
        EHExceptionRecord* record = *(EHExceptionRecord**)pExPtrs;
        // code of a native C++ exception
        if (*(int*)record == -529697949)
        {
            terminate();
        }
        return 0;
    }

    /// <summary>
    /// Returns the lock handle boxed as a ValueType, or null when lockObjectHandle is unset. Callers test for
    /// null rather than for a default handle.
    /// </summary>
    [DebuggerStepThrough()]
    internal static unsafe ValueType GetLockHandle()
    {
        ValueType lockHandle;
        if (lockObjectHandle != null)
        {
            lockHandle = GCHandle.FromIntPtr(new IntPtr(lockObjectHandle));
        }
        else
        {
            lockHandle = null;
        }
        return lockHandle;
    }

    /// <summary>
    /// Clears lockObjectHandle before StoreLockObject stores the new lock object.
    /// </summary>
    [DebuggerStepThrough()]
    internal static unsafe void SetLockHandle(object value)
    {
        lockObjectHandle = null;
        StoreLockObject(value);
    }

    [DebuggerStepThrough()]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLockInitialized()
    {
        return GetLockObject() != null;
    }

    /// <summary>
    /// The lock is reference counted. The first caller creates the lock object and resets the count
    /// to zero before incrementing, so after the first call lockCount is 1. Each BeginLock must be paired
    /// with one EndLock.
    /// </summary>
    [DebuggerStepThrough()]
    internal static void BeginLock()
    {
        if (!IsLockInitialized())
        {
            SetLockHandle(new object());
            lockCount = 0;
        }
        lockCount = lockCount + 1;
    }

    /// <summary>
    /// When the count drops to zero, ReleaseLockObject runs to release the lock. A call without a matching
    /// BeginLock trips the assert in debug builds and drives the count negative in release builds.
    /// </summary>
    [DebuggerStepThrough()]
    internal static void EndLock()
    {
        Debug.Assert(lockCount > 0, "Reference count must be greater than zero");
        lockCount = lockCount - 1;
        if (lockCount == 0)
        {
            Debug.Assert(IsLockInitialized(), "Lock must be initialized");
            ReleaseLockObject();
        }
    }

    [DebuggerStepThrough()]
    internal static void EnterLock()
    {
        Monitor.Enter(GetLockObject());
    }

    [DebuggerStepThrough()]
    internal static void LeaveLock()
    {
        Monitor.Exit(GetLockObject());
    }

    /// <summary>
    /// Both helpers do nothing when no lock exists. Callers must use the returned flag to decide
    /// whether a matching leave is due.
    /// </summary>
    [DebuggerStepThrough()]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnterLockIfInitialized()
    {
        bool entryislocked = false;
        if (IsLockInitialized())
        {
            EnterLock();
            entryislocked = true;
        }
        return entryislocked;
    }

    [DebuggerStepThrough()]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool LeaveLockIfInitialized()
    {
        bool leaveislocked = false;
        if (IsLockInitialized())
        {
            LeaveLock();
            leaveislocked = true;
        }
        return leaveislocked;
    }

    [DebuggerStepThrough()]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IncAndInitializeLock()
    {
        BeginLock();
        return IsLockInitialized();
    }

    [DebuggerStepThrough()]
    internal static void DecAndReleaseLock()
    {
        EndLock();
    }

    /// <summary>
    /// Appends func to an encoded array of exit callbacks. Returns 0 if it was stored and -1 if
    /// func is null, the lock is not initialized, or memory could not be found. The begin and end
    /// pointers are kept encoded and are decoded only while the lock is held.
    /// </summary>
    internal static unsafe int _atexit_helper(
        delegate*<void> func,
        uint* __pexit_list_size,
        delegate*<void>** __ponexitend_e,
        delegate*<void>** __ponexitbegin_e)
    {
        delegate*<void> registered = null;
        int int_retVal;

        if (func == null)
        {
            int_retVal = -1;
        }
        else
        {
            if (EnterLockIfInitialized())
            {
                try
                {
                    try
                    {
                        // Both pointers are decoded under the lock. They are written back encoded
                        // only after a successful store, so a failed growth leaves the stored list
                        // as it was.
                        delegate*<void>* ppfn = (delegate*<void>*)_decode_pointer(*__ponexitbegin_e);
                        delegate*<void>* ppfnend__ = (delegate*<void>*)_decode_pointer(*__ponexitend_e);
                        // Entries are 4 bytes wide. The array is full when the stored count
                        // reaches capacity minus one. For example, with a capacity of 32 and 31
                        // entries stored, the list grows.
                        if ((*__pexit_list_size - 1) < (ulong)((byte*)ppfnend__ - (byte*)ppfn) / 4)
                        {
                            // reallocate
                            try
                            {
                                // The byte growth is capped at 2048. For a capacity of 32 the
                                // buffer grows from 128 to 256 bytes, and the capacity grows by
                                // min(capacity, 512), which gives 64.
                                uint newGrowth;
                                if (*__pexit_list_size * 4 < 2048u)
                                {
                                    newGrowth = *__pexit_list_size * 4;
                                }
                                else
                                {
                                    newGrowth = 2048u;
                                }
                                IntPtr newPtr = Marshal.ReAllocHGlobal(new IntPtr(ppfn), new IntPtr(*__pexit_list_size * 4 + newGrowth));
                                // The end pointer is rebuilt from its byte offset, because
                                // ReAllocHGlobal may move the block.
                                ppfnend__ = (delegate*<void>*)((byte*)newPtr.ToPointer() + ((byte*)ppfnend__ - (byte*)ppfn));
                                ppfn = (delegate*<void>*)newPtr.ToPointer();
                                uint initGrowth;
                                if (512u < *__pexit_list_size)
                                {
                                    initGrowth = 512u;
                                }
                                else
                                {
                                    initGrowth = *__pexit_list_size;
                                }
                                *__pexit_list_size = *__pexit_list_size + initGrowth;
                            }
                            catch (OutOfMemoryException)
                            {
                                // If the larger growth fails, a second attempt adds just 16 bytes
                                // and raises the capacity by 4. If that attempt also throws, the
                                // outer catch leaves the function unregistered.
                                IntPtr newPtr = Marshal.ReAllocHGlobal(new IntPtr(ppfn), new IntPtr(*__pexit_list_size * 4 + 16));
                                ppfnend__ = (delegate*<void>*)((byte*)newPtr.ToPointer() + ((byte*)ppfnend__ - (byte*)ppfn));
                                ppfn = (delegate*<void>*)newPtr.ToPointer();
                                *__pexit_list_size = *__pexit_list_size + 4;
                            }
                        }

                        *ppfnend__ = func;
                        // The end pointer moves by one 4-byte slot.
                        ppfnend__ = (delegate*<void>*)((byte*)ppfnend__ + 4);
                        registered = func;
                        *__ponexitbegin_e = (delegate*<void>*)_encode_pointer(ppfn);
                        *__ponexitend_e = (delegate*<void>*)_encode_pointer(ppfnend__);
                    }
                    catch (OutOfMemoryException)
                    {
                        // the function stays unregistered
                    }
                }
                finally
                {
                    LeaveLockIfInitialized();
                }
            }
            int_retVal = registered != null ? 0 : -1;
        }
        return int_retVal;
    }

    /// <summary>
    /// <para>
    /// This function sets up the basic data structures for _onexit consumption in the default domain.
    /// </para>
    /// </summary>
    [DebuggerStepThrough()]
    internal static unsafe int _initatexit_m()
    {
        // Sets up the default-domain exit list. It starts with 128 bytes, which is 32 four-byte
        // slots, and the begin and end pointers are equal because the list is empty. Returns 0
        // when the lock could not be initialized.
        Debug.Assert(AppDomain.CurrentDomain.IsDefaultAppDomain(),
            "This function must be called in the default domain");

        int retval = 0;
        if (IncAndInitializeLock())
        {
            IntPtr ip = Marshal.AllocHGlobal(128);
            __onexitbegin_m = (delegate*<void>*)_encode_pointer(ip.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32u;
            retval = 1; // Successful initialization
        }
        return retval;
    }

    /// <summary>
    /// <para>
    /// This function sets up the basic data structures for _onexit consumption in app domains.
    /// </para>
    /// </summary>
    [DebuggerStepThrough()]
    internal static unsafe int _initatexit_app_domain()
    {
        // This is the app-domain version of the setup above, with the same 128-byte, 32-slot
        // start. It returns 1 even when the lock is not initialized.
        if (IncAndInitializeLock())
        {
            IntPtr ip = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(ip.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    [DebuggerStepThrough()]
    internal static ModuleHandle ThisModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Resolves a metadata token in this module to a raw function pointer. The token must name a
    /// method in the module that holds CrtImplementationDetails.ThisModule.
    /// </summary>
    [DebuggerStepThrough()]
    internal static unsafe delegate*<void*> ThisManagedMethod(int methodToken)
    {
        ModuleHandle module = ThisModuleHandle();
        RuntimeMethodHandle method = module.ResolveMethodHandle(methodToken);
        IntPtr pointer = method.GetFunctionPointer();
        return (delegate*<void*>)pointer.ToPointer();
    }
}
