using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// A set of strings over a tree.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct set
    {
    }

    /// <summary>
    /// Red-black tree. The header node pointer sits at byte 20 and the element count is the int at
    /// byte 24. The iterators hold container links as ints at 0 and 4 and the node at 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct tree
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
    internal struct tree_iterator_base
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct tree_iterator_core
    {
    }

    /// <summary>
    /// The four list-iterator families. Each iterator is the _Iterator_base slots with the node
    /// copied as an int at byte 8; the bases are the slots alone.
    /// </summary>
    internal struct first_list
    {
        [StructLayout(LayoutKind.Sequential, Size = 12)]
        internal struct iterator
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct first_list_iterator_base
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct first_list_iterator_core
    {
    }

    internal struct second_list
    {
        [StructLayout(LayoutKind.Sequential, Size = 12)]
        internal struct iterator
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct second_list_iterator_base
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct second_list_iterator_core
    {
    }

    internal struct third_list
    {
        [StructLayout(LayoutKind.Sequential, Size = 12)]
        internal struct iterator
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct third_list_iterator_base
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct third_list_iterator_core
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct fourth_list_iterator
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct fourth_list_iterator_base
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct fourth_list_iterator_core
    {
    }

    /// <summary>
    /// The tree's value: a pair of wide strings.
    /// </summary>
    internal struct pair
    {
        internal wstring first;
        internal wstring second;
    }

    /// <summary>
    /// Tree storage bases. A node has its links at 0, 4 and 8, the value at 12, the colour at 76
    /// and the nil flag at 77.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct tree_storage
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct tree_storage_base
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct tree_node_storage
    {
        [StructLayout(LayoutKind.Sequential, Size = 78)]
        internal struct _Node
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct tree_allocator_base
    {
    }

    internal struct allocator
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct container_base
    {
    }

    /// <summary>
    /// The device, service and icon lists. Nodes keep the next link at byte 0 and the value at
    /// byte 8, and the list keeps its first node and its size.
    /// </summary>
    internal unsafe struct icon_list
    {
        internal _Node* _Myhead;
        internal int _Mysize;

        internal struct _Node
        {
            internal _Node* _Next;
            internal UPnPCpLib.IconParam _Myval;
        }
    }

    internal unsafe struct service_list
    {
        internal _Node* _Myhead;
        internal int _Mysize;

        internal struct _Node
        {
            internal _Node* _Next;
            internal UPnPCpLib.Service* _Myval;
        }
    }

    internal unsafe struct device_list
    {
        internal _Node* _Myhead;
        internal int _Mysize;

        internal struct _Node
        {
            internal _Node* _Next;
            internal UPnPCpLib.Device* _Myval;
        }
    }

    internal struct node_allocator
    {
    }

    internal struct node_pointer_allocator
    {
    }

    /// <summary>
    /// Wide string of 32 bytes: its null-terminated UTF-16 buffer at byte 0 and its length at 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal unsafe struct wstring
    {
        internal char* _Bx;
        internal int _Mysize;

        internal struct _Has_debug_it
        {
            internal bool _Value;
        }
    }

    /// <summary>
    /// Narrow string, laid out as wstring with a byte buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal unsafe struct @string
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

namespace CrtImplementationDetails
{
    internal struct LanguageSupport
    {
        internal MessageHandle _handle;
    }

    internal class ThisModule
    {
    }
}

/// <summary>
/// GCHandle slots, one pointer wide: DeviceHandle holds a DeviceNet, ManagerHandle a
/// FindManagerNet and MessageHandle the message of a LanguageSupport.
/// </summary>
internal unsafe struct DeviceHandle
{
    internal void* _handle;
}

internal unsafe struct ManagerHandle
{
    internal void* _handle;
}

internal unsafe struct MessageHandle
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
    internal std.wstring m_strDoc;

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
