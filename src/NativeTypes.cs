using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// A set of strings over the tree cg.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct cf
    {
    }

    /// <summary>
    /// Red-black tree. The header node pointer sits at byte 20 and the element count is the int at
    /// byte 24. The iterators hold container links as ints at 0 and 4 and the node at 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct cg
    {
        [StructLayout(LayoutKind.Sequential, Size = 12)]
        internal struct iterator
        {
        }

        [StructLayout(LayoutKind.Sequential, Size = 12)]
        internal struct const_iterator
        {
        }
    }

    /// <summary>
    /// Tree iterator bases. Each holds the two int slots of _Iterator_base.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ch
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ci
    {
    }

    /// <summary>
    /// The four list-iterator families. Each iterator is the _Iterator_base slots with the node
    /// copied as an int at byte 8; the bases are the slots alone.
    /// </summary>
    internal struct cj
    {
        [StructLayout(LayoutKind.Sequential, Size = 12)]
        internal struct ck
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct cl
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct cm
    {
    }

    internal struct cn
    {
        [StructLayout(LayoutKind.Sequential, Size = 12)]
        internal struct co
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct cp
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct cq
    {
    }

    internal struct cr
    {
        [StructLayout(LayoutKind.Sequential, Size = 12)]
        internal struct cs
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ct
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct cu
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct et
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct eu
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ev
    {
    }

    /// <summary>
    /// The tree's value: a pair of wide strings.
    /// </summary>
    internal struct cw
    {
        internal g first;
        internal g second;
    }

    /// <summary>
    /// Tree storage bases. A node has its links at 0, 4 and 8, the value at 12, the colour at 76
    /// and the nil flag at 77.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct cx
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct cy
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct cz
    {
        [StructLayout(LayoutKind.Sequential, Size = 78)]
        internal struct _Node
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct da
    {
    }

    internal struct db
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct dh
    {
    }

    /// <summary>
    /// The device, service and icon lists. Nodes keep the next link at byte 0 and the value at
    /// byte 8, and the list keeps its first node and its size.
    /// </summary>
    internal unsafe struct di
    {
        internal _Node* _Myhead;
        internal int _Mysize;

        internal struct _Node
        {
            internal _Node* _Next;
            internal UPnPCpLib.IconParam _Myval;
        }
    }

    internal unsafe struct dj
    {
        internal _Node* _Myhead;
        internal int _Mysize;

        internal struct _Node
        {
            internal _Node* _Next;
            internal UPnPCpLib.Service* _Myval;
        }
    }

    internal unsafe struct dk
    {
        internal _Node* _Myhead;
        internal int _Mysize;

        internal struct _Node
        {
            internal _Node* _Next;
            internal UPnPCpLib.Device* _Myval;
        }
    }

    internal struct dl
    {
    }

    internal struct dm
    {
    }

    /// <summary>
    /// Wide string of 32 bytes: its null-terminated UTF-16 buffer at byte 0 and its length at 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal unsafe struct g
    {
        internal char* _Bx;
        internal int _Mysize;

        internal struct _Has_debug_it
        {
            internal bool _Value;
        }
    }

    /// <summary>
    /// Narrow string, laid out as g with a byte buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal unsafe struct f
    {
        internal sbyte* _Bx;
        internal int _Mysize;
    }

    /// <summary>
    /// The what() text is the narrow string at byte 12.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 44)]
    internal struct logic_error
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 44)]
    internal struct runtime_error
    {
    }

    /// <summary>
    /// Two int slots: the owning container at 0 and the next iterator of that container at 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct _Iterator_base
    {
    }

    /// <summary>
    /// One int slot: the first iterator registered with the container.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct _Container_base_secure
    {
    }
}

namespace b
{
    internal struct LanguageSupport
    {
        internal qr _handle;
    }

    internal class ThisModule
    {
    }
}

/// <summary>
/// GCHandle slots, one pointer wide: cv holds a DeviceNet, ec a FindManagerNet and qr the message
/// of a LanguageSupport.
/// </summary>
internal unsafe struct cv
{
    internal void* _handle;
}

internal unsafe struct ec
{
    internal void* _handle;
}

internal unsafe struct qr
{
    internal void* _handle;
}

internal unsafe struct _EXCEPTION_POINTERS
{
    internal EHExceptionRecord* ExceptionRecord;
    internal void* ContextRecord;
}

internal struct EHExceptionRecord
{
    internal int ExceptionCode;
}

/// <summary>
/// The markup document of a device. The positions are the ints at 0, 4 and 8, and the document
/// text is the wide string at byte 112.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 144)]
internal unsafe struct CMarkup
{
    [FieldOffset(0)]
    internal int m_iPosParent;
    [FieldOffset(4)]
    internal int m_iPos;
    [FieldOffset(8)]
    internal int m_iPosChild;
    [FieldOffset(112)]
    internal std.g m_strDoc;

    internal struct MCD_CSTR
    {
        internal char* pcstr;
    }

    internal struct ElemPos
    {
        internal int nStart;
        internal int nLength;
        internal int nFlags;
    }
}
