// Stand-in for the pieces of the C++ library's red-black trees (multimap<float,Coord>, the
// int-keyed tree, map<float,int>, map<int,Image*>) and their iterators that the program was compiled
// with. No debug-iterator lists: an iterator records only its container's proxy.
using std;

internal unsafe partial class Module1
{
    internal static _Iterator_base12* ConstructIterator(_Iterator_base12* self)
    {
        *(int*) self = 0;
        *(int*) ((byte*) self + 4) = 0;
        return self;
    }

    internal static _Iterator_base12* ConstructIterator(_Iterator_base12* self, _Iterator_base12* other)
    {
        ConstructIterator(self);
        return AssignIterator(self, other);
    }

    internal static _Iterator_base12* AssignIterator(_Iterator_base12* self, _Iterator_base12* other)
    {
        *(int*) self = *(int*) other;
        return self;
    }

    internal static void DestroyIterator(_Iterator_base12* self)
    {
        *(int*) self = 0;
    }

    /// <summary>
    /// Empty here, while the library's container base with checked iterators orphans every iterator
    /// it still tracks when destroyed; this stub tracks none.
    /// </summary>
    internal static void DestroyContainer(_Container_base12* self)
    {
    }

    internal static _Container_proxy* AllocateContainerProxyArray(ProxyAllocatorBase* self, uint _Count)
    {
        void* memory = null;
        if (_Count != 0u)
        {
            if (536870911u >= _Count)
                memory = @new(_Count * 8u);
            if (memory == null)
                ThrowBadAlloc();
        }
        return (_Container_proxy*) memory;
    }

    internal static void ConstructContainerProxyCore(ProxyAllocatorBase* _Al, _Container_proxy* _Ptr, _Container_proxy* value)
    {
        *(long*) _Ptr = *(long*) value;
    }

    internal static void DestroyContainerProxyCore(ProxyAllocatorBase* _Al, _Container_proxy* _Ptr)
    {
    }

    internal static _Container_proxy* ForwardContainerProxy(_Container_proxy* _Arg)
    {
        return _Arg;
    }

    internal static void ConstructPointer(EntryAllocatorBase* _Al, Entry** _Ptr, Entry** value)
    {
        *_Ptr = *value;
    }

    internal static void ConstructPointer(CoordNodeAllocatorBase* _Al, CoordNode** _Ptr, CoordNode** value)
    {
        *_Ptr = *value;
    }

    internal static void ConstructPointer(IntNodeAllocatorBase* _Al, IntNode** _Ptr, IntNode** value)
    {
        *_Ptr = *value;
    }

    internal static void ConstructPointer(FloatIntNodeAllocatorBase* _Al, FloatIntNode** _Ptr, FloatIntNode** value)
    {
        *_Ptr = *value;
    }

    internal static void ConstructPointer(ImageNodeAllocatorBase* _Al, ImageNode** _Ptr, ImageNode** value)
    {
        *_Ptr = *value;
    }

    /// <summary>
    /// The head node of an empty tree links to itself, is black and nil; the container proxy
    /// points back at the tree. The trees share these offsets, so each one's head comes here.
    /// </summary>
    internal static CoordTree* ConstructHead(CoordTree* self, CoordNode* head)
    {
        CoordNodeAllocator al;
        ProxyAllocator proxyAl;
        _Container_proxy proxy;
        ConstructNodePointer(&al, NodeLeft(head), &head);
        ConstructNodePointer(&al, NodeParent(head), &head);
        ConstructNodePointer(&al, NodeRight(head), &head);
        *NodeColor(head) = 1;
        *NodeIsNil(head) = 1;
        *(CoordNode**) ((byte*) self + 4) = head;
        *(int*) ((byte*) self + 8) = 0;
        *(CoordTree**) &proxy = self;
        *(int*) ((byte*) &proxy + 4) = 0;
        ConvertNodeAllocator(&proxyAl, &al);
        *(_Container_proxy**) self = AllocateContainerProxies(&proxyAl, 1u);
        ConstructContainerProxy(&proxyAl, *(_Container_proxy**) self, &proxy);
        return self;
    }

    internal static void DestroyHead(CoordTree* self)
    {
        CoordNodeAllocator al;
        ProxyAllocator proxyAl;
        DestroyContainerProxy(&proxyAl, *(_Container_proxy**) self);
        delete(*(void**) self);
        DeallocateNode(&al, *(CoordNode**) ((byte*) self + 4), 1u);
    }

    // multimap<float, Coord>: the narrow band.
    internal static CoordTreeIterator* ConstructMapTreeIterator(CoordTreeIterator* self)
    {
        ConstructMapIteratorBase((CoordIteratorBase*) self);
        *(int*) ((byte*) self + 8) = 0;
        return self;
    }

    internal static CoordTreeIterator* ConstructMapTreeIterator(CoordTreeIterator* self, CoordTreeIterator* other)
    {
        CopyMapIteratorBase((CoordIteratorBase*) self, (CoordIteratorBase*) other);
        *(int*) ((byte*) self + 8) = *(int*) ((byte*) other + 8);
        return self;
    }

    internal static CoordTreeIterator* ConstructMapTreeIterator(CoordTreeIterator* self, CoordNode* _Pnode, CoordTreeContainer* _Plist)
    {
        ConstructMapIteratorBase((CoordIteratorBase*) self);
        *(int*) self = *(int*) _Plist;
        *(CoordNode**) ((byte*) self + 8) = _Pnode;
        return self;
    }

    internal static void DestroyTree(CoordTree* self)
    {
        ClearTree(self);
        DestroyTreeComp((CoordTreeComp*) self);
    }

    internal static bool MapConstIteratorEquals(CoordMapConstIterator* self, CoordMapConstIterator* _Right)
    {
        return GetIteratorNode((CoordTreeIterator*) self) == GetIteratorNode((CoordTreeIterator*) _Right);
    }

    /// <summary>
    /// Empty here: with checked iterators the library marks iterators at an erased node as
    /// orphaned, so using one afterwards goes unreported in this stub.
    /// </summary>
    internal static void OrphanIterators(CoordTree* self, CoordTree* _Cont, CoordNode* _Ptr)
    {
    }

    internal static void DestroyTreeVal(CoordTreeVal* self)
    {
        DestroyHead((CoordTree*) self);
    }

    internal static CoordTreeVal* ConstructTreeVal(CoordTreeVal* self, CoordMapAllocator* _Al)
    {
        CoordNodeAllocator al;
        ConstructHead((CoordTree*) self, AllocateNodes(&al, 1u));
        return self;
    }

    /// <summary>
    /// With checked iterators the library reports dereferencing end() as an error; here it yields
    /// the head node's value slot, which holds no entry.
    /// </summary>
    internal static CoordMapValue* Dereference(CoordMapConstIterator* self)
    {
        return NodeValue(GetIteratorNode((CoordTreeIterator*) self));
    }

    /// <summary>
    /// Frees the subtree under _Rootnode: the right side by recursion, the left side by the loop.
    /// </summary>
    internal static void EraseSubtree(CoordTree* self, CoordNode* _Rootnode)
    {
        CoordNodeAllocator al;
        while (*NodeIsNil(_Rootnode) == 0)
        {
            EraseSubtree(self, *NodeRight(_Rootnode));
            CoordNode* left = *NodeLeft(_Rootnode);
            DestroyMapValue(&al, NodeValue(_Rootnode));
            DeallocateNode(&al, _Rootnode, 1u);
            _Rootnode = left;
        }
    }

    internal static CoordMapValue* AddressOf(CoordMapValue* _Val)
    {
        return _Val;
    }

    internal static DistancePair* ConstructPair(DistancePair* self, float* _Val1, Coord* _Val2)
    {
        *(float*) self = *_Val1;
        *(long*) ((byte*) self + 4) = *(long*) _Val2;
        return self;
    }

    internal static CoordMapConstIterator* IncrementMapConstIterator(CoordMapConstIterator* self)
    {
        IncrementTreeIterator((CoordTreeIterator*) self);
        return self;
    }

    internal static void ConstructValue(CoordNodeAllocatorBase* _Al, CoordMapValue* _Ptr, CoordMapValue* value)
    {
        *(float*) _Ptr = *(float*) value;
        *(long*) ((byte*) _Ptr + 4) = *(long*) ((byte*) value + 4);
    }

    internal static void ConstructValue(CoordNodeAllocatorBase* _Al, CoordMapValue* _Ptr, DistancePair* value)
    {
        ConstructValue(_Al, _Ptr, (CoordMapValue*) value);
    }

    // The int-keyed tree.
    internal static IntTreeIterator* ConstructIntMapTreeIterator(IntTreeIterator* self, IntTreeIterator* other)
    {
        CopyIntMapIteratorBase((IntIteratorBase*) self, (IntIteratorBase*) other);
        *(int*) ((byte*) self + 8) = *(int*) ((byte*) other + 8);
        return self;
    }

    internal static IntTreeIterator* ConstructIntMapTreeIterator(IntTreeIterator* self, IntNode* _Pnode, IntTreeContainer* _Plist)
    {
        ConstructIntMapIteratorBase((IntIteratorBase*) self);
        *(int*) self = *(int*) _Plist;
        *(IntNode**) ((byte*) self + 8) = _Pnode;
        return self;
    }

    internal static IntMapValue* Dereference(IntMapConstIterator* self)
    {
        return IntNodeValue(GetIntIteratorNode((IntTreeIterator*) self));
    }

    internal static bool IntMapConstIteratorEquals(IntMapConstIterator* self, IntMapConstIterator* _Right)
    {
        return GetIntIteratorNode((IntTreeIterator*) self) == GetIntIteratorNode((IntTreeIterator*) _Right);
    }

    internal static IntMapConstIterator* ConstructIntMapConstIterator(IntMapConstIterator* self)
    {
        ConstructIntMapIteratorBase((IntIteratorBase*) self);
        *(int*) ((byte*) self + 8) = 0;
        return self;
    }

    internal static void EraseSubtree(IntTree* self, IntNode* _Rootnode)
    {
        IntNodeAllocator al;
        while (*IntNodeIsNil(_Rootnode) == 0)
        {
            EraseSubtree(self, *IntNodeRight(_Rootnode));
            IntNode* left = *IntNodeLeft(_Rootnode);
            DestroyIntMapValue(&al, IntNodeValue(_Rootnode));
            DeallocateIntNode(&al, _Rootnode, 1u);
            _Rootnode = left;
        }
    }

    /// <summary>
    /// Empty as well, so no iterator is detached when an int-keyed node is erased.
    /// </summary>
    internal static void OrphanIterators(IntTree* self, IntTree* _Cont, IntNode* _Ptr)
    {
    }

    internal static void DestroyTree(IntTree* self)
    {
        ClearIntTree(self);
        DestroyIntTreeComp((IntTreeComp*) self);
    }

    internal static void DestroyTreeVal(IntTreeVal* self)
    {
        DestroyHead((CoordTree*) self);
    }

    internal static IntTreeVal* ConstructTreeVal(IntTreeVal* self, IntMapAllocator* _Al)
    {
        IntNodeAllocator al;
        ConstructHead((CoordTree*) self, (CoordNode*) AllocateIntNodes(&al, 1u));
        return self;
    }

    // map<float, int>.
    internal static FloatIntTreeIterator* ConstructIterator(FloatIntTreeIterator* self, FloatIntTreeIterator* other)
    {
        AssignIterator((FloatIntIteratorBase*) self, (FloatIntIteratorBase*) other);
        *(int*) ((byte*) self + 8) = *(int*) ((byte*) other + 8);
        return self;
    }

    internal static FloatIntTreeIterator* ConstructIterator(FloatIntTreeIterator* self, FloatIntNode* _Pnode, FloatIntTreeContainer* _Plist)
    {
        ConstructIterator((FloatIntIteratorBase*) self);
        *(int*) self = *(int*) _Plist;
        *(FloatIntNode**) ((byte*) self + 8) = _Pnode;
        return self;
    }

    internal static void DestroyTree(FloatIntTree* self)
    {
        ClearTree(self);
        DestroyTree((FloatIntTreeComp*) self);
    }

    internal static void DestroyTreeVal(FloatIntTreeVal* self)
    {
        DestroyHead((CoordTree*) self);
    }

    internal static FloatIntPair* Dereference(FloatIntMapConstIterator* self)
    {
        return NodeValue(IteratorNode((FloatIntTreeIterator*) self));
    }

    internal static FloatIntMapConstIterator* ConstructIterator(FloatIntMapConstIterator* self)
    {
        ConstructIterator((FloatIntIteratorBase*) self);
        *(int*) ((byte*) self + 8) = 0;
        return self;
    }

    internal static bool Equal(FloatIntMapConstIterator* self, FloatIntMapConstIterator* _Right)
    {
        return IteratorNode((FloatIntTreeIterator*) self) == IteratorNode((FloatIntTreeIterator*) _Right);
    }

    internal static void EraseSubtree(FloatIntTree* self, FloatIntNode* _Rootnode)
    {
        FloatIntNodeAllocator al;
        while (*NodeIsNil(_Rootnode) == 0)
        {
            EraseSubtree(self, *NodeRight(_Rootnode));
            FloatIntNode* left = *NodeLeft(_Rootnode);
            Destroy(&al, NodeValue(_Rootnode));
            Deallocate(&al, _Rootnode, 1u);
            _Rootnode = left;
        }
    }

    internal static void OrphanIterators(FloatIntTree* self, FloatIntTree* _Cont, int _Ptr)
    {
    }

    internal static FloatIntTreeVal* ConstructTreeVal(FloatIntTreeVal* self, FloatIntMapAllocator* _Al)
    {
        FloatIntNodeAllocator al;
        ConstructHead((CoordTree*) self, (CoordNode*) Allocate(&al, 1u));
        return self;
    }

    /// <summary>
    /// A new red node whose links point at the head, holding a copy of _Val.
    /// </summary>
    internal static FloatIntNode* BuyNode(FloatIntTreeAlloc* self, FloatIntPair* _Val)
    {
        FloatIntNodeAllocator al;
        FloatIntNode* head = *(FloatIntNode**) ((byte*) self + 4);
        FloatIntNode* node = Allocate(&al, 1u);
        Construct(&al, NodeLeft(node), &head);
        Construct(&al, NodeParent(node), &head);
        Construct(&al, NodeRight(node), &head);
        *NodeColor(node) = 0;
        *NodeIsNil(node) = 0;
        Construct(&al, NodeValue(node), _Val);
        return node;
    }

    // map<int, Image*>.
    internal static ImageTreeIterator* ConstructIterator(ImageTreeIterator* self)
    {
        ConstructIterator((ImageIteratorBase*) self);
        *(int*) ((byte*) self + 8) = 0;
        return self;
    }

    internal static ImageTreeIterator* ConstructIterator(ImageTreeIterator* self, ImageTreeIterator* other)
    {
        ConstructIterator((ImageIteratorBase*) self, (ImageIteratorBase*) other);
        *(int*) ((byte*) self + 8) = *(int*) ((byte*) other + 8);
        return self;
    }

    internal static ImageTreeIterator* ConstructIterator(ImageTreeIterator* self, ImageNode* _Pnode, ImageTreeContainer* _Plist)
    {
        ConstructIterator((ImageIteratorBase*) self);
        *(int*) self = *(int*) _Plist;
        *(ImageNode**) ((byte*) self + 8) = _Pnode;
        return self;
    }

    internal static bool Equal(ImageMapConstIterator* self, ImageMapConstIterator* _Right)
    {
        return IteratorNode((ImageTreeIterator*) self) == IteratorNode((ImageTreeIterator*) _Right);
    }

    internal static void OrphanIterators(ImageTree* self, ImageTree* _Cont, int _Ptr)
    {
    }

    internal static ImageMapValue* Dereference(ImageMapConstIterator* self)
    {
        return NodeValue(IteratorNode((ImageTreeIterator*) self));
    }

    internal static void EraseSubtree(ImageTree* self, ImageNode* _Rootnode)
    {
        ImageNodeAllocator al;
        while (*NodeIsNil(_Rootnode) == 0)
        {
            EraseSubtree(self, *NodeRight(_Rootnode));
            ImageNode* left = *NodeLeft(_Rootnode);
            Destroy(&al, NodeValue(_Rootnode));
            Deallocate(&al, _Rootnode, 1u);
            _Rootnode = left;
        }
    }

    internal static void DestroyTree(ImageTree* self)
    {
        ClearTree(self);
        DestroyTree((ImageTreeComp*) self);
    }

    internal static void DestroyTreeVal(ImageTreeVal* self)
    {
        DestroyHead((CoordTree*) self);
    }

    internal static ImageTreeVal* ConstructTreeVal(ImageTreeVal* self, ImageMapAllocator* _Al)
    {
        ImageNodeAllocator al;
        ConstructHead((CoordTree*) self, (CoordNode*) Allocate(&al, 1u));
        return self;
    }

    internal static ImageMapConstIterator* DecrementIterator(ImageMapConstIterator* self)
    {
        DecrementIterator((ImageTreeIterator*) self);
        return self;
    }

    internal static void ConstructValue(ImageNodeAllocatorBase* _Al, ImageMapValue* _Ptr, ImageMapValue* value)
    {
        *(long*) _Ptr = *(long*) value;
    }
}

// multimap<float, Coord>'s insert and erase, with red-black rebalancing: red 0, black 1; the head
// is black and stands for every nil child.
internal unsafe partial class Module1
{
    /// <summary>
    /// Inserts after the values with an equal key and returns the new node.
    /// </summary>
    internal static CoordNode* InsertEqual(CoordTree* self, DistancePair* value)
    {
        // The library's insert refuses to grow the tree past max_size() and throws a length error;
        // this stub makes no such check before raising the count, and it returns the node rather
        // than an iterator.
        CoordNodeAllocator al;
        FloatLess comparator;
        CoordNode* head = *(CoordNode**) ((byte*) self + 4);
        CoordNode* parent = head;
        bool addLeft = true;
        for (CoordNode* node = *TreeRoot(self); *NodeIsNil(node) == 0; node = addLeft ? *NodeLeft(node) : *NodeRight(node))
        {
            parent = node;
            addLeft = LessThan(&comparator, (float*) value, MapNodeKey(self, node));
        }
        CoordNode* inserted = AllocateNodes(&al, 1u);
        ConstructNodePointer(&al, NodeLeft(inserted), &head);
        ConstructNodePointer(&al, NodeParent(inserted), &parent);
        ConstructNodePointer(&al, NodeRight(inserted), &head);
        *NodeColor(inserted) = 0;
        *NodeIsNil(inserted) = 0;
        Construct(&al, NodeValue(inserted), value);
        if (parent == head)
        {
            *TreeRoot(self) = inserted;
            *TreeLeftmost(self) = inserted;
            *TreeRightmost(self) = inserted;
        }
        else if (addLeft)
        {
            *NodeLeft(parent) = inserted;
            if (parent == *TreeLeftmost(self))
                *TreeLeftmost(self) = inserted;
        }
        else
        {
            *NodeRight(parent) = inserted;
            if (parent == *TreeRightmost(self))
                *TreeRightmost(self) = inserted;
        }
        *(int*) ((byte*) self + 8) += 1;
        InsertFixup(self, inserted);
        return inserted;
    }

    /// <summary>
    /// Restores the red-black rules after a red node was linked in: recolours while the uncle is
    /// red, else rotates once or twice.
    /// </summary>
    internal static void InsertFixup(CoordTree* self, CoordNode* node)
    {
        while (*NodeColor(*NodeParent(node)) == 0)
        {
            CoordNode* parent = *NodeParent(node);
            CoordNode* grandparent = *NodeParent(parent);
            bool parentIsLeft = parent == *NodeLeft(grandparent);
            CoordNode* uncle = parentIsLeft ? *NodeRight(grandparent) : *NodeLeft(grandparent);
            if (*NodeColor(uncle) == 0)
            {
                *NodeColor(parent) = 1;
                *NodeColor(uncle) = 1;
                *NodeColor(grandparent) = 0;
                node = grandparent;
                continue;
            }
            if (parentIsLeft && node == *NodeRight(parent))
            {
                node = parent;
                RotateLeft(self, node);
            }
            else if (!parentIsLeft && node == *NodeLeft(parent))
            {
                node = parent;
                RotateRight(self, node);
            }
            *NodeColor(*NodeParent(node)) = 1;
            *NodeColor(grandparent) = 0;
            if (parentIsLeft)
                RotateRight(self, grandparent);
            else
                RotateLeft(self, grandparent);
        }
        *NodeColor(*TreeRoot(self)) = 1;
    }

    /// <summary>
    /// Puts child in node's place under node's parent, or as the root.
    /// </summary>
    internal static void ReplaceChild(CoordTree* self, CoordNode* node, CoordNode* child)
    {
        if (node == *TreeRoot(self))
            *TreeRoot(self) = child;
        else if (node == *NodeLeft(*NodeParent(node)))
            *NodeLeft(*NodeParent(node)) = child;
        else
            *NodeRight(*NodeParent(node)) = child;
    }

    /// <summary>
    /// Unlinks and frees node. A node with two children is replaced by its successor; the fixup
    /// starts from the child that took the removed place, whose parent is tracked apart since a
    /// nil child is the shared head.
    /// </summary>
    internal static void Erase(CoordTree* self, CoordNode* node)
    {
        CoordNodeAllocator al;
        CoordNode* child;
        CoordNode* childParent;
        sbyte removedColor = *NodeColor(node);
        if (*NodeIsNil(*NodeLeft(node)) != 0 || *NodeIsNil(*NodeRight(node)) != 0)
        {
            child = *NodeIsNil(*NodeLeft(node)) != 0 ? *NodeRight(node) : *NodeLeft(node);
            childParent = *NodeParent(node);
            if (*NodeIsNil(child) == 0)
                *NodeParent(child) = childParent;
            ReplaceChild(self, node, child);
            if (*TreeLeftmost(self) == node)
                *TreeLeftmost(self) = *NodeIsNil(child) != 0 ? childParent : TreeMin(child);
            if (*TreeRightmost(self) == node)
                *TreeRightmost(self) = *NodeIsNil(child) != 0 ? childParent : TreeMax(child);
        }
        else
        {
            CoordNode* successor = TreeMin(*NodeRight(node));
            removedColor = *NodeColor(successor);
            child = *NodeRight(successor);
            childParent = successor;
            if (successor != *NodeRight(node))
            {
                childParent = *NodeParent(successor);
                if (*NodeIsNil(child) == 0)
                    *NodeParent(child) = childParent;
                *NodeLeft(childParent) = child;
                *NodeRight(successor) = *NodeRight(node);
                *NodeParent(*NodeRight(node)) = successor;
            }
            *NodeLeft(successor) = *NodeLeft(node);
            *NodeParent(*NodeLeft(node)) = successor;
            ReplaceChild(self, node, successor);
            *NodeParent(successor) = *NodeParent(node);
            *NodeColor(successor) = *NodeColor(node);
        }
        if (removedColor == 1)
            EraseFixup(self, child, childParent);
        DestroyMapValue(&al, NodeValue(node));
        DeallocateNode(&al, node, 1u);
        *(int*) ((byte*) self + 8) -= 1;
    }

    /// <summary>
    /// Gives back the black that the removal took from node's path: recolours the sibling, or
    /// rotates it over the parent.
    /// </summary>
    internal static void EraseFixup(CoordTree* self, CoordNode* node, CoordNode* parent)
    {
        while (node != *TreeRoot(self) && *NodeColor(node) == 1)
        {
            bool isLeft = node == *NodeLeft(parent);
            CoordNode* sibling = isLeft ? *NodeRight(parent) : *NodeLeft(parent);
            if (*NodeColor(sibling) == 0)
            {
                *NodeColor(sibling) = 1;
                *NodeColor(parent) = 0;
                if (isLeft)
                    RotateLeft(self, parent);
                else
                    RotateRight(self, parent);
                sibling = isLeft ? *NodeRight(parent) : *NodeLeft(parent);
            }
            if (*NodeColor(*NodeLeft(sibling)) == 1 && *NodeColor(*NodeRight(sibling)) == 1)
            {
                *NodeColor(sibling) = 0;
                node = parent;
                parent = *NodeParent(node);
                continue;
            }
            if (isLeft && *NodeColor(*NodeRight(sibling)) == 1)
            {
                *NodeColor(*NodeLeft(sibling)) = 1;
                *NodeColor(sibling) = 0;
                RotateRight(self, sibling);
                sibling = *NodeRight(parent);
            }
            else if (!isLeft && *NodeColor(*NodeLeft(sibling)) == 1)
            {
                *NodeColor(*NodeRight(sibling)) = 1;
                *NodeColor(sibling) = 0;
                RotateLeft(self, sibling);
                sibling = *NodeLeft(parent);
            }
            *NodeColor(sibling) = *NodeColor(parent);
            *NodeColor(parent) = 1;
            *NodeColor(isLeft ? *NodeRight(sibling) : *NodeLeft(sibling)) = 1;
            if (isLeft)
                RotateLeft(self, parent);
            else
                RotateRight(self, parent);
            node = *TreeRoot(self);
        }
        if (*NodeIsNil(node) == 0)
            *NodeColor(node) = 1;
    }
}
