/*
 * Helpers that let managed code work directly on native memory through raw pointers and fixed byte
 * offsets. The iterator helpers build, copy, assign and destroy layered iterator types by casting
 * each layer to the next; every chain ends in a shared _Iterator_base routine. The red-black tree
 * helpers keep a header node at byte 20 of the tree whose parent, left and right links hold the
 * root, leftmost and rightmost nodes, and TreeInit must run before any accessor reads that header.
 * GCHandle wrappers keep managed device and manager objects reachable from native structs, and the
 * finder callbacks raise managed events on the manager found through one of them. The last helpers
 * pack two fields into one int of a markup element position.
 */
using System;

internal partial class Module1
{
	/// <summary>
	/// The set and its tree share one address, so the tree's destructor chain does all the work.
	/// </summary>
	internal static unsafe void SetDestructor(std.set* set)
	{
		TreeDestructor((std.tree*)set);
	}

	/// <summary>
	/// Iterator teardown walks down the layers: iterator, const iterator, tree_iterator_base,
	/// tree_iterator_core, then IteratorBaseOrphan. Each step is a pointer cast at the same
	/// address, so no layer moves any data.
	/// </summary>
	internal static unsafe void TreeIteratorDestructor(std.tree.iterator* self)
	{
		TreeConstIteratorDestructor((std.tree.const_iterator*)self);
	}

	internal static unsafe void TreeConstIteratorDestructor(std.tree.const_iterator* self)
	{
		TreeIteratorBaseDestructor((std.tree_iterator_base*)self);
	}

	/// <summary>
	/// Copy for the tree iterator base. It forwards to the core copy and returns self so calls can
	/// chain like an assignment operator.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.tree_iterator_base* TreeIteratorBaseCopy(std.tree_iterator_base* self, std.tree_iterator_base* other)
	{
		TreeIteratorCoreCopy((std.tree_iterator_core*)self, (std.tree_iterator_core*)other);
		return self;
	}

	internal static unsafe void TreeIteratorBaseDestructor(std.tree_iterator_base* self)
	{
		TreeIteratorCoreDestructor((std.tree_iterator_core*)self);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.tree_iterator_core* TreeIteratorCoreCopy(std.tree_iterator_core* self, std.tree_iterator_core* other)
	{
		IteratorBaseCopy((std._Iterator_base*)self, (std._Iterator_base*)other);
		return self;
	}

	/// <summary>
	/// Every destructor chain for the tree and list iterators ends here, in IteratorBaseOrphan on
	/// the shared _Iterator_base layout.
	/// </summary>
	internal static unsafe void TreeIteratorCoreDestructor(std.tree_iterator_core* self)
	{
		IteratorBaseOrphan((std._Iterator_base*)self);
	}

	/// <summary>
	/// The first, second and third list iterators follow the same three-layer destructor chain as
	/// the tree iterator.
	/// </summary>
	internal static unsafe void FirstListIteratorDestructor(std.first_list.iterator* self)
	{
		FirstListIteratorBaseDestructor((std.first_list_iterator_base*)self);
	}

	internal static unsafe void FirstListIteratorBaseDestructor(std.first_list_iterator_base* self)
	{
		FirstListIteratorCoreDestructor((std.first_list_iterator_core*)self);
	}

	internal static unsafe void FirstListIteratorCoreDestructor(std.first_list_iterator_core* self)
	{
		IteratorBaseOrphan((std._Iterator_base*)self);
	}

	internal static unsafe void SecondListIteratorDestructor(std.second_list.iterator* self)
	{
		SecondListIteratorBaseDestructor((std.second_list_iterator_base*)self);
	}

	internal static unsafe void SecondListIteratorBaseDestructor(std.second_list_iterator_base* self)
	{
		SecondListIteratorCoreDestructor((std.second_list_iterator_core*)self);
	}

	internal static unsafe void SecondListIteratorCoreDestructor(std.second_list_iterator_core* self)
	{
		IteratorBaseOrphan((std._Iterator_base*)self);
	}

	internal static unsafe void ThirdListIteratorDestructor(std.third_list.iterator* self)
	{
		ThirdListIteratorBaseDestructor((std.third_list_iterator_base*)self);
	}

	internal static unsafe void ThirdListIteratorBaseDestructor(std.third_list_iterator_base* self)
	{
		ThirdListIteratorCoreDestructor((std.third_list_iterator_core*)self);
	}

	internal static unsafe void ThirdListIteratorCoreDestructor(std.third_list_iterator_core* self)
	{
		IteratorBaseOrphan((std._Iterator_base*)self);
	}

	/// <summary>
	/// Copy for a list iterator base goes through the core copy to IteratorBaseCopy. That call
	/// clears the base words and then adopts the source's container.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.second_list_iterator_base* SecondListIteratorBaseCopy(std.second_list_iterator_base* self, std.second_list_iterator_base* other)
	{
		SecondListIteratorCoreCopy((std.second_list_iterator_core*)self, (std.second_list_iterator_core*)other);
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.second_list_iterator_core* SecondListIteratorCoreCopy(std.second_list_iterator_core* self, std.second_list_iterator_core* other)
	{
		IteratorBaseCopy((std._Iterator_base*)self, (std._Iterator_base*)other);
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.first_list_iterator_base* FirstListIteratorBaseCopy(std.first_list_iterator_base* self, std.first_list_iterator_base* other)
	{
		FirstListIteratorCoreCopy((std.first_list_iterator_core*)self, (std.first_list_iterator_core*)other);
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.first_list_iterator_core* FirstListIteratorCoreCopy(std.first_list_iterator_core* self, std.first_list_iterator_core* other)
	{
		IteratorBaseCopy((std._Iterator_base*)self, (std._Iterator_base*)other);
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.third_list_iterator_base* ThirdListIteratorBaseCopy(std.third_list_iterator_base* self, std.third_list_iterator_base* other)
	{
		ThirdListIteratorCoreCopy((std.third_list_iterator_core*)self, (std.third_list_iterator_core*)other);
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.third_list_iterator_core* ThirdListIteratorCoreCopy(std.third_list_iterator_core* self, std.third_list_iterator_core* other)
	{
		IteratorBaseCopy((std._Iterator_base*)self, (std._Iterator_base*)other);
		return self;
	}

	/// <summary>
	/// Allocates a GCHandle for the managed device object and stores the handle's value in the
	/// first slot of the native DeviceHandle. The handle keeps t reachable until
	/// DeviceHandleDestructor frees it, so each Construct needs exactly one matching Destructor or
	/// the object is never collected.
	/// </summary>
	internal static unsafe DeviceHandle* DeviceHandleConstruct(DeviceHandle* self, FindManagerWrapper.DeviceNet t)
	{
		// GCHandle.Alloc with no type argument gives a Normal handle. It keeps the object alive
		// but does not pin it, so only the handle value is stored natively, never the object's
		// address.
		System.IntPtr intPtr = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
		*((void**)self) = intPtr.ToPointer();
		return self;
	}

	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe void DeviceHandleDestructor(DeviceHandle* self)
	{
		// The slot is read back as a 32-bit int, which matches the four-byte pointers assumed by
		// the other offsets in this file, such as a node's right link at byte 8.
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		// Freeing the handle lets the collector reclaim the device object. Zeroing the slot
		// afterwards means a later read finds 0 rather than the freed handle value.
		gCHandle.Free();
		*((int*)self) = 0;
	}

	/// <summary>
	/// Retargets the existing handle in place instead of allocating a new one. The slot value stays
	/// the same and the old target needs no separate Free.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe DeviceHandle* DeviceHandleAssign(DeviceHandle* self, FindManagerWrapper.DeviceNet t)
	{
		DeviceHandle* result;
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		gCHandle.Target = t;
		result = self;
		return result;
	}

	/// <summary>
	/// DeviceHandleValue and DeviceHandleAccess have identical bodies. Both resolve the stored
	/// handle and cast its Target, and the cast throws InvalidCastException if the target is not a
	/// DeviceNet.
	/// </summary>
	internal static unsafe FindManagerWrapper.DeviceNet DeviceHandleValue(DeviceHandle* self)
	{
		FindManagerWrapper.DeviceNet result;
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		result = (FindManagerWrapper.DeviceNet)gCHandle.Target;
		return result;
	}

	internal static unsafe FindManagerWrapper.DeviceNet DeviceHandleAccess(DeviceHandle* self)
	{
		FindManagerWrapper.DeviceNet result;
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		result = (FindManagerWrapper.DeviceNet)gCHandle.Target;
		return result;
	}

	/// <summary>
	/// Pre-increment advances the iterator in place and returns the same pointer, the way ++it
	/// does.
	/// </summary>
	internal static unsafe std.tree.const_iterator* TreeConstIteratorPreIncrement(std.tree.const_iterator* self)
	{
		TreeConstIteratorIncrement(self);
		std.tree.const_iterator* result = self;
		return result;
	}

	/// <summary>
	/// Negates TreeConstIteratorEqual. The U1 attribute marshals the bool as a single byte across
	/// the native boundary.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool TreeConstIteratorNotEqual(std.tree.const_iterator* self, std.tree.const_iterator* _Right)
	{
		return !TreeConstIteratorEqual(self, _Right);
	}

	/// <summary>
	/// Storage teardown descends through storage base, node storage, allocator base and container
	/// base, and ends in ContainerBaseSecureDestructor. No layer in this chain frees tree nodes.
	/// </summary>
	internal static unsafe void TreeStorageDestructor(std.tree_storage* self)
	{
		TreeStorageBaseDestructor((std.tree_storage_base*)self);
	}

	/// <summary>
	/// Scalar deleting destructor. It always runs the destructor, and frees the memory only when
	/// bit 0 of flags is set. Flags 0 destroys the object but keeps its storage; flags 1 also
	/// deletes it. The same pointer is returned either way, even after it has been freed.
	/// </summary>
	internal static unsafe void* SecondEnumeratorScalarDelete(FindManagerWrapper.SecondEnumerator* self, uint flags)
	{
		SecondEnumeratorDestructor(self);
		if ((flags & 1u) != 0)
		{
			delete(self);
		}
		void* result = self;
		return result;
	}

	internal static unsafe void* ThirdEnumeratorScalarDelete(FindManagerWrapper.ThirdEnumerator* self, uint flags)
	{
		ThirdEnumeratorDestructor(self);
		if ((flags & 1u) != 0)
		{
			delete(self);
		}
		void* result = self;
		return result;
	}

	internal static unsafe void* FirstEnumeratorScalarDelete(FindManagerWrapper.FirstEnumerator* self, uint flags)
	{
		FirstEnumeratorDestructor(self);
		if ((flags & 1u) != 0)
		{
			delete(self);
		}
		void* result = self;
		return result;
	}

	/// <summary>
	/// The base assignment adopts the source's container. The word at byte 8 (the third int) is
	/// then copied separately because the base layer never touches it. Example: if other's third
	/// word is 0x1000, self's third word becomes 0x1000.
	/// </summary>
	internal static unsafe std.second_list.iterator* SecondListIteratorAssign(std.second_list.iterator* self, std.second_list.iterator* other)
	{
		SecondListIteratorBaseAssign((std.second_list_iterator_base*)self, (std.second_list_iterator_base*)other);
		*((int*)self + 2) = *((int*)other + 2);
		std.second_list.iterator* result = self;
		return result;
	}

	internal static unsafe std.first_list.iterator* FirstListIteratorAssign(std.first_list.iterator* self, std.first_list.iterator* other)
	{
		FirstListIteratorBaseAssign((std.first_list_iterator_base*)self, (std.first_list_iterator_base*)other);
		*((int*)self + 2) = *((int*)other + 2);
		std.first_list.iterator* result = self;
		return result;
	}

	internal static unsafe std.third_list.iterator* ThirdListIteratorAssign(std.third_list.iterator* self, std.third_list.iterator* other)
	{
		ThirdListIteratorBaseAssign((std.third_list_iterator_base*)self, (std.third_list_iterator_base*)other);
		*((int*)self + 2) = *((int*)other + 2);
		std.third_list.iterator* result = self;
		return result;
	}

	internal static unsafe void TreeStorageBaseDestructor(std.tree_storage_base* self)
	{
		TreeNodeStorageDestructor((std.tree_node_storage*)self);
	}

	/// <summary>
	/// The base layer adds no state, so it passes straight to the core assign. The core calls
	/// IteratorBaseAdopt without first clearing the words, unlike IteratorBaseCopy.
	/// </summary>
	internal static unsafe std.second_list_iterator_base* SecondListIteratorBaseAssign(std.second_list_iterator_base* self, std.second_list_iterator_base* other)
	{
		SecondListIteratorCoreAssign((std.second_list_iterator_core*)self, (std.second_list_iterator_core*)other);
		std.second_list_iterator_base* result = self;
		return result;
	}

	internal static unsafe std.first_list_iterator_base* FirstListIteratorBaseAssign(std.first_list_iterator_base* self, std.first_list_iterator_base* other)
	{
		FirstListIteratorCoreAssign((std.first_list_iterator_core*)self, (std.first_list_iterator_core*)other);
		std.first_list_iterator_base* result = self;
		return result;
	}

	internal static unsafe std.third_list_iterator_base* ThirdListIteratorBaseAssign(std.third_list_iterator_base* self, std.third_list_iterator_base* other)
	{
		ThirdListIteratorCoreAssign((std.third_list_iterator_core*)self, (std.third_list_iterator_core*)other);
		std.third_list_iterator_base* result = self;
		return result;
	}

	internal static unsafe void TreeNodeStorageDestructor(std.tree_node_storage* self)
	{
		TreeAllocatorBaseDestructor((std.tree_allocator_base*)self);
	}

	internal static unsafe std.second_list_iterator_core* SecondListIteratorCoreAssign(std.second_list_iterator_core* self, std.second_list_iterator_core* other)
	{
		IteratorBaseAdopt((std._Iterator_base*)self, (std._Iterator_base*)other);
		std.second_list_iterator_core* result = self;
		return result;
	}

	internal static unsafe std.first_list_iterator_core* FirstListIteratorCoreAssign(std.first_list_iterator_core* self, std.first_list_iterator_core* other)
	{
		IteratorBaseAdopt((std._Iterator_base*)self, (std._Iterator_base*)other);
		std.first_list_iterator_core* result = self;
		return result;
	}

	internal static unsafe std.third_list_iterator_core* ThirdListIteratorCoreAssign(std.third_list_iterator_core* self, std.third_list_iterator_core* other)
	{
		IteratorBaseAdopt((std._Iterator_base*)self, (std._Iterator_base*)other);
		std.third_list_iterator_core* result = self;
		return result;
	}

	internal static unsafe void TreeAllocatorBaseDestructor(std.tree_allocator_base* self)
	{
		ContainerBaseDestructor((std.container_base*)self);
	}

	/// <summary>
	/// A node's stored pair starts at byte 12, right after the left, parent and right links at
	/// bytes 0, 4 and 8.
	/// </summary>
	internal static unsafe std.pair* TreeNodeValue(std.tree_node_storage._Node* _Pnode)
	{
		std.pair* result = (std.pair*)((byte*)_Pnode + 12);
		return result;
	}

	/// <summary>
	/// The tree keeps its header node pointer at byte 20, and the header's left link holds the
	/// leftmost node. The slot's address is returned so callers can read it or overwrite it.
	/// </summary>
	internal static unsafe std.tree_node_storage._Node** TreeLeftmost(std.tree* tree)
	{
		std.tree_node_storage._Node** result = NodeLeft(*(std.tree_node_storage._Node**)((byte*)tree + 20));
		return result;
	}

	internal static unsafe void ContainerBaseDestructor(std.container_base* self)
	{
		ContainerBaseSecureDestructor((std._Container_base_secure*)self);
	}

	/// <summary>
	/// The allocator keeps no state here, so construction returns self unchanged.
	/// </summary>
	internal static unsafe std.allocator* AllocatorConstruct(std.allocator* self)
	{
		return self;
	}

	/// <summary>
	/// List nodes keep the next link at byte 0 and the value at byte 8. The icon list stores its
	/// IconParam inline, while the service and device lists store pointers to their objects.
	/// </summary>
	internal static unsafe std.icon_list._Node** IconListNodeNext(std.icon_list._Node* _Pnode)
	{
		std.icon_list._Node** result = (std.icon_list._Node**)_Pnode;
		return result;
	}

	internal static unsafe UPnPCpLib.IconParam* IconListNodeValue(std.icon_list._Node* _Pnode)
	{
		UPnPCpLib.IconParam* result = (UPnPCpLib.IconParam*)((byte*)_Pnode + 8);
		return result;
	}

	internal static unsafe std.service_list._Node** ServiceListNodeNext(std.service_list._Node* _Pnode)
	{
		std.service_list._Node** result = (std.service_list._Node**)_Pnode;
		return result;
	}

	internal static unsafe UPnPCpLib.Service** ServiceListNodeValue(std.service_list._Node* _Pnode)
	{
		UPnPCpLib.Service** result = (UPnPCpLib.Service**)((byte*)_Pnode + 8);
		return result;
	}

	internal static unsafe std.device_list._Node** DeviceListNodeNext(std.device_list._Node* _Pnode)
	{
		std.device_list._Node** result = (std.device_list._Node**)_Pnode;
		return result;
	}

	internal static unsafe UPnPCpLib.Device** DeviceListNodeValue(std.device_list._Node* _Pnode)
	{
		UPnPCpLib.Device** result = (UPnPCpLib.Device**)((byte*)_Pnode + 8);
		return result;
	}

	internal static unsafe std.tree.iterator* TreeIteratorConstruct(std.tree.iterator* self, std.tree_node_storage._Node* _Pnode, std.tree* _Plist)
	{
		TreeConstIteratorConstruct((std.tree.const_iterator*)self, _Pnode, _Plist);
		return self;
	}

	/// <summary>
	/// An enumerator holds its current iterator at byte 0 and its end iterator at byte 12, which is
	/// the size of one three-word iterator. It is not at end while the two compare unequal.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool SecondEnumeratorNotAtEnd(FindManagerWrapper.SecondEnumerator* self)
	{
		bool result = SecondListIteratorNotEqual((std.second_list.iterator*)self, (std.second_list.iterator*)((byte*)self + 12));
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool FirstEnumeratorNotAtEnd(FindManagerWrapper.FirstEnumerator* self)
	{
		bool result = FirstListIteratorNotEqual((std.first_list.iterator*)self, (std.first_list.iterator*)((byte*)self + 12));
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ThirdEnumeratorNotAtEnd(FindManagerWrapper.ThirdEnumerator* self)
	{
		bool result = ThirdListIteratorNotEqual((std.third_list.iterator*)self, (std.third_list.iterator*)((byte*)self + 12));
		return result;
	}

	/// <summary>
	/// Base construction only reaches the core, which zeroes the two _Iterator_base words. The
	/// position word at byte 8 is not written by this chain.
	/// </summary>
	internal static unsafe std.first_list_iterator_base* FirstListIteratorBaseConstruct(std.first_list_iterator_base* self)
	{
		FirstListIteratorCoreConstruct((std.first_list_iterator_core*)self);
		return self;
	}

	internal static unsafe std.second_list_iterator_base* SecondListIteratorBaseConstruct(std.second_list_iterator_base* self)
	{
		SecondListIteratorCoreConstruct((std.second_list_iterator_core*)self);
		return self;
	}

	internal static unsafe std.third_list_iterator_base* ThirdListIteratorBaseConstruct(std.third_list_iterator_base* self)
	{
		ThirdListIteratorCoreConstruct((std.third_list_iterator_core*)self);
		return self;
	}

	internal static unsafe std.first_list_iterator_core* FirstListIteratorCoreConstruct(std.first_list_iterator_core* self)
	{
		IteratorBaseConstruct((std._Iterator_base*)self);
		return self;
	}

	internal static unsafe std.second_list_iterator_core* SecondListIteratorCoreConstruct(std.second_list_iterator_core* self)
	{
		IteratorBaseConstruct((std._Iterator_base*)self);
		return self;
	}

	internal static unsafe std.third_list_iterator_core* ThirdListIteratorCoreConstruct(std.third_list_iterator_core* self)
	{
		IteratorBaseConstruct((std._Iterator_base*)self);
		return self;
	}

	/// <summary>
	/// The node flags sit after the 64-byte pair: the color byte at 76 and the nil byte at 77.
	/// TreeInit sets the header's nil byte to 1, and the traversal loops below stop at any node
	/// whose nil byte is nonzero.
	/// </summary>
	internal static unsafe sbyte* NodeIsNil(std.tree_node_storage._Node* _Pnode)
	{
		sbyte* result = (sbyte*)((byte*)_Pnode + 77);
		return result;
	}

	/// <summary>
	/// The left, parent and right links sit at bytes 0, 4 and 8. Each accessor returns the slot's
	/// address so callers can both read and assign through it.
	/// </summary>
	internal static unsafe std.tree_node_storage._Node** NodeLeft(std.tree_node_storage._Node* _Pnode)
	{
		std.tree_node_storage._Node** result = (std.tree_node_storage._Node**)_Pnode;
		return result;
	}

	internal static unsafe std.tree_node_storage._Node** NodeParent(std.tree_node_storage._Node* _Pnode)
	{
		std.tree_node_storage._Node** result = (std.tree_node_storage._Node**)((byte*)_Pnode + 4);
		return result;
	}

	internal static unsafe std.tree_node_storage._Node** NodeRight(std.tree_node_storage._Node* _Pnode)
	{
		std.tree_node_storage._Node** result = (std.tree_node_storage._Node**)((byte*)_Pnode + 8);
		return result;
	}

	/// <summary>
	/// Builds an empty tree. A fresh header is allocated and marked nil, and its parent, left and
	/// right links all point to itself, so root, leftmost and rightmost are all the header. The
	/// size word at byte 24 becomes 0. The header pointer must be stored first, because TreeRoot,
	/// TreeLeftmost and TreeRightmost all dereference it.
	/// </summary>
	internal static unsafe void TreeInit(std.tree* tree)
	{
		*(std.tree_node_storage._Node**)((byte*)tree + 20) = TreeAllocateHeader(tree);
		*NodeIsNil(*(std.tree_node_storage._Node**)((byte*)tree + 20)) = 1;
		*TreeRoot(tree) = *(std.tree_node_storage._Node**)((byte*)tree + 20);
		*TreeLeftmost(tree) = *(std.tree_node_storage._Node**)((byte*)tree + 20);
		*TreeRightmost(tree) = *(std.tree_node_storage._Node**)((byte*)tree + 20);
		*((int*)tree + 6) = 0;
	}

	/// <summary>
	/// Follows left links while the left child is not nil and returns the smallest node of the
	/// subtree. Example: starting at 50, whose left is 30, whose left is 20, whose left is the
	/// header, it returns 20. The start node's own nil byte is not checked.
	/// </summary>
	internal static unsafe std.tree_node_storage._Node* TreeMin(std.tree_node_storage._Node* _Pnode)
	{
		while (*NodeIsNil(*NodeLeft(_Pnode)) == 0)
		{
			_Pnode = *NodeLeft(_Pnode);
		}
		std.tree_node_storage._Node* result = _Pnode;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.allocator* AllocatorCopy(std.allocator* self, std.allocator* other)
	{
		return self;
	}

	/// <summary>
	/// Frees the node's memory; count is ignored. TreeErase destroys the pair with
	/// NodeAllocatorDestroy before calling this.
	/// </summary>
	internal static unsafe void NodeAllocatorDeallocate(std.node_allocator* allocator, std.tree_node_storage._Node* _Ptr, uint count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// NodePointerDestroy has an empty body, so destroying a node-pointer slot does nothing.
	/// </summary>
	internal static unsafe void NodePointerAllocatorDestroy(std.node_pointer_allocator* allocator, std.tree_node_storage._Node** _Ptr)
	{
		NodePointerDestroy(_Ptr);
	}

	/// <summary>
	/// The NotEqual functions for the list iterators negate their Equal counterparts, so they run
	/// the same compatibility check.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool FirstListIteratorNotEqual(std.first_list.iterator* self, std.first_list.iterator* _Right)
	{
		return !FirstListIteratorEqual(self, _Right);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool SecondListIteratorNotEqual(std.second_list.iterator* self, std.second_list.iterator* _Right)
	{
		return !SecondListIteratorEqual(self, _Right);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ThirdListIteratorNotEqual(std.third_list.iterator* self, std.third_list.iterator* _Right)
	{
		return !ThirdListIteratorEqual(self, _Right);
	}

	/// <summary>
	/// Construction goes through the core layer, which zeroes the two _Iterator_base words.
	/// </summary>
	internal static unsafe std.tree_iterator_base* TreeIteratorBaseConstruct(std.tree_iterator_base* self)
	{
		TreeIteratorCoreConstruct((std.tree_iterator_core*)self);
		return self;
	}

	internal static unsafe std.tree_iterator_core* TreeIteratorCoreConstruct(std.tree_iterator_core* self)
	{
		IteratorBaseConstruct((std._Iterator_base*)self);
		return self;
	}

	/// <summary>
	/// Empties the tree but keeps the header. Iterators are orphaned first so none is left on a
	/// node that is about to be freed. Every node under the root is then destroyed, and the root,
	/// size, leftmost and rightmost fields are reset to the state TreeInit produces. On an empty
	/// tree, TreeErase receives the header and returns at once.
	/// </summary>
	internal static unsafe void TreeClear(std.tree* tree)
	{
		TreeOrphanIterators(tree, tree, null);
		TreeErase(tree, *TreeRoot(tree));
		*TreeRoot(tree) = *(std.tree_node_storage._Node**)((byte*)tree + 20);
		*((int*)tree + 6) = 0;
		*TreeLeftmost(tree) = *(std.tree_node_storage._Node**)((byte*)tree + 20);
		*TreeRightmost(tree) = *(std.tree_node_storage._Node**)((byte*)tree + 20);
	}

	/// <summary>
	/// The rightmost node is held in the header's right link at byte 8, and TreeRoot reads the
	/// header's parent link at byte 4.
	/// </summary>
	internal static unsafe std.tree_node_storage._Node** TreeRightmost(std.tree* tree)
	{
		std.tree_node_storage._Node** result = NodeRight(*(std.tree_node_storage._Node**)((byte*)tree + 20));
		return result;
	}

	internal static unsafe std.tree_node_storage._Node** TreeRoot(std.tree* tree)
	{
		std.tree_node_storage._Node** result = NodeParent(*(std.tree_node_storage._Node**)((byte*)tree + 20));
		return result;
	}

	/// <summary>
	/// Runs the compatibility check, then compares only the position word at byte 8. The container
	/// words at bytes 0 and 4 take no part in the result.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool FirstListIteratorEqual(std.first_list.iterator* self, std.first_list.iterator* _Right)
	{
		FirstListIteratorCompatible(self, _Right);
		return *((int*)self + 2) == *((int*)_Right + 2);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool SecondListIteratorEqual(std.second_list.iterator* self, std.second_list.iterator* _Right)
	{
		SecondListIteratorCompatible(self, _Right);
		return *((int*)self + 2) == *((int*)_Right + 2);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ThirdListIteratorEqual(std.third_list.iterator* self, std.third_list.iterator* _Right)
	{
		ThirdListIteratorCompatible(self, _Right);
		return *((int*)self + 2) == *((int*)_Right + 2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.tree.iterator* TreeIteratorCopy(std.tree.iterator* self, std.tree.iterator* other)
	{
		TreeConstIteratorCopy((std.tree.const_iterator*)self, (std.tree.const_iterator*)other);
		return self;
	}

	/// <summary>
	/// The color byte sits at offset 76, just before the nil byte at 77.
	/// </summary>
	internal static unsafe sbyte* NodeColor(std.tree_node_storage._Node* _Pnode)
	{
		sbyte* result = (sbyte*)((byte*)_Pnode + 76);
		return result;
	}

	/// <summary>
	/// Frees a whole subtree without rebalancing. It recurses into each right child but walks down
	/// left children in a loop, so recursion nests only on right steps. Example: for root 50 with
	/// left 30 and right 70, it erases 70's subtree, frees 50, then repeats with 30 as the new root
	/// until it reaches the header.
	/// </summary>
	internal static unsafe void TreeErase(std.tree* tree, std.tree_node_storage._Node* _Rootnode)
	{
		std.tree_node_storage._Node* ptr = _Rootnode;
		while (*NodeIsNil(ptr) == 0)
		{
			TreeErase(tree, *NodeRight(ptr));
			// The left child is read before the node is freed, because the node's links cannot be
			// read afterwards.
			ptr = *NodeLeft(ptr);
			// The pair is destroyed before the memory is freed, and both calls use the node
			// allocator at byte 8 of the tree.
			NodeAllocatorDestroy((std.node_allocator*)((byte*)tree + 8), _Rootnode);
			NodeAllocatorDeallocate((std.node_allocator*)((byte*)tree + 8), _Rootnode, 1u);
			_Rootnode = ptr;
		}
	}

	/// <summary>
	/// Left rotation around _Wherenode. Its right child ptr takes its place, _Wherenode becomes
	/// ptr's left child, and ptr's former left subtree becomes _Wherenode's right subtree. Example:
	/// X with right child Y, where Y has left child B, ends with Y where X was, X as Y's left
	/// child, and B as X's right child.
	/// </summary>
	internal static unsafe void TreeRotateLeft(std.tree* tree, std.tree_node_storage._Node* _Wherenode)
	{
		std.tree_node_storage._Node* ptr = *NodeRight(_Wherenode);
		*NodeRight(_Wherenode) = *NodeLeft(ptr);
		// The nil check stops the header's parent link, which holds the tree root, from being
		// overwritten when ptr has no left child.
		if (*NodeIsNil(*NodeLeft(ptr)) == 0)
		{
			*NodeParent(*NodeLeft(ptr)) = _Wherenode;
		}
		*NodeParent(ptr) = *NodeParent(_Wherenode);
		// When _Wherenode is the root, the header's root slot is updated instead of a parent's
		// child link.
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
	/// Mirror of TreeMin along right links; it returns the largest node of the subtree.
	/// </summary>
	internal static unsafe std.tree_node_storage._Node* TreeMax(std.tree_node_storage._Node* _Pnode)
	{
		while (*NodeIsNil(*NodeRight(_Pnode)) == 0)
		{
			_Pnode = *NodeRight(_Pnode);
		}
		std.tree_node_storage._Node* result = _Pnode;
		return result;
	}

	/// <summary>
	/// Mirror of TreeRotateLeft. The left child ptr moves up, _Wherenode becomes its right child,
	/// and ptr's former right subtree becomes _Wherenode's left subtree. The same nil guard
	/// protects the header's parent link.
	/// </summary>
	internal static unsafe void TreeRotateRight(std.tree* tree, std.tree_node_storage._Node* _Wherenode)
	{
		std.tree_node_storage._Node* ptr = *NodeLeft(_Wherenode);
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

	/// <summary>
	/// Gets room for _Count nodes from NodeAllocate with a null hint; the allocator argument is not
	/// read.
	/// </summary>
	internal static unsafe std.tree_node_storage._Node* NodeAllocatorAllocate(std.node_allocator* allocator, uint _Count)
	{
		std.tree_node_storage._Node* result = NodeAllocate(_Count, null);
		return result;
	}

	internal static unsafe void NodeAllocatorDestroy(std.node_allocator* allocator, std.tree_node_storage._Node* _Ptr)
	{
		DestroyNode(_Ptr);
	}

	internal static unsafe void NodePointerAllocatorConstruct(std.node_pointer_allocator* allocator, std.tree_node_storage._Node** _Ptr, std.tree_node_storage._Node** _Val)
	{
		ConstructNodePointer(_Ptr, _Val);
	}

	/// <summary>
	/// A tree iterator's node pointer is the word at byte 8, the same offset the list iterators
	/// compare for equality.
	/// </summary>
	internal static unsafe std.tree_node_storage._Node* TreeConstIteratorNode(std.tree.const_iterator* self)
	{
		std.tree_node_storage._Node* result = *(std.tree_node_storage._Node**)((byte*)self + 8);
		return result;
	}

	/// <summary>
	/// The allocator argument is not used; only the secure container base is constructed.
	/// </summary>
	internal static unsafe std.container_base* ContainerBaseConstruct(std.container_base* self, std.allocator* allocator)
	{
		ContainerBaseSecureConstruct((std._Container_base_secure*)self);
		return self;
	}

	internal static unsafe void NodePointerDestroy(std.tree_node_storage._Node** _Ptr)
	{
	}

	/// <summary>
	/// Swaps two bytes in place. When both pointers are the same address, nothing is written.
	/// </summary>
	internal static unsafe void SwapBytes(sbyte* _Left, sbyte* _Right)
	{
		if (_Left != _Right)
		{
			sbyte b = *_Left;
			*_Left = *_Right;
			*_Right = b;
		}
	}

	/// <summary>
	/// Rebinding from a general allocator just returns self, because neither allocator holds state.
	/// </summary>
	internal static unsafe std.node_pointer_allocator* NodePointerAllocatorFromAllocator(std.node_pointer_allocator* self, std.allocator* other)
	{
		return self;
	}

	internal static unsafe std.node_allocator* NodeAllocatorFromAllocator(std.node_allocator* self, std.allocator* other)
	{
		return self;
	}

	/// <summary>
	/// Passes flags 0, so the node's pair is destroyed but its memory is kept.
	/// NodeAllocatorDeallocate frees it separately.
	/// </summary>
	internal static unsafe void DestroyNode(std.tree_node_storage._Node* _Ptr)
	{
		NodeScalarDelete(_Ptr, 0u);
	}

	internal static unsafe void ConstructNodePointer(std.tree_node_storage._Node** _Ptr, std.tree_node_storage._Node** _Val)
	{
		// @new returns _Ptr unchanged, so the node pointer from _Val is written straight into
		// _Ptr. The null check skips the write only when _Ptr is null. The size 4 is one pointer
		// wide.
		std.tree_node_storage._Node** ptr = (std.tree_node_storage._Node**)@new(4u, _Ptr);
		if (ptr != null)
		{
			*ptr = *_Val;
		}
	}

	/// <summary>
	/// Follows the same flag rule as the enumerator scalar deletes: it always destroys the node and
	/// frees it only when bit 0 is set.
	/// </summary>
	internal static unsafe void* NodeScalarDelete(std.tree_node_storage._Node* node, uint flags)
	{
		NodeDestructor(node);
		if ((flags & 1u) != 0)
		{
			delete(node);
		}
		void* result = node;
		return result;
	}

	internal static unsafe void NodeDestructor(std.tree_node_storage._Node* node)
	{
		// Only the pair at byte 12 is destroyed; the links and the color and nil bytes need no
		// teardown.
		PairDestructor((std.pair*)((byte*)node + 12));
	}

	/// <summary>
	/// Placement form. It ignores size, allocates nothing, and returns _Where.
	/// </summary>
	internal static unsafe void* @new(uint size, void* _Where)
	{
		void* result = _Where;
		return result;
	}

	/// <summary>
	/// Zeroes both _Iterator_base words. A zero first word means no container, which is what
	/// IteratorBaseHasContainer tests.
	/// </summary>
	internal static unsafe std._Iterator_base* IteratorBaseConstruct(std._Iterator_base* self)
	{
		*((int*)self) = 0;
		*((int*)self + 1) = 0;
		return self;
	}

	/// <summary>
	/// The words are cleared before adopting, so the adopt step starts from a fresh iterator rather
	/// than whatever self held. The assign paths skip this clearing.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std._Iterator_base* IteratorBaseCopy(std._Iterator_base* self, std._Iterator_base* _Right)
	{
		*((int*)self) = 0;
		*((int*)self + 1) = 0;
		IteratorBaseAdopt(self, _Right);
		return self;
	}

	internal static unsafe void FinderClientStartFind(FindManagerWrapper.FinderClient* client, int findid)
	{
		// Each find callback reaches the managed FindManagerNet through the GCHandle at byte 8 of
		// the native client. It raises one event with that manager as the first argument and a
		// newly built args object.
		ManagerHandleAccess((ManagerHandle*)((byte*)client + 8)).raise_OnStartFind(ManagerHandleValue((ManagerHandle*)((byte*)client + 8)), new FindManagerWrapper.StartFindArgs(findid));
	}

	internal static unsafe void FinderClientStopFind(FindManagerWrapper.FinderClient* client, int findid, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool iscancelled)
	{
		ManagerHandleAccess((ManagerHandle*)((byte*)client + 8)).raise_OnStopFind(ManagerHandleValue((ManagerHandle*)((byte*)client + 8)), new FindManagerWrapper.StopFindArgs(findid, iscancelled));
	}

	internal static unsafe void FinderClientAddDevice(FindManagerWrapper.FinderClient* client, int findid, UPnPCpLib.Device* dev, int devindex)
	{
		// The native Device pointer is wrapped in a new DeviceNet for each event.
		ManagerHandleAccess((ManagerHandle*)((byte*)client + 8)).raise_OnAddDevice(ManagerHandleValue((ManagerHandle*)((byte*)client + 8)), new FindManagerWrapper.AddDeviceArgs(findid, new FindManagerWrapper.DeviceNet(dev), devindex));
	}

	internal static unsafe void FinderClientRemoveDevice(FindManagerWrapper.FinderClient* client, int findid, std.wstring* devudn, std.wstring* friendlyname, int removedindex)
	{
		// Both native wide strings become managed strings through new string(char*), which copies
		// the characters up to the first null. The args stay valid after the native strings
		// change.
		ManagerHandleAccess((ManagerHandle*)((byte*)client + 8)).raise_OnRemoveDevice(ManagerHandleValue((ManagerHandle*)((byte*)client + 8)), new FindManagerWrapper.RemoveDeviceArgs(findid, new string(WideStringCStr(devudn)), new string(WideStringCStr(friendlyname)), removedindex));
	}

	internal static unsafe void FinderClientServiceVariableChanged(FindManagerWrapper.FinderClient* client, UPnPCpLib.Service* srv, std.wstring* varname, std.wstring* varvalue)
	{
		// The service callbacks find the handle at client + 4 rather than client + 8. They reach
		// the same handle only if the client pointer they get is four bytes past the one the find
		// callbacks receive.
		ManagerHandleAccess((ManagerHandle*)((byte*)client + (-4 + 8))).raise_OnServiceVariableChanged(ManagerHandleValue((ManagerHandle*)((byte*)client + (-4 + 8))), new FindManagerWrapper.ServiceVariableChangedArgs(new FindManagerWrapper.ServiceNet(srv), new string(WideStringCStr(varname)), new string(WideStringCStr(varvalue))));
	}

	internal static unsafe void FinderClientServiceInstanceDied(FindManagerWrapper.FinderClient* client, UPnPCpLib.Service* srv)
	{
		ManagerHandleAccess((ManagerHandle*)((byte*)client + (-4 + 8))).raise_OnServiceInstanceDied(ManagerHandleValue((ManagerHandle*)((byte*)client + (-4 + 8))), new FindManagerWrapper.ServiceInstanceDiedArgs(new FindManagerWrapper.ServiceNet(srv)));
	}

	/// <summary>
	/// Uses the same GCHandle scheme as DeviceHandle, here for the FindManagerNet the callbacks
	/// raise events on. It must be built before any callback fires and freed once with
	/// ManagerHandleDestructor.
	/// </summary>
	internal static unsafe ManagerHandle* ManagerHandleConstruct(ManagerHandle* self, FindManagerWrapper.FindManagerNet t)
	{
		System.IntPtr intPtr = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
		*((void**)self) = intPtr.ToPointer();
		return self;
	}

	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe void ManagerHandleDestructor(ManagerHandle* self)
	{
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		gCHandle.Free();
		*((int*)self) = 0;
	}

	/// <summary>
	/// Retargets the existing handle without allocating a new one, so the slot value stays the
	/// same.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe ManagerHandle* ManagerHandleAssign(ManagerHandle* self, FindManagerWrapper.FindManagerNet t)
	{
		ManagerHandle* result;
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		gCHandle.Target = t;
		result = self;
		return result;
	}

	internal static unsafe FindManagerWrapper.FindManagerNet ManagerHandleValue(ManagerHandle* self)
	{
		FindManagerWrapper.FindManagerNet result;
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		result = (FindManagerWrapper.FindManagerNet)gCHandle.Target;
		return result;
	}

	internal static unsafe FindManagerWrapper.FindManagerNet ManagerHandleAccess(ManagerHandle* self)
	{
		FindManagerWrapper.FindManagerNet result;
		IntPtr ptr = new System.IntPtr(*((int*)self));
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)ptr;
		result = (FindManagerWrapper.FindManagerNet)gCHandle.Target;
		return result;
	}

	/// <summary>
	/// Fourth list iterators repeat the same layered destructor, copy, assign and construct chains,
	/// but the top type is std.fourth_list_iterator.
	/// </summary>
	internal static unsafe void FourthListIteratorDestructor(std.fourth_list_iterator* self)
	{
		FourthListIteratorBaseDestructor((std.fourth_list_iterator_base*)self);
	}

	internal static unsafe void FourthListIteratorBaseDestructor(std.fourth_list_iterator_base* self)
	{
		FourthListIteratorCoreDestructor((std.fourth_list_iterator_core*)self);
	}

	internal static unsafe void FourthListIteratorCoreDestructor(std.fourth_list_iterator_core* self)
	{
		IteratorBaseOrphan((std._Iterator_base*)self);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.fourth_list_iterator_base* FourthListIteratorBaseCopy(std.fourth_list_iterator_base* self, std.fourth_list_iterator_base* other)
	{
		FourthListIteratorCoreCopy((std.fourth_list_iterator_core*)self, (std.fourth_list_iterator_core*)other);
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.fourth_list_iterator_core* FourthListIteratorCoreCopy(std.fourth_list_iterator_core* self, std.fourth_list_iterator_core* other)
	{
		IteratorBaseCopy((std._Iterator_base*)self, (std._Iterator_base*)other);
		return self;
	}

	internal static unsafe void* FourthEnumeratorScalarDelete(FindManagerWrapper.FourthEnumerator* self, uint flags)
	{
		FourthEnumeratorDestructor(self);
		if ((flags & 1u) != 0)
		{
			delete(self);
		}
		void* result = self;
		return result;
	}

	/// <summary>
	/// As with the other lists, the base layers adopt the container, then the position word at byte
	/// 8 is copied directly.
	/// </summary>
	internal static unsafe std.fourth_list_iterator* FourthListIteratorAssign(std.fourth_list_iterator* self, std.fourth_list_iterator* other)
	{
		FourthListIteratorBaseAssign((std.fourth_list_iterator_base*)self, (std.fourth_list_iterator_base*)other);
		*((int*)self + 2) = *((int*)other + 2);
		std.fourth_list_iterator* result = self;
		return result;
	}

	internal static unsafe std.fourth_list_iterator_base* FourthListIteratorBaseAssign(std.fourth_list_iterator_base* self, std.fourth_list_iterator_base* other)
	{
		FourthListIteratorCoreAssign((std.fourth_list_iterator_core*)self, (std.fourth_list_iterator_core*)other);
		std.fourth_list_iterator_base* result = self;
		return result;
	}

	internal static unsafe std.fourth_list_iterator_core* FourthListIteratorCoreAssign(std.fourth_list_iterator_core* self, std.fourth_list_iterator_core* other)
	{
		IteratorBaseAdopt((std._Iterator_base*)self, (std._Iterator_base*)other);
		std.fourth_list_iterator_core* result = self;
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool FourthEnumeratorNotAtEnd(FindManagerWrapper.FourthEnumerator* self)
	{
		// The end iterator sits 12 bytes in, as in the other enumerators.
		bool result = FourthListIteratorNotEqual((std.fourth_list_iterator*)self, (std.fourth_list_iterator*)((byte*)self + 12));
		return result;
	}

	internal static unsafe std.fourth_list_iterator_base* FourthListIteratorBaseConstruct(std.fourth_list_iterator_base* self)
	{
		FourthListIteratorCoreConstruct((std.fourth_list_iterator_core*)self);
		return self;
	}

	internal static unsafe std.fourth_list_iterator_core* FourthListIteratorCoreConstruct(std.fourth_list_iterator_core* self)
	{
		IteratorBaseConstruct((std._Iterator_base*)self);
		return self;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool FourthListIteratorNotEqual(std.fourth_list_iterator* self, std.fourth_list_iterator* _Right)
	{
		return !FourthListIteratorEqual(self, _Right);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool FourthListIteratorEqual(std.fourth_list_iterator* self, std.fourth_list_iterator* _Right)
	{
		FourthListIteratorCompatible(self, _Right);
		return *((int*)self + 2) == *((int*)_Right + 2);
	}

	internal static unsafe std._Container_base_secure* IteratorBaseContainer(std._Iterator_base* self)
	{
		// The first _Iterator_base word is the container pointer, the same word
		// IteratorBaseHasContainer compares with zero.
		std._Container_base_secure* result = *(std._Container_base_secure**)self;
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IteratorBaseHasContainer(std._Iterator_base* self)
	{
		return *((int*)self) != 0;
	}

	internal static unsafe std.wstring._Has_debug_it* HasDebugItConstruct(std.wstring._Has_debug_it* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Val)
	{
		*(bool*)self = _Val;
		return self;
	}

	internal static unsafe uint _tclen(char* _Cpc)
	{
		// Returns 1 for every input without reading the pointer, so each character counts as one
		// unit.
		uint result = 1u;
		return result;
	}

	internal static unsafe sbyte* LogicErrorWhat(std.logic_error* self)
	{
		// Both exception types keep their message as a narrow string at byte 12. The what
		// functions return that string's character pointer.
		sbyte* result = NarrowStringCStr((std.@string*)((byte*)self + 12));
		return result;
	}

	internal static unsafe sbyte* RuntimeErrorWhat(std.runtime_error* self)
	{
		sbyte* result = NarrowStringCStr((std.@string*)((byte*)self + 12));
		return result;
	}

	internal static unsafe CMarkup.MCD_CSTR* McdCstrConstruct(CMarkup.MCD_CSTR* self, char* p)
	{
		*((char**)self) = p;
		return self;
	}

	internal static unsafe CMarkup.MCD_CSTR* McdCstrConstruct(CMarkup.MCD_CSTR* self, std.wstring* s)
	{
		*((char**)self) = WideStringCStr(s);
		return self;
	}

	internal static unsafe char* McdCstrPointer(CMarkup.MCD_CSTR* self)
	{
		char* result = *((char**)self);
		return result;
	}

	internal static unsafe void MarkupResetPos(CMarkup* markup)
	{
		// Resets the position by passing zero for all three arguments of MarkupSetPos.
		MarkupSetPos(markup, 0, 0, 0);
	}

	/// <summary>
	/// The masks 4194303 and -4194304 are bitwise complements of each other. Low bits and the
	/// setter's kept bits never overlap, and together they cover the whole int. High bits start at
	/// bit 22. Example: a field of 0x00C00005 reads 5 here and 3 from ElemPosHighBits.
	/// </summary>
	internal static unsafe int ElemPosLowBits(CMarkup.ElemPos* pos)
	{
		// The result always lies in 0..4194303, even when the high field is negative.
		int result = *((int*)pos + 2) & 4194303;
		return result;
	}

	internal static unsafe void SetElemPosLowBits(CMarkup.ElemPos* pos, int value)
	{
		*((int*)pos + 2) = (*((int*)pos + 2) & -4194304) + value;
	}

	internal static unsafe void AddElemPosBits(CMarkup.ElemPos* pos, int value)
	{
		*((int*)pos + 2) = *((int*)pos + 2) + value;
	}

	internal static unsafe int ElemPosHighBits(CMarkup.ElemPos* pos)
	{
		// The arithmetic shift keeps the sign, so the high field reads from -512 to 511. Example:
		// 0xFFC00000 reads -1.
		int result = *((int*)pos + 2) >> 22;
		return result;
	}

	internal static unsafe void SetElemPosHighBits(CMarkup.ElemPos* pos, int value)
	{
		*((int*)pos + 2) = (*((int*)pos + 2) & 4194303) + (value << 22);
	}
}
