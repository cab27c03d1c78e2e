/*
 * Low-level helpers that work on raw memory at fixed byte offsets: two red-black trees keyed by a
 * uint (one holding connection pointers, one holding a second uint), a growable vector of CLogData
 * pointers, reference counting and teardown for a stream and its frames, and thin wrappers over
 * Win32, CRT time and module-system calls. Each tree keeps a head node pointer at offset 4 whose
 * parent link is the root, left link the leftmost node and right link the rightmost node, with the
 * element count at offset 8. Iterators hold a single node pointer and walk the tree through these
 * links, using the nil flag to detect the head. The vector keeps begin, last and end-of-storage
 * pointers at offsets 0, 4 and 8 and grows by half its capacity through the frame vector's
 * reallocation. A stream release that drops the count at offset 36 to zero runs DeleteStream,
 * DestroyStream and StreamReset, and deletes every frame.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
/// <summary>
/// Builds a node holding a copy of _Val, then links it into the tree next to the hint _Where;
/// ConnectionTreeInsert fills result, which is returned so callers can chain.
/// </summary>
internal unsafe static std.ConnectionIterator* ConnectionTreeInsertHint(std.ConnectionTree* self, std.ConnectionIterator* result, std.ConnectionConstIterator _Where, std.ConnectionPair* _Val) { ConnectionTreeInsert(self, result, _Where, BuyConnectionNode((std.ConnectionTreeVal*)self, ForwardConnectionPair(_Val))); return (result); }
/// <summary>
/// Picks the scalar-pointer tag so the call resolves to the memmove overload below.
/// </summary>
internal unsafe static CLogData** CopyLogData(CLogData** _First, CLogData** _Last, CLogData** _Dest) { std._Scalar_ptr_iterator_tag category = (LogDataPointerCategory(_First, _Dest)); return (CopyLogData(_First, _Last, _Dest, category)); }
/// <summary>
/// Pass-through; moving a pair of plain values is the same as copying it.
/// </summary>
internal unsafe static std.ConnectionPair* MoveConnectionPair(std.ConnectionPair* _Val) { return (_Val); }
internal unsafe static void DestroyConnectionPair(std.ConnectionPairAllocator* _Alval, std.ConnectionPair* _Pdest) { AllocatorDestroyConnectionPair(_Alval, _Pdest); }
/// <summary>
/// The key is the first uint of the pair, so casting the pair pointer yields the key.
/// </summary>
internal unsafe static uint* ConnectionPairKey(std.ConnectionPair* _Val) { return (uint*)(_Val); }
/// <summary>
/// The tag selects the overload below, which does nothing, because plain pointers need no
/// destruction.
/// </summary>
internal unsafe static void DestroyLogDataRange(CLogData** _First, CLogData** _Last, std.LogDataAllocator* _Al) { std._Scalar_ptr_iterator_tag category = (LogDataPointerCategory(_First, _Last)); DestroyLogDataRange(_First, _Last, _Al, category); }
internal unsafe static CLogConnection** ForwardConnection(CLogConnection** _Arg) { return (_Arg); }
/// <summary>
/// The allocators hold no state, so building one from another changes nothing.
/// </summary>
internal unsafe static std.ConnectionNodeAllocator* ConstructConnectionNodeAllocator(std.ConnectionNodeAllocator* self, std.ConnectionPairAllocator* other) { return (self); }
/// <summary>
/// Pair destruction is a no-op, since the pair holds only a key and a pointer.
/// </summary>
internal unsafe static void AllocatorDestroyConnectionPair(std.ConnectionPairAllocator* self, std.ConnectionPair* _Ptr) { DestroyConnectionPairValue(_Ptr); }
/// <summary>
/// The element count is the int at offset 8; erasing all nodes resets it to 0.
/// </summary>
internal unsafe static uint ConnectionTreeSize(std.ConnectionTree* self) { return ((uint)(*(int *)(((byte *)self) + 8))); }
/// <summary>
/// Forwards to the node-iterator decrement that shares this layout and returns self for chaining.
/// </summary>
internal unsafe static std.ConnectionConstIterator* ConnectionConstIteratorDecrement(std.ConnectionConstIterator* self) { ConnectionNodeIteratorDecrement((std.ConnectionNodeIterator*)(self)); return (self); }
/// <summary>
/// The pair allocator sits at offset 13, one byte after the node allocator at 12.
/// </summary>
internal unsafe static uint ConnectionTreeMaxSize(std.ConnectionTree* self) { return (ConnectionAllocatorMaxSize((std.ConnectionPairAllocator*)((byte *)self + 13))); }
internal unsafe static std.ConnectionIterator* ConnectionIteratorDecrement(std.ConnectionIterator* self) { ConnectionConstIteratorDecrement((std.ConnectionConstIterator*)(self)); return (self); }
/// <summary>
/// Steps to the in-order predecessor. From the head (nil) it moves to the rightmost node, so
/// decrementing end() gives the last element. With a left subtree it takes that subtree's maximum.
/// Otherwise it climbs while the node is its parent's left child and then takes the parent. For a
/// tree with root 5 and left child 3, decrementing from 5 yields 3, and decrementing from 3 climbs
/// to the head and stops there without moving.
/// </summary>
internal unsafe static std.ConnectionNodeIterator* ConnectionNodeIteratorDecrement(std.ConnectionNodeIterator* self) { std.ConnectionTreeNodes._Node** node = (std.ConnectionTreeNodes._Node**)self; std.ConnectionTreeNodes._Node* parent; if (*NodeIsNil(*node) != 0) { *node = *NodeRight(*node); } else if (*NodeIsNil(*NodeLeft(*node)) == 0) { *node = NodeMax(*NodeLeft(*node)); } else { while (true) { parent = *NodeParent(*node); if (*NodeIsNil(parent) != 0 || *node != *NodeLeft(parent)) break; *node = parent; } if (*NodeIsNil(*node) == 0) *node = parent; } return (self); }
/// <summary>
/// Wraps the iterator and the inserted flag into the result pair through the base constructor.
/// </summary>
internal unsafe static std.ConnectionInsertResult* ConstructConnectionInsertResult(std.ConnectionInsertResult* self, std.ConnectionIterator* _Val1, bool* _Val2) { ConstructConnectionInsertResultBase((std.ConnectionInsertResultBase*)(self), ForwardConnectionIterator(_Val1), ForwardBool(_Val2)); return (self); }
/// <summary>
/// The cap is positive, so the comparison always returns it and 1 is never returned.
/// </summary>
internal unsafe static uint ConnectionAllocatorMaxSize(std.ConnectionPairAllocator* self) { uint maxCount = 536870911; return (0u < maxCount ? maxCount : 1u); }
internal unsafe static std.ConnectionPair* ForwardConnectionPair(std.ConnectionPair* _Arg) { return (_Arg); }
/// <summary>
/// The arguments only drive overload choice; the result is an empty tag value.
/// </summary>
internal unsafe static std._Scalar_ptr_iterator_tag LogDataPointerCategory(CLogData** first, CLogData** second) { return (new std._Scalar_ptr_iterator_tag()); }
/// <summary>
/// Copies the pointers with memmove, so overlapping source and destination ranges are handled. Each
/// pointer counts as 4 bytes: for 3 pointers it moves 12 bytes and returns _Dest + 3. An empty
/// range returns _Dest unchanged.
/// </summary>
internal unsafe static CLogData** CopyLogData(CLogData** _First, CLogData** _Last, CLogData** _Dest, std._Scalar_ptr_iterator_tag category) { int count = (int)(_Last - _First); memmove((void*)(_Dest), (void*)(_First), (uint)(count * 4)); return (_Dest + count); }
/// <summary>
/// Nothing to destroy for a range of raw pointers.
/// </summary>
internal unsafe static void DestroyLogDataRange(CLogData** _First, CLogData** _Last, std.LogDataAllocator* _Al, std._Scalar_ptr_iterator_tag category) { }
internal unsafe static void DestroyConnectionPairValue(std.ConnectionPair* _Ptr) { }
/// <summary>
/// Same as the forwarding constructor; iterator and bool are copied either way.
/// </summary>
internal unsafe static std.ConnectionInsertResult* ConstructConnectionInsertResultMoved(std.ConnectionInsertResult* self, std.ConnectionIterator* _Val1, bool* _Val2) { ConstructConnectionInsertResultBaseMoved((std.ConnectionInsertResultBase*)(self), MoveConnectionIterator(_Val1), MoveBool(_Val2)); return (self); }
internal unsafe static std.ConnectionIterator* ForwardConnectionIterator(std.ConnectionIterator* _Arg) { return (_Arg); }
/// <summary>
/// Allocates one node from the node allocator at offset 12 and points its left, parent and right
/// links at the tree's head pointer at offset 4, with the color and nil bytes cleared.
/// BuyConnectionNode calls this and then fills in the value.
/// </summary>
internal unsafe static std.ConnectionTreeNodes._Node* BuyConnectionHeadNode(std.ConnectionTreeVal* self) { std.ConnectionTreeNodes._Node* node; node = (AllocateNodes((std.ConnectionNodeAllocator*)((byte *)self + 12), 1u)); *NodeLeft(node) = *(std.ConnectionTreeNodes._Node**)((byte *)self + 4); *NodeParent(node) = *(std.ConnectionTreeNodes._Node**)((byte *)self + 4); *NodeRight(node) = *(std.ConnectionTreeNodes._Node**)((byte *)self + 4); *NodeColor(node) = 0; *NodeIsNil(node) = 0; return (node); }
/// <summary>
/// Constructs the pair at _Pdest by copying key and connection pointer from _Src.
/// </summary>
internal unsafe static void AllocatorConstructConnectionPair(std.ConnectionPairAllocator* _Alval, std.ConnectionPair* _Pdest, std.ConnectionPair* _Src) { CopyConnectionPair(_Pdest, ForwardConnectionPair(_Src)); }
internal unsafe static std.ConnectionIterator* MoveConnectionIterator(std.ConnectionIterator* _Arg) { return (_Arg); }
/// <summary>
/// Reads the key at offset 0 and the connection pointer at offset 4 of _Right.
/// </summary>
internal unsafe static std.ConnectionPair* CopyConnectionPair(std.ConnectionPair* self, std.ConnectionPair* _Right) { ConstructConnectionPairBase((std.ConnectionPairBase*)(self), MoveCounterValue((uint*)(_Right)), MoveConnection((CLogConnection**)((byte *)_Right + 4))); return (self); }
/// <summary>
/// Writes the key to offset 0 and the connection pointer to offset 4, each as a 4-byte word.
/// </summary>
internal unsafe static std.ConnectionPairBase* ConstructConnectionPairBase(std.ConnectionPairBase* self, uint* _Val1, CLogConnection** _Val2) { *(int *)self = *(int *)ForwardCounterValue(_Val1); *(int *)((byte *)self + 4) = *(int *)ForwardConnection(_Val2); return (self); }
internal unsafe static CLogConnection** MoveConnection(CLogConnection** _Arg) { return (_Arg); }
internal unsafe static CLogData* AddressOfLogData(CLogData* self) { return (self); }
/// <summary>
/// Returns the CRT's broken-down local time for *_Time; the struct belongs to the CRT, and the
/// result is null when the time cannot be converted.
/// </summary>
internal unsafe static tm* LocalTimeOf(long* _Time) { return (_localtime64(_Time)); }
/// <summary>
/// The map is its tree, so destroying the tree frees every node and the head.
/// </summary>
internal unsafe static void DestroyCounterMap(std.CounterMap* self) { DestroyCounterTree((std.CounterTree*)(self)); }
/// <summary>
/// Appends *_Val. When _Val points into this vector's own storage, the element's index is saved
/// first, because reserving can reallocate and move it; the copy then reads from begin + index in
/// the new block. In both branches, a full vector (last equal to end of storage) reserves room for
/// one more. The new slot at last is filled, and last advances by one pointer.
/// </summary>
internal unsafe static void LogDataVectorPushBack(std.LogDataVector* self, CLogData** _Val) { if (LogDataVectorInside(self, AddressOfLogDataPointer(_Val))) { uint index = (uint)(AddressOfLogDataPointer(_Val) - *(CLogData***)self); if (*(int *)((byte *)self + 4) == *(int *)((byte *)self + 8)) LogDataVectorReserve(self, 1u); LogDataVectorOrphanRange(self, *(CLogData***)((byte *)self + 4), *(CLogData***)((byte *)self + 4)); ConstructLogDataPointer((std.LogDataAllocator*)((byte *)self + 12), *(CLogData***)((byte *)self + 4), *(CLogData***)self + index); *(CLogData***)((byte *)self + 4) += 1; } else { if (*(int *)((byte *)self + 4) == *(int *)((byte *)self + 8)) LogDataVectorReserve(self, 1u); LogDataVectorOrphanRange(self, *(CLogData***)((byte *)self + 4), *(CLogData***)((byte *)self + 4)); ConstructLogDataPointerMoved((std.LogDataAllocator*)((byte *)self + 12), *(CLogData***)((byte *)self + 4), _Val); *(CLogData***)((byte *)self + 4) += 1; } }
/// <summary>
/// True only when _Ptr lies in the half-open range [begin, last), so a pointer to spare capacity
/// counts as outside.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal unsafe static bool LogDataVectorInside(std.LogDataVector* self, CLogData** _Ptr) { int inside = (_Ptr < *(CLogData***)((byte *)self + 4) && *(CLogData***)self <= _Ptr) ? 1 : 0; return (inside != 0); }
/// <summary>
/// Fails through the length error when size + _Count would pass the maximum; the check subtracts
/// from the maximum so the sum cannot overflow. Otherwise it reallocates only if capacity is short.
/// Example: size 4, capacity 4, _Count 1 gives a required 5, and reallocation goes to GrowTo(5) =
/// 6.
/// </summary>
internal unsafe static void LogDataVectorReserve(std.LogDataVector* self, uint _Count) { uint size = VectorSize((std.LogDataVector*)(self)); if (LogDataVectorMaxSize(self) - _Count < size) LogDataVectorLengthError(self); else { size += _Count; if (LogDataVectorCapacity(self) < size) LogDataVectorReallocate(self, LogDataVectorGrowTo(self, size)); } }
/// <summary>
/// No iterator debugging here, so there are no iterators to invalidate.
/// </summary>
internal unsafe static void LogDataVectorOrphanRange(std.LogDataVector* self, CLogData** first, CLogData** last) { }
/// <summary>
/// The end iterator points at the head node at offset 4.
/// </summary>
internal unsafe static std.CounterIterator* CounterTreeEnd(std.CounterTree* self, std.CounterIterator* result) { ConstructCounterIterator(result, *(std.CounterTreeNodes._Node**)((byte *)self + 4), (std.CounterTreeVal*)(self)); return (result); }
/// <summary>
/// Wraps the node found by CounterTreeLowerBoundNode; when no key is at least *_Keyval, that node
/// is the head, so the result equals end().
/// </summary>
internal unsafe static std.CounterIterator* CounterTreeLowerBound(std.CounterTree* self, std.CounterIterator* result, uint* _Keyval) { ConstructCounterIterator(result, CounterTreeLowerBoundNode(self, _Keyval), (std.CounterTreeVal*)(self)); return (result); }
/// <summary>
/// Frees only the head node; call it after all element nodes are erased.
/// </summary>
internal unsafe static void FreeCounterHeadNode(std.CounterTreeVal* self) { DeallocateCounterNode((std.CounterNodeAllocator*)((byte *)self + 12), *(std.CounterTreeNodes._Node**)((byte *)self + 4), 1u); }
/// <summary>
/// The key is read from the value stored at offset 12 of the node.
/// </summary>
internal unsafe static uint* CounterNodeKey(std.CounterTreeNodes._Node* _Pnode) { return (CounterPairKey(CounterNodeValue(_Pnode))); }
/// <summary>
/// Stateless allocator; construction does nothing.
/// </summary>
internal unsafe static std.CounterPairAllocator* ConstructCounterAllocator(std.CounterPairAllocator* self) { return (self); }
/// <summary>
/// Mutable and const iterators share a layout, so the const accessor serves both.
/// </summary>
internal unsafe static std.CounterPair* CounterIteratorValue(std.CounterIterator* self) { return (CounterConstIteratorValue((std.CounterConstIterator*)(self))); }
/// <summary>
/// Two iterators are equal when they hold the same node pointer; the container link is not
/// compared.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal unsafe static bool CounterIteratorEquals(std.CounterConstIterator* self, std.CounterConstIterator* _Right) { int equal = *(int *)self == *(int *)_Right ? 1 : 0; return (equal != 0); }
/// <summary>
/// The node pointer is the iterator's first word.
/// </summary>
internal unsafe static std.CounterTreeNodes._Node* CounterIteratorNode(std.CounterNodeIterator* self) { return (*(std.CounterTreeNodes._Node**)self); }
/// <summary>
/// The key is copied directly and the second value goes through the forwarding helper; both end up
/// as 4-byte copies.
/// </summary>
internal unsafe static std.CounterPair* ConstructCounterPair(std.CounterPair* self, uint* _Val1, uint* _Val2) { ConstructCounterPairBase((std.CounterPairBase*)(self), _Val1, ForwardCounterValue(_Val2)); return (self); }
/// <summary>
/// Capacity in elements is end of storage minus begin, counted in pointers.
/// </summary>
internal unsafe static uint LogDataVectorCapacity(std.LogDataVector* self) { return ((uint)(*(CLogData***)((byte *)self + 8) - *(CLogData***)self)); }
internal unsafe static uint LogDataVectorMaxSize(std.LogDataVector* self) { return (LogDataAllocatorMaxSize((std.LogDataAllocator*)((byte *)self + 12))); }
/// <summary>
/// Grows to one and a half times the current capacity unless that would pass the maximum, in which
/// case the candidate becomes 0. Then it takes the larger of the candidate and _Count. Example:
/// capacity 10 gives 15; with _Count 16 the result is 16. Capacity 0 gives 0, so the result is
/// _Count.
/// </summary>
internal unsafe static uint LogDataVectorGrowTo(std.LogDataVector* self, uint _Count) { uint capacity = LogDataVectorCapacity(self); capacity = LogDataVectorMaxSize(self) - capacity / 2u < capacity ? 0u : capacity + capacity / 2u; if (capacity < _Count) capacity = _Count; return (capacity); }
/// <summary>
/// Begin is the leftmost node. In an empty tree that link points back at the head, so begin equals
/// end.
/// </summary>
internal unsafe static std.CounterIterator* CounterTreeBegin(std.CounterTree* self, std.CounterIterator* result) { ConstructCounterIterator(result, *CounterTreeLeftmost(self), (std.CounterTreeVal*)(self)); return (result); }
/// <summary>
/// Walks down from the root, keeping the last node whose key is not less than *_Keyval. Keys that
/// are less send the walk right; others become the bound and send it left. Example: root 5 with
/// right child 8, searching 6: 5 &lt; 6 goes right; 8 is not less, so it becomes the bound and the
/// walk goes left to nil, returning 8. If every key is less, the head is returned.
/// </summary>
internal unsafe static std.CounterTreeNodes._Node* CounterTreeLowerBoundNode(std.CounterTree* self, uint* _Keyval) { std.CounterTreeNodes._Node* node = *CounterTreeRoot(self); std.CounterTreeNodes._Node* bound = *(std.CounterTreeNodes._Node**)((byte *)self + 4); while (*CounterNodeIsNil(node) == 0) { if (UintLessCompare((std.UintLess*)(self), CounterNodeKey(node), _Keyval)) node = *CounterNodeRight(node); else { bound = node; node = *CounterNodeLeft(node); } } return (bound); }
/// <summary>
/// The stored pair starts 12 bytes in, after the left, parent and right links.
/// </summary>
internal unsafe static std.CounterPair* CounterNodeValue(std.CounterTreeNodes._Node* _Pnode) { return ((std.CounterPair*)((byte *)_Pnode + 12)); }
/// <summary>
/// Copying a stateless allocator changes nothing.
/// </summary>
internal unsafe static std.CounterPairAllocator* ConstructCounterAllocator(std.CounterPairAllocator* self, std.CounterPairAllocator* other) { return (self); }
/// <summary>
/// Frees the node with delete; count is not used.
/// </summary>
internal unsafe static void DeallocateCounterNode(std.CounterNodeAllocator* self, std.CounterTreeNodes._Node* _Ptr, uint count) { delete((void*)_Ptr); }
/// <summary>
/// Stores the node and registers the container through the const-iterator path.
/// </summary>
internal unsafe static std.CounterIterator* ConstructCounterIterator(std.CounterIterator* self, std.CounterTreeNodes._Node* _Pnode, std.CounterTreeVal* _Plist) { ConstructCounterConstIterator((std.CounterConstIterator*)(self), _Pnode, _Plist); return (self); }
/// <summary>
/// Returns the pair inside the node the iterator holds; the iterator must not be at the head.
/// </summary>
internal unsafe static std.CounterPair* CounterConstIteratorValue(std.CounterConstIterator* self) { return (CounterNodeValue(*(std.CounterTreeNodes._Node**)self)); }
/// <summary>
/// Writes key and value as two 4-byte words at offsets 0 and 4.
/// </summary>
internal unsafe static std.CounterPairBase* ConstructCounterPairBase(std.CounterPairBase* self, uint* _Val1, uint* _Val2) { *(int *)self = *(int *)_Val1; *(int *)((byte *)self + 4) = *(int *)ForwardCounterValue(_Val2); return (self); }
/// <summary>
/// Delegates to the shared block allocator.
/// </summary>
internal unsafe static CLogData** AllocateLogData(std.LogDataAllocator* self, uint _Count) { return (AllocateLogDataBlock(_Count, 0)); }
/// <summary>
/// The cap is positive, so this always returns it.
/// </summary>
internal unsafe static uint LogDataAllocatorMaxSize(std.LogDataAllocator* self) { uint maxCount = 1073741823; return (0u < maxCount ? maxCount : 1u); }
/// <summary>
/// Frees every element node, then points root, leftmost and rightmost back at the head and sets the
/// count to 0, leaving a valid empty tree.
/// </summary>
internal unsafe static void CounterTreeEraseAll(std.CounterTree* self) { CounterTreeErase(self, *CounterTreeRoot(self)); *CounterTreeRoot(self) = *(std.CounterTreeNodes._Node**)((byte *)self + 4); *CounterTreeLeftmost(self) = *(std.CounterTreeNodes._Node**)((byte *)self + 4); *CounterTreeRightmost(self) = *(std.CounterTreeNodes._Node**)((byte *)self + 4); *(int *)((byte *)self + 8) = 0; }
/// <summary>
/// The head's left link holds the smallest node.
/// </summary>
internal unsafe static std.CounterTreeNodes._Node** CounterTreeLeftmost(std.CounterTree* self) { return (CounterNodeLeft(*(std.CounterTreeNodes._Node**)((byte *)self + 4))); }
/// <summary>
/// The head's parent link holds the root.
/// </summary>
internal unsafe static std.CounterTreeNodes._Node** CounterTreeRoot(std.CounterTree* self) { return (CounterNodeParent(*(std.CounterTreeNodes._Node**)((byte *)self + 4))); }
/// <summary>
/// The color byte sits at offset 20, after the 8-byte pair.
/// </summary>
internal unsafe static sbyte* CounterNodeColor(std.CounterTreeNodes._Node* _Pnode) { return ((sbyte*)((byte *)_Pnode + 20)); }
/// <summary>
/// The nil byte at offset 21 is nonzero only for the head, which ends every walk.
/// </summary>
internal unsafe static sbyte* CounterNodeIsNil(std.CounterTreeNodes._Node* _Pnode) { return ((sbyte*)((byte *)_Pnode + 21)); }
internal unsafe static std.CounterTreeNodes._Node** CounterNodeLeft(std.CounterTreeNodes._Node* _Pnode) { return ((std.CounterTreeNodes._Node**)(_Pnode)); }
internal unsafe static std.CounterTreeNodes._Node** CounterNodeParent(std.CounterTreeNodes._Node* _Pnode) { return ((std.CounterTreeNodes._Node**)((byte *)_Pnode + 4)); }
internal unsafe static std.CounterTreeNodes._Node** CounterNodeRight(std.CounterTreeNodes._Node* _Pnode) { return ((std.CounterTreeNodes._Node**)((byte *)_Pnode + 8)); }
/// <summary>
/// Sets up comparator and allocators in place; the node allocator goes at offset 12 and the pair
/// allocator at 13.
/// </summary>
internal unsafe static std.CounterTreeNodes* ConstructCounterTreeNodes(std.CounterTreeNodes* self, std.UintLess* _Parg, std.CounterPairAllocator* _Al) { ConstructCounterTraits((std.CounterTreeTraits*)(self), *_Parg); ConstructCounterNodeAllocator((std.CounterNodeAllocator*)((byte *)self + 12), _Al); ConstructCounterAllocator((std.CounterPairAllocator*)((byte *)self + 13), _Al); return (self); }
/// <summary>
/// One call allocates _Count nodes through the shared block allocator.
/// </summary>
internal unsafe static std.CounterTreeNodes._Node* AllocateCounterNode(std.CounterNodeAllocator* self, uint _Count) { return (AllocateCounterNodeBlock(_Count, 0)); }
/// <summary>
/// Const iterators are built through the unchecked node iterator, which has the same layout.
/// </summary>
internal unsafe static std.CounterConstIterator* ConstructCounterConstIterator(std.CounterConstIterator* self, std.CounterTreeNodes._Node* _Pnode, std.CounterTreeVal* _Plist) { ConstructCounterUncheckedIterator((std.CounterNodeIterator*)(self), _Pnode, _Plist); return (self); }
/// <summary>
/// Negation of CounterIteratorEquals, so it also compares node pointers only.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal unsafe static bool CounterIteratorNotEquals(std.CounterConstIterator* self, std.CounterConstIterator* _Right) { int differ = !CounterIteratorEquals(self, _Right) ? 1 : 0; return (differ != 0); }
/// <summary>
/// Frees the subtree under _Rootnode. Each right subtree is erased by recursion, and the left spine
/// is walked by the loop, which keeps recursion depth bounded by right links. The left child is
/// read into node before _Rootnode is freed, and _Rootnode then advances to it. A nil start frees
/// nothing.
/// </summary>
internal unsafe static void CounterTreeErase(std.CounterTree* self, std.CounterTreeNodes._Node* _Rootnode) { for (std.CounterTreeNodes._Node* node = (_Rootnode); *CounterNodeIsNil(node) == 0; _Rootnode = node) { CounterTreeErase(self, *CounterNodeRight(node)); node = *CounterNodeLeft(node); DestroyCounterPair((std.CounterPairAllocator*)((byte *)self + 13), AddressOfCounterPair(CounterNodeValue(_Rootnode))); DeallocateCounterNode((std.CounterNodeAllocator*)((byte *)self + 12), _Rootnode, 1u); } }
/// <summary>
/// Makes the right child the pivot and lifts it into _Wherenode's place. The pivot's left subtree
/// becomes _Wherenode's right subtree, the pivot takes over _Wherenode's link in its parent (or the
/// root), and _Wherenode becomes the pivot's left child. In-order sequence is unchanged. The nil
/// check keeps the head's parent link, which holds the root, from being overwritten.
/// </summary>
internal unsafe static void CounterTreeRotateLeft(std.CounterTree* self, std.CounterTreeNodes._Node* _Wherenode) { std.CounterTreeNodes._Node* pivot = *CounterNodeRight(_Wherenode); *CounterNodeRight(_Wherenode) = *CounterNodeLeft(pivot); if (*CounterNodeIsNil(*CounterNodeLeft(pivot)) == 0) *CounterNodeParent(*CounterNodeLeft(pivot)) = _Wherenode; *CounterNodeParent(pivot) = *CounterNodeParent(_Wherenode); if (_Wherenode == *CounterTreeRoot(self)) *CounterTreeRoot(self) = pivot; else if (_Wherenode == *CounterNodeLeft(*CounterNodeParent(_Wherenode))) *CounterNodeLeft(*CounterNodeParent(_Wherenode)) = pivot; else *CounterNodeRight(*CounterNodeParent(_Wherenode)) = pivot; *CounterNodeLeft(pivot) = _Wherenode; *CounterNodeParent(_Wherenode) = pivot; }
/// <summary>
/// The head's right link holds the largest node.
/// </summary>
internal unsafe static std.CounterTreeNodes._Node** CounterTreeRightmost(std.CounterTree* self) { return (CounterNodeRight(*(std.CounterTreeNodes._Node**)((byte *)self + 4))); }
/// <summary>
/// Mirror of the left rotation: the left child is lifted and _Wherenode becomes its right child.
/// </summary>
internal unsafe static void CounterTreeRotateRight(std.CounterTree* self, std.CounterTreeNodes._Node* _Wherenode) { std.CounterTreeNodes._Node* pivot = *CounterNodeLeft(_Wherenode); *CounterNodeLeft(_Wherenode) = *CounterNodeRight(pivot); if (*CounterNodeIsNil(*CounterNodeRight(pivot)) == 0) *CounterNodeParent(*CounterNodeRight(pivot)) = _Wherenode; *CounterNodeParent(pivot) = *CounterNodeParent(_Wherenode); if (_Wherenode == *CounterTreeRoot(self)) *CounterTreeRoot(self) = pivot; else if (_Wherenode == *CounterNodeRight(*CounterNodeParent(_Wherenode))) *CounterNodeRight(*CounterNodeParent(_Wherenode)) = pivot; else *CounterNodeLeft(*CounterNodeParent(_Wherenode)) = pivot; *CounterNodeRight(pivot) = _Wherenode; *CounterNodeParent(_Wherenode) = pivot; }
/// <summary>
/// Follows right links until the next one is nil; _Pnode must be a real node.
/// </summary>
internal unsafe static std.CounterTreeNodes._Node* CounterNodeMax(std.CounterTreeNodes._Node* _Pnode) { while (*CounterNodeIsNil(*CounterNodeRight(_Pnode)) == 0) _Pnode = *CounterNodeRight(_Pnode); return (_Pnode); }
/// <summary>
/// Follows left links until the next one is nil.
/// </summary>
internal unsafe static std.CounterTreeNodes._Node* CounterNodeMin(std.CounterTreeNodes._Node* _Pnode) { while (*CounterNodeIsNil(*CounterNodeLeft(_Pnode)) == 0) _Pnode = *CounterNodeLeft(_Pnode); return (_Pnode); }
/// <summary>
/// The comparator is stateless, so nothing is stored.
/// </summary>
internal unsafe static std.CounterTreeTraits* ConstructCounterTraits(std.CounterTreeTraits* self, std.UintLess _Parg) { return (self); }
/// <summary>
/// Advances through the unchecked iterator and returns self.
/// </summary>
internal unsafe static std.CounterConstIterator* CounterConstIteratorIncrement(std.CounterConstIterator* self) { CounterUncheckedIteratorIncrement((std.CounterNodeIterator*)(self)); return (self); }
/// <summary>
/// Writes the node pointer at offset 0, then records the owning container through AdoptIterator.
/// </summary>
internal unsafe static std.CounterNodeIterator* ConstructCounterUncheckedIterator(std.CounterNodeIterator* self, std.CounterTreeNodes._Node* _Pnode, std.CounterTreeVal* _Plist) { *(std.CounterTreeNodes._Node**)self = _Pnode; AdoptIterator((std._Iterator_base0*)(self), (void*)_Plist); return (self); }
/// <summary>
/// Steps to the in-order successor. At the head it stays put, so incrementing end() leaves it at
/// end(). With a right subtree it takes that subtree's minimum. Otherwise it climbs while the node
/// is its parent's right child and takes the parent, which is the head after the largest node.
/// Example: root 5 with right child 8; from 8 it climbs to 5, then to the head, giving end().
/// </summary>
internal unsafe static std.CounterNodeIterator* CounterUncheckedIteratorIncrement(std.CounterNodeIterator* self) { std.CounterTreeNodes._Node** node = (std.CounterTreeNodes._Node**)self; std.CounterTreeNodes._Node* parent; if (*CounterNodeIsNil(*node) != 0) { } else if (*CounterNodeIsNil(*CounterNodeRight(*node)) == 0) { *node = CounterNodeMin(*CounterNodeRight(*node)); } else { while (true) { parent = *CounterNodeParent(*node); if (*CounterNodeIsNil(parent) != 0 || *node != *CounterNodeRight(parent)) break; *node = parent; } *node = parent; } return (self); }
internal unsafe static CLogData** AddressOfLogDataPointer(CLogData** _Val) { return (_Val); }
/// <summary>
/// Copies the pointer value *_Src into the slot at _Pdest.
/// </summary>
internal unsafe static void ConstructLogDataPointer(std.LogDataAllocator* _Alval, CLogData** _Pdest, CLogData** _Src) { AllocatorConstructLogDataPointer(_Alval, _Pdest, ForwardLogDataPointer(_Src)); }
/// <summary>
/// For pointers, moving is the same copy.
/// </summary>
internal unsafe static void ConstructLogDataPointerMoved(std.LogDataAllocator* _Alval, CLogData** _Pdest, CLogData** _Src) { AllocatorConstructLogDataPointer(_Alval, _Pdest, MoveLogDataPointer(_Src)); }
/// <summary>
/// Allocates a node holding a copy of _Val and inserts it at the hint; result is filled by
/// CounterTreeInsert.
/// </summary>
internal unsafe static std.CounterIterator* CounterTreeInsertHint(std.CounterTree* self, std.CounterIterator* result, std.CounterConstIterator _Where, std.CounterPair* _Val) { CounterTreeInsert((std.CounterTree*)(self), result, _Where, BuyCounterNode((std.CounterTreeVal*)(self), ForwardCounterPair(_Val))); return (result); }
/// <summary>
/// The key is the pair's first uint.
/// </summary>
internal unsafe static uint* CounterPairKey(std.CounterPair* _Val) { return (uint*)(_Val); }
internal unsafe static uint* ForwardCounterValue(uint* _Arg) { return (_Arg); }
/// <summary>
/// Moves the range into uninitialized storage at _Ptr with the allocator at offset 12 and returns
/// the end of the copied range.
/// </summary>
internal unsafe static CLogData** LogDataVectorMoveRange(std.LogDataVector* self, CLogData** _First, CLogData** _Last, CLogData** _Ptr) { return (UninitializedMoveLogData(_First, _Last, _Ptr, (std.LogDataAllocator*)((byte *)self + 12))); }
internal unsafe static std.CounterPair* AddressOfCounterPair(std.CounterPair* _Val) { return (_Val); }
/// <summary>
/// Pair destruction ends in a no-op.
/// </summary>
internal unsafe static void DestroyCounterPair(std.CounterPairAllocator* _Alval, std.CounterPair* _Pdest) { AllocatorDestroyCounterPair(_Alval, _Pdest); }
internal unsafe static std.CounterNodeAllocator* ConstructCounterNodeAllocator(std.CounterNodeAllocator* self, std.CounterPairAllocator* other) { return (self); }
/// <summary>
/// Stores *_Val into the slot *_Ptr.
/// </summary>
internal unsafe static void AllocatorConstructLogDataPointer(std.LogDataAllocator* self, CLogData** _Ptr, CLogData** _Val) { StoreLogDataPointer(_Ptr, _Val); }
internal unsafe static void AllocatorDestroyCounterPair(std.CounterPairAllocator* self, std.CounterPair* _Ptr) { DestroyCounterPairValue(_Ptr); }
/// <summary>
/// The count at offset 8 is kept by insert and reset by erase-all.
/// </summary>
internal unsafe static uint CounterTreeSize(std.CounterTree* self) { return ((uint)(*(int *)((byte *)self + 8))); }
/// <summary>
/// Default construction leaves the iterator with a null node.
/// </summary>
internal unsafe static std.CounterConstIterator* ConstructCounterConstIterator(std.CounterConstIterator* self) { ConstructCounterUncheckedIterator((std.CounterNodeIterator*)(self)); return (self); }
internal unsafe static std.CounterConstIterator* CounterConstIteratorDecrement(std.CounterConstIterator* self) { CounterUncheckedIteratorDecrement((std.CounterNodeIterator*)(self)); return (self); }
/// <summary>
/// Reads the maximum from the pair allocator at offset 13.
/// </summary>
internal unsafe static uint CounterTreeMaxSize(std.CounterTree* self) { return (CounterAllocatorMaxSize((std.CounterPairAllocator*)((byte *)self + 13))); }
internal unsafe static std.CounterIterator* CounterIteratorDecrement(std.CounterIterator* self) { CounterConstIteratorDecrement((std.CounterConstIterator*)(self)); return (self); }
/// <summary>
/// Sets the node pointer to null; such an iterator must be assigned before it is used.
/// </summary>
internal unsafe static std.CounterNodeIterator* ConstructCounterUncheckedIterator(std.CounterNodeIterator* self) { *(int *)self = 0; return (self); }
/// <summary>
/// Same predecessor walk as the connection iterator: from the head it goes to the rightmost node,
/// and otherwise to the left subtree's maximum or the first ancestor reached from a right link.
/// </summary>
internal unsafe static std.CounterNodeIterator* CounterUncheckedIteratorDecrement(std.CounterNodeIterator* self) { std.CounterTreeNodes._Node** node = (std.CounterTreeNodes._Node**)self; std.CounterTreeNodes._Node* parent; if (*CounterNodeIsNil(*node) != 0) { *node = *CounterNodeRight(*node); } else if (*CounterNodeIsNil(*CounterNodeLeft(*node)) == 0) { *node = CounterNodeMax(*CounterNodeLeft(*node)); } else { while (true) { parent = *CounterNodeParent(*node); if (*CounterNodeIsNil(parent) != 0 || *node != *CounterNodeLeft(parent)) break; *node = parent; } if (*CounterNodeIsNil(*node) == 0) *node = parent; } return (self); }
/// <summary>
/// Copies the iterator and the flag into the insert result.
/// </summary>
internal unsafe static std.CounterInsertResult* ConstructCounterInsertResult(std.CounterInsertResult* self, std.CounterIterator* _Val1, bool* _Val2) { ConstructCounterInsertResultBase((std.CounterInsertResultBase*)(self), ForwardCounterIterator(_Val1), ForwardBool(_Val2)); return (self); }
/// <summary>
/// The cap is positive, so this always returns it.
/// </summary>
internal unsafe static uint CounterAllocatorMaxSize(std.CounterPairAllocator* self) { uint maxCount = 536870911; return (0u < maxCount ? maxCount : 1u); }
internal unsafe static CLogData** ForwardLogDataPointer(CLogData** _Arg) { return (_Arg); }
internal unsafe static CLogData** MoveLogDataPointer(CLogData** _Arg) { return (_Arg); }
internal unsafe static std.CounterPair* ForwardCounterPair(std.CounterPair* _Arg) { return (_Arg); }
/// <summary>
/// Chooses the scalar-pointer path; the value tag is null and is used only for overload choice.
/// </summary>
internal unsafe static CLogData** UninitializedMoveLogData(CLogData** _First, CLogData** _Last, CLogData** _Dest, std.LogDataAllocator* _Al) { CLogData** end; std._Scalar_ptr_iterator_tag category = LogDataPointerCategory(_First, _Dest); end = UninitializedMoveLogDataScalar(_First, _Last, _Dest, _Al, LogDataValueTypeTag(_First), category); return (end); }
internal unsafe static void DestroyCounterPairValue(std.CounterPair* _Ptr) { }
internal unsafe static std.CounterInsertResult* ConstructCounterInsertResultMoved(std.CounterInsertResult* self, std.CounterIterator* _Val1, bool* _Val2) { ConstructCounterInsertResultBaseMoved((std.CounterInsertResultBase*)(self), MoveCounterIterator(_Val1), MoveBool(_Val2)); return (self); }
internal unsafe static std.CounterIterator* ForwardCounterIterator(std.CounterIterator* _Arg) { return (_Arg); }
/// <summary>
/// Allocates one node and links its left, parent and right links to the head pointer at offset 4,
/// with the color and nil bytes cleared.
/// </summary>
internal unsafe static std.CounterTreeNodes._Node* BuyCounterHeadNode(std.CounterTreeVal* self) { std.CounterTreeNodes._Node* node; node = (AllocateCounterNode((std.CounterNodeAllocator*)((byte *)self + 12), 1u)); *CounterNodeLeft(node) = *(std.CounterTreeNodes._Node**)((byte *)self + 4); *CounterNodeParent(node) = *(std.CounterTreeNodes._Node**)((byte *)self + 4); *CounterNodeRight(node) = *(std.CounterTreeNodes._Node**)((byte *)self + 4); *CounterNodeColor(node) = 0; *CounterNodeIsNil(node) = 0; return (node); }
/// <summary>
/// Builds the pair in the node by copying both uints from _Src.
/// </summary>
internal unsafe static void AllocatorConstructCounterPair(std.CounterPairAllocator* _Alval, std.CounterPair* _Pdest, std.CounterPair* _Src) { CopyCounterPair(_Pdest, ForwardCounterPair(_Src)); }
internal unsafe static CLogData** LogDataValueTypeTag(CLogData** first) { return (null); }
/// <summary>
/// Copies count * 4 bytes with memmove and returns the end of the destination, because memmove
/// returns _Dest. For 2 pointers it advances 8 bytes. An empty range returns _Dest.
/// </summary>
internal unsafe static CLogData** UninitializedMoveLogDataScalar(CLogData** _First, CLogData** _Last, CLogData** _Dest, std.LogDataAllocator* allocator, CLogData** valueTag, std._Scalar_ptr_iterator_tag category) { uint count = (uint)(_Last - _First); return ((CLogData**)((byte *)memmove((void*)(_Dest), (void*)(_First), count * 4u) + (int)(count * 4u))); }
internal unsafe static std.CounterIterator* MoveCounterIterator(std.CounterIterator* _Arg) { return (_Arg); }
/// <summary>
/// Reads the key at offset 0 and the second uint at offset 4.
/// </summary>
internal unsafe static std.CounterPair* CopyCounterPair(std.CounterPair* self, std.CounterPair* _Right) { CopyCounterPairBase((std.CounterPairBase*)(self), MoveCounterValue((uint*)(_Right)), MoveCounterValue((uint*)((byte *)_Right + 4))); return (self); }
/// <summary>
/// Writes both words into the new pair.
/// </summary>
internal unsafe static std.CounterPairBase* CopyCounterPairBase(std.CounterPairBase* self, uint* _Val1, uint* _Val2) { *(int *)self = *(int *)ForwardCounterValue(_Val1); *(int *)((byte *)self + 4) = *(int *)ForwardCounterValue(_Val2); return (self); }
internal unsafe static uint* MoveCounterValue(uint* _Arg) { return (_Arg); }
/// <summary>
/// Bit 16 (0x10) is the Win32 directory attribute. uint.MaxValue is the failure value of
/// GetFileAttributesA, so a missing path yields 0 even though all its bits are set.
/// </summary>
internal unsafe static int IsDirectory(sbyte* csPath) { int isDirectory; uint attributes = GetFileAttributesA(csPath); isDirectory = (attributes & 16u) != 0u && attributes != uint.MaxValue ? 1 : 0; return (isDirectory); }
/// <summary>
/// True only for an existing path without the directory bit; a missing path also yields 0, so
/// IsFile and IsDirectory can both be 0.
/// </summary>
internal unsafe static int IsFile(sbyte* csPath) { int isFile; uint attributes = GetFileAttributesA(csPath); isFile = (attributes & 16u) == 0u && attributes != uint.MaxValue ? 1 : 0; return (isFile); }
/// <summary>
/// Delegates to FindSubstring and returns its result.
/// </summary>
internal unsafe static sbyte* strstr(sbyte* _Str, sbyte* _SubStr) { return (FindSubstring(_Str, _SubStr)); }
/// <summary>
/// Wide-character CreateDirectoryW; nonzero means the directory was created.
/// </summary>
internal unsafe static int CreateDirectory(char* lpPathName, _SECURITY_ATTRIBUTES* lpSecurityAttributes) { return (CreateDirectoryW((lpPathName), (lpSecurityAttributes))); }
/// <summary>
/// Wide-character DeleteFileW; nonzero means the file was deleted.
/// </summary>
internal unsafe static int DeleteFile(char* lpFileName) { return (DeleteFileW((lpFileName))); }
/// <summary>
/// Returns the module system's status code unchanged.
/// </summary>
internal static ushort InitializeModuleSystem() { return (CSSYSTEM_Initialize()); }
/// <summary>
/// Passes the device id, MIF file name and module directory through and returns the status
/// unchanged.
/// </summary>
internal unsafe static ushort InstallModule(uint w32DeviceId, sbyte* pszMifFilename, sbyte* pszModDir) { return (CSSYSTEM_InstallModule(w32DeviceId, pszMifFilename, pszModDir)); }
/// <summary>
/// Returns the uninstall status unchanged.
/// </summary>
internal unsafe static ushort UninstallModule(uint w32DeviceId, sbyte* pszModuleName) { return (CSSYSTEM_UninstallModule(w32DeviceId, pszModuleName)); }
internal static void TerminateModuleSystem() { CSSYSTEM_Terminate(); }
/// <summary>
/// Same conversion as LocalTimeOf.
/// </summary>
internal unsafe static tm* ToLocalTime(long* _Time) { return (_localtime64(_Time)); }
/// <summary>
/// Returns the current time and also writes it through _Time when that pointer is non-null.
/// </summary>
internal unsafe static long GetCurrentTime(long* _Time) { return (_time64(_Time)); }
/// <summary>
/// Reports Conn_NotSupported without writing the buffer, count or size.
/// </summary>
internal unsafe static int GetCollections(CModuleBTILManager* self, byte* ptCollectionsbuffer_TLV, uint* count, uint* size) { return (int)ConnectAL.ErrorCode.Conn_NotSupported; }
/// <summary>
/// Reports Conn_NotSupported and leaves every output untouched.
/// </summary>
internal unsafe static int GetVolumes(CModuleBTILManager* self, byte* ptVolumesbuffer_TLV, uint* count, uint* size) { return (int)ConnectAL.ErrorCode.Conn_NotSupported; }
/// <summary>
/// Reports Conn_NotSupported; *bModExist is not set, so callers must check the code first.
/// </summary>
internal unsafe static int ModuleExists(CModuleBTILManager* self, uint nTargetID, sbyte* cpszModuleName, sbyte* collection, bool* bModExist) { return (int)ConnectAL.ErrorCode.Conn_NotSupported; }
/// <summary>
/// Reports Conn_NotSupported and writes no version string or size.
/// </summary>
internal unsafe static int GetModuleVersion(CModuleBTILManager* self, uint nTargetID, sbyte* cpszModuleName, sbyte* collection, sbyte* sverNo, uint* versionSize) { return (int)ConnectAL.ErrorCode.Conn_NotSupported; }
/// <summary>
/// Compares the 16 bytes of the two GUIDs and returns 1 when they match and 0 otherwise.
/// </summary>
internal unsafe static int IsEqualGUID(_GUID* rguid1, _GUID* rguid2) { return ((memcmp((void*)(rguid1), (void*)(rguid2), 16u) == 0) ? 1 : 0); }
internal unsafe static int GuidsEqual(_GUID* guidOne, _GUID* guidOther) { return (IsEqualGUID(guidOne, guidOther)); }
internal unsafe static IUnknown* AddressOfUnknown(IUnknown* self) { return (self); }
/// <summary>
/// Runs the frame's teardown, then frees the memory only when bit 0 of flags is set; the same
/// pointer value is returned either way.
/// </summary>
internal unsafe static void* DeleteFrame(CPSLSICPFrame* self, uint flags) { DestroyFrame(self); if ((flags & 1u) != 0u) { delete((void*)self); } return ((void*)self); }
/// <summary>
/// Increments the reference count at offset 36 and returns the new value, for example 1 becomes 2.
/// </summary>
internal unsafe static uint StreamAddRef(CPSLSICPStream* self) { uint count = (uint)((*(int *)((byte *)self + 36) + 1)); *(int *)((byte *)self + 36) = (int)count; return (count); }
/// <summary>
/// Decrements the count at offset 36. A count still above zero is returned. At zero the stream
/// deletes itself with flag 1 and returns 0, so self must not be used afterwards.
/// </summary>
internal unsafe static uint StreamRelease(CPSLSICPStream* self) { *(int *)((byte *)self + 36) -= 1; if ((uint)(*(int *)((byte *)self + 36)) > 0u) { return ((uint)(*(int *)((byte *)self + 36))); } if (self != null) DeleteStream(self, 1u); return (0u); }
internal unsafe static void* DeleteStream(CPSLSICPStream* self, uint flags) { DestroyStream(self); if ((flags & 1u) != 0u) { delete((void*)self); } return ((void*)self); }
/// <summary>
/// Frees the session block at offset 32 before clearing that pointer, then zeroes the fields at
/// offsets 32, 40, 44, 48 and 68. After a reset, GetSessionNumber and GetServerHandle both return
/// 0.
/// </summary>
internal unsafe static void StreamReset(CPSLSICPStream* self) { if (*(int *)((byte *)self + 32) != 0) free(*(void**)((byte *)self + 32)); *(int *)((byte *)self + 44) = 0; *(int *)((byte *)self + 40) = 0; *(int *)((byte *)self + 32) = 0; *(int *)((byte *)self + 48) = 0; *(int *)((byte *)self + 68) = 0; }
/// <summary>
/// The frame vector lives at offset 52; its size is returned as an int.
/// </summary>
internal unsafe static int GetFrameCount(CPSLSICPStream* self) { return ((int)FrameVectorSize((std.FrameVector*)((byte *)self + 52))); }
/// <summary>
/// Copies width, height, color depth and bytes per pixel from offsets 4, 8, 12 and 16 into each
/// non-null output and returns 0.
/// </summary>
internal unsafe static int GetImageFormat(CPSLSICPStream* self, uint* pnWidth, uint* pnHeight, uint* pnColorDepth, uint* pnBytesPerPixel, uint nBaseFrame) { if (pnWidth != null) *(int *)pnWidth = *(int *)((byte *)self + 4); if (pnHeight != null) *(int *)pnHeight = *(int *)((byte *)self + 8); if (pnColorDepth != null) *(int *)pnColorDepth = *(int *)((byte *)self + 12); if (pnBytesPerPixel != null) *(int *)pnBytesPerPixel = *(int *)((byte *)self + 16); int status = 0; return (status); }
/// <summary>
/// With no session at offset 32 this returns 0; otherwise it returns the 16-bit number at offset 8
/// of the session.
/// </summary>
internal unsafe static ushort GetSessionNumber(CPSLSICPStream* self) { ushort number; if (*(int *)((byte *)self + 32) == 0) number = 0; else { XMitSession* session = *(XMitSession**)((byte *)self + 32); number = *(ushort *)((byte *)session + 8); } return (number); }
/// <summary>
/// Returns the handle at offset 12 of the session, or 0 when the session pointer is null.
/// </summary>
internal unsafe static int GetServerHandle(CPSLSICPStream* self) { int handle; XMitSession* session = *(XMitSession**)((byte *)self + 32); if (session == null) handle = 0; else handle = *(int *)((byte *)session + 12); return (handle); }
internal unsafe static bool* ForwardBool(bool* _Arg) { return (_Arg); }
internal unsafe static bool* MoveBool(bool* _Arg) { return (_Arg); }
/// <summary>
/// Copies the iterator into first and the inserted flag into second.
/// </summary>
internal unsafe static std.ConnectionInsertResultBase* ConstructConnectionInsertResultBase(std.ConnectionInsertResultBase* self, std.ConnectionIterator* _Val1, bool* _Val2) { self->first = *_Val1; self->second = *_Val2; return (self); }
/// <summary>
/// Moving and copying give the same result for these plain fields.
/// </summary>
internal unsafe static std.ConnectionInsertResultBase* ConstructConnectionInsertResultBaseMoved(std.ConnectionInsertResultBase* self, std.ConnectionIterator* _Val1, bool* _Val2) { return (ConstructConnectionInsertResultBase(self, _Val1, _Val2)); }
/// <summary>
/// Copies the iterator and the flag into the counter insert result.
/// </summary>
internal unsafe static std.CounterInsertResultBase* ConstructCounterInsertResultBase(std.CounterInsertResultBase* self, std.CounterIterator* _Val1, bool* _Val2) { self->first = *_Val1; self->second = *_Val2; return (self); }
internal unsafe static std.CounterInsertResultBase* ConstructCounterInsertResultBaseMoved(std.CounterInsertResultBase* self, std.CounterIterator* _Val1, bool* _Val2) { return (ConstructCounterInsertResultBase(self, _Val1, _Val2)); }
/// <summary>
/// A new red, non-nil node linked to the head, holding a copy of _Val.
/// </summary>
internal unsafe static std.ConnectionTreeNodes._Node* BuyConnectionNode(std.ConnectionTreeVal* self, std.ConnectionPair* _Val) { std.ConnectionTreeNodes._Node* node = BuyConnectionHeadNode(self); AllocatorConstructConnectionPair(&self->_Alval, NodeValue(node), _Val); return (node); }
/// <summary>
/// Allocates a linked node, then copies _Val into the pair at offset 12 with the pair allocator at
/// offset 13.
/// </summary>
internal unsafe static std.CounterTreeNodes._Node* BuyCounterNode(std.CounterTreeVal* self, std.CounterPair* _Val) { std.CounterTreeNodes._Node* node = BuyCounterHeadNode(self); AllocatorConstructCounterPair((std.CounterPairAllocator*)((byte *)self + 13), CounterNodeValue(node), _Val); return (node); }
/// <summary>
/// The counter tree has the connection tree's node layout, so the connection insert serves it.
/// </summary>
internal unsafe static std.CounterIterator* CounterTreeInsert(std.CounterTree* self, std.CounterIterator* result, std.CounterConstIterator _Where, std.CounterTreeNodes._Node* _Newnode) { ConnectionTreeInsert((std.ConnectionTree*)(self), (std.ConnectionIterator*)(result), *(std.ConnectionConstIterator*)&_Where, (std.ConnectionTreeNodes._Node*)(_Newnode)); return (result); }
/// <summary>
/// Erases all element nodes while the head still exists, because the erase walk stops on the head's
/// nil flag; only then is the head freed.
/// </summary>
internal unsafe static void DestroyCounterTree(std.CounterTree* self) { CounterTreeEraseAll(self); FreeCounterHeadNode((std.CounterTreeVal*)(self)); }
/// <summary>
/// Reports the length error through the frame vector's handler.
/// </summary>
internal unsafe static void LogDataVectorLengthError(std.LogDataVector* self) { FrameVectorLengthError((std.FrameVector*)(self)); }
/// <summary>
/// The log data vector has the frame vector's layout, so the frame vector's reallocation serves it.
/// </summary>
internal unsafe static void LogDataVectorReallocate(std.LogDataVector* self, uint _Count) { FrameVectorReallocate((std.FrameVector*)(self), _Count); }
/// <summary>
/// Both parameters pass through the shared frame block allocator; _Ptr is not used.
/// </summary>
internal unsafe static CLogData** AllocateLogDataBlock(uint _Count, int _Ptr) { return ((CLogData**)AllocateFrameBlock(_Count, null)); }
/// <summary>
/// Allocates counter nodes through the shared node block allocator.
/// </summary>
internal unsafe static std.CounterTreeNodes._Node* AllocateCounterNodeBlock(uint _Count, int _Ptr) { return ((std.CounterTreeNodes._Node*)AllocateNodeBlock(_Count, null)); }
/// <summary>
/// Writes the pointer value *_Val into *_Ptr.
/// </summary>
internal unsafe static void StoreLogDataPointer(CLogData** _Ptr, CLogData** _Val) { *_Ptr = *_Val; }
/// <summary>
/// A frame owns nothing through its fields, so its destructor releases nothing.
/// </summary>
internal unsafe static void DestroyFrame(CPSLSICPFrame* self) { }
/// <summary>
/// Resets the session, deletes each frame of the vector at offset 52, then frees the vector.
/// </summary>
internal unsafe static void DestroyStream(CPSLSICPStream* self) { std.FrameVector* frames = (std.FrameVector*)((byte *)self + 52); StreamReset(self); for (uint i = 0; i < FrameVectorSize(frames); i++) DeleteFrame(*FrameVectorAtUnchecked(frames, i), 1u); FrameVectorTidy(frames); }
}
