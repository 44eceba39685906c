using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal partial class Module1
{
	internal static int initializedCount;
	internal static unsafe void* lockObjectHandle;
	internal static int lockCount;
	// The encoded exit list pointers are kept as void*: Mono cannot load fields typed as
	// function pointers.
	internal static unsafe void* __onexitbegin_m;
	internal static unsafe void* __onexitend_m;
	internal static uint __exit_list_size;
	internal static unsafe void* __onexitbegin_app_domain;
	internal static unsafe void* __onexitend_app_domain;
	internal static uint __exit_list_size_app_domain;
	private static readonly long pointerCookie = Environment.TickCount | 1;

	/// <summary>
	/// The module start: language support is constructed, initialized and destructed once per
	/// domain, which sets up the exit list and its lock.
	/// </summary>
	unsafe static Module1()
	{
		CrtImplementationDetails.LanguageSupport languageSupport;
		ConstructLanguageSupport(&languageSupport);
		try
		{
			InitializeLanguageSupport(&languageSupport);
		}
		finally
		{
			DestructLanguageSupport(&languageSupport);
		}
	}

	internal static unsafe void InitializeExitList(CrtImplementationDetails.LanguageSupport* e)
	{
		// The default domain keeps its list in __onexitbegin_m and __onexitend_m, any other
		// domain in the app-domain fields.
		if (AppDomain.CurrentDomain.IsDefaultAppDomain())
		{
			if (_initatexit_m() == 0)
			{
				throw new InvalidOperationException();
			}
		}
		else
		{
			_initatexit_app_domain();
		}
	}

	internal static unsafe void UndoInitialize(CrtImplementationDetails.LanguageSupport* e, Exception ex)
	{
		System.Threading.Interlocked.Decrement(ref initializedCount);
	}

	internal static void ThrowModuleLoadException(string message, Exception inner)
	{
		throw new System.IO.FileLoadException(message, inner);
	}

	internal static void terminate()
	{
		Environment.FailFast(null);
	}

	internal static unsafe void StoreLockObject(object value)
	{
		lockObjectHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	internal static unsafe object GetLockObject()
	{
		object result = null;
		if (lockObjectHandle != null)
		{
			result = GCHandle.FromIntPtr(new IntPtr(lockObjectHandle)).Target;
		}
		return result;
	}

	internal static unsafe void ReleaseLockObject()
	{
		GCHandle.FromIntPtr(new IntPtr(lockObjectHandle)).Free();
		lockObjectHandle = null;
	}

	internal static unsafe void* _encode_pointer(void* ptr)
	{
		return (void*)((long)ptr ^ pointerCookie);
	}

	internal static unsafe void* _decode_pointer(void* ptr)
	{
		return (void*)((long)ptr ^ pointerCookie);
	}

	/// <summary>
	/// Allocates size bytes of native memory, zeroed.
	/// </summary>
	internal static unsafe void* @new(uint size)
	{
		byte* result = (byte*)Marshal.AllocHGlobal((int)size).ToPointer();
		for (uint i = 0; i < size; i++)
		{
			result[i] = 0;
		}
		return result;
	}

	internal static unsafe void delete(void* ptr)
	{
		Marshal.FreeHGlobal(new IntPtr(ptr));
	}

	internal static unsafe char* WideStringCStr(std.wstring* self)
	{
		return self->_Bx;
	}

	internal static unsafe sbyte* NarrowStringCStr(std.@string* self)
	{
		return self->_Bx;
	}

	/// <summary>
	/// Replaces the text of a wide string with a null-terminated copy of value.
	/// </summary>
	internal static unsafe void WideStringAssign(std.wstring* self, string value)
	{
		WideStringDestructor(self);
		self->_Bx = (char*)@new((uint)(value.Length + 1) * 2);
		for (int i = 0; i < value.Length; i++)
		{
			self->_Bx[i] = value[i];
		}
		self->_Mysize = value.Length;
	}

	internal static unsafe void WideStringDestructor(std.wstring* self)
	{
		delete(self->_Bx);
		self->_Bx = null;
		self->_Mysize = 0;
	}

	internal static unsafe void MarkupSetPos(CMarkup* markup, int iPosParent, int iPos, int iPosChild)
	{
		markup->m_iPosParent = iPosParent;
		markup->m_iPos = iPos;
		markup->m_iPosChild = iPosChild;
	}

	internal static unsafe void ContainerBaseSecureConstruct(std._Container_base_secure* self)
	{
		*((int*)self) = 0;
	}

	/// <summary>
	/// Orphans every iterator still registered with the container.
	/// </summary>
	internal static unsafe void ContainerBaseSecureDestructor(std._Container_base_secure* self)
	{
		while (*((int*)self) != 0)
		{
			IteratorBaseOrphan((std._Iterator_base*)*((int*)self));
		}
	}

	/// <summary>
	/// Unlinks the iterator from its container's chain (slot 1 links the next one) and clears its
	/// container slot.
	/// </summary>
	internal static unsafe void IteratorBaseOrphan(std._Iterator_base* self)
	{
		if (IteratorBaseHasContainer(self))
		{
			int* link = (int*)IteratorBaseContainer(self);
			while (*link != 0 && *link != (int)self)
			{
				link = (int*)*link + 1;
			}
			if (*link != 0)
			{
				*link = *((int*)self + 1);
			}
			*((int*)self) = 0;
			*((int*)self + 1) = 0;
		}
	}

	/// <summary>
	/// The iterator leaves its container and joins the one of _Right at the head of its chain.
	/// </summary>
	internal static unsafe void IteratorBaseAdopt(std._Iterator_base* self, std._Iterator_base* _Right)
	{
		if (*((int*)self) != *((int*)_Right))
		{
			IteratorBaseOrphan(self);
			if (IteratorBaseHasContainer(_Right))
			{
				int* container = (int*)IteratorBaseContainer(_Right);
				*((int*)self) = (int)container;
				*((int*)self + 1) = *container;
				*container = (int)self;
			}
		}
	}

	/// <summary>
	/// In-order successor. The nil header stays where it is.
	/// </summary>
	internal static unsafe void TreeConstIteratorIncrement(std.tree.const_iterator* self)
	{
		std.tree_node_storage._Node* node = TreeConstIteratorNode(self);
		if (*NodeIsNil(node) != 0)
		{
			return;
		}
		if (*NodeIsNil(*NodeRight(node)) == 0)
		{
			node = TreeMin(*NodeRight(node));
		}
		else
		{
			std.tree_node_storage._Node* parent;
			while (*NodeIsNil(parent = *NodeParent(node)) == 0 && node == *NodeRight(parent))
			{
				node = parent;
			}
			node = parent;
		}
		*(std.tree_node_storage._Node**)((byte*)self + 8) = node;
	}

	internal static unsafe bool TreeConstIteratorEqual(std.tree.const_iterator* self, std.tree.const_iterator* _Right)
	{
		return TreeConstIteratorNode(self) == TreeConstIteratorNode(_Right);
	}

	internal static unsafe void TreeConstIteratorConstruct(std.tree.const_iterator* self, std.tree_node_storage._Node* _Pnode, std.tree* _Plist)
	{
		// The tree's container base at byte 0 heads the chain of its iterators.
		TreeIteratorBaseConstruct((std.tree_iterator_base*)self);
		*((int*)self) = (int)_Plist;
		*((int*)self + 1) = *((int*)_Plist);
		*((int*)_Plist) = (int)self;
		*(std.tree_node_storage._Node**)((byte*)self + 8) = _Pnode;
	}

	internal static unsafe void TreeConstIteratorCopy(std.tree.const_iterator* self, std.tree.const_iterator* other)
	{
		TreeIteratorBaseCopy((std.tree_iterator_base*)self, (std.tree_iterator_base*)other);
		*(std.tree_node_storage._Node**)((byte*)self + 8) = TreeConstIteratorNode(other);
	}

	/// <summary>
	/// A new header node: black, its links cleared until TreeInit points them back at it.
	/// </summary>
	internal static unsafe std.tree_node_storage._Node* TreeAllocateHeader(std.tree* tree)
	{
		std.tree_node_storage._Node* node = NodeAllocate(1u, null);
		*NodeLeft(node) = null;
		*NodeParent(node) = null;
		*NodeRight(node) = null;
		*NodeColor(node) = 1;
		*NodeIsNil(node) = 0;
		return node;
	}

	/// <summary>
	/// Orphans the iterators of container that point at node, or all of them when node is null.
	/// </summary>
	internal static unsafe void TreeOrphanIterators(std.tree* tree, std.tree* container, std.tree_node_storage._Node* node)
	{
		int* link = (int*)container;
		while (*link != 0)
		{
			std._Iterator_base* iterator = (std._Iterator_base*)*link;
			if (node == null || TreeConstIteratorNode((std.tree.const_iterator*)iterator) == node)
			{
				IteratorBaseOrphan(iterator);
			}
			else
			{
				link = (int*)iterator + 1;
			}
		}
	}

	internal static unsafe std.tree_node_storage._Node* NodeAllocate(uint count, void* hint)
	{
		return (std.tree_node_storage._Node*)@new(count * (uint)sizeof(std.tree_node_storage._Node));
	}

	internal static unsafe void PairDestructor(std.pair* value)
	{
		WideStringDestructor(&value->first);
		WideStringDestructor(&value->second);
	}

	internal static unsafe void TreeDestructor(std.tree* tree)
	{
		TreeClear(tree);
		delete(*(std.tree_node_storage._Node**)((byte*)tree + 20));
		TreeStorageDestructor((std.tree_storage*)tree);
	}

	/// <summary>
	/// List iterators compare only within one container.
	/// </summary>
	internal static unsafe void FirstListIteratorCompatible(std.first_list.iterator* self, std.first_list.iterator* _Right)
	{
		Debug.Assert(*((int*)self) == *((int*)_Right), "list iterators incompatible");
	}

	internal static unsafe void SecondListIteratorCompatible(std.second_list.iterator* self, std.second_list.iterator* _Right)
	{
		Debug.Assert(*((int*)self) == *((int*)_Right), "list iterators incompatible");
	}

	internal static unsafe void ThirdListIteratorCompatible(std.third_list.iterator* self, std.third_list.iterator* _Right)
	{
		Debug.Assert(*((int*)self) == *((int*)_Right), "list iterators incompatible");
	}

	internal static unsafe void FourthListIteratorCompatible(std.fourth_list_iterator* self, std.fourth_list_iterator* _Right)
	{
		Debug.Assert(*((int*)self) == *((int*)_Right), "list iterators incompatible");
	}

	/// <summary>
	/// An enumerator helper holds its current iterator at byte 0 and its end iterator at byte 12;
	/// destroying it destroys both.
	/// </summary>
	internal static unsafe void SecondEnumeratorDestructor(FindManagerWrapper.SecondEnumerator* self)
	{
		SecondListIteratorDestructor((std.second_list.iterator*)((byte*)self + 12));
		SecondListIteratorDestructor((std.second_list.iterator*)self);
	}

	internal static unsafe void ThirdEnumeratorDestructor(FindManagerWrapper.ThirdEnumerator* self)
	{
		ThirdListIteratorDestructor((std.third_list.iterator*)((byte*)self + 12));
		ThirdListIteratorDestructor((std.third_list.iterator*)self);
	}

	internal static unsafe void FirstEnumeratorDestructor(FindManagerWrapper.FirstEnumerator* self)
	{
		FirstListIteratorDestructor((std.first_list.iterator*)((byte*)self + 12));
		FirstListIteratorDestructor((std.first_list.iterator*)self);
	}

	internal static unsafe void FourthEnumeratorDestructor(FindManagerWrapper.FourthEnumerator* self)
	{
		FourthListIteratorDestructor((std.fourth_list_iterator*)((byte*)self + 12));
		FourthListIteratorDestructor((std.fourth_list_iterator*)self);
	}
}
