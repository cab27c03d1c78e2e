unsafe partial class Module1
{
    // Map (red-black tree) of connection ids to log connections

    internal static std.ConnectionIterator* MapBegin(std.ConnectionTree* p, std.ConnectionIterator* result)
    {
        // The header's left link holds the smallest node, so begin needs no search; in an empty
        // tree that link points back at the header, so begin equals MapEnd.
        InitMapIterator(result, *MapLeftmost(p), (std.ConnectionTreeVal*)p);
        return result;
    }

    /// <summary>
    /// The header node itself is the end position; IncrementNodeIterator leaves an iterator there
    /// unchanged, and it is not one of the stored entries.
    /// </summary>
    internal static std.ConnectionIterator* MapEnd(std.ConnectionTree* p, std.ConnectionIterator* result)
    {
        InitMapIterator(result, p->_Myhead, (std.ConnectionTreeVal*)p);
        return result;
    }

    internal static std.ConnectionIterator* InitMapIterator(std.ConnectionIterator* p)
    {
        InitMapConstIterator((std.ConnectionConstIterator*)p);
        return p;
    }

    internal static std.ConnectionIterator* InitMapIterator(std.ConnectionIterator* p, std.ConnectionTreeNodes._Node* _Pnode, std.ConnectionTreeVal* _Plist)
    {
        InitMapConstIterator((std.ConnectionConstIterator*)p, _Pnode, _Plist);
        return p;
    }

    /// <summary>
    /// Frees every entry node from the root down, then points root, leftmost and rightmost back at
    /// the header and zeroes the count, giving the empty-tree shape the other methods test for; the
    /// header itself is kept.
    /// </summary>
    internal static void MapTidy(std.ConnectionTree* p)
    {
        MapErase(p, *MapRoot(p));
        *MapRoot(p) = p->_Myhead;
        *MapLeftmost(p) = p->_Myhead;
        *MapRightmost(p) = p->_Myhead;
        p->_Mysize = 0;
    }

    /// <summary>
    /// Wraps FindLowerBoundNode in an iterator; when every key is smaller than *_Keyval the result
    /// is the end iterator.
    /// </summary>
    internal static std.ConnectionIterator* MapLowerBound(std.ConnectionTree* p, std.ConnectionIterator* result, uint* _Keyval)
    {
        InitMapIterator(result, FindLowerBoundNode(p, _Keyval), (std.ConnectionTreeVal*)p);
        return result;
    }

    /// <summary>
    /// The header node anchors the tree: its left link is the leftmost node, its right link the
    /// rightmost and its parent link the root, as these three accessors show.
    /// </summary>
    internal static std.ConnectionTreeNodes._Node** MapLeftmost(std.ConnectionTree* p)
    {
        return NodeLeft(p->_Myhead);
    }

    internal static std.ConnectionTreeNodes._Node** MapRightmost(std.ConnectionTree* p)
    {
        return NodeRight(p->_Myhead);
    }

    internal static std.ConnectionTreeNodes._Node** MapRoot(std.ConnectionTree* p)
    {
        return NodeParent(p->_Myhead);
    }

    internal static void FreeMapHead(std.ConnectionTreeVal* p)
    {
        DeallocateNode(&p->_Alnod, p->_Myhead, 1);
    }

    /// <summary>
    /// Recurses into each right subtree but walks the left spine in a loop, so recursion depth
    /// follows right links only; it stops at the first node whose nil flag is set.
    /// </summary>
    internal static void MapErase(std.ConnectionTree* p, std.ConnectionTreeNodes._Node* _Rootnode)
    {
        std.ConnectionTreeNodes._Node* pNode = _Rootnode;

        while (*NodeIsNil(pNode) == 0)
        {
            MapErase(p, *NodeRight(pNode));
            // The left child is read before the node is freed, since the node's links are gone
            // after DeallocateNode.
            pNode = *NodeLeft(pNode);
            // _Rootnode is the node being removed in this pass, not the original root: it is
            // reassigned to the saved left child at the end of each pass.
            DestroyConnectionPair(&p->_Alval, AddressOfConnectionPair(NodeValue(_Rootnode)));
            DeallocateNode(&p->_Alnod, _Rootnode, 1);
            _Rootnode = pNode;
        }
    }

    /// <summary>
    /// The comparator object p is never read; the order is plain unsigned less-than, and equality
    /// is found by testing both directions, as ConnectionTreeInsert does.
    /// </summary>
    internal static bool UintLessCompare(std.UintLess* p, uint* _Left, uint* _Right)
    {
        return *_Left < *_Right;
    }

    internal static std.ConnectionPair* AddressOfConnectionPair(std.ConnectionPair* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Inserts _Newnode by key and rebalances the red-black tree; the hint is not used. An equal
    /// key frees the new node and yields the existing one.
    /// </summary>
    internal static std.ConnectionIterator* ConnectionTreeInsert(std.ConnectionTree* p, std.ConnectionIterator* result, std.ConnectionConstIterator _Where, std.ConnectionTreeNodes._Node* _Newnode)
    {
        // The search starts with the header as parent, so if the root link is already nil the new
        // node is hung directly under the header as the first entry.
        std.ConnectionTreeNodes._Node* pParent = p->_Myhead;
        std.ConnectionTreeNodes._Node* pNode = *MapRoot(p);
        bool bAddLeft = true;

        while (*NodeIsNil(pNode) == 0)
        {
            pParent = pNode;
            // Example: inserting key 5 at a node with key 5 gives bAddLeft false and 5 < 5 false,
            // so the keys are equal; at a node with key 8 bAddLeft is true and the walk goes left.
            bAddLeft = UintLessCompare((std.UintLess*)p, NodeKey(_Newnode), NodeKey(pNode));
            if (!bAddLeft && !UintLessCompare((std.UintLess*)p, NodeKey(pNode), NodeKey(_Newnode)))
            {
                DestroyConnectionPair(&p->_Alval, NodeValue(_Newnode));
                DeallocateNode(&p->_Alnod, _Newnode, 1);
                // On a duplicate the new node and its pair are destroyed and the result points at
                // the existing entry, so the first value stored under a key is kept and the size
                // is unchanged.
                result->_Ptr = pNode;
                return result;
            }
            pNode = bAddLeft ? *NodeLeft(pNode) : *NodeRight(pNode);
        }

        *NodeParent(_Newnode) = pParent;
        // A parent equal to the header means the tree was empty, so the new node becomes the root
        // and both the smallest and the largest node at once.
        if (pParent == p->_Myhead)
        {
            *MapRoot(p) = _Newnode;
            *MapLeftmost(p) = _Newnode;
            *MapRightmost(p) = _Newnode;
        }
        else if (bAddLeft)
        {
            *NodeLeft(pParent) = _Newnode;
            // A left child of the old leftmost node is smaller than every other key, so the cached
            // minimum moves to it; the rightmost case below is its mirror.
            if (pParent == *MapLeftmost(p))
                *MapLeftmost(p) = _Newnode;
        }
        else
        {
            *NodeRight(pParent) = _Newnode;
            if (pParent == *MapRightmost(p))
                *MapRightmost(p) = _Newnode;
        }
        p->_Mysize++;

        // Red (0) parent under a red node: recolour when the uncle is red, else rotate.
        for (pNode = _Newnode; *NodeColor(*NodeParent(pNode)) == 0; )
        {
            // The parent is red, so it is not the root (the root is made black after each insert)
            // and the grandparent is a real node; the loop stops at the root only when the
            // header's colour byte is not 0.
            std.ConnectionTreeNodes._Node* pGrand = *NodeParent(*NodeParent(pNode));
            if (*NodeParent(pNode) == *NodeLeft(pGrand))
            {
                // Red uncle: parent and uncle turn black and the grandparent red, which keeps
                // black heights equal but may leave two reds in a row higher up.
                if (*NodeColor(*NodeRight(pGrand)) == 0)
                {
                    *NodeColor(*NodeParent(pNode)) = 1;
                    *NodeColor(*NodeRight(pGrand)) = 1;
                    *NodeColor(pGrand) = 0;
                    // The check restarts from the grandparent, since its new red colour may sit
                    // under a red parent.
                    pNode = pGrand;
                    continue;
                }
                // An inner grandchild is first rotated into the outer position so the single
                // rotation around the grandparent below fixes the red-red pair.
                if (pNode == *NodeRight(*NodeParent(pNode)))
                {
                    pNode = *NodeParent(pNode);
                    RotateLeft(p, pNode);
                }
                *NodeColor(*NodeParent(pNode)) = 1;
                *NodeColor(pGrand) = 0;
                // After this rotation the old parent, now black, takes the grandparent's place, so
                // the loop condition fails and insertion ends.
                RotateRight(p, pGrand);
            }
            else
            {
                // Mirror image of the branch above for a parent that is the grandparent's right
                // child: the uncle is the left child and the rotations swap direction.
                if (*NodeColor(*NodeLeft(pGrand)) == 0)
                {
                    *NodeColor(*NodeParent(pNode)) = 1;
                    *NodeColor(*NodeLeft(pGrand)) = 1;
                    *NodeColor(pGrand) = 0;
                    pNode = pGrand;
                    continue;
                }
                if (pNode == *NodeLeft(*NodeParent(pNode)))
                {
                    pNode = *NodeParent(pNode);
                    RotateRight(p, pNode);
                }
                *NodeColor(*NodeParent(pNode)) = 1;
                *NodeColor(pGrand) = 0;
                RotateLeft(p, pGrand);
            }
        }
        *NodeColor(*MapRoot(p)) = 1;

        // The result points at the newly linked node; the _Where hint is never read.
        result->_Ptr = _Newnode;
        return result;
    }

    /// <summary>
    /// Returns the first node whose key is not less than *_Keyval, or the header. Example: keys 3,
    /// 7, 9 rooted at 7 with key 5: 7 is recorded, the walk goes left to 3, then right to nil, and
    /// 7 is returned; key 10 never records a node, so the header comes back.
    /// </summary>
    internal static std.ConnectionTreeNodes._Node* FindLowerBoundNode(std.ConnectionTree* p, uint* _Keyval)
    {
        std.ConnectionTreeNodes._Node* pNode = *MapRoot(p);
        std.ConnectionTreeNodes._Node* pWhereNode = p->_Myhead;

        while (*NodeIsNil(pNode) == 0)
        {
            if (UintLessCompare((std.UintLess*)p, NodeKey(pNode), _Keyval))
            {
                pNode = *NodeRight(pNode);
            }
            else
            {
                pWhereNode = pNode;
                pNode = *NodeLeft(pNode);
            }
        }

        return pWhereNode;
    }

    /// <summary>
    /// Lifts the right child pNode above _Wherenode: pNode's left subtree becomes _Wherenode's
    /// right subtree and _Wherenode becomes pNode's left child, keeping the in-order key order.
    /// </summary>
    internal static void RotateLeft(std.ConnectionTree* p, std.ConnectionTreeNodes._Node* _Wherenode)
    {
        std.ConnectionTreeNodes._Node* pNode = *NodeRight(_Wherenode);
        *NodeRight(_Wherenode) = *NodeLeft(pNode);
        // The parent link is only written for a real node; a nil left child is moved without
        // touching it.
        if (*NodeIsNil(*NodeLeft(pNode)) == 0)
        {
            *NodeParent(*NodeLeft(pNode)) = _Wherenode;
        }
        *NodeParent(pNode) = *NodeParent(_Wherenode);
        // When _Wherenode was the root, the header's parent link is updated instead of a child
        // link of a real node.
        if (_Wherenode == *MapRoot(p))
        {
            *MapRoot(p) = pNode;
        }
        else if (_Wherenode == *NodeLeft(*NodeParent(_Wherenode)))
        {
            *NodeLeft(*NodeParent(_Wherenode)) = pNode;
        }
        else
        {
            *NodeRight(*NodeParent(_Wherenode)) = pNode;
        }
        *NodeLeft(pNode) = _Wherenode;
        *NodeParent(_Wherenode) = pNode;
    }

    internal static void RotateRight(std.ConnectionTree* p, std.ConnectionTreeNodes._Node* _Wherenode)
    {
        std.ConnectionTreeNodes._Node* pNode = *NodeLeft(_Wherenode);
        *NodeLeft(_Wherenode) = *NodeRight(pNode);
        if (*NodeIsNil(*NodeRight(pNode)) == 0)
        {
            *NodeParent(*NodeRight(pNode)) = _Wherenode;
        }
        *NodeParent(pNode) = *NodeParent(_Wherenode);
        if (_Wherenode == *MapRoot(p))
        {
            *MapRoot(p) = pNode;
        }
        else if (_Wherenode == *NodeRight(*NodeParent(_Wherenode)))
        {
            *NodeRight(*NodeParent(_Wherenode)) = pNode;
        }
        else
        {
            *NodeLeft(*NodeParent(_Wherenode)) = pNode;
        }
        *NodeRight(pNode) = _Wherenode;
        *NodeParent(_Wherenode) = pNode;
    }

    // Tree node accessors

    internal static sbyte* NodeColor(std.ConnectionTreeNodes._Node* _Pnode)
    {
        // Node layout by byte offset: left link at 0, parent at 4, right at 8, the key/connection
        // pair at 12, colour at 20 and the nil flag at 21, inside the 24 bytes AllocateNodeBlock
        // gives each node; colour 0 is red, 1 black.
        return (sbyte*)((byte*)_Pnode + 20);
    }

    /// <summary>
    /// A non-zero byte marks a nil node; the tree walks here stop on it rather than on a null
    /// pointer.
    /// </summary>
    internal static sbyte* NodeIsNil(std.ConnectionTreeNodes._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 21);
    }

    internal static std.ConnectionTreeNodes._Node** NodeLeft(std.ConnectionTreeNodes._Node* _Pnode)
    {
        return (std.ConnectionTreeNodes._Node**)_Pnode;
    }

    internal static std.ConnectionTreeNodes._Node** NodeParent(std.ConnectionTreeNodes._Node* _Pnode)
    {
        return (std.ConnectionTreeNodes._Node**)((byte*)_Pnode + 4);
    }

    internal static std.ConnectionTreeNodes._Node** NodeRight(std.ConnectionTreeNodes._Node* _Pnode)
    {
        return (std.ConnectionTreeNodes._Node**)((byte*)_Pnode + 8);
    }

    internal static std.ConnectionPair* NodeValue(std.ConnectionTreeNodes._Node* _Pnode)
    {
        return (std.ConnectionPair*)((byte*)_Pnode + 12);
    }

    internal static uint* NodeKey(std.ConnectionTreeNodes._Node* _Pnode)
    {
        return ConnectionPairKey(NodeValue(_Pnode));
    }

    /// <summary>
    /// Follows right links until the next one is nil; _Pnode itself must be a real node, since its
    /// right link is read first.
    /// </summary>
    internal static std.ConnectionTreeNodes._Node* NodeMax(std.ConnectionTreeNodes._Node* _Pnode)
    {
        while (*NodeIsNil(*NodeRight(_Pnode)) == 0)
        {
            _Pnode = *NodeRight(_Pnode);
        }

        return _Pnode;
    }

    internal static std.ConnectionTreeNodes._Node* NodeMin(std.ConnectionTreeNodes._Node* _Pnode)
    {
        while (*NodeIsNil(*NodeLeft(_Pnode)) == 0)
        {
            _Pnode = *NodeLeft(_Pnode);
        }

        return _Pnode;
    }

    /// <summary>
    /// The allocator and _Count are not read; each call frees one block with delete.
    /// </summary>
    internal static void DeallocateNode(std.ConnectionNodeAllocator* p, std.ConnectionTreeNodes._Node* _Ptr, uint _Count)
    {
        delete(_Ptr);
    }

    internal static std.ConnectionTreeNodes._Node* AllocateNodeBlock(uint _Count, std.ConnectionTreeNodes._Node* _Ptr)
    {
        // _Count times 24 bytes, one node of the layout above per count; the _Ptr argument is not
        // read.
        return (std.ConnectionTreeNodes._Node*)@new(_Count * 24);
    }

    internal static std.ConnectionTreeNodes._Node* AllocateNodes(std.ConnectionNodeAllocator* p, uint _Count)
    {
        return AllocateNodeBlock(_Count, null);
    }

    // Tree iterators

    internal static std.ConnectionPair* MapIteratorValue(std.ConnectionIterator* p)
    {
        return MapConstIteratorValue((std.ConnectionConstIterator*)p);
    }

    internal static std.ConnectionConstIterator* InitMapConstIterator(std.ConnectionConstIterator* p)
    {
        InitNodeIterator((std.ConnectionNodeIterator*)p);
        return p;
    }

    internal static std.ConnectionConstIterator* InitMapConstIterator(std.ConnectionConstIterator* p, std.ConnectionTreeNodes._Node* _Pnode, std.ConnectionTreeVal* _Plist)
    {
        InitNodeIterator((std.ConnectionNodeIterator*)p, _Pnode, _Plist);
        return p;
    }

    internal static std.ConnectionConstIterator* IncrementMapIterator(std.ConnectionConstIterator* p)
    {
        IncrementNodeIterator((std.ConnectionNodeIterator*)p);
        return p;
    }

    internal static bool MapIteratorEquals(std.ConnectionConstIterator* p, std.ConnectionConstIterator* _Right)
    {
        return (p->_Ptr == _Right->_Ptr);
    }

    internal static bool MapIteratorNotEquals(std.ConnectionConstIterator* p, std.ConnectionConstIterator* _Right)
    {
        return !MapIteratorEquals(p, _Right);
    }

    internal static std.ConnectionPair* MapConstIteratorValue(std.ConnectionConstIterator* p)
    {
        return NodeValue(p->_Ptr);
    }

    internal static std.ConnectionTreeNodes._Node* GetIteratorNode(std.ConnectionNodeIterator* p)
    {
        return p->_Ptr;
    }

    internal static std.ConnectionNodeIterator* InitNodeIterator(std.ConnectionNodeIterator* p)
    {
        p->_Ptr = null;
        return p;
    }

    internal static std.ConnectionNodeIterator* InitNodeIterator(std.ConnectionNodeIterator* p, std.ConnectionTreeNodes._Node* _Pnode, std.ConnectionTreeVal* _Plist)
    {
        p->_Ptr = _Pnode;
        AdoptIterator((std._Iterator_base0*)p, _Plist);
        return p;
    }

    /// <summary>
    /// Moves to the in-order successor, so stepping from MapBegin to MapEnd visits keys in
    /// ascending order; an iterator already on the header stays there.
    /// </summary>
    internal static std.ConnectionNodeIterator* IncrementNodeIterator(std.ConnectionNodeIterator* p)
    {
        std.ConnectionTreeNodes._Node* pNode;
        if (*NodeIsNil(p->_Ptr) == 0)
        {
            if (*NodeIsNil(*NodeRight(p->_Ptr)) == 0)
            {
                p->_Ptr = NodeMin(*NodeRight(p->_Ptr));
            }
            else
            {
                // Without a right subtree, climb while coming up from a right child. Example: from
                // the largest key every step is from a right child until the root's parent, the
                // header, whose nil flag stops the climb, so the iterator lands on end.
                while (*NodeIsNil(pNode = *NodeParent(p->_Ptr)) == 0 && p->_Ptr == *NodeRight(pNode))
                {
                    p->_Ptr = pNode;
                }
                p->_Ptr = pNode;
            }
        }
        return p;
    }

    internal static void AdoptIterator(std._Iterator_base0* p, void* _Parent)
    {
        // Iterators are not tracked in this build, so there is nothing to record.
    }

    // Tree construction helpers

    internal static std.ConnectionTreeNodes* InitTreeVal(std.ConnectionTreeNodes* p, std.UintLess* _Parg, std.ConnectionPairAllocator* _Al)
    {
        // Only the node allocator is set up from _Al; the traits and value-allocator initialisers
        // return without storing anything, and no header is created here.
        InitTreeTraits((std.ConnectionTreeTraits*)p, *_Parg);
        ConstructConnectionNodeAllocator(&p->_Alnod, _Al);
        InitValueAllocator(&p->_Alval, _Al);
        return p;
    }

    internal static std.ConnectionTreeTraits* InitTreeTraits(std.ConnectionTreeTraits* p, std.UintLess _Parg)
    {
        return p;
    }

    internal static std.ConnectionPairAllocator* InitValueAllocator(std.ConnectionPairAllocator* p)
    {
        return p;
    }

    internal static std.ConnectionPairAllocator* InitValueAllocator(std.ConnectionPairAllocator* p, std.ConnectionPairAllocator* _Right)
    {
        return p;
    }

    internal static std.ConnectionPair* InitLogConnectionPair(std.ConnectionPair* p, uint* _Val1, CLogConnection** _Val2)
    {
        // Stores the key by value and the connection pointer taken through ForwardConnection in
        // the pair's first and second fields via InitPairBase.
        InitPairBase((std.ConnectionPairBase*)p, _Val1, ForwardConnection(_Val2));
        return p;
    }

    internal static std.ConnectionPairBase* InitPairBase(std.ConnectionPairBase* p, uint* _Val1, CLogConnection** _Val2)
    {
        p->first = *_Val1;
        p->second = *ForwardConnection(_Val2);
        return p;
    }

    // Vector of log data pointers

    internal static std.LogDataIterator* VectorBegin(std.LogDataVector* p, std.LogDataIterator* result)
    {
        InitVectorIterator(result, p->_Myfirst, (std._Container_base0*)p);
        return result;
    }

    internal static uint VectorSize(std.LogDataVector* p)
    {
        // Pointer subtraction counts elements, not bytes: three stored CLogData pointers give 3
        // whatever the pointer width.
        return (uint)(p->_Mylast - p->_Myfirst);
    }

    internal static CLogData** VectorAt(std.LogDataVector* p, uint _Pos)
    {
        // An out-of-range index is passed to LogDataVectorRangeError first; the pointer below is still computed from
        // _Pos.
        if (VectorSize(p) <= _Pos)
        {
            LogDataVectorRangeError(p);
        }
        return p->_Myfirst + _Pos;
    }

    internal static void LogDataVectorRangeError(std.LogDataVector* p)
    {
        FrameVectorRangeError((std.FrameVector*)p);
    }

    internal static void VectorDestroyRange(std.LogDataVector* p, CLogData** _First, CLogData** _Last)
    {
        DestroyLogDataRange(_First, _Last, &p->_Alval);
    }

    /// <summary>
    /// Destroys the live range _Myfirst to _Mylast, frees the whole capacity up to _Myend, then
    /// nulls all three pointers; a vector that never allocated only gets the nulling.
    /// </summary>
    internal static void VectorTidy(std.LogDataVector* p)
    {
        if (p->_Myfirst != null)
        {
            OrphanContainer((std._Container_base0*)p);
            VectorDestroyRange(p, p->_Myfirst, p->_Mylast);
            DeallocateLogData(&p->_Alval, p->_Myfirst, (uint)(p->_Myend - p->_Myfirst));
        }
        p->_Myfirst = null;
        p->_Mylast = null;
        p->_Myend = null;
    }

    internal static std.LogDataVectorVal* InitVectorVal(std.LogDataVectorVal* p, std.LogDataAllocator* _Al)
    {
        InitVectorAllocator(&p->_Alval, _Al);
        p->_Myfirst = null;
        p->_Mylast = null;
        p->_Myend = null;
        return p;
    }

    internal static void DestroyVectorVal(std.LogDataVectorVal* p)
    {
    }

    internal static std.LogDataAllocator* InitVectorAllocator(std.LogDataAllocator* p)
    {
        return p;
    }

    internal static std.LogDataAllocator* InitVectorAllocator(std.LogDataAllocator* p, std.LogDataAllocator* _Right)
    {
        return p;
    }

    internal static void DeallocateLogData(std.LogDataAllocator* p, CLogData** _Ptr, uint _Count)
    {
        delete(_Ptr);
    }

    internal static std.LogDataIterator* InitVectorIterator(std.LogDataIterator* p, CLogData** _Parg, std._Container_base0* _Pvector)
    {
        InitVectorConstIterator((std.LogDataConstIterator*)p, _Parg, _Pvector);
        return p;
    }

    internal static std.LogDataConstIterator* InitVectorConstIterator(std.LogDataConstIterator* p, CLogData** _Parg, std._Container_base0* _Pvector)
    {
        p->_Ptr = _Parg;
        AdoptIterator((std._Iterator_base0*)p, _Pvector);
        return p;
    }
}
