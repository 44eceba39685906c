using System;

internal partial class Module1
{
	internal static unsafe void SetDestructor(std.cf* set)
	{
		arn((std.cg*)set);
	}

	internal static unsafe void TreeIteratorDestructor(std.cg.iterator* self)
	{
		TreeConstIteratorDestructor((std.cg.const_iterator*)self);
	}

	internal static unsafe void TreeConstIteratorDestructor(std.cg.const_iterator* self)
	{
		TreeIteratorBaseDestructor((std.ch*)self);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.ch* TreeIteratorBaseCopy(std.ch* self, std.ch* other)
	{
		TreeIteratorCoreCopy((std.ci*)self, (std.ci*)other);
		return self;
	}

	internal static unsafe void TreeIteratorBaseDestructor(std.ch* self)
	{
		TreeIteratorCoreDestructor((std.ci*)self);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.ci* TreeIteratorCoreCopy(std.ci* self, std.ci* other)
	{
		IteratorBaseCopy((std._Iterator_base*)self, (std._Iterator_base*)other);
		return self;
	}

	internal static unsafe void TreeIteratorCoreDestructor(std.ci* self)
	{
		awb((std._Iterator_base*)self);
	}

	internal static unsafe void FirstListIteratorDestructor(std.cj.ck* self)
	{
		FirstListIteratorBaseDestructor((std.cl*)self);
	}

	internal static unsafe void FirstListIteratorBaseDestructor(std.cl* self)
	{
		FirstListIteratorCoreDestructor((std.cm*)self);
	}

	internal static unsafe void FirstListIteratorCoreDestructor(std.cm* self)
	{
		awb((std._Iterator_base*)self);
	}

	internal static unsafe void SecondListIteratorDestructor(std.cn.co* self)
	{
		SecondListIteratorBaseDestructor((std.cp*)self);
	}

	internal static unsafe void SecondListIteratorBaseDestructor(std.cp* self)
	{
		SecondListIteratorCoreDestructor((std.cq*)self);
	}

	internal static unsafe void SecondListIteratorCoreDestructor(std.cq* self)
	{
		awb((std._Iterator_base*)self);
	}

	internal static unsafe void ThirdListIteratorDestructor(std.cr.cs* self)
	{
		ThirdListIteratorBaseDestructor((std.ct*)self);
	}

	internal static unsafe void ThirdListIteratorBaseDestructor(std.ct* self)
	{
		ThirdListIteratorCoreDestructor((std.cu*)self);
	}

	internal static unsafe void ThirdListIteratorCoreDestructor(std.cu* self)
	{
		awb((std._Iterator_base*)self);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.cp* SecondListIteratorBaseCopy(std.cp* self, std.cp* other)
	{
		SecondListIteratorCoreCopy((std.cq*)self, (std.cq*)other);
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.cq* SecondListIteratorCoreCopy(std.cq* self, std.cq* other)
	{
		IteratorBaseCopy((std._Iterator_base*)self, (std._Iterator_base*)other);
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.cl* FirstListIteratorBaseCopy(std.cl* self, std.cl* other)
	{
		FirstListIteratorCoreCopy((std.cm*)self, (std.cm*)other);
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.cm* FirstListIteratorCoreCopy(std.cm* self, std.cm* other)
	{
		IteratorBaseCopy((std._Iterator_base*)self, (std._Iterator_base*)other);
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.ct* ThirdListIteratorBaseCopy(std.ct* self, std.ct* other)
	{
		ThirdListIteratorCoreCopy((std.cu*)self, (std.cu*)other);
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.cu* ThirdListIteratorCoreCopy(std.cu* self, std.cu* other)
	{
		IteratorBaseCopy((std._Iterator_base*)self, (std._Iterator_base*)other);
		return self;
	}

	internal static unsafe cv* DeviceHandleConstruct(cv* self, FindManagerWrapper.DeviceNet t)
	{
		// Allocates a normal GCHandle and stores its raw value in the first pointer-sized slot.
		// The DeviceNet stays alive until DeviceHandleDestructor frees the handle, so each
		// construct must be paired with exactly one destructor.
		System.IntPtr intPtr = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)t);
		*((void**)self) = intPtr.ToPointer();
		return self;
	}

	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe void DeviceHandleDestructor(cv* self)
	{
		// Reads the handle back as a 32-bit int. This layout holds only while pointers are 4 bytes
		// wide.
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		// After Free the slot is zeroed so a stale handle value is not left behind. Calling this
		// twice would cast 0 to a GCHandle.
		gCHandle.Free();
		*((int*)self) = 0;
	}

	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe cv* DeviceHandleAssign(cv* self, FindManagerWrapper.DeviceNet t)
	{
		cv* result;
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		// Retargets the existing handle instead of allocating a new one. No handle is leaked, but
		// the slot must already hold a live handle.
		gCHandle.Target = (object)t;
		result = self;
		return result;
	}

	/// <summary>
	/// Value and Access do the same read. Both require the slot to hold a live handle, and the cast
	/// fails if the target is not a DeviceNet.
	/// </summary>
	internal static unsafe FindManagerWrapper.DeviceNet DeviceHandleValue(cv* self)
	{
		FindManagerWrapper.DeviceNet result;
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		result = (FindManagerWrapper.DeviceNet)gCHandle.Target;
		return result;
	}

	internal static unsafe FindManagerWrapper.DeviceNet DeviceHandleAccess(cv* self)
	{
		FindManagerWrapper.DeviceNet result;
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		result = (FindManagerWrapper.DeviceNet)gCHandle.Target;
		return result;
	}

	internal static unsafe std.cg.const_iterator* TreeConstIteratorPreIncrement(std.cg.const_iterator* self)
	{
		atq(self);
		std.cg.const_iterator* result = self;
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool TreeConstIteratorNotEqual(std.cg.const_iterator* self, std.cg.const_iterator* _Right)
	{
		int num;
		if (!atp(self, _Right))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		bool result = (num != 0);
		return result;
	}

	internal static unsafe void TreeStorageDestructor(std.cx* self)
	{
		TreeStorageBaseDestructor((std.cy*)self);
	}

	/// <summary>
	/// The enumerator is destroyed first and freed only when bit 1 of flags is set. The same rule
	/// applies to the other enumerator deletes.
	/// </summary>
	internal static unsafe void* SecondEnumeratorScalarDelete(FindManagerWrapper.bi* self, uint flags)
	{
		ass(self);
		if ((flags & 1u) != 0)
		{
			delete(self);
		}
		void* result = (void*)self;
		return result;
	}

	internal static unsafe void* ThirdEnumeratorScalarDelete(FindManagerWrapper.bg* self, uint flags)
	{
		ast(self);
		if ((flags & 1u) != 0)
		{
			delete(self);
		}
		void* result = (void*)self;
		return result;
	}

	internal static unsafe void* FirstEnumeratorScalarDelete(FindManagerWrapper.bh* self, uint flags)
	{
		asu(self);
		if ((flags & 1u) != 0)
		{
			delete(self);
		}
		void* result = (void*)self;
		return result;
	}

	internal static unsafe std.cn.co* SecondListIteratorAssign(std.cn.co* self, std.cn.co* other)
	{
		// The base assign copies the container registration. The node pointer at byte 8 has to be
		// copied separately, or the target keeps its old position.
		SecondListIteratorBaseAssign((std.cp*)self, (std.cp*)other);
		*((int*)self + 2) = *((int*)other + 2);
		std.cn.co* result = self;
		return result;
	}

	internal static unsafe std.cj.ck* FirstListIteratorAssign(std.cj.ck* self, std.cj.ck* other)
	{
		FirstListIteratorBaseAssign((std.cl*)self, (std.cl*)other);
		*((int*)self + 2) = *((int*)other + 2);
		std.cj.ck* result = self;
		return result;
	}

	internal static unsafe std.cr.cs* ThirdListIteratorAssign(std.cr.cs* self, std.cr.cs* other)
	{
		ThirdListIteratorBaseAssign((std.ct*)self, (std.ct*)other);
		*((int*)self + 2) = *((int*)other + 2);
		std.cr.cs* result = self;
		return result;
	}

	internal static unsafe void TreeStorageBaseDestructor(std.cy* self)
	{
		TreeNodeStorageDestructor((std.cz*)self);
	}

	internal static unsafe std.cp* SecondListIteratorBaseAssign(std.cp* self, std.cp* other)
	{
		SecondListIteratorCoreAssign((std.cq*)self, (std.cq*)other);
		std.cp* result = self;
		return result;
	}

	internal static unsafe std.cl* FirstListIteratorBaseAssign(std.cl* self, std.cl* other)
	{
		FirstListIteratorCoreAssign((std.cm*)self, (std.cm*)other);
		std.cl* result = self;
		return result;
	}

	internal static unsafe std.ct* ThirdListIteratorBaseAssign(std.ct* self, std.ct* other)
	{
		ThirdListIteratorCoreAssign((std.cu*)self, (std.cu*)other);
		std.ct* result = self;
		return result;
	}

	internal static unsafe void TreeNodeStorageDestructor(std.cz* self)
	{
		TreeAllocatorBaseDestructor((std.da*)self);
	}

	internal static unsafe std.cq* SecondListIteratorCoreAssign(std.cq* self, std.cq* other)
	{
		awe((std._Iterator_base*)self, (std._Iterator_base*)other);
		std.cq* result = self;
		return result;
	}

	internal static unsafe std.cm* FirstListIteratorCoreAssign(std.cm* self, std.cm* other)
	{
		awe((std._Iterator_base*)self, (std._Iterator_base*)other);
		std.cm* result = self;
		return result;
	}

	internal static unsafe std.cu* ThirdListIteratorCoreAssign(std.cu* self, std.cu* other)
	{
		awe((std._Iterator_base*)self, (std._Iterator_base*)other);
		std.cu* result = self;
		return result;
	}

	internal static unsafe void TreeAllocatorBaseDestructor(std.da* self)
	{
		ContainerBaseDestructor((std.dh*)self);
	}

	internal static unsafe std.cw* TreeNodeValue(std.cz._Node* _Pnode)
	{
		std.cw* result = (std.cw*)((byte*)_Pnode + 12);
		return result;
	}

	internal static unsafe std.cz._Node** TreeLeftmost(std.cg* tree)
	{
		std.cz._Node** result = NodeLeft(*(std.cz._Node**)((byte*)tree + 20));
		return result;
	}

	internal static unsafe void ContainerBaseDestructor(std.dh* self)
	{
		clp((std._Container_base_secure*)self);
	}

	internal static unsafe std.db* AllocatorConstruct(std.db* self)
	{
		return self;
	}

	internal static unsafe std.di._Node** IconListNodeNext(std.di._Node* _Pnode)
	{
		std.di._Node** result = (std.di._Node**)_Pnode;
		return result;
	}

	internal static unsafe UPnPCpLib.IconParam* IconListNodeValue(std.di._Node* _Pnode)
	{
		UPnPCpLib.IconParam* result = (UPnPCpLib.IconParam*)((byte*)_Pnode + 8);
		return result;
	}

	internal static unsafe std.dj._Node** ServiceListNodeNext(std.dj._Node* _Pnode)
	{
		std.dj._Node** result = (std.dj._Node**)_Pnode;
		return result;
	}

	internal static unsafe UPnPCpLib.Service** ServiceListNodeValue(std.dj._Node* _Pnode)
	{
		UPnPCpLib.Service** result = (UPnPCpLib.Service**)((byte*)_Pnode + 8);
		return result;
	}

	internal static unsafe std.dk._Node** DeviceListNodeNext(std.dk._Node* _Pnode)
	{
		std.dk._Node** result = (std.dk._Node**)_Pnode;
		return result;
	}

	internal static unsafe UPnPCpLib.Device** DeviceListNodeValue(std.dk._Node* _Pnode)
	{
		UPnPCpLib.Device** result = (UPnPCpLib.Device**)((byte*)_Pnode + 8);
		return result;
	}

	internal static unsafe std.cg.iterator* TreeIteratorConstruct(std.cg.iterator* self, std.cz._Node* _Pnode, std.cg* _Plist)
	{
		aqn((std.cg.const_iterator*)self, _Pnode, _Plist);
		return self;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool SecondEnumeratorNotAtEnd(FindManagerWrapper.bi* self)
	{
		// An enumerator holds its current iterator at byte 0 and its end iterator at byte 12. It
		// is not at end while the two differ.
		bool result = SecondListIteratorNotEqual((std.cn.co*)self, (std.cn.co*)((byte*)self + 12));
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool FirstEnumeratorNotAtEnd(FindManagerWrapper.bh* self)
	{
		bool result = FirstListIteratorNotEqual((std.cj.ck*)self, (std.cj.ck*)((byte*)self + 12));
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ThirdEnumeratorNotAtEnd(FindManagerWrapper.bg* self)
	{
		bool result = ThirdListIteratorNotEqual((std.cr.cs*)self, (std.cr.cs*)((byte*)self + 12));
		return result;
	}

	internal static unsafe std.cl* FirstListIteratorBaseConstruct(std.cl* self)
	{
		FirstListIteratorCoreConstruct((std.cm*)self);
		return self;
	}

	internal static unsafe std.cp* SecondListIteratorBaseConstruct(std.cp* self)
	{
		SecondListIteratorCoreConstruct((std.cq*)self);
		return self;
	}

	internal static unsafe std.ct* ThirdListIteratorBaseConstruct(std.ct* self)
	{
		ThirdListIteratorCoreConstruct((std.cu*)self);
		return self;
	}

	internal static unsafe std.cm* FirstListIteratorCoreConstruct(std.cm* self)
	{
		IteratorBaseConstruct((std._Iterator_base*)self);
		return self;
	}

	internal static unsafe std.cq* SecondListIteratorCoreConstruct(std.cq* self)
	{
		IteratorBaseConstruct((std._Iterator_base*)self);
		return self;
	}

	internal static unsafe std.cu* ThirdListIteratorCoreConstruct(std.cu* self)
	{
		IteratorBaseConstruct((std._Iterator_base*)self);
		return self;
	}

	/// <summary>
	/// Node layout: left at 0, parent at 4, right at 8, value at 12, color byte at 76, nil flag at
	/// 77. These offsets must match every helper here.
	/// </summary>
	internal static unsafe sbyte* NodeIsNil(std.cz._Node* _Pnode)
	{
		sbyte* result = (sbyte*)((byte*)_Pnode + 77);
		return result;
	}

	internal static unsafe std.cz._Node** NodeLeft(std.cz._Node* _Pnode)
	{
		std.cz._Node** result = (std.cz._Node**)_Pnode;
		return result;
	}

	internal static unsafe std.cz._Node** NodeParent(std.cz._Node* _Pnode)
	{
		std.cz._Node** result = (std.cz._Node**)((byte*)_Pnode + 4);
		return result;
	}

	internal static unsafe std.cz._Node** NodeRight(std.cz._Node* _Pnode)
	{
		std.cz._Node** result = (std.cz._Node**)((byte*)_Pnode + 8);
		return result;
	}

	/// <summary>
	/// The header node sits at byte 20 of the tree, and the element count is the int at index 6
	/// (byte 24). The header must be allocated and flagged nil before its own links are pointed
	/// back at it. An empty tree is one whose root, leftmost and rightmost are all the header.
	/// </summary>
	internal static unsafe void TreeInit(std.cg* tree)
	{
		*(std.cz._Node**)((byte*)tree + 20) = aus(tree);
		*NodeIsNil(*(std.cz._Node**)((byte*)tree + 20)) = 1;
		*TreeRoot(tree) = *(std.cz._Node**)((byte*)tree + 20);
		*TreeLeftmost(tree) = *(std.cz._Node**)((byte*)tree + 20);
		*TreeRightmost(tree) = *(std.cz._Node**)((byte*)tree + 20);
		*((int*)tree + 6) = 0;
	}

	/// <summary>
	/// Follows left links until the next one is the nil header. The argument itself must be a real
	/// node, because the loop never checks it.
	/// </summary>
	internal static unsafe std.cz._Node* TreeMin(std.cz._Node* _Pnode)
	{
		while (*NodeIsNil(*NodeLeft(_Pnode)) == 0)
		{
			_Pnode = *NodeLeft(_Pnode);
		}
		std.cz._Node* result = _Pnode;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.db* AllocatorCopy(std.db* self, std.db* other)
	{
		return self;
	}

	internal static unsafe void NodeAllocatorDeallocate(std.dl* allocator, std.cz._Node* _Ptr, uint count)
	{
		delete(_Ptr);
	}

	internal static unsafe void NodePointerAllocatorDestroy(std.dm* allocator, std.cz._Node** _Ptr)
	{
		NodePointerDestroy(_Ptr);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool FirstListIteratorNotEqual(std.cj.ck* self, std.cj.ck* _Right)
	{
		int num;
		if (!FirstListIteratorEqual(self, _Right))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		bool result = (num != 0);
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool SecondListIteratorNotEqual(std.cn.co* self, std.cn.co* _Right)
	{
		int num;
		if (!SecondListIteratorEqual(self, _Right))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		bool result = (num != 0);
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ThirdListIteratorNotEqual(std.cr.cs* self, std.cr.cs* _Right)
	{
		int num;
		if (!ThirdListIteratorEqual(self, _Right))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		bool result = (num != 0);
		return result;
	}

	internal static unsafe std.ch* TreeIteratorBaseConstruct(std.ch* self)
	{
		TreeIteratorCoreConstruct((std.ci*)self);
		return self;
	}

	internal static unsafe std.ci* TreeIteratorCoreConstruct(std.ci* self)
	{
		IteratorBaseConstruct((std._Iterator_base*)self);
		return self;
	}

	/// <summary>
	/// The first call runs before any node is freed. Nodes are then erased from the root, and only
	/// afterward is the header reset to the empty state with count 0, so no link is left pointing
	/// at freed memory.
	/// </summary>
	internal static unsafe void TreeClear(std.cg* tree)
	{
		avc(tree, tree, null);
		TreeErase(tree, *TreeRoot(tree));
		*TreeRoot(tree) = *(std.cz._Node**)((byte*)tree + 20);
		*((int*)tree + 6) = 0;
		*TreeLeftmost(tree) = *(std.cz._Node**)((byte*)tree + 20);
		*TreeRightmost(tree) = *(std.cz._Node**)((byte*)tree + 20);
	}

	internal static unsafe std.cz._Node** TreeRightmost(std.cg* tree)
	{
		std.cz._Node** result = NodeRight(*(std.cz._Node**)((byte*)tree + 20));
		return result;
	}

	/// <summary>
	/// The root is kept in the header's parent link, leftmost in its left link and rightmost in its
	/// right link. This lets begin and end be found without walking the tree.
	/// </summary>
	internal static unsafe std.cz._Node** TreeRoot(std.cg* tree)
	{
		std.cz._Node** result = NodeParent(*(std.cz._Node**)((byte*)tree + 20));
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool FirstListIteratorEqual(std.cj.ck* self, std.cj.ck* _Right)
	{
		// The first call runs before comparing, then equality is decided only by the node pointer
		// at byte 8. Two iterators on the same node compare equal whatever their container link
		// says.
		avi(self, _Right);
		int num;
		if (*((int*)self + 2) == *((int*)_Right + 2))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		bool result = (num != 0);
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool SecondListIteratorEqual(std.cn.co* self, std.cn.co* _Right)
	{
		avj(self, _Right);
		int num;
		if (*((int*)self + 2) == *((int*)_Right + 2))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		bool result = (num != 0);
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ThirdListIteratorEqual(std.cr.cs* self, std.cr.cs* _Right)
	{
		avk(self, _Right);
		int num;
		if (*((int*)self + 2) == *((int*)_Right + 2))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		bool result = (num != 0);
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.cg.iterator* TreeIteratorCopy(std.cg.iterator* self, std.cg.iterator* other)
	{
		aqn((std.cg.const_iterator*)self, (std.cg.const_iterator*)other);
		return self;
	}

	internal static unsafe sbyte* NodeColor(std.cz._Node* _Pnode)
	{
		sbyte* result = (sbyte*)((byte*)_Pnode + 76);
		return result;
	}

	/// <summary>
	/// Recurses into the right subtree and walks the left one in the loop, so stack depth follows
	/// right-hand depth only. Each node is destroyed (its value at byte 12) and then deallocated.
	/// Stops at the nil header, so an empty tree frees nothing.
	/// </summary>
	internal static unsafe void TreeErase(std.cg* tree, std.cz._Node* _Rootnode)
	{
		std.cz._Node* ptr = _Rootnode;
		while (*NodeIsNil(ptr) == 0)
		{
			TreeErase(tree, *NodeRight(ptr));
			ptr = *NodeLeft(ptr);
			NodeAllocatorDestroy((std.dl*)((byte*)tree + 8), _Rootnode);
			NodeAllocatorDeallocate((std.dl*)((byte*)tree + 8), _Rootnode, 1u);
			_Rootnode = ptr;
		}
	}

	/// <summary>
	/// Standard left rotation: the right child takes _Wherenode's place. The right child must not
	/// be nil. The parent links are updated before the child's left pointer is overwritten, and the
	/// root slot is updated when _Wherenode was the root.
	/// </summary>
	internal static unsafe void TreeRotateLeft(std.cg* tree, std.cz._Node* _Wherenode)
	{
		std.cz._Node* ptr = *NodeRight(_Wherenode);
		*NodeRight(_Wherenode) = *NodeLeft(ptr);
		if (*NodeIsNil(*NodeLeft(ptr)) == 0)
		{
			*NodeParent(*NodeLeft(ptr)) = _Wherenode;
		}
		*NodeParent(ptr) = *NodeParent(_Wherenode);
		if (_Wherenode == *TreeRoot(tree))
		{
			*TreeRoot(tree) = ptr;
		}
		else if (_Wherenode == *NodeLeft(*NodeParent(_Wherenode)))
		{
			*NodeLeft(*NodeParent(_Wherenode)) = ptr;
		}
		else
		{
			*NodeRight(*NodeParent(_Wherenode)) = ptr;
		}
		*NodeLeft(ptr) = _Wherenode;
		*NodeParent(_Wherenode) = ptr;
	}

	/// <summary>
	/// Mirror of TreeMin on right links, with the same precondition.
	/// </summary>
	internal static unsafe std.cz._Node* TreeMax(std.cz._Node* _Pnode)
	{
		while (*NodeIsNil(*NodeRight(_Pnode)) == 0)
		{
			_Pnode = *NodeRight(_Pnode);
		}
		std.cz._Node* result = _Pnode;
		return result;
	}

	/// <summary>
	/// Mirror of TreeRotateLeft. The left child must not be nil.
	/// </summary>
	internal static unsafe void TreeRotateRight(std.cg* tree, std.cz._Node* _Wherenode)
	{
		std.cz._Node* ptr = *NodeLeft(_Wherenode);
		*NodeLeft(_Wherenode) = *NodeRight(ptr);
		if (*NodeIsNil(*NodeRight(ptr)) == 0)
		{
			*NodeParent(*NodeRight(ptr)) = _Wherenode;
		}
		*NodeParent(ptr) = *NodeParent(_Wherenode);
		if (_Wherenode == *TreeRoot(tree))
		{
			*TreeRoot(tree) = ptr;
		}
		else if (_Wherenode == *NodeRight(*NodeParent(_Wherenode)))
		{
			*NodeRight(*NodeParent(_Wherenode)) = ptr;
		}
		else
		{
			*NodeLeft(*NodeParent(_Wherenode)) = ptr;
		}
		*NodeRight(ptr) = _Wherenode;
		*NodeParent(_Wherenode) = ptr;
	}

	internal static unsafe std.cz._Node* NodeAllocatorAllocate(std.dl* allocator, uint _Count)
	{
		std.cz._Node* result = avr(_Count, null);
		return result;
	}

	internal static unsafe void NodeAllocatorDestroy(std.dl* allocator, std.cz._Node* _Ptr)
	{
		DestroyNode(_Ptr);
	}

	internal static unsafe void NodePointerAllocatorConstruct(std.dm* allocator, std.cz._Node** _Ptr, std.cz._Node** _Val)
	{
		ConstructNodePointer(_Ptr, _Val);
	}

	internal static unsafe std.cz._Node* TreeConstIteratorNode(std.cg.const_iterator* self)
	{
		std.cz._Node* result = *(std.cz._Node**)((byte*)self + 8);
		return result;
	}

	internal static unsafe std.dh* ContainerBaseConstruct(std.dh* self, std.db* allocator)
	{
		cll((std._Container_base_secure*)self);
		return self;
	}

	internal static unsafe void NodePointerDestroy(std.cz._Node** _Ptr)
	{
	}

	internal static unsafe void SwapBytes(sbyte* _Left, sbyte* _Right)
	{
		// Swapping a byte with itself is skipped.
		if (_Left != _Right)
		{
			sbyte b = *_Left;
			*_Left = *_Right;
			*_Right = b;
		}
	}

	internal static unsafe std.dm* NodePointerAllocatorFromAllocator(std.dm* self, std.db* other)
	{
		return self;
	}

	internal static unsafe std.dl* NodeAllocatorFromAllocator(std.dl* self, std.db* other)
	{
		return self;
	}

	internal static unsafe void DestroyNode(std.cz._Node* _Ptr)
	{
		NodeScalarDelete(_Ptr, 0u);
	}

	internal static unsafe void ConstructNodePointer(std.cz._Node** _Ptr, std.cz._Node** _Val)
	{
		// Placement form: @new returns _Where unchanged, so nothing is allocated and the null
		// check only guards a null destination.
		std.cz._Node** ptr = (std.cz._Node**)@new(4u, _Ptr);
		if (ptr != null)
		{
			*ptr = *_Val;
		}
	}

	/// <summary>
	/// Bit 1 of flags decides whether the memory itself is freed. With 0, as DestroyNode passes,
	/// only the contained value is destroyed and the storage is left to the allocator.
	/// </summary>
	internal static unsafe void* NodeScalarDelete(std.cz._Node* node, uint flags)
	{
		NodeDestructor(node);
		if ((flags & 1u) != 0)
		{
			delete(node);
		}
		void* result = (void*)node;
		return result;
	}

	internal static unsafe void NodeDestructor(std.cz._Node* node)
	{
		avw((std.cw*)((byte*)node + 12));
	}

	internal static unsafe void* @new(uint size, void* _Where)
	{
		void* result = _Where;
		return result;
	}

	internal static unsafe std._Iterator_base* IteratorBaseConstruct(std._Iterator_base* self)
	{
		*((int*)self) = 0;
		*((int*)self + 1) = 0;
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std._Iterator_base* IteratorBaseCopy(std._Iterator_base* self, std._Iterator_base* _Right)
	{
		*((int*)self) = 0;
		*((int*)self + 1) = 0;
		awe(self, _Right);
		return self;
	}

	internal static unsafe void FinderClientStartFind(FindManagerWrapper.FinderClient* client, int findid)
	{
		// The GCHandle for the managed manager sits at byte 8 of the client. Access gives the
		// object raising the event and Value gives the sender, which here are the same object.
		ManagerHandleAccess((ec*)((byte*)client + 8)).raise_OnStartFind(ManagerHandleValue((ec*)((byte*)client + 8)), new FindManagerWrapper.StartFindArgs(findid));
	}

	internal static unsafe void FinderClientStopFind(FindManagerWrapper.FinderClient* client, int findid, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool iscancelled)
	{
		ManagerHandleAccess((ec*)((byte*)client + 8)).raise_OnStopFind(ManagerHandleValue((ec*)((byte*)client + 8)), new FindManagerWrapper.StopFindArgs(findid, iscancelled));
	}

	internal static unsafe void FinderClientAddDevice(FindManagerWrapper.FinderClient* client, int findid, UPnPCpLib.Device* dev, int devindex)
	{
		// Wraps the native device pointer in a new DeviceNet for each event. Handlers see a fresh
		// wrapper every time, even for the same device.
		ManagerHandleAccess((ec*)((byte*)client + 8)).raise_OnAddDevice(ManagerHandleValue((ec*)((byte*)client + 8)), new FindManagerWrapper.AddDeviceArgs(findid, new FindManagerWrapper.DeviceNet(dev), devindex));
	}

	internal static unsafe void FinderClientRemoveDevice(FindManagerWrapper.FinderClient* client, int findid, std.g* devudn, std.g* friendlyname, int removedindex)
	{
		// The native strings are copied into managed strings before the event is raised. Handlers
		// therefore never keep a pointer into native memory.
		ManagerHandleAccess((ec*)((byte*)client + 8)).raise_OnRemoveDevice(ManagerHandleValue((ec*)((byte*)client + 8)), new FindManagerWrapper.RemoveDeviceArgs(findid, new string(cls(devudn)), new string(cls(friendlyname)), removedindex));
	}

	internal static unsafe void FinderClientServiceVariableChanged(FindManagerWrapper.FinderClient* client, UPnPCpLib.Service* srv, std.g* varname, std.g* varvalue)
	{
		// These two service callbacks read the manager handle 4 bytes past the pointer they
		// receive, not 8 like the finder callbacks. The offsets must stay in step with the pointer
		// each callback is invoked with, or the handle read is garbage.
		ManagerHandleAccess((ec*)((byte*)client + (-4 + 8))).raise_OnServiceVariableChanged(ManagerHandleValue((ec*)((byte*)client + (-4 + 8))), new FindManagerWrapper.ServiceVariableChangedArgs(new FindManagerWrapper.ServiceNet(srv), new string(cls(varname)), new string(cls(varvalue))));
	}

	internal static unsafe void FinderClientServiceInstanceDied(FindManagerWrapper.FinderClient* client, UPnPCpLib.Service* srv)
	{
		ManagerHandleAccess((ec*)((byte*)client + (-4 + 8))).raise_OnServiceInstanceDied(ManagerHandleValue((ec*)((byte*)client + (-4 + 8))), new FindManagerWrapper.ServiceInstanceDiedArgs(new FindManagerWrapper.ServiceNet(srv)));
	}

	/// <summary>
	/// Same handle scheme as DeviceHandleConstruct, holding a FindManagerNet. The slot is read as a
	/// 32-bit int everywhere below.
	/// </summary>
	internal static unsafe ec* ManagerHandleConstruct(ec* self, FindManagerWrapper.FindManagerNet t)
	{
		System.IntPtr intPtr = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)t);
		*((void**)self) = intPtr.ToPointer();
		return self;
	}

	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe void ManagerHandleDestructor(ec* self)
	{
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		// Frees the handle and clears the slot. The manager can then be collected once no other
		// reference remains.
		gCHandle.Free();
		*((int*)self) = 0;
	}

	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe ec* ManagerHandleAssign(ec* self, FindManagerWrapper.FindManagerNet t)
	{
		ec* result;
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		// Reuses the handle already allocated, so it must have been constructed first.
		gCHandle.Target = (object)t;
		result = self;
		return result;
	}

	internal static unsafe FindManagerWrapper.FindManagerNet ManagerHandleValue(ec* self)
	{
		FindManagerWrapper.FindManagerNet result;
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		result = (FindManagerWrapper.FindManagerNet)gCHandle.Target;
		return result;
	}

	internal static unsafe FindManagerWrapper.FindManagerNet ManagerHandleAccess(ec* self)
	{
		FindManagerWrapper.FindManagerNet result;
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		result = (FindManagerWrapper.FindManagerNet)gCHandle.Target;
		return result;
	}

	internal static unsafe void FourthListIteratorDestructor(std.et* self)
	{
		FourthListIteratorBaseDestructor((std.eu*)self);
	}

	internal static unsafe void FourthListIteratorBaseDestructor(std.eu* self)
	{
		FourthListIteratorCoreDestructor((std.ev*)self);
	}

	internal static unsafe void FourthListIteratorCoreDestructor(std.ev* self)
	{
		awb((std._Iterator_base*)self);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.eu* FourthListIteratorBaseCopy(std.eu* self, std.eu* other)
	{
		FourthListIteratorCoreCopy((std.ev*)self, (std.ev*)other);
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.ev* FourthListIteratorCoreCopy(std.ev* self, std.ev* other)
	{
		IteratorBaseCopy((std._Iterator_base*)self, (std._Iterator_base*)other);
		return self;
	}

	internal static unsafe void* FourthEnumeratorScalarDelete(FindManagerWrapper.eb* self, uint flags)
	{
		axj(self);
		if ((flags & 1u) != 0)
		{
			delete(self);
		}
		void* result = (void*)self;
		return result;
	}

	internal static unsafe std.et* FourthListIteratorAssign(std.et* self, std.et* other)
	{
		FourthListIteratorBaseAssign((std.eu*)self, (std.eu*)other);
		*((int*)self + 2) = *((int*)other + 2);
		std.et* result = self;
		return result;
	}

	internal static unsafe std.eu* FourthListIteratorBaseAssign(std.eu* self, std.eu* other)
	{
		FourthListIteratorCoreAssign((std.ev*)self, (std.ev*)other);
		std.eu* result = self;
		return result;
	}

	internal static unsafe std.ev* FourthListIteratorCoreAssign(std.ev* self, std.ev* other)
	{
		awe((std._Iterator_base*)self, (std._Iterator_base*)other);
		std.ev* result = self;
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool FourthEnumeratorNotAtEnd(FindManagerWrapper.eb* self)
	{
		bool result = FourthListIteratorNotEqual((std.et*)self, (std.et*)((byte*)self + 12));
		return result;
	}

	internal static unsafe std.eu* FourthListIteratorBaseConstruct(std.eu* self)
	{
		FourthListIteratorCoreConstruct((std.ev*)self);
		return self;
	}

	internal static unsafe std.ev* FourthListIteratorCoreConstruct(std.ev* self)
	{
		IteratorBaseConstruct((std._Iterator_base*)self);
		return self;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool FourthListIteratorNotEqual(std.et* self, std.et* _Right)
	{
		int num;
		if (!FourthListIteratorEqual(self, _Right))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		bool result = (num != 0);
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool FourthListIteratorEqual(std.et* self, std.et* _Right)
	{
		axr(self, _Right);
		int num;
		if (*((int*)self + 2) == *((int*)_Right + 2))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		bool result = (num != 0);
		return result;
	}

	internal static unsafe std._Container_base_secure* IteratorBaseContainer(std._Iterator_base* self)
	{
		std._Container_base_secure* result = *(std._Container_base_secure**)self;
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IteratorBaseHasContainer(std._Iterator_base* self)
	{
		int num;
		if (*((int*)self) != 0)
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		bool result = (num != 0);
		return result;
	}

	internal static unsafe std.g._Has_debug_it* HasDebugItConstruct(std.g._Has_debug_it* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Val)
	{
		*(bool*)self = _Val;
		return self;
	}

	/// <summary>
	/// Always returns 1. Every character counts as a single unit here.
	/// </summary>
	internal static unsafe uint _tclen(char* _Cpc)
	{
		uint result = 1u;
		return result;
	}

	internal static unsafe sbyte* LogicErrorWhat(std.logic_error* self)
	{
		sbyte* result = clx((std.f*)((byte*)self + 12));
		return result;
	}

	internal static unsafe sbyte* RuntimeErrorWhat(std.runtime_error* self)
	{
		sbyte* result = clx((std.f*)((byte*)self + 12));
		return result;
	}

	/// <summary>
	/// Only the pointer is stored; the characters are not copied. The buffer, or the string s, must
	/// outlive this object.
	/// </summary>
	internal static unsafe CMarkup.MCD_CSTR* McdCstrConstruct(CMarkup.MCD_CSTR* self, char* p)
	{
		*((char**)self) = p;
		return self;
	}

	internal static unsafe CMarkup.MCD_CSTR* McdCstrConstruct(CMarkup.MCD_CSTR* self, std.g* s)
	{
		*((char**)self) = cls(s);
		return self;
	}

	internal static unsafe char* McdCstrPointer(CMarkup.MCD_CSTR* self)
	{
		char* result = *((char**)self);
		return result;
	}

	internal static unsafe void MarkupResetPos(CMarkup* markup)
	{
		bae(markup, 0, 0, 0);
	}

	/// <summary>
	/// The masks 4194303 and -4194304 are bitwise complements of each other. Low bits and the
	/// setter's kept bits never overlap, and together they cover the whole int. High bits start at
	/// bit 22. Example: a field of 0x00C00005 reads 5 here and 3 from ElemPosHighBits.
	/// </summary>
	internal static unsafe int ElemPosLowBits(CMarkup.ElemPos* pos)
	{
		int result = *((int*)pos + 2) & 4194303;
		return result;
	}

	/// <summary>
	/// Keeps every bit outside the low mask and adds value instead of or-ing it in. The caller must
	/// pass a value that already fits the low mask, or the sum carries into the kept bits.
	/// </summary>
	internal static unsafe void SetElemPosLowBits(CMarkup.ElemPos* pos, int value)
	{
		*((int*)pos + 2) = (*((int*)pos + 2) & -4194304) + value;
	}

	/// <summary>
	/// Adds straight onto the whole int with no masking. A result that leaves the low field carries
	/// into the upper bits, so callers must keep the sum in range.
	/// </summary>
	internal static unsafe void AddElemPosBits(CMarkup.ElemPos* pos, int value)
	{
		*((int*)pos + 2) = *((int*)pos + 2) + value;
	}

	/// <summary>
	/// Arithmetic shift: when bit 31 is set the result is negative rather than a count from 0
	/// upward.
	/// </summary>
	internal static unsafe int ElemPosHighBits(CMarkup.ElemPos* pos)
	{
		int result = *((int*)pos + 2) >> 22;
		return result;
	}

	/// <summary>
	/// value is shifted left by 22 and added. Only the lower ten bits of value survive, and the
	/// low-mask bits of the old field are kept.
	/// </summary>
	internal static unsafe void SetElemPosHighBits(CMarkup.ElemPos* pos, int value)
	{
		*((int*)pos + 2) = (*((int*)pos + 2) & 4194303) + (value << 22);
	}
}
