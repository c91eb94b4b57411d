/*
 * Implements the support layer for a float-keyed map and for image buffers, all through raw byte
 * offsets. The map is a binary search tree whose nodes carry a color byte and a nil flag. A head
 * node stored at tree+4 links to the root, the smallest node and the largest node, and iterators
 * step through the tree by following node links from that layout. Images store width, height and a
 * data address, and are read and written in row-major order. An image must be sized with
 * Reallocate or Assign before Pixel or Fill touches it. Small wrappers forward to allocator and
 * iterator base overloads, and further helpers cover color mapping, byte I/O and fields read at
 * fixed offsets.
 */
using std;

unsafe partial class Module1
{
    /// <summary>
    /// Same branch order as DecrementIterator(FloatIntTreeIterator*), reached through NodeIsNil, NodeLeft, NodeParent,
    /// NodeRight and TreeMax on the node pointer at self+8.
    /// </summary>
    internal static unsafe CoordTreeIterator* DecrementIterator(CoordTreeIterator* self)
    {
        CoordNode* parent;
        // A nil current node moves to its own right link instead of searching the tree.
        if (*NodeIsNil(*(CoordNode**)((nint)self + 8)) != 0)
        {
            *(CoordNode**)((nint)self + 8) = *NodeRight(*(CoordNode**)((nint)self + 8));
        }
        else
        {
            // When a left subtree exists, the predecessor is the largest node in it.
            if (*NodeIsNil(*NodeLeft(*(CoordNode**)((nint)self + 8))) == 0)
            {
                *(CoordNode**)((nint)self + 8) = TreeMax(*NodeLeft(*(CoordNode**)((nint)self + 8)));
            }
            else
            {
                while (true)
                {
                    // Climbs while the current node is its parent's left child. The first ancestor
                    // reached from a right child is the predecessor.
                    parent = *NodeParent(*(CoordNode**)((nint)self + 8));
                    if (*NodeIsNil(parent) != 0 || *(CoordNode**)((nint)self + 8) != *NodeLeft(parent))
                        break;

                    *(CoordNode**)((nint)self + 8) = parent;
                }

                if (*NodeIsNil(*(CoordNode**)((nint)self + 8)) == 0)
                    *(CoordNode**)((nint)self + 8) = parent;
            }
        }

        return self;
    }

    /// <summary>
    /// Forwards the value unchanged to the allocator base overload, which builds it with
    /// ConstructValue.
    /// </summary>
    internal static unsafe void Construct(CoordNodeAllocator* self, CoordMapValue* _Ptr, CoordMapValue* value)
    {
        Construct((CoordNodeAllocatorBase*)self, _Ptr, ForwardMapValue(value));
    }

    internal static unsafe void Construct(CoordNodeAllocator* self, CoordMapValue* _Ptr, DistancePair* value)
    {
        Construct((CoordNodeAllocatorBase*)self, _Ptr, ForwardDistancePair(value));
    }

    internal static unsafe void Destroy(IntNodeAllocatorBase* self, IntMapValue* _Ptr)
    {
    }

    internal static unsafe ProxyAllocatorBase* ConstructAllocator(ProxyAllocatorBase* self, IntNodeAllocatorBase* other)
    {
        return self;
    }

    internal static unsafe void Destroy(IntNodeAllocatorBase* _Al, IntNode** _Ptr)
    {
        DestroyDefault(_Al, _Ptr);
    }

    internal static unsafe IntNode** Forward(IntNode** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void Construct(IntNodeAllocatorBase* _Al, IntNode** _Ptr, IntNode** value)
    {
        ConstructPointer(_Al, _Ptr, Forward(value));
    }

    /// <summary>
    /// The key is the float at the start of the map value, so the value pointer is reinterpreted in
    /// place.
    /// </summary>
    internal static unsafe float* KeyOf(CoordMapValue* _Val)
    {
        return (float*)_Val;
    }

    internal static unsafe bool LessThan(FloatLess* self, float* _Left, float* _Right)
    {
        // Plain float comparison. A NaN key compares false against every key, so it is never
        // ordered before anything.
        return *_Left < *_Right;
    }

    internal static unsafe uint MaxElementCount(CoordNodeAllocator* self)
    {
        return MaxElementCount((CoordNodeAllocatorBase*)self);
    }

    internal static unsafe uint MaxElementCount(CoordNodeAllocatorBase* _Al)
    {
        return MaxElementCountDefault(_Al);
    }

    /// <summary>
    /// A fixed bound that does not depend on self.
    /// </summary>
    internal static unsafe uint MaxElementCountDefault(CoordNodeAllocatorBase* self)
    {
        return 153391689u;
    }

    internal static unsafe void Construct(CoordNodeAllocatorBase* _Al, CoordMapValue* _Ptr, CoordMapValue* value)
    {
        ConstructValue(_Al, _Ptr, ForwardMapValue(value));
    }

    internal static unsafe float* Forward(float* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns the node as given. The value argument is not read.
    /// </summary>
    internal static unsafe CoordNode* SelectNode(CoordTree* self, CoordNode* _Node, CoordMapValue* unused)
    {
        return _Node;
    }

    internal static unsafe CoordMapIterator* Forward(CoordMapIterator* _Arg)
    {
        return _Arg;
    }

    internal static unsafe bool* Forward(bool* _Arg)
    {
        return _Arg;
    }

    internal static unsafe CoordMapIterator* Move(CoordMapIterator* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void Construct(CoordNodeAllocatorBase* _Al, CoordMapValue* _Ptr, DistancePair* value)
    {
        ConstructValue(_Al, _Ptr, ForwardDistancePair(value));
    }

    internal static unsafe void DestroyDefault(IntNodeAllocatorBase* self, IntNode** _Ptr)
    {
    }

    internal static unsafe float* ForwardFirst(float* _Arg)
    {
        return _Arg;
    }

    internal static void InitSquaredEpsilon()
    {
        // The square is computed in double and then narrowed to float.
        zq = (float)((double)zu * zu);
    }

    internal static float fabsf(float _X)
    {
        // The double cast makes this call resolve to a double overload of fabs rather than
        // fabs(float), so the two methods do not call each other in a loop.
        return (float)fabs((double)_X);
    }

    internal static float fabs(float _X)
    {
        return fabsf(_X);
    }

    internal static unsafe int JacobiN(float** a, int n, float* w, float** v)
    {
        // Delegates by element type: this overload passes float arrays and the next one passes
        // double arrays to the matching JacobiEigen.
        return JacobiEigen(a, n, w, v);
    }

    internal static unsafe int JacobiN(double** a, int n, double* w, double** v)
    {
        return JacobiEigen(a, n, w, v);
    }

    internal static void InitSquaredTolerance()
    {
        zv = (float)((double)zx * zx);
    }

    internal static float max(float x, float y)
    {
        // Returns x when the two are equal or when y is NaN, because x < y is false in both cases.
        return x < y ? y : x;
    }

    internal static unsafe void float2rgb(float* value, float* R, float* G, float* B)
    {
        // The input is remapped from 0..1 to 0.8..5.2 and written back through value, so the
        // caller's number changes.
        float offset = 0.8f;
        *value = (float)((6d - 2d * offset) * *value + offset);
        *R = max(0f, (float)((3d - fabs((float)(*value - 4d)) - fabs((float)(*value - 5d))) / 2d));
        *G = max(0f, (float)((4d - fabs((float)(*value - 2d)) - fabs((float)(*value - 4d))) / 2d));
        *B = max(0f, (float)((3d - fabs((float)(*value - 1d)) - fabs((float)(*value - 2d))) / 2d));
    }

    internal static void InitSquaredRadius()
    {
        aaj = (float)((double)aat * aat);
    }

    internal static unsafe int GetFlagsInteger(FLAGS* self)
    {
        return *(int*)((nint)self + 12);
    }

    internal static unsafe void FreeCoords(CoordList* self)
    {
        FreeCoordBuffer((CoordListBase*)self);
    }

    internal static unsafe void DestroyIterator(FloatIntMapIterator* self)
    {
        // Each DestroyIterator overload casts to the next base layout and delegates, ending at
        // _Iterator_base12.
        DestroyIterator((FloatIntMapConstIterator*)self);
    }

    internal static unsafe void DestroyIterator(FloatIntMapConstIterator* self)
    {
        DestroyIterator((FloatIntTreeIterator*)self);
    }

    internal static unsafe void DestroyIterator(FloatIntTreeIterator* self)
    {
        DestroyIterator((FloatIntIteratorBase*)self);
    }

    internal static unsafe void DestroyIterator(FloatIntIteratorBase* self)
    {
        DestroyIterator((_Iterator_base12*)self);
    }

    /// <summary>
    /// Bit 0 of flags decides whether the storage itself is freed after DestroyImage runs; other bits are
    /// ignored. When bit 0 is set, the returned pointer refers to freed memory.
    /// </summary>
    internal static unsafe void* DeleteImage(IntImage* self, uint flags)
    {
        // DestroyImage runs on every call. The flags only decide whether the storage itself is
        // freed as well.
        DestroyImage(self);
        if ((flags & 1u) != 0u)
        {
            delete(self);
        }

        return self;
    }

    internal static unsafe void DestroyMap(FloatIntMap* self)
    {
        DestroyTree((FloatIntTree*)self);
    }

    internal static unsafe FloatIntMapConstIterator* AssignIterator(FloatIntMapConstIterator* self, FloatIntMapConstIterator* other)
    {
        // Assignment is done by constructing a tree iterator over self's storage from other.
        ConstructIterator((FloatIntTreeIterator*)self, (FloatIntTreeIterator*)other);
        return self;
    }

    internal static unsafe FloatIntIteratorBase* AssignIterator(FloatIntIteratorBase* self, FloatIntIteratorBase* other)
    {
        ConstructIterator((_Iterator_base12*)self, (_Iterator_base12*)other);
        return self;
    }

    internal static unsafe FloatIntPair* IteratorValue(FloatIntMapIterator* self)
    {
        return Dereference((FloatIntMapConstIterator*)self);
    }

    internal static unsafe bool NotEqual(FloatIntMapConstIterator* self, FloatIntMapConstIterator* _Right)
    {
        // Defined as the negation of Equal, so the two never disagree.
        return !Equal(self, _Right);
    }

    internal static unsafe CoordMapValue* IteratorValue(CoordMapIterator* self)
    {
        return ValueAddress(DereferenceMapIterator(self));
    }

    internal static unsafe void DestroyTree(FloatIntTreeComp* self)
    {
        DestroyTree((FloatIntTreeAlloc*)self);
    }

    internal static unsafe FloatIntMapIterator* AssignIterator(FloatIntMapIterator* self, FloatIntMapIterator* other)
    {
        AssignIterator((FloatIntMapConstIterator*)self, (FloatIntMapConstIterator*)other);
        return self;
    }

    internal static unsafe void DestroyTree(FloatIntTreeAlloc* self)
    {
        DestroyTreeVal((FloatIntTreeVal*)self);
    }

    internal static unsafe FloatIntTree* ConstructTree(FloatIntTree* self, FloatLess* _Parg, FloatIntMapAllocator* _Al)
    {
        ConstructTree((FloatIntTreeComp*)self, _Parg, _Al);
        return self;
    }

    /// <summary>
    /// EraseSubtree receives the root before it is reset. Afterwards root, leftmost and rightmost all point
    /// back at the head and the count at +8 is 0, which is the empty state the iterators and
    /// TreeMin/TreeMax rely on.
    /// </summary>
    internal static unsafe void ClearTree(FloatIntTree* self)
    {
        // OrphanIterators runs first, while every node is still allocated.
        OrphanIterators(self, self, 0);
        EraseSubtree(self, *Root(self));
        *Root(self) = *(FloatIntNode**)((nint)self + 4);
        *Leftmost(self) = *(FloatIntNode**)((nint)self + 4);
        *Rightmost(self) = *(FloatIntNode**)((nint)self + 4);
        *(int*)((nint)self + 8) = 0;
    }

    internal static unsafe FloatIntNode** Leftmost(FloatIntTree* self)
    {
        // The head node at self+4 holds the smallest node in its left link, the root in its parent
        // link and the largest node in its right link. This makes Leftmost, Root and Rightmost
        // constant-time reads.
        return NodeLeft(*(FloatIntNode**)((nint)self + 4));
    }

    internal static unsafe FloatIntMapAllocator* ConstructAllocator(FloatIntMapAllocator* self)
    {
        return self;
    }

    internal static unsafe FloatIntMapIterator* ConstructIterator(FloatIntMapIterator* self, FloatIntNode* _Pnode, FloatIntTreeContainer* _Plist)
    {
        ConstructIterator((FloatIntMapConstIterator*)self, _Pnode, _Plist);
        return self;
    }

    internal static unsafe FloatIntMapIterator* ConstructIterator(FloatIntMapIterator* self)
    {
        ConstructIterator((FloatIntMapConstIterator*)self);
        return self;
    }

    internal static unsafe CoordMapValue* ValueAddress(CoordMapValue* _Val)
    {
        return AddressOf(_Val);
    }

    internal static unsafe void DestroyContainer(FloatIntTreeContainer* self)
    {
        DestroyContainer((_Container_base12*)self);
    }

    internal static unsafe void RotateLeft(FloatIntTree* self, FloatIntNode* _Wherenode)
    {
        // Left rotation. The right child becomes the top of the subtree and _Wherenode becomes its
        // left child. The pivot's former left subtree moves over to _Wherenode's right, so the
        // in-order sequence does not change. Example: A with right child B, where B has left child
        // c, becomes B with left child A, where A has right child c.
        FloatIntNode* pivot = *NodeRight(_Wherenode);
        *NodeRight(_Wherenode) = *NodeLeft(pivot);
        // A nil child gets no parent link written, so the nil node's links are left as they are.
        if (*NodeIsNil(*NodeLeft(pivot)) == 0)
            *NodeParent(*NodeLeft(pivot)) = _Wherenode;

        *NodeParent(pivot) = *NodeParent(_Wherenode);
        // When _Wherenode is the root, the head's parent link is repointed instead of a child
        // link.
        if (_Wherenode != *Root(self))
        {
            // Checks which side of the parent _Wherenode hangs on, so the matching link is
            // repointed to the pivot.
            if (_Wherenode != *NodeLeft(*NodeParent(_Wherenode)))
            {
                *NodeRight(*NodeParent(_Wherenode)) = pivot;
            }
            else
            {
                *NodeLeft(*NodeParent(_Wherenode)) = pivot;
            }
        }
        else
        {
            *Root(self) = pivot;
        }

        *NodeLeft(pivot) = _Wherenode;
        *NodeParent(_Wherenode) = pivot;
    }

    internal static unsafe FloatIntNode** Rightmost(FloatIntTree* self)
    {
        return NodeRight(*(FloatIntNode**)((nint)self + 4));
    }

    internal static unsafe FloatIntNode** Root(FloatIntTree* self)
    {
        return NodeParent(*(FloatIntNode**)((nint)self + 4));
    }

    internal static unsafe void RotateRight(FloatIntTree* self, FloatIntNode* _Wherenode)
    {
        // Mirror image of RotateLeft. The left child rises and _Wherenode becomes its right child,
        // taking the pivot's former right subtree as its left.
        FloatIntNode* pivot = *NodeLeft(_Wherenode);
        *NodeLeft(_Wherenode) = *NodeRight(pivot);
        if (*NodeIsNil(*NodeRight(pivot)) == 0)
            *NodeParent(*NodeRight(pivot)) = _Wherenode;

        *NodeParent(pivot) = *NodeParent(_Wherenode);
        // Same root and side handling as RotateLeft, with left and right swapped.
        if (_Wherenode != *Root(self))
        {
            if (_Wherenode != *NodeRight(*NodeParent(_Wherenode)))
            {
                *NodeLeft(*NodeParent(_Wherenode)) = pivot;
            }
            else
            {
                *NodeRight(*NodeParent(_Wherenode)) = pivot;
            }
        }
        else
        {
            *Root(self) = pivot;
        }

        *NodeRight(pivot) = _Wherenode;
        *NodeParent(_Wherenode) = pivot;
    }

    internal static unsafe FloatIntTreeComp* ConstructTree(FloatIntTreeComp* self, FloatLess* comparator, FloatIntMapAllocator* _Al)
    {
        ConstructTree((FloatIntTreeAlloc*)self, _Al);
        return self;
    }

    internal static unsafe FloatIntNodeAllocator* GetNodeAllocator(FloatIntTreeVal* self, FloatIntNodeAllocator* allocator)
    {
        // self is not read. The allocator is built in storage the caller provides, and that
        // storage is returned.
        ConstructAllocator(allocator);
        return allocator;
    }

    internal static unsafe void Deallocate(FloatIntNodeAllocator* self, FloatIntNode* _Ptr, uint _Count)
    {
        Deallocate((FloatIntNodeAllocatorBase*)self, _Ptr, _Count);
    }

    /// <summary>
    /// Node layout: left link at 0, parent at 4, right at 8, color byte at 12, nil flag byte at 13
    /// and the value pair at 16. That is 24 bytes per node, the size AllocateNodeArray multiplies
    /// by.
    /// </summary>
    internal static unsafe sbyte* NodeColor(FloatIntNode* _Pnode)
    {
        return (sbyte*)((nint)_Pnode + 12);
    }

    /// <summary>
    /// A non-zero byte marks the nil node. The traversals here stop on this flag, not on a null
    /// pointer.
    /// </summary>
    internal static unsafe sbyte* NodeIsNil(FloatIntNode* _Pnode)
    {
        return (sbyte*)((nint)_Pnode + 13);
    }

    internal static unsafe FloatIntNode** NodeLeft(FloatIntNode* _Pnode)
    {
        return (FloatIntNode**)_Pnode;
    }

    internal static unsafe FloatIntNode** NodeParent(FloatIntNode* _Pnode)
    {
        return (FloatIntNode**)((nint)_Pnode + 4);
    }

    internal static unsafe FloatIntNode** NodeRight(FloatIntNode* _Pnode)
    {
        return (FloatIntNode**)((nint)_Pnode + 8);
    }

    internal static unsafe FloatIntPair* NodeValue(FloatIntNode* _Pnode)
    {
        return (FloatIntPair*)((nint)_Pnode + 16);
    }

    internal static unsafe FloatIntNode* TreeMax(FloatIntNode* _Pnode)
    {
        // _Pnode must not be nil. The walk follows right links until the next link is nil, which
        // yields the largest key in that subtree.
        while (*NodeIsNil(*NodeRight(_Pnode)) == 0)
            _Pnode = *NodeRight(_Pnode);

        return _Pnode;
    }

    internal static unsafe FloatIntNode* TreeMin(FloatIntNode* _Pnode)
    {
        // Same walk along left links, which yields the smallest key in the subtree.
        while (*NodeIsNil(*NodeLeft(_Pnode)) == 0)
            _Pnode = *NodeLeft(_Pnode);

        return _Pnode;
    }

    internal static unsafe FloatIntMapConstIterator* ConstructIterator(FloatIntMapConstIterator* self, FloatIntNode* _Pnode, FloatIntTreeContainer* _Plist)
    {
        ConstructIterator((FloatIntTreeIterator*)self, _Pnode, _Plist);
        return self;
    }

    internal static unsafe FloatIntNode* IteratorNode(FloatIntTreeIterator* self)
    {
        // The iterator keeps its node pointer 8 bytes in. The increment and decrement methods read
        // and write that same slot.
        return *(FloatIntNode**)((nint)self + 8);
    }

    internal static unsafe FloatIntTreeAlloc* ConstructTree(FloatIntTreeAlloc* self, FloatIntMapAllocator* _Al)
    {
        ConstructTreeVal((FloatIntTreeVal*)self, _Al);
        return self;
    }

    internal static unsafe FloatIntNodeAllocator* ConstructAllocator(FloatIntNodeAllocator* self)
    {
        ConstructAllocator((FloatIntNodeAllocatorBase*)self);
        return self;
    }

    internal static unsafe void Deallocate(FloatIntNodeAllocatorBase* self, FloatIntNode* _Ptr, uint unused)
    {
        // Frees the node block. The count argument is not used.
        delete(_Ptr);
    }

    internal static unsafe FloatIntTreeIterator* IncrementIterator(FloatIntTreeIterator* self)
    {
        FloatIntNode* parent;
        // At a nil position, increment leaves the iterator where it is.
        if (*NodeIsNil(*(FloatIntNode**)((nint)self + 8)) != 0)
        {
        }
        else
        {
            // With a right subtree, the successor is the smallest node in that subtree.
            if (*NodeIsNil(*NodeRight(*(FloatIntNode**)((nint)self + 8))) == 0)
            {
                *(FloatIntNode**)((nint)self + 8) = TreeMin(*NodeRight(*(FloatIntNode**)((nint)self + 8)));
            }
            else
            {
                // Otherwise the walk climbs while the node is its parent's right child. From the
                // largest node the climb ends only at a nil parent, and the iterator then takes
                // that nil node.
                while (true)
                {
                    parent = *NodeParent(*(FloatIntNode**)((nint)self + 8));
                    if (*NodeIsNil(parent) != 0 || *(FloatIntNode**)((nint)self + 8) != *NodeRight(parent))
                        break;

                    *(FloatIntNode**)((nint)self + 8) = parent;
                }

                *(FloatIntNode**)((nint)self + 8) = parent;
            }
        }

        return self;
    }

    internal static unsafe FloatIntIteratorBase* ConstructIterator(FloatIntIteratorBase* self)
    {
        ConstructIterator((_Iterator_base12*)self);
        return self;
    }

    internal static unsafe FloatIntNodeAllocatorBase* ConstructAllocator(FloatIntNodeAllocatorBase* self)
    {
        return self;
    }

    internal static unsafe FloatIntNode* Allocate(FloatIntNodeAllocator* self, uint _Count)
    {
        return Allocate((FloatIntNodeAllocatorBase*)self, _Count);
    }

    internal static unsafe FloatIntNode* Allocate(FloatIntNodeAllocatorBase* self, uint _Count)
    {
        // Requests _Count 24-byte node slots. The zero and oversize cases are described on
        // AllocateNodeArray.
        return AllocateNodeArray(_Count, (FloatIntNode*)null);
    }

    internal static unsafe void FreeCoordBuffer(CoordListBase* self)
    {
        // The list keeps its buffer address as an int at offset 0 and its element count at offset
        // 4.
        DeleteArray(*(int*)self);
    }

    internal static unsafe Coord* CoordAt(CoordListBase* self, int index)
    {
        // Each Coord is 8 bytes wide, so index 3 lies 24 bytes past the buffer start. For a real
        // element, index must be below CoordCount.
        return (Coord*)(*(int*)self + index * 8);
    }

    internal static unsafe int CoordCount(CoordListBase* self)
    {
        return *(int*)((nint)self + 4);
    }

    internal static unsafe void SetCoordCount(CoordListBase* self, int count)
    {
        *(int*)((nint)self + 4) = count;
    }

    internal static unsafe int* Pixel(IntImage* self, int x, int y)
    {
        // Row-major layout with 4-byte elements: width at 0, height at 4, data address at 8.
        // Example: width 10, x 3, y 2 gives byte offset (2*10+3)*4 = 92.
        return (int*)(*(int*)((nint)self + 8) + y * *(int*)self * 4 + x * 4);
    }

    internal static unsafe IntImage* Fill(IntImage* self, int value)
    {
        int* cursor = *(int**)((nint)self + 8);
        // end is one element past width*height. With a zero area, cursor already equals end and
        // nothing is written.
        int* end = (int*)(*(int*)((nint)self + 8) + *(int*)self * *(int*)((nint)self + 4) * 4);
        while (cursor < end)
        {
            *cursor = value;
            cursor++;
        }

        return self;
    }

    internal static unsafe float* Pixel(Image* self, int x, int y)
    {
        return (float*)(*(int*)((nint)self + 8) + y * *(int*)self * 4 + x * 4);
    }

    internal static unsafe Image* Fill(Image* self, float value)
    {
        float* cursor = *(float**)((nint)self + 8);
        float* end = (float*)(*(int*)((nint)self + 8) + *(int*)self * *(int*)((nint)self + 4) * 4);
        while (cursor < end)
        {
            *cursor = value;
            cursor++;
        }

        return self;
    }

    internal static unsafe void Reallocate(Image* self, Image* other)
    {
        // The old buffer is released before the new size is known, so its pixels are lost. Only
        // the dimensions come from other; Assign copies the pixels.
        DeleteArray(*(int*)((nint)self + 8));
        *(int*)self = *(int*)other;
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        float* buffer;
        if (*(int*)self * *(int*)((nint)self + 4) != 0)
        {
            uint count = (uint)(*(int*)self * *(int*)((nint)self + 4));
            uint size;
            // Counts up to 1073741823 still fit in a uint after multiplying by 4, since
            // 1073741823*4 = 4294967292. 1073741824*4 would wrap to 0, so larger counts request
            // uint.MaxValue bytes instead.
            if (count <= 1073741823u)
            {
                size = count * 4u;
            }
            else
            {
                size = uint.MaxValue;
            }

            buffer = (float*)NewArray(size);
        }
        else
        {
            // A zero width or height leaves the data pointer null, so Fill and Assign touch no
            // memory.
            buffer = null;
        }

        *(float**)((nint)self + 8) = buffer;
    }

    internal static unsafe CoordList* ReserveCoords(CoordList* self, int N)
    {
        ReserveCoords((CoordListBase*)self, N);
        return self;
    }

    internal static unsafe void AddCoord(CoordList* self, Coord coord)
    {
        AddCoord((CoordListBase*)self, coord);
    }

    /// <summary>
    /// Same reflection as MirroredPixel(Image*), but the elements are 12 bytes wide.
    /// </summary>
    internal static unsafe FloatIntMap* MirroredPixel(FloatIntMapGrid* self, int x, int y)
    {
        if (x < 0)
        {
            x = -x;
        }
        else if (x >= *(int*)self)
        {
            x = *(int*)self * 2 - x - 1;
        }

        if (y < 0)
        {
            y = -y;
        }
        else if (y >= *(int*)((nint)self + 4))
        {
            y = *(int*)((nint)self + 4) * 2 - y - 1;
        }

        // Row-major layout with 12-byte FloatIntMap elements: (y*width + x)*12 bytes past the data
        // address.
        return (FloatIntMap*)(*(int*)((nint)self + 8) + y * *(int*)self * 12 + x * 12);
    }

    internal static unsafe FloatIntMap* Pixel(FloatIntMapGrid* self, int x, int y)
    {
        return (FloatIntMap*)(*(int*)((nint)self + 8) + y * *(int*)self * 12 + x * 12);
    }

    internal static unsafe IntPair* MakePair(IntPair* self, int* _Val1, int* _Val2)
    {
        ConstructPair(self, ForwardFirst(_Val1), ForwardSecond(_Val2));
        return self;
    }

    /// <summary>
    /// Copies the key and the int field by field into the 8-byte pair.
    /// </summary>
    internal static unsafe FloatIntPair* ConstructPair(FloatIntPair* self, float* _Val1, int* _Val2)
    {
        *(float*)self = *ForwardFirst(_Val1);
        *(int*)((nint)self + 4) = *ForwardSecond(_Val2);
        return self;
    }

    internal static unsafe FloatIntPair* AddressOf(FloatIntPair* _Val)
    {
        return _Val;
    }

    internal static unsafe void Destroy(FloatIntNodeAllocator* self, FloatIntPair* _Ptr)
    {
        Destroy((FloatIntNodeAllocatorBase*)self, _Ptr);
    }

    internal static unsafe ProxyAllocator* ConstructAllocator(ProxyAllocator* self, FloatIntNodeAllocator* _Right)
    {
        ConstructAllocator((ProxyAllocatorBase*)self, (FloatIntNodeAllocatorBase*)_Right);
        return self;
    }

    internal static unsafe FloatIntNode** Move(FloatIntNode** _Val)
    {
        return _Val;
    }

    internal static unsafe void Destroy(FloatIntNodeAllocator* self, FloatIntNode** _Ptr)
    {
        Destroy((FloatIntNodeAllocatorBase*)self, _Ptr);
    }

    internal static unsafe void Construct(FloatIntNodeAllocator* self, FloatIntNode** _Ptr, FloatIntNode** value)
    {
        Construct((FloatIntNodeAllocatorBase*)self, _Ptr, Forward(value));
    }

    /// <summary>
    /// A count of 0 returns null without reaching ThrowBadAlloc. 178956970 is 4294967295 / 24 rounded down,
    /// the largest count whose 24-byte total still fits in a uint. A larger count is handled like a
    /// failed allocation.
    /// </summary>
    internal static unsafe FloatIntNode* AllocateNodeArray(uint _Count, FloatIntNode* unused)
    {
        void* memory = null;
        if (_Count != 0u)
        {
            if (178956970u >= _Count)
                memory = @new(_Count * 24u);

            if (memory == null)
                ThrowBadAlloc();
        }

        return (FloatIntNode*)memory;
    }

    internal static unsafe void DestroyIterator(FloatIntMapIteratorWrapper* self)
    {
        DestroyIterator((FloatIntMapIterator*)self);
    }

    internal static unsafe int* ForwardFirst(int* _Arg)
    {
        return _Arg;
    }

    internal static unsafe int* ForwardSecond(int* _Arg)
    {
        return _Arg;
    }

    internal static unsafe IntPair* ConstructPair(IntPair* self, int* _Val1, int* _Val2)
    {
        *(int*)self = *ForwardFirst(_Val1);
        *(int*)((nint)self + 4) = *ForwardSecond(_Val2);
        return self;
    }

    internal static unsafe IntPair* Forward(IntPair* _Arg)
    {
        return _Arg;
    }

    internal static unsafe FloatIntPair* Forward(FloatIntPair* _Arg)
    {
        return _Arg;
    }

    internal static unsafe FloatIntPair* Move(FloatIntPair* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void Destroy(FloatIntNodeAllocatorBase* _Al, FloatIntPair* _Ptr)
    {
        DestroyDefault(_Al, _Ptr);
    }

    internal static unsafe ProxyAllocatorBase* ConstructAllocator(ProxyAllocatorBase* self, FloatIntNodeAllocatorBase* other)
    {
        return self;
    }

    internal static unsafe void Destroy(FloatIntNodeAllocatorBase* _Al, FloatIntNode** _Ptr)
    {
        DestroyDefault(_Al, _Ptr);
    }

    internal static unsafe FloatIntNode** Forward(FloatIntNode** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void Construct(FloatIntNodeAllocatorBase* _Al, FloatIntNode** _Ptr, FloatIntNode** value)
    {
        ConstructPointer(_Al, _Ptr, Forward(value));
    }

    internal static unsafe void ReleaseNil(FloatIntTree* self, _Nil nil)
    {
    }

    internal static unsafe float* GetKey(FloatIntTree* self, FloatIntPair* _Val)
    {
        // Reads the float key at offset 0 of the pair. For a node, that pair sits at node+16.
        return KeyOf(_Val);
    }

    internal static unsafe float* GetKey(FloatIntTree* self, FloatIntNode* _Pnode)
    {
        return GetKey(self, NodeValue(_Pnode));
    }

    internal static unsafe FloatLess* GetComparator(FloatIntTreeComp* self, FloatLess* comparator)
    {
        return comparator;
    }

    internal static unsafe FloatIntMapIterator* ConstructEmptyIterator(FloatIntMapIterator* self)
    {
        ConstructIterator((FloatIntMapConstIterator*)self);
        return self;
    }

    internal static unsafe FloatIntTreeIterator* DecrementIterator(FloatIntTreeIterator* self)
    {
        FloatIntNode* parent;
        // When the node is nil, its right link is taken. For the tree head that link is Rightmost,
        // so stepping back from the head yields the largest node.
        if (*NodeIsNil(*(FloatIntNode**)((nint)self + 8)) != 0)
        {
            *(FloatIntNode**)((nint)self + 8) = *NodeRight(*(FloatIntNode**)((nint)self + 8));
        }
        else
        {
            // With a left subtree, the predecessor is that subtree's largest node.
            if (*NodeIsNil(*NodeLeft(*(FloatIntNode**)((nint)self + 8))) == 0)
            {
                *(FloatIntNode**)((nint)self + 8) = TreeMax(*NodeLeft(*(FloatIntNode**)((nint)self + 8)));
            }
            else
            {
                // Climbs while the node is its parent's left child. From the smallest node the
                // climb rises to the top, and the iterator then takes the nil parent.
                while (true)
                {
                    parent = *NodeParent(*(FloatIntNode**)((nint)self + 8));
                    if (*NodeIsNil(parent) != 0 || *(FloatIntNode**)((nint)self + 8) != *NodeLeft(parent))
                        break;

                    *(FloatIntNode**)((nint)self + 8) = parent;
                }

                if (*NodeIsNil(*(FloatIntNode**)((nint)self + 8)) == 0)
                    *(FloatIntNode**)((nint)self + 8) = parent;
            }
        }

        return self;
    }

    internal static unsafe void DestroyDefault(FloatIntNodeAllocatorBase* self, FloatIntPair* _Ptr)
    {
    }

    internal static unsafe void DestroyDefault(FloatIntNodeAllocatorBase* self, FloatIntNode** _Ptr)
    {
    }

    internal static unsafe float* KeyOf(FloatIntPair* _Val)
    {
        return (float*)_Val;
    }

    internal static unsafe uint MaxNodeCount(FloatIntNodeAllocator* self)
    {
        return MaxNodeCount((FloatIntNodeAllocatorBase*)self);
    }

    internal static unsafe uint MaxNodeCount(FloatIntNodeAllocatorBase* _Al)
    {
        return MaxNodeCountDefault(_Al);
    }

    internal static unsafe uint MaxNodeCountDefault(FloatIntNodeAllocatorBase* self)
    {
        // The same bound AllocateNodeArray checks before multiplying the count by 24.
        return 178956970u;
    }

    internal static unsafe void Construct(FloatIntNodeAllocator* self, FloatIntPair* _Ptr, IntPair* value)
    {
        Construct((FloatIntNodeAllocatorBase*)self, _Ptr, Forward(value));
    }

    internal static unsafe void ConstructMove(FloatIntNodeAllocator* self, FloatIntPair* _Ptr, FloatIntPair* value)
    {
        ConstructMove((FloatIntNodeAllocatorBase*)self, _Ptr, Move(value));
    }

    internal static unsafe FloatIntNode* BuyNode(FloatIntTree* self, _Nil nil, FloatIntPair* _Val)
    {
        // The nil tag is dropped, and the value goes on to the allocator-level BuyNode.
        return BuyNode((FloatIntTreeAlloc*)self, Forward(_Val));
    }

    internal static unsafe FloatIntMapIterator* Forward(FloatIntMapIterator* _Arg)
    {
        return _Arg;
    }

    internal static unsafe FloatIntMapIterator* Move(FloatIntMapIterator* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void Construct(FloatIntNodeAllocatorBase* _Al, FloatIntPair* _Ptr, IntPair* value)
    {
        ConstructPair(_Ptr, Forward(value));
    }

    internal static unsafe FloatIntNode* SelectNode(FloatIntTree* self, FloatIntNode* _Node, FloatIntPair* unused)
    {
        return _Node;
    }

    internal static unsafe void ConstructMove(FloatIntNodeAllocatorBase* _Al, FloatIntPair* _Ptr, FloatIntPair* value)
    {
        ConstructPair(_Ptr, Move(value));
    }

    internal static unsafe void Construct(FloatIntNodeAllocator* self, FloatIntPair* _Ptr, FloatIntPair* value)
    {
        Construct((FloatIntNodeAllocatorBase*)self, _Ptr, Forward(value));
    }

    /// <summary>
    /// The int at the start of the IntPair is converted numerically into the float key, so 3
    /// becomes 3.0f rather than being reinterpreted bit for bit.
    /// </summary>
    internal static unsafe FloatIntPair* ConstructPair(FloatIntPair* self, IntPair* _Right)
    {
        *(float*)self = *ForwardFirst((int*)_Right);
        *(int*)((nint)self + 4) = *ForwardFirst((int*)((nint)_Right + 4));
        return self;
    }

    internal static unsafe void Construct(FloatIntNodeAllocatorBase* _Al, FloatIntPair* _Ptr, FloatIntPair* value)
    {
        ConstructPair(_Ptr, Forward(value));
    }

    internal static unsafe FloatIntPair* ConstructPair(FloatIntPair* self, FloatIntPair* _Right)
    {
        *(float*)self = *Move((float*)_Right);
        *(int*)((nint)self + 4) = *ForwardFirst((int*)((nint)_Right + 4));
        return self;
    }

    internal static unsafe float* Move(float* _Arg)
    {
        return _Arg;
    }

    internal static float powf(float _X, float _Y)
    {
        // The double cast selects a double overload of pow, in the same way as fabsf.
        return (float)pow((double)_X, (double)_Y);
    }

    internal static float pow(float baseValue, float exponent)
    {
        return powf(baseValue, exponent);
    }

    internal static void InitSquaredThreshold()
    {
        abb = (float)((double)abh * abh);
    }

    internal static unsafe void DestroyFlags(FLAGS* self)
    {
        // FLAGS is handed to DestroyImage as an IntImage.
        DestroyImage((IntImage*)self);
    }

    internal static unsafe void compute_skel_dt_interpolation(Image* dt, Image* skel_dt, Image* interp)
    {
        // Dimensions come from dt. skel_dt must be at least that size, and interp must already be
        // allocated with the same width.
        int width = Width(dt);
        int height = Height(dt);
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // x and y always lie inside the image here, so the mirrored accessor returns the
                // plain pixel.
                float distance = *MirroredPixel(dt, x, y);
                float skeletonDistance = *MirroredPixel(skel_dt, x, y);
                float ratio;
                // ratio is distance over skeleton distance, capped at 1. A zero skeleton distance
                // gives 1 instead of dividing by zero.
                if (skeletonDistance != 0d)
                {
                    ratio = min((float)((double)distance / skeletonDistance), 1f);
                }
                else
                {
                    ratio = 1f;
                }

                float complement;
                // complement is 1 minus skeleton distance over distance, floored at 0. A zero
                // distance gives 0.
                if (distance != 0d)
                {
                    complement = max((float)(1d - (double)skeletonDistance / distance), 0f);
                }
                else
                {
                    complement = 0f;
                }

                // The stored value is the square root of the mean. Distance 2 with skeleton 4
                // gives 0.5, 0, mean 0.25, result 0.5. Distance 4 with skeleton 2 gives 1, 0.5,
                // mean 0.75, result about 0.866. Equal non-zero values give a mean of 0.5, result
                // about 0.707.
                float average = (float)(0.5 * ((double)ratio + complement));
                *Pixel(interp, x, y) = pow(average, 0.5f);
            }
        }
    }

    internal static unsafe int Width(Image* self)
    {
        return *(int*)self;
    }

    internal static unsafe int Height(Image* self)
    {
        return *(int*)((nint)self + 4);
    }

    internal static unsafe float* MirroredPixel(Image* self, int x, int y)
    {
        if (x < 0)
        {
            // Negative coordinates reflect around 0 without repeating the edge, so -1 maps to 1.
            x = -x;
        }
        else if (x >= *(int*)self)
        {
            // Past the far edge the edge pixel is repeated: width maps to width-1 and width+1 to
            // width-2. The reflection is applied once, so x must lie in -(width-1)..2*width-1 to
            // land inside the image. The same holds for y.
            x = *(int*)self * 2 - x - 1;
        }

        if (y < 0)
        {
            y = -y;
        }
        else if (y >= *(int*)((nint)self + 4))
        {
            y = *(int*)((nint)self + 4) * 2 - y - 1;
        }

        return (float*)(*(int*)((nint)self + 8) + y * *(int*)self * 4 + x * 4);
    }

    internal static unsafe Image* Assign(Image* self, Image* other)
    {
        // A buffer is reallocated only when the dimensions differ. A target of equal size keeps
        // its own buffer.
        if (*(int*)self != *(int*)other || *(int*)((nint)self + 4) != *(int*)((nint)other + 4))
            Reallocate(self, other);

        // Copies width*height floats as bytes. A zero area skips memcpy, where both data pointers
        // may be null.
        if (*(int*)self * *(int*)((nint)self + 4) != 0)
            memcpy((void*)*(int*)((nint)self + 8), (void*)*(int*)((nint)other + 8), (uint)(*(int*)self * *(int*)((nint)self + 4) * 4));

        return self;
    }

    internal static unsafe sbyte* FillChars(sbyte* _First, uint _Count, sbyte _Ch)
    {
        // memset returns its destination, so the result is _First.
        return (sbyte*)memset(_First, _Ch, _Count);
    }

    internal static unsafe sbyte ToChar(int* _Meta)
    {
        // Keeps only the low byte of the int.
        return (sbyte)(*_Meta);
    }

    internal static unsafe int ToInt(sbyte* _Ch)
    {
        // Going through byte maps negative chars into 128..255, so -1 becomes 255. This keeps
        // every real character distinct from -1.
        return (byte)(*_Ch);
    }

    /// <summary>
    /// The result never equals NegativeOne(). An input equal to it is replaced by 1 when NegativeOne() is 0,
    /// otherwise by 0.
    /// </summary>
    internal static unsafe int NotEof(int* _Meta)
    {
        if (*_Meta != NegativeOne())
        {
            return *_Meta;
        }

        return NegativeOne() == 0 ? 1 : 0;
    }

    internal static unsafe void DestroySentry(basic_istream.sentry* self)
    {
        DestroySentryBase((basic_istream._Sentry_base*)self);
    }

    internal static unsafe bool ReadByte(sbyte* _Byte, _iobuf* _File)
    {
        bool result;
        int character = fgetc(_File);
        // fgetc reports end of file or an error as -1. In that case *_Byte keeps its previous
        // value.
        if (character == -1)
        {
            result = false;
        }
        else
        {
            *_Byte = (sbyte)character;
            result = true;
        }

        return result;
    }

    internal static unsafe bool WriteByte(sbyte _Byte, _iobuf* _File)
    {
        return fputc(_Byte, _File) != -1;
    }

    internal static unsafe bool UngetByte(sbyte* _Byte, _iobuf* _File)
    {
        // The byte cast sends 0xFF as 255 rather than -1, which ungetc would reject as EOF.
        return ungetc((byte)(*_Byte), _File) != -1;
    }

    internal static void InitSquaredLimit()
    {
        // Squares one static into another, computing in double and narrowing to float.
        afa = (float)((double)afy * afy);
    }

    internal static unsafe float* FlagsFirstFloat(FLAGS* self)
    {
        return (float*)((nint)self + 20);
    }

    internal static unsafe float* FlagsSecondFloat(FLAGS* self)
    {
        return (float*)((nint)self + 28);
    }

    /// <summary>
    /// The option, method and labeling values are ints at offsets 80, 84 and 88, and the result
    /// float follows at 92.
    /// </summary>
    internal static unsafe void SetLabeling(ModifiedFastMarchingMethod* self, ModifiedFastMarchingMethod.LABELING labeling)
    {
        *(int*)((nint)self + 88) = (int)labeling;
    }

    internal static unsafe void SetOption(ModifiedFastMarchingMethod* self, int option)
    {
        *(int*)((nint)self + 80) = option;
    }

    internal static unsafe void SetMethod(ModifiedFastMarchingMethod* self, ModifiedFastMarchingMethod.METHOD method)
    {
        *(int*)((nint)self + 84) = (int)method;
    }

    internal static unsafe float GetResult(ModifiedFastMarchingMethod* self)
    {
        return *(float*)((nint)self + 92);
    }
};
