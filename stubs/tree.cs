// Stand-in for the pieces of the C++ library's red-black trees (multimap<float,Coord>, the
// int-keyed tree, map<float,int>, map<int,cv*>) and their iterators that the program was compiled
// with. No debug-iterator lists: an iterator records only its container's proxy.
using std;

internal unsafe partial class Module1
{
    internal static _Iterator_base12* ajh(_Iterator_base12* self)
    {
        *(int*) self = 0;
        *(int*) ((byte*) self + 4) = 0;
        return self;
    }

    internal static _Iterator_base12* ajh(_Iterator_base12* self, _Iterator_base12* other)
    {
        ajh(self);
        return aji(self, other);
    }

    internal static _Iterator_base12* aji(_Iterator_base12* self, _Iterator_base12* other)
    {
        *(int*) self = *(int*) other;
        return self;
    }

    internal static void ajj(_Iterator_base12* self)
    {
        *(int*) self = 0;
    }

    internal static void bvg(_Container_base12* self)
    {
    }

    internal static _Container_proxy* ane(eo* self, uint _Count)
    {
        void* memory = null;
        if (_Count != 0u)
        {
            if (536870911u >= _Count)
                memory = @new(_Count * 8u);
            if (memory == null)
                bvr();
        }
        return (_Container_proxy*) memory;
    }

    internal static void anv(eo* _Al, _Container_proxy* _Ptr, _Container_proxy* value)
    {
        *(long*) _Ptr = *(long*) value;
    }

    internal static void anw(eo* _Al, _Container_proxy* _Ptr)
    {
    }

    internal static _Container_proxy* aqa(_Container_proxy* _Arg)
    {
        return _Arg;
    }

    internal static void asd(fd* _Al, ex** _Ptr, ex** value)
    {
        *_Ptr = *value;
    }

    internal static void azw(ip* _Al, ij** _Ptr, ij** value)
    {
        *_Ptr = *value;
    }

    internal static void bbo(jh* _Al, jb** _Ptr, jb** value)
    {
        *_Ptr = *value;
    }

    internal static void bhx(kp* _Al, kj** _Ptr, kj** value)
    {
        *_Ptr = *value;
    }

    internal static void bsl(mo* _Al, mj** _Ptr, mj** value)
    {
        *_Ptr = *value;
    }

    /// <summary>
    /// The head node of an empty tree links to itself, is black and nil; the container proxy
    /// points back at the tree. The trees share these offsets, so each one's head comes here.
    /// </summary>
    internal static ic* ConstructHead(ic* self, ij* head)
    {
        il al;
        fj proxyAl;
        _Container_proxy proxy;
        ConstructNodePointer(&al, NodeLeft(head), &head);
        ConstructNodePointer(&al, NodeParent(head), &head);
        ConstructNodePointer(&al, NodeRight(head), &head);
        *NodeColor(head) = 1;
        *NodeIsNil(head) = 1;
        *(ij**) ((byte*) self + 4) = head;
        *(int*) ((byte*) self + 8) = 0;
        *(ic**) &proxy = self;
        *(int*) ((byte*) &proxy + 4) = 0;
        ConvertNodeAllocator(&proxyAl, &al);
        *(_Container_proxy**) self = AllocateContainerProxies(&proxyAl, 1u);
        ConstructContainerProxy(&proxyAl, *(_Container_proxy**) self, &proxy);
        return self;
    }

    internal static void DestroyHead(ic* self)
    {
        il al;
        fj proxyAl;
        DestroyContainerProxy(&proxyAl, *(_Container_proxy**) self);
        delete(*(void**) self);
        DeallocateNode(&al, *(ij**) ((byte*) self + 4), 1u);
    }

    // multimap<float, Coord>: the narrow band.
    internal static ia* ate(ia* self)
    {
        ConstructMapIteratorBase((ib*) self);
        *(int*) ((byte*) self + 8) = 0;
        return self;
    }

    internal static ia* ate(ia* self, ia* other)
    {
        CopyMapIteratorBase((ib*) self, (ib*) other);
        *(int*) ((byte*) self + 8) = *(int*) ((byte*) other + 8);
        return self;
    }

    internal static ia* ate(ia* self, ij* _Pnode, io* _Plist)
    {
        ConstructMapIteratorBase((ib*) self);
        *(int*) self = *(int*) _Plist;
        *(ij**) ((byte*) self + 8) = _Pnode;
        return self;
    }

    internal static void atj(ic* self)
    {
        ClearTree(self);
        DestroyTreeComp((ig*) self);
    }

    internal static bool ato(hz* self, hz* _Right)
    {
        return GetIteratorNode((ia*) self) == GetIteratorNode((ia*) _Right);
    }

    internal static void atx(ic* self, ic* _Cont, ij* _Ptr)
    {
    }

    internal static void aua(ik* self)
    {
        DestroyHead((ic*) self);
    }

    internal static ik* avg(ik* self, ii* _Al)
    {
        il al;
        ConstructHead((ic*) self, AllocateNodes(&al, 1u));
        return self;
    }

    internal static ie* aum(hz* self)
    {
        return NodeValue(GetIteratorNode((ia*) self));
    }

    /// <summary>
    /// Frees the subtree under _Rootnode: the right side by recursion, the left side by the loop.
    /// </summary>
    internal static void avf(ic* self, ij* _Rootnode)
    {
        il al;
        while (*NodeIsNil(_Rootnode) == 0)
        {
            avf(self, *NodeRight(_Rootnode));
            ij* left = *NodeLeft(_Rootnode);
            DestroyMapValue(&al, NodeValue(_Rootnode));
            DeallocateNode(&al, _Rootnode, 1u);
            _Rootnode = left;
        }
    }

    internal static ie* avy(ie* _Val)
    {
        return _Val;
    }

    internal static ir* ayj(ir* self, float* _Val1, Coord* _Val2)
    {
        *(float*) self = *_Val1;
        *(long*) ((byte*) self + 4) = *(long*) _Val2;
        return self;
    }

    internal static hz* ban(hz* self)
    {
        IncrementTreeIterator((ia*) self);
        return self;
    }

    internal static void bbp(ip* _Al, ie* _Ptr, ie* value)
    {
        *(float*) _Ptr = *(float*) value;
        *(long*) ((byte*) _Ptr + 4) = *(long*) ((byte*) value + 4);
    }

    internal static void bbq(ip* _Al, ie* _Ptr, ir* value)
    {
        bbp(_Al, _Ptr, (ie*) value);
    }

    // The int-keyed tree.
    internal static iw* awx(iw* self, iw* other)
    {
        CopyIntMapIteratorBase((ix*) self, (ix*) other);
        *(int*) ((byte*) self + 8) = *(int*) ((byte*) other + 8);
        return self;
    }

    internal static iw* awx(iw* self, jb* _Pnode, jc* _Plist)
    {
        ConstructIntMapIteratorBase((ix*) self);
        *(int*) self = *(int*) _Plist;
        *(jb**) ((byte*) self + 8) = _Pnode;
        return self;
    }

    internal static iz* axb(iv* self)
    {
        return IntNodeValue(GetIntIteratorNode((iw*) self));
    }

    internal static bool axc(iv* self, iv* _Right)
    {
        return GetIntIteratorNode((iw*) self) == GetIntIteratorNode((iw*) _Right);
    }

    internal static iv* axh(iv* self)
    {
        ConstructIntMapIteratorBase((ix*) self);
        *(int*) ((byte*) self + 8) = 0;
        return self;
    }

    internal static void axi(iy* self, jb* _Rootnode)
    {
        jf al;
        while (*IntNodeIsNil(_Rootnode) == 0)
        {
            axi(self, *IntNodeRight(_Rootnode));
            jb* left = *IntNodeLeft(_Rootnode);
            DestroyIntMapValue(&al, IntNodeValue(_Rootnode));
            DeallocateIntNode(&al, _Rootnode, 1u);
            _Rootnode = left;
        }
    }

    internal static void axn(iy* self, iy* _Cont, jb* _Ptr)
    {
    }

    internal static void ayz(iy* self)
    {
        ClearIntTree(self);
        DestroyIntTreeComp((jd*) self);
    }

    internal static void azf(je* self)
    {
        DestroyHead((ic*) self);
    }

    internal static je* azl(je* self, jm* _Al)
    {
        jf al;
        ConstructHead((ic*) self, (ij*) AllocateIntNodes(&al, 1u));
        return self;
    }

    // map<float, int>.
    internal static kb* bdc(kb* self, kb* other)
    {
        AssignIterator((kc*) self, (kc*) other);
        *(int*) ((byte*) self + 8) = *(int*) ((byte*) other + 8);
        return self;
    }

    internal static kb* bdc(kb* self, kj* _Pnode, kl* _Plist)
    {
        ConstructIterator((kc*) self);
        *(int*) self = *(int*) _Plist;
        *(kj**) ((byte*) self + 8) = _Pnode;
        return self;
    }

    internal static void bdg(ke* self)
    {
        ClearTree(self);
        DestroyTree((kg*) self);
    }

    internal static void bdw(kk* self)
    {
        DestroyHead((ic*) self);
    }

    internal static kf* bdx(ka* self)
    {
        return NodeValue(IteratorNode((kb*) self));
    }

    internal static ka* bdy(ka* self)
    {
        ConstructIterator((kc*) self);
        *(int*) ((byte*) self + 8) = 0;
        return self;
    }

    internal static bool bdz(ka* self, ka* _Right)
    {
        return IteratorNode((kb*) self) == IteratorNode((kb*) _Right);
    }

    internal static void bec(ke* self, kj* _Rootnode)
    {
        kn al;
        while (*NodeIsNil(_Rootnode) == 0)
        {
            bec(self, *NodeRight(_Rootnode));
            kj* left = *NodeLeft(_Rootnode);
            Destroy(&al, NodeValue(_Rootnode));
            Deallocate(&al, _Rootnode, 1u);
            _Rootnode = left;
        }
    }

    internal static void beh(ke* self, ke* _Cont, int _Ptr)
    {
    }

    internal static kk* bfa(kk* self, ki* _Al)
    {
        kn al;
        ConstructHead((ic*) self, (ij*) Allocate(&al, 1u));
        return self;
    }

    /// <summary>
    /// A new red node whose links point at the head, holding a copy of _Val.
    /// </summary>
    internal static kj* bir(kh* self, kf* _Val)
    {
        kn al;
        kj* head = *(kj**) ((byte*) self + 4);
        kj* node = Allocate(&al, 1u);
        Construct(&al, NodeLeft(node), &head);
        Construct(&al, NodeParent(node), &head);
        Construct(&al, NodeRight(node), &head);
        *NodeColor(node) = 0;
        *NodeIsNil(node) = 0;
        Construct(&al, NodeValue(node), _Val);
        return node;
    }

    // map<int, cv*>.
    internal static me* bmf(me* self)
    {
        bmi((mf*) self);
        *(int*) ((byte*) self + 8) = 0;
        return self;
    }

    internal static me* bmf(me* self, me* other)
    {
        bmi((mf*) self, (mf*) other);
        *(int*) ((byte*) self + 8) = *(int*) ((byte*) other + 8);
        return self;
    }

    internal static me* bmf(me* self, mj* _Pnode, mn* _Plist)
    {
        bmi((mf*) self);
        *(int*) self = *(int*) _Plist;
        *(mj**) ((byte*) self + 8) = _Pnode;
        return self;
    }

    internal static bool bmr(mc* self, mc* _Right)
    {
        return bnn((me*) self) == bnn((me*) _Right);
    }

    internal static void bna(mg* self, mg* _Cont, int _Ptr)
    {
    }

    internal static mh* bnl(mc* self)
    {
        return bni(bnn((me*) self));
    }

    internal static void bnt(mg* self, mj* _Rootnode)
    {
        ml al;
        while (*bne(_Rootnode) == 0)
        {
            bnt(self, *bnh(_Rootnode));
            mj* left = *bnf(_Rootnode);
            bom(&al, bni(_Rootnode));
            bnc(&al, _Rootnode, 1u);
            _Rootnode = left;
        }
    }

    internal static void bov(mg* self)
    {
        bno(self);
        bpn((mp*) self);
    }

    internal static void bpv(mk* self)
    {
        DestroyHead((ic*) self);
    }

    internal static mk* bqp(mk* self, mv* _Al)
    {
        ml al;
        ConstructHead((ic*) self, (ij*) bqt(&al, 1u));
        return self;
    }

    internal static mc* brr(mc* self)
    {
        brs((me*) self);
        return self;
    }

    internal static void bsm(mo* _Al, mh* _Ptr, mh* value)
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
    internal static ij* InsertEqual(ic* self, ir* value)
    {
        il al;
        hv comparator;
        ij* head = *(ij**) ((byte*) self + 4);
        ij* parent = head;
        bool addLeft = true;
        for (ij* node = *TreeRoot(self); *NodeIsNil(node) == 0; node = addLeft ? *NodeLeft(node) : *NodeRight(node))
        {
            parent = node;
            addLeft = LessThan(&comparator, (float*) value, MapNodeKey(self, node));
        }
        ij* inserted = AllocateNodes(&al, 1u);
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
    internal static void InsertFixup(ic* self, ij* node)
    {
        while (*NodeColor(*NodeParent(node)) == 0)
        {
            ij* parent = *NodeParent(node);
            ij* grandparent = *NodeParent(parent);
            bool parentIsLeft = parent == *NodeLeft(grandparent);
            ij* uncle = parentIsLeft ? *NodeRight(grandparent) : *NodeLeft(grandparent);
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
    internal static void ReplaceChild(ic* self, ij* node, ij* child)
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
    internal static void Erase(ic* self, ij* node)
    {
        il al;
        ij* child;
        ij* childParent;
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
            ij* successor = TreeMin(*NodeRight(node));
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
    internal static void EraseFixup(ic* self, ij* node, ij* parent)
    {
        while (node != *TreeRoot(self) && *NodeColor(node) == 1)
        {
            bool isLeft = node == *NodeLeft(parent);
            ij* sibling = isLeft ? *NodeRight(parent) : *NodeLeft(parent);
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
