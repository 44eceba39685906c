using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal partial class Module1
{
	internal static int apm;
	internal static unsafe void* aqb;
	internal static int aqc;
	// The encoded exit list pointers are kept as void*: Mono cannot load fields typed as
	// function pointers.
	internal static unsafe void* apz;
	internal static unsafe void* aqa;
	internal static uint apy;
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
		b.LanguageSupport languageSupport;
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

	internal static unsafe void ckf(b.LanguageSupport* e)
	{
		// The default domain keeps its list in apz and aqa, any other domain in the app-domain
		// fields.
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

	internal static unsafe void ckk(b.LanguageSupport* e, Exception ex)
	{
		System.Threading.Interlocked.Decrement(ref apm);
	}

	internal static void cpe(string message, Exception inner)
	{
		throw new System.IO.FileLoadException(message, inner);
	}

	internal static void terminate()
	{
		Environment.FailFast(null);
	}

	internal static unsafe void ckv(object value)
	{
		aqb = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	internal static unsafe object ckw()
	{
		object result = null;
		if (aqb != null)
		{
			result = GCHandle.FromIntPtr(new IntPtr(aqb)).Target;
		}
		return result;
	}

	internal static unsafe void ckx()
	{
		GCHandle.FromIntPtr(new IntPtr(aqb)).Free();
		aqb = null;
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

	internal static unsafe char* cls(std.g* self)
	{
		return self->_Bx;
	}

	internal static unsafe sbyte* clx(std.f* self)
	{
		return self->_Bx;
	}

	/// <summary>
	/// Replaces the text of a wide string with a null-terminated copy of value.
	/// </summary>
	internal static unsafe void WideStringAssign(std.g* self, string value)
	{
		WideStringDestructor(self);
		self->_Bx = (char*)@new((uint)(value.Length + 1) * 2);
		for (int i = 0; i < value.Length; i++)
		{
			self->_Bx[i] = value[i];
		}
		self->_Mysize = value.Length;
	}

	internal static unsafe void WideStringDestructor(std.g* self)
	{
		delete(self->_Bx);
		self->_Bx = null;
		self->_Mysize = 0;
	}

	internal static unsafe void bae(CMarkup* markup, int iPosParent, int iPos, int iPosChild)
	{
		markup->m_iPosParent = iPosParent;
		markup->m_iPos = iPos;
		markup->m_iPosChild = iPosChild;
	}

	internal static unsafe void cll(std._Container_base_secure* self)
	{
		*((int*)self) = 0;
	}

	/// <summary>
	/// Orphans every iterator still registered with the container.
	/// </summary>
	internal static unsafe void clp(std._Container_base_secure* self)
	{
		while (*((int*)self) != 0)
		{
			awb((std._Iterator_base*)*((int*)self));
		}
	}

	/// <summary>
	/// Unlinks the iterator from its container's chain (slot 1 links the next one) and clears its
	/// container slot.
	/// </summary>
	internal static unsafe void awb(std._Iterator_base* self)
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
	internal static unsafe void awe(std._Iterator_base* self, std._Iterator_base* _Right)
	{
		if (*((int*)self) != *((int*)_Right))
		{
			awb(self);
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
	internal static unsafe void atq(std.cg.const_iterator* self)
	{
		std.cz._Node* node = TreeConstIteratorNode(self);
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
			std.cz._Node* parent;
			while (*NodeIsNil(parent = *NodeParent(node)) == 0 && node == *NodeRight(parent))
			{
				node = parent;
			}
			node = parent;
		}
		*(std.cz._Node**)((byte*)self + 8) = node;
	}

	internal static unsafe bool atp(std.cg.const_iterator* self, std.cg.const_iterator* _Right)
	{
		return TreeConstIteratorNode(self) == TreeConstIteratorNode(_Right);
	}

	internal static unsafe void aqn(std.cg.const_iterator* self, std.cz._Node* _Pnode, std.cg* _Plist)
	{
		// The tree's container base at byte 0 heads the chain of its iterators.
		TreeIteratorBaseConstruct((std.ch*)self);
		*((int*)self) = (int)_Plist;
		*((int*)self + 1) = *((int*)_Plist);
		*((int*)_Plist) = (int)self;
		*(std.cz._Node**)((byte*)self + 8) = _Pnode;
	}

	internal static unsafe void aqn(std.cg.const_iterator* self, std.cg.const_iterator* other)
	{
		TreeIteratorBaseCopy((std.ch*)self, (std.ch*)other);
		*(std.cz._Node**)((byte*)self + 8) = TreeConstIteratorNode(other);
	}

	/// <summary>
	/// A new header node: black, its links cleared until TreeInit points them back at it.
	/// </summary>
	internal static unsafe std.cz._Node* aus(std.cg* tree)
	{
		std.cz._Node* node = avr(1u, null);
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
	internal static unsafe void avc(std.cg* tree, std.cg* container, std.cz._Node* node)
	{
		int* link = (int*)container;
		while (*link != 0)
		{
			std._Iterator_base* iterator = (std._Iterator_base*)*link;
			if (node == null || TreeConstIteratorNode((std.cg.const_iterator*)iterator) == node)
			{
				awb(iterator);
			}
			else
			{
				link = (int*)iterator + 1;
			}
		}
	}

	internal static unsafe std.cz._Node* avr(uint count, void* hint)
	{
		return (std.cz._Node*)@new(count * (uint)sizeof(std.cz._Node));
	}

	internal static unsafe void avw(std.cw* value)
	{
		WideStringDestructor(&value->first);
		WideStringDestructor(&value->second);
	}

	internal static unsafe void arn(std.cg* tree)
	{
		TreeClear(tree);
		delete(*(std.cz._Node**)((byte*)tree + 20));
		TreeStorageDestructor((std.cx*)tree);
	}

	/// <summary>
	/// List iterators compare only within one container.
	/// </summary>
	internal static unsafe void avi(std.cj.ck* self, std.cj.ck* _Right)
	{
		Debug.Assert(*((int*)self) == *((int*)_Right), "list iterators incompatible");
	}

	internal static unsafe void avj(std.cn.co* self, std.cn.co* _Right)
	{
		Debug.Assert(*((int*)self) == *((int*)_Right), "list iterators incompatible");
	}

	internal static unsafe void avk(std.cr.cs* self, std.cr.cs* _Right)
	{
		Debug.Assert(*((int*)self) == *((int*)_Right), "list iterators incompatible");
	}

	internal static unsafe void axr(std.et* self, std.et* _Right)
	{
		Debug.Assert(*((int*)self) == *((int*)_Right), "list iterators incompatible");
	}

	/// <summary>
	/// An enumerator helper holds its current iterator at byte 0 and its end iterator at byte 12;
	/// destroying it destroys both.
	/// </summary>
	internal static unsafe void ass(FindManagerWrapper.bi* self)
	{
		SecondListIteratorDestructor((std.cn.co*)((byte*)self + 12));
		SecondListIteratorDestructor((std.cn.co*)self);
	}

	internal static unsafe void ast(FindManagerWrapper.bg* self)
	{
		ThirdListIteratorDestructor((std.cr.cs*)((byte*)self + 12));
		ThirdListIteratorDestructor((std.cr.cs*)self);
	}

	internal static unsafe void asu(FindManagerWrapper.bh* self)
	{
		FirstListIteratorDestructor((std.cj.ck*)((byte*)self + 12));
		FirstListIteratorDestructor((std.cj.ck*)self);
	}

	internal static unsafe void axj(FindManagerWrapper.eb* self)
	{
		FourthListIteratorDestructor((std.et*)((byte*)self + 12));
		FourthListIteratorDestructor((std.et*)self);
	}
}
