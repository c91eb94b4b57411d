    /*
     * Provides the raw-memory building blocks for a grid arrival-time update and the ordered trees
     * it uses, all reached through fixed byte offsets. The float-keyed tree (its types carry Coord
     * names) and the int-keyed tree share one node layout: left link at 0, parent at 4, right at
     * 8, a colour byte at 12, a nil flag at 13 and the value at 16. Each tree keeps a head node at
     * byte 4 whose parent, left and right links hold the root, leftmost and rightmost nodes, and a
     * count at byte 8. Most methods cast self to a base type and delegate, so a call passes
     * through several layers before reaching the routine that does the work. Allocation goes
     * through size-checked array helpers that call ThrowBadAlloc, and UpdateFromNeighbours
     * computes the per-cell arrival value.
     */
    using System.Runtime.InteropServices;

    internal partial class Module1 {
        /// <summary>
        /// Binds to the C runtime sqrt in msvcrt.dll with the cdecl convention; a negative argument
        /// yields NaN, and UpdateFromNeighbours only reaches it after checking that its argument is
        /// not negative.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "sqrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        internal static extern double sqrt(double value);

        /// <summary>
        /// Entry allocation passes through two layers: this casts to the base allocator type, and
        /// AllocateEntriesBase never reads the allocator, so the result depends only on the count.
        /// </summary>
        internal static unsafe std.Entry* AllocateEntries(std.EntryAllocator* self, uint _Count) {
            return AllocateEntriesBase((std.EntryAllocatorBase*)self, _Count);
        }

        /// <summary>
        /// Casts to the base proxy allocator and hands the count on; the size limit and failure
        /// behaviour are those of AllocateContainerProxyArray.
        /// </summary>
        internal static unsafe std._Container_proxy* AllocateContainerProxies(std.ProxyAllocator* self, uint _Count) {
            return AllocateContainerProxyArray((std.ProxyAllocatorBase*)self, _Count);
        }

        /// <summary>
        /// The allocator argument is not read; the request becomes a raw 24-bytes-per-entry
        /// allocation in AllocateEntryArray, so a count of 0 yields null.
        /// </summary>
        internal static unsafe std.Entry* AllocateEntriesBase(std.EntryAllocatorBase* self, uint _Count) {
            return AllocateEntryArray(_Count, null);
        }

        /// <summary>
        /// Performs no work: the char pointer slot is left as it is.
        /// </summary>
        internal static unsafe void DestroyCharPointer(std.CharAllocator* self, sbyte** _Ptr) {
        }

        /// <summary>
        /// Identity pass-through used where a value is forwarded into a constructor call; it
        /// returns the same pointer so it can be nested in argument lists.
        /// </summary>
        internal static unsafe sbyte* ForwardChars(sbyte* _Arg) {
            return _Arg;
        }

        /// <summary>
        /// Reaches DestroyEntryValueBase, which does nothing, so releasing an entry comes down to
        /// freeing its memory.
        /// </summary>
        internal static unsafe void DestroyEntryValue(std.EntryAllocatorBase* _Al, std.EntryValue* _Ptr) {
            DestroyEntryValueBase(_Al, _Ptr);
        }

        internal static unsafe int* ForwardInt(int* _Arg) {
            return _Arg;
        }

        internal static unsafe std.eq* ForwardEqValue(std.eq* _Arg) {
            return _Arg;
        }

        /// <summary>
        /// Conversion between allocator kinds: self is returned unchanged and nothing is read from
        /// _Right, because ConvertEntryAllocatorBase only returns self.
        /// </summary>
        internal static unsafe std.ProxyAllocator* ConvertEntryAllocator(std.ProxyAllocator* self, std.EntryAllocator* _Right) {
            ConvertEntryAllocatorBase((std.ProxyAllocatorBase*)self, (std.EntryAllocatorBase*)_Right);
            return self;
        }

        internal static unsafe void DestroyContainerProxy(std.ProxyAllocator* self, std._Container_proxy* _Ptr) {
            DestroyContainerProxyBase((std.ProxyAllocatorBase*)self, _Ptr);
        }

        internal static unsafe std.Entry** ForwardEntryPointer(std.Entry** _Val) {
            return _Val;
        }

        internal static unsafe void DestroyEntryPointer(std.EntryAllocator* self, std.Entry** _Ptr) {
            DestroyEntryPointerBase((std.EntryAllocatorBase*)self, _Ptr);
        }

        /// <summary>
        /// Construction goes through ConstructContainerProxyBase and then
        /// ConstructContainerProxyCore, with the value passed through ForwardContainerProxy at each
        /// level.
        /// </summary>
        internal static unsafe void ConstructContainerProxy(std.ProxyAllocator* self, std._Container_proxy* _Ptr, std._Container_proxy* value) {
            ConstructContainerProxyBase((std.ProxyAllocatorBase*)self, _Ptr, ForwardContainerProxy(value));
        }

        /// <summary>
        /// Stores value into the slot _Ptr by way of ConstructEntryPointerBase and
        /// ConstructPointer; the forwarding call returns its argument unchanged.
        /// </summary>
        internal static unsafe void ConstructEntryPointer(std.EntryAllocator* self, std.Entry** _Ptr, std.Entry** value) {
            ConstructEntryPointerBase((std.EntryAllocatorBase*)self, _Ptr, ForwardEntryPointerArg(value));
        }

        internal static unsafe std.Entry* AllocateEntryArray(uint _Count, std.Entry* unused) {
            void* memory = null;
            // A count of zero returns null without allocating and without calling ThrowBadAlloc. Callers
            // must accept null for an empty request.
            if (_Count != 0u) {
                // 178956970 is 4294967295/24 rounded down, the largest count whose byte size of
                // 24*count still fits in a uint. A larger count skips @new, leaves memory null and
                // falls through to ThrowBadAlloc.
                if (178956970u >= _Count) {
                    memory = @new(_Count * 24u);
                }
                // ThrowBadAlloc is reached both when the count is too large and when @new returns null.
                if (memory == null) {
                    ThrowBadAlloc();
                }
            }
            return (std.Entry*)memory;
        }

        /// <summary>
        /// No-op, so every entry-value destruction path that ends here has no effect on the value.
        /// </summary>
        internal static unsafe void DestroyEntryValueBase(std.EntryAllocatorBase* self, std.EntryValue* _Ptr) {
        }

        internal static unsafe std.ProxyAllocatorBase* ConvertEntryAllocatorBase(std.ProxyAllocatorBase* self, std.EntryAllocatorBase* other) {
            return self;
        }

        internal static unsafe void DestroyContainerProxyBase(std.ProxyAllocatorBase* _Al, std._Container_proxy* _Ptr) {
            DestroyContainerProxyCore(_Al, _Ptr);
        }

        internal static unsafe void DestroyEntryPointerBase(std.EntryAllocatorBase* _Al, std.Entry** _Ptr) {
            DestroyEntryPointerCore(_Al, _Ptr);
        }

        internal static unsafe void ConstructContainerProxyBase(std.ProxyAllocatorBase* _Al, std._Container_proxy* _Ptr, std._Container_proxy* value) {
            ConstructContainerProxyCore(_Al, _Ptr, ForwardContainerProxy(value));
        }

        internal static unsafe std.Entry** ForwardEntryPointerArg(std.Entry** _Arg) {
            return _Arg;
        }

        internal static unsafe void ConstructEntryPointerBase(std.EntryAllocatorBase* _Al, std.Entry** _Ptr, std.Entry** value) {
            ConstructPointer(_Al, _Ptr, ForwardEntryPointerArg(value));
        }

        internal static unsafe void DestroyEntryPointerCore(std.EntryAllocatorBase* self, std.Entry** _Ptr) {
        }

        /// <summary>
        /// The product is formed in double and narrowed once, so yx becomes the float nearest the
        /// exact square of zg; zg = 3 gives 9.
        /// </summary>
        internal static void InitializeSquare() {
            yx = (float)((double)zg * zg);
        }

        /// <summary>
        /// Squares in double precision and then narrows, so the result is rounded once to float;
        /// SQR(1.5f) is 2.25f.
        /// </summary>
        internal static float SQR(float x) {
            return (float)((double)x * x);
        }

        /// <summary>
        /// Returns y whenever x is not strictly less, so ties and any comparison with NaN give y:
        /// min(NaN, 2) is 2 but min(2, NaN) is NaN.
        /// </summary>
        internal static float min(float x, float y) {
            if (x < y) {
                return x;
            }
            return y;
        }

        /// <summary>
        /// Writes i_ to the first 4 bytes and j_ to the next 4, so a Coord is laid out as two
        /// consecutive ints.
        /// </summary>
        internal static unsafe Coord* CoordConstruct(Coord* self, int i_, int j_) {
            *(int*)self = i_;
            *(int*)((byte*)self + 4) = j_;
            return self;
        }

        /// <summary>
        /// Leaves both fields as they were; callers must not read them before assigning.
        /// </summary>
        internal static unsafe Coord* CoordConstruct(Coord* self) {
            return self;
        }

        /// <summary>
        /// Widens to double, calls the C runtime sqrt and narrows the result, so sqrtf(2) is
        /// 1.4142135f.
        /// </summary>
        internal static float sqrtf(float _X) {
            return (float)sqrt((double)_X);
        }

        internal static float sqrt(float _X) {
            return sqrtf(_X);
        }

        /// <summary>
        /// Compares the pointed-to ints rather than the pointers; both pointers must be valid.
        /// </summary>
        internal static unsafe bool IntEquals(int* _Left, int* _Right) {
            return *_Left == *_Right;
        }

        internal static int NegativeOne() {
            return -1;
        }

        /// <summary>
        /// Treats FLAGS as an IntImage, so a FLAGS value must begin with an IntImage layout;
        /// returns true when the pixel at (i, j) read through Pixel is 0.
        /// </summary>
        internal static unsafe bool IsZeroAt(FLAGS* flags, int i, int j) {
            return *Pixel((IntImage*)flags, i, j) == 0;
        }

        /// <summary>
        /// Reads the int stored 16 bytes into the FLAGS value.
        /// </summary>
        internal static unsafe int GetFlagsValue(FLAGS* flags) {
            return *(int*)((byte*)flags + 16);
        }

        /// <summary>
        /// The multimap is destroyed as its underlying tree, which releases its nodes through
        /// DestroyTree.
        /// </summary>
        internal static unsafe void DestroyMap(std.CoordMultimap* self) {
            DestroyTree((std.CoordTree*)self);
        }

        internal static unsafe void DestroyMapIterator(std.CoordMapIterator* self) {
            DestroyMapConstIterator((std.CoordMapConstIterator*)self);
        }

        /// <summary>
        /// Assignment walks down the iterator layers: map iterator, const iterator, tree iterator,
        /// iterator base and finally AssignIterator, with AssignMapTreeIterator also copying the
        /// node pointer.
        /// </summary>
        internal static unsafe std.CoordMapIterator* AssignMapIterator(std.CoordMapIterator* self, std.CoordMapIterator* other) {
            AssignMapConstIterator((std.CoordMapConstIterator*)self, (std.CoordMapConstIterator*)other);
            return self;
        }

        internal static unsafe void DestroyMapConstIterator(std.CoordMapConstIterator* self) {
            DestroyMapTreeIterator((std.CoordTreeIterator*)self);
        }

        internal static unsafe std.CoordMapConstIterator* AssignMapConstIterator(std.CoordMapConstIterator* self, std.CoordMapConstIterator* other) {
            AssignMapTreeIterator((std.CoordTreeIterator*)self, (std.CoordTreeIterator*)other);
            return self;
        }

        internal static unsafe void DestroyMapTreeIterator(std.CoordTreeIterator* self) {
            DestroyMapIteratorBase((std.CoordIteratorBase*)self);
        }

        /// <summary>
        /// Copies the base part through AssignMapIteratorBase first, then the node pointer at byte
        /// 8, so afterwards self refers to the same node as other.
        /// </summary>
        internal static unsafe std.CoordTreeIterator* AssignMapTreeIterator(std.CoordTreeIterator* self, std.CoordTreeIterator* other) {
            AssignMapIteratorBase((std.CoordIteratorBase*)self, (std.CoordIteratorBase*)other);
            *(int*)((byte*)self + 8) = *(int*)((byte*)other + 8);
            return self;
        }

        internal static unsafe void DestroyMapIteratorBase(std.CoordIteratorBase* self) {
            DestroyIterator((std._Iterator_base12*)self);
        }

        internal static unsafe std.CoordIteratorBase* AssignMapIteratorBase(std.CoordIteratorBase* self, std.CoordIteratorBase* other) {
            AssignIterator((std._Iterator_base12*)self, (std._Iterator_base12*)other);
            return self;
        }

        /// <summary>
        /// Updates *result with the arrival value implied by the two axis neighbours, assuming unit
        /// grid spacing and unit speed. A neighbour counts only when its state is KNOWN or BOUNDARY. *result
        /// is only ever lowered, so the caller must seed it, for example with a large value. If
        /// neither state counts, *result is left unchanged.
        /// </summary>
        internal static unsafe void UpdateFromNeighbours(FastMarchingMethod* method, int stateX, int stateY, float valueX, float valueY, float* result) {
            // When both neighbours count, the update solves (u - valueX)^2 + (u - valueY)^2 = 1,
            // whose roots are (valueX + valueY ± sqrt(2 - (valueX - valueY)^2)) / 2; a candidate
            // is kept only if it is at least both neighbour values and below *result.
            if (stateX == FLAGS.KNOWN || stateX == FLAGS.BOUNDARY) {
                // When only the X neighbour counts, the one-sided value 1 + valueX is taken if
                // lower, so valueX = 2.5 caps *result at 3.5; the else-if below does the same for
                // valueY.
                if (stateY == FLAGS.KNOWN || stateY == FLAGS.BOUNDARY) {
                    // The discriminant is negative when the two values differ by more than
                    // sqrt(2); 0 and 2 give 2 - 4 = -2, which has no real root.
                    float discriminant = (float)(2.0 - SQR(valueX - valueY));
                    // With a negative discriminant *result is left alone and the int 40 bytes into
                    // *method is incremented, so that field counts updates with no real solution.
                    if (discriminant >= 0f) {
                        float root = sqrt(discriminant);
                        // The smaller root is tried first. For valueX = valueY = 0 the root is
                        // about 1.414 and this candidate about -0.707, which lies below both
                        // neighbours and is rejected.
                        float candidate = (float)(((double)valueX + valueY - root) / 2.0);
                        if (candidate >= valueX && candidate >= valueY && candidate < *result) {
                            *result = candidate;
                        } else {
                            // Adding root turns the smaller root into the larger, (valueX + valueY
                            // + root) / 2: for 0 and 0 this gives about 0.707; for 0 and 1 the
                            // root is 1, the smaller root 0 fails against valueY = 1, and the
                            // larger root 1 is kept if *result is above 1. This branch also runs
                            // when the smaller root was rejected only for not lowering *result.
                            candidate = (float)((double)candidate + root);
                            if (candidate >= valueX && candidate >= valueY && candidate < *result) {
                                *result = candidate;
                            }
                        }
                    } else {
                        *(int*)((byte*)method + 40) += 1;
                    }
                } else {
                    *result = min(*result, (float)(1.0 + valueX));
                }
            } else if (stateY == FLAGS.KNOWN || stateY == FLAGS.BOUNDARY) {
                *result = min(*result, (float)(1.0 + valueY));
            }
        }

        /// <summary>
        /// Copy construction goes straight to ConstructMapTreeIterator with the other iterator
        /// instead of through the assignment chain.
        /// </summary>
        internal static unsafe std.CoordMapConstIterator* CopyMapConstIterator(std.CoordMapConstIterator* self, std.CoordMapConstIterator* other) {
            ConstructMapTreeIterator((std.CoordTreeIterator*)self, (std.CoordTreeIterator*)other);
            return self;
        }

        internal static unsafe std.CoordIteratorBase* CopyMapIteratorBase(std.CoordIteratorBase* self, std.CoordIteratorBase* other) {
            ConstructIterator((std._Iterator_base12*)self, (std._Iterator_base12*)other);
            return self;
        }

        /// <summary>
        /// The mutable iterator reuses the const iterator's Dereference by casting self.
        /// </summary>
        internal static unsafe std.CoordMapValue* DereferenceMapIterator(std.CoordMapIterator* self) {
            return Dereference((std.CoordMapConstIterator*)self);
        }

        internal static unsafe void DestroyTreeComp(std.CoordTreeComp* self) {
            DestroyTreeAlloc((std.CoordTreeAlloc*)self);
        }

        internal static unsafe void DestroyTreeAlloc(std.CoordTreeAlloc* self) {
            DestroyTreeVal((std.CoordTreeVal*)self);
        }

        /// <summary>
        /// The comparator argument goes to ConstructTreeComp, which does not store it, so only the
        /// allocator reaches ConstructTreeAlloc and then ConstructTreeVal.
        /// </summary>
        internal static unsafe std.CoordTree* ConstructTree(std.CoordTree* self, std.FloatLess* _Parg, std.CoordMapAllocator* _Al) {
            ConstructTreeComp((std.CoordTreeComp*)self, _Parg, _Al);
            return self;
        }

        /// <summary>
        /// The head node's left link holds the leftmost, smallest-key node; byte 4 of the tree
        /// holds the head pointer.
        /// </summary>
        internal static unsafe std.CoordNode** TreeLeftmost(std.CoordTree* self) {
            return NodeLeft(*(std.CoordNode**)((byte*)self + 4));
        }

        /// <summary>
        /// Left rotation: the right child takes _Wherenode's place and _Wherenode becomes its left
        /// child, keeping in-order order. _Wherenode's right link must not be nil.
        /// </summary>
        internal static unsafe void RotateLeft(std.CoordTree* self, std.CoordNode* _Wherenode) {
            std.CoordNode* pivot = *NodeRight(_Wherenode);
            *NodeRight(_Wherenode) = *NodeLeft(pivot);
            // A nil link's parent field is not written, so the nil sentinel is never re-parented.
            if (*NodeIsNil(*NodeLeft(pivot)) == 0) {
                *NodeParent(*NodeLeft(pivot)) = _Wherenode;
            }
            *NodeParent(pivot) = *NodeParent(_Wherenode);
            // Checking the root first avoids writing through the head: the root's parent is the
            // head node, whose left and right links hold leftmost and rightmost rather than
            // children.
            if (_Wherenode == *TreeRoot(self)) {
                *TreeRoot(self) = pivot;
            } else if (_Wherenode == *NodeLeft(*NodeParent(_Wherenode))) {
                *NodeLeft(*NodeParent(_Wherenode)) = pivot;
            } else {
                *NodeRight(*NodeParent(_Wherenode)) = pivot;
            }
            *NodeLeft(pivot) = _Wherenode;
            *NodeParent(_Wherenode) = pivot;
        }

        internal static unsafe std.CoordNode** TreeRightmost(std.CoordTree* self) {
            return NodeRight(*(std.CoordNode**)((byte*)self + 4));
        }

        /// <summary>
        /// The head's parent link holds the root; for an empty tree it points back to the head, as
        /// ClearTree sets it.
        /// </summary>
        internal static unsafe std.CoordNode** TreeRoot(std.CoordTree* self) {
            return NodeParent(*(std.CoordNode**)((byte*)self + 4));
        }

        /// <summary>
        /// Mirror of RotateLeft: the left child rises, its right subtree moves to _Wherenode's
        /// left, and _Wherenode becomes its right child. _Wherenode's left link must not be nil.
        /// </summary>
        internal static unsafe void RotateRight(std.CoordTree* self, std.CoordNode* _Wherenode) {
            std.CoordNode* pivot = *NodeLeft(_Wherenode);
            *NodeLeft(_Wherenode) = *NodeRight(pivot);
            if (*NodeIsNil(*NodeRight(pivot)) == 0) {
                *NodeParent(*NodeRight(pivot)) = _Wherenode;
            }
            *NodeParent(pivot) = *NodeParent(_Wherenode);
            if (_Wherenode == *TreeRoot(self)) {
                *TreeRoot(self) = pivot;
            } else if (_Wherenode == *NodeRight(*NodeParent(_Wherenode))) {
                *NodeRight(*NodeParent(_Wherenode)) = pivot;
            } else {
                *NodeLeft(*NodeParent(_Wherenode)) = pivot;
            }
            *NodeRight(pivot) = _Wherenode;
            *NodeParent(_Wherenode) = pivot;
        }

        internal static unsafe std.CoordMapAllocator* ConstructNodeAllocator(std.CoordMapAllocator* self) {
            return self;
        }

        /// <summary>
        /// Initialises result as a node allocator and returns it; self is not read.
        /// </summary>
        internal static unsafe std.CoordNodeAllocator* GetNodeAllocator(std.CoordTreeVal* self, std.CoordNodeAllocator* result) {
            InitNodeAllocator(result);
            return result;
        }

        /// <summary>
        /// The count is not used further down; DeallocateNodeBase frees the node with delete as a
        /// single block.
        /// </summary>
        internal static unsafe void DeallocateNode(std.CoordNodeAllocator* self, std.CoordNode* _Ptr, uint _Count) {
            DeallocateNodeBase((std.CoordNodeAllocatorBase*)self, _Ptr, _Count);
        }

        /// <summary>
        /// Byte 12 holds the colour and byte 13 the nil flag; a nonzero nil flag marks the head,
        /// which the traversal loops test to stop.
        /// </summary>
        internal static unsafe sbyte* NodeColor(std.CoordNode* _Pnode) {
            return (sbyte*)((byte*)_Pnode + 12);
        }

        internal static unsafe sbyte* NodeIsNil(std.CoordNode* _Pnode) {
            return (sbyte*)((byte*)_Pnode + 13);
        }

        internal static unsafe std.CoordNode** NodeLeft(std.CoordNode* _Pnode) {
            return (std.CoordNode**)_Pnode;
        }

        internal static unsafe std.CoordNode** NodeParent(std.CoordNode* _Pnode) {
            return (std.CoordNode**)((byte*)_Pnode + 4);
        }

        internal static unsafe std.CoordNode** NodeRight(std.CoordNode* _Pnode) {
            return (std.CoordNode**)((byte*)_Pnode + 8);
        }

        /// <summary>
        /// The value starts 16 bytes in; with AllocateNodeArray giving 28 bytes per node, 12 bytes
        /// remain for it.
        /// </summary>
        internal static unsafe std.CoordMapValue* NodeValue(std.CoordNode* _Pnode) {
            return (std.CoordMapValue*)((byte*)_Pnode + 16);
        }

        /// <summary>
        /// Follows right links until the next one is nil; _Pnode must be a real node, since the
        /// head's right link holds the rightmost node rather than a child.
        /// </summary>
        internal static unsafe std.CoordNode* TreeMax(std.CoordNode* _Pnode) {
            while (*NodeIsNil(*NodeRight(_Pnode)) == 0) {
                _Pnode = *NodeRight(_Pnode);
            }
            return _Pnode;
        }

        /// <summary>
        /// Symmetric to TreeMax along left links; IncrementTreeIterator uses it to find the first
        /// node of a right subtree.
        /// </summary>
        internal static unsafe std.CoordNode* TreeMin(std.CoordNode* _Pnode) {
            while (*NodeIsNil(*NodeLeft(_Pnode)) == 0) {
                _Pnode = *NodeLeft(_Pnode);
            }
            return _Pnode;
        }

        internal static unsafe std.CoordMapIterator* ConstructMapIterator(std.CoordMapIterator* self, std.CoordNode* _Pnode, std.CoordTreeContainer* _Plist) {
            ConstructMapConstIterator((std.CoordMapConstIterator*)self, _Pnode, _Plist);
            return self;
        }

        /// <summary>
        /// An iterator holds its current node at byte 8, after the iterator base part.
        /// </summary>
        internal static unsafe std.CoordNode* GetIteratorNode(std.CoordTreeIterator* self) {
            return *(std.CoordNode**)((byte*)self + 8);
        }

        /// <summary>
        /// The sentry's state flag sits at byte 4; any nonzero value counts as true.
        /// </summary>
        internal static unsafe bool SentryIsOk(std.basic_ostream.sentry* self) {
            return *((byte*)self + 4) != 0;
        }

        internal static unsafe void ReleaseTreeContainer(std.CoordTreeContainer* self) {
            DestroyContainer((std._Container_base12*)self);
        }

        internal static unsafe std.CoordTreeComp* ConstructTreeComp(std.CoordTreeComp* self, std.FloatLess* unused, std.CoordMapAllocator* _Al) {
            ConstructTreeAlloc((std.CoordTreeAlloc*)self, _Al);
            return self;
        }

        internal static unsafe std.CoordNodeAllocator* InitNodeAllocator(std.CoordNodeAllocator* self) {
            InitNodeAllocatorBase((std.CoordNodeAllocatorBase*)self);
            return self;
        }

        internal static unsafe void DeallocateNodeBase(std.CoordNodeAllocatorBase* self, std.CoordNode* _Ptr, uint unused) {
            delete(_Ptr);
        }

        internal static unsafe std.CoordMapConstIterator* ConstructMapConstIterator(std.CoordMapConstIterator* self, std.CoordNode* _Pnode, std.CoordTreeContainer* _Plist) {
            ConstructMapTreeIterator((std.CoordTreeIterator*)self, _Pnode, _Plist);
            return self;
        }

        /// <summary>
        /// Moves to the in-order successor. An iterator already at the head, whose nil flag is set,
        /// is left where it is, so incrementing end has no effect.
        /// </summary>
        internal static unsafe std.CoordTreeIterator* IncrementTreeIterator(std.CoordTreeIterator* self) {
            std.CoordNode** current = (std.CoordNode**)((byte*)self + 8);
            if (*NodeIsNil(*current) == 0) {
                // With a right subtree the successor is its smallest node: at a key 5 whose right
                // child 8 has left child 6, the iterator moves to 6.
                if (*NodeIsNil(*NodeRight(*current)) == 0) {
                    *current = TreeMin(*NodeRight(*current));
                } else {
                    std.CoordNode* parent;
                    // Without a right subtree, the loop climbs while coming up from a right child;
                    // the first ancestor reached from its left side is the successor. From the
                    // rightmost node the climb passes the root, whose parent is the head, so the
                    // iterator becomes end.
                    while (true) {
                        parent = *NodeParent(*current);
                        if (*NodeIsNil(parent) != 0 || *current != *NodeRight(parent)) {
                            break;
                        }
                        *current = parent;
                    }
                    *current = parent;
                }
            }
            return self;
        }

        /// <summary>
        /// OrphanIterators and EraseSubtree run while the root pointer is still set; resetting it first would lose the
        /// nodes to be released. Afterwards root, leftmost and rightmost all point back to the
        /// head, which is the empty-tree state. The count at offset 8 is then zeroed.
        /// </summary>
        internal static unsafe void ClearTree(std.CoordTree* self) {
            OrphanIterators(self, self, null);
            EraseSubtree(self, *TreeRoot(self));
            std.CoordNode* head = *(std.CoordNode**)((byte*)self + 4);
            *TreeRoot(self) = head;
            *TreeLeftmost(self) = head;
            *TreeRightmost(self) = head;
            *(int*)((byte*)self + 8) = 0;
        }

        internal static unsafe std.CoordTreeAlloc* ConstructTreeAlloc(std.CoordTreeAlloc* self, std.CoordMapAllocator* _Al) {
            ConstructTreeVal((std.CoordTreeVal*)self, _Al);
            return self;
        }

        internal static unsafe std.CoordNodeAllocatorBase* InitNodeAllocatorBase(std.CoordNodeAllocatorBase* self) {
            return self;
        }

        internal static unsafe bool MapConstIteratorNotEqual(std.CoordMapConstIterator* self, std.CoordMapConstIterator* _Right) {
            return !MapConstIteratorEquals(self, _Right);
        }

        internal static unsafe std.CoordIteratorBase* ConstructMapIteratorBase(std.CoordIteratorBase* self) {
            ConstructIterator((std._Iterator_base12*)self);
            return self;
        }

        /// <summary>
        /// Node allocation casts to the base allocator and then to AllocateNodeArray, which does
        /// not use the allocator.
        /// </summary>
        internal static unsafe std.CoordNode* AllocateNodes(std.CoordNodeAllocator* self, uint _Count) {
            return AllocateNodesBase((std.CoordNodeAllocatorBase*)self, _Count);
        }

        internal static unsafe std.CoordNode* AllocateNodesBase(std.CoordNodeAllocatorBase* self, uint _Count) {
            return AllocateNodeArray(_Count, (std.CoordNode*)null);
        }

        /// <summary>
        /// Looks up a cell in a row-major grid whose width is at byte 0, height at byte 4 and cell
        /// array pointer at byte 8, each cell 12 bytes wide.
        /// </summary>
        internal static unsafe std.CoordMapIterator* MirroredElementAt(IteratorGrid* grid, int x, int y) {
            int width = *(int*)grid;
            int height = *(int*)((byte*)grid + 4);
            // Out-of-range indices reflect once: below zero the edge is not repeated (x = -1 reads
            // column 1), above the range it is (width 10, x = 10 reads 9, x = 11 reads 8). The
            // result is in range only for x from -(width - 1) to 2 * width - 1, and likewise for
            // y.
            if (x < 0) {
                x = -x;
            } else if (x >= width) {
                x = width * 2 - x - 1;
            }
            if (y < 0) {
                y = -y;
            } else if (y >= height) {
                y = height * 2 - y - 1;
            }
            // The byte offset is (y * width + x) * 12; width 10, x = 3, y = 2 gives (20 + 3) * 12
            // = 276.
            byte* cells = *(byte**)((byte*)grid + 8);
            return (std.CoordMapIterator*)(cells + y * width * 12 + x * 12);
        }

        /// <summary>
        /// Builds the pair from a float and a Coord through ConstructPair; ForwardFloat and
        /// ForwardCoord return their arguments unchanged.
        /// </summary>
        internal static unsafe std.DistancePair* ConstructDistancePair(std.DistancePair* self, float* _Val1, Coord* _Val2) {
            ConstructPair(self, ForwardFloat(_Val1), ForwardCoord(_Val2));
            return self;
        }

        internal static unsafe std.CoordMapValue* ForwardMapValue(std.CoordMapValue* _Val) {
            return _Val;
        }

        internal static unsafe void DestroyMapValue(std.CoordNodeAllocator* self, std.CoordMapValue* _Ptr) {
            DestroyMapValueBase((std.CoordNodeAllocatorBase*)self, _Ptr);
        }

        internal static unsafe std.ProxyAllocator* ConvertNodeAllocator(std.ProxyAllocator* self, std.CoordNodeAllocator* _Right) {
            ConvertNodeAllocatorBase((std.ProxyAllocatorBase*)self, (std.CoordNodeAllocatorBase*)_Right);
            return self;
        }

        internal static unsafe std.CoordNode** ForwardNodePointer(std.CoordNode** _Val) {
            return _Val;
        }

        internal static unsafe void DestroyNodePointer(std.CoordNodeAllocator* self, std.CoordNode** _Ptr) {
            DestroyNodePointerBase((std.CoordNodeAllocatorBase*)self, _Ptr);
        }

        internal static unsafe void ConstructNodePointer(std.CoordNodeAllocator* self, std.CoordNode** _Ptr, std.CoordNode** value) {
            ConstructNodePointerBase((std.CoordNodeAllocatorBase*)self, _Ptr, ForwardNodePointerArg(value));
        }

        internal static unsafe std.CoordNode* AllocateNodeArray(uint _Count, std.CoordNode* unused) {
            void* memory = null;
            if (_Count != 0u) {
                if (153391689u >= _Count) {
                    memory = @new(_Count * 28u);
                }
                if (memory == null) {
                    ThrowBadAlloc();
                }
            }
            return (std.CoordNode*)memory;
        }

        /// <summary>
        /// Int-map iterator destruction follows the same chain as the float-keyed map: const
        /// iterator, tree iterator, iterator base, then DestroyIterator.
        /// </summary>
        internal static unsafe void DestroyIntMapIterator(std.IntMapIterator* self) {
            DestroyIntMapConstIterator((std.IntMapConstIterator*)self);
        }

        internal static unsafe void DestroyMapIteratorWrapper(std.CoordMapIteratorWrapper* self) {
            DestroyMapIterator((std.CoordMapIterator*)self);
        }

        internal static unsafe std.CoordMapIterator* CopyMapIterator(std.CoordMapIterator* self, std.CoordMapIterator* other) {
            CopyMapConstIterator((std.CoordMapConstIterator*)self, (std.CoordMapConstIterator*)other);
            return self;
        }

        internal static unsafe void DestroyIntMapConstIterator(std.IntMapConstIterator* self) {
            DestroyIntMapTreeIterator((std.IntTreeIterator*)self);
        }

        internal static unsafe void DestroyIntMapTreeIterator(std.IntTreeIterator* self) {
            DestroyIntMapIteratorBase((std.IntIteratorBase*)self);
        }

        internal static unsafe void DestroyIntMapIteratorBase(std.IntIteratorBase* self) {
            DestroyIterator((std._Iterator_base12*)self);
        }

        internal static unsafe std.CoordMapIterator* ConstructMapIterator(std.CoordMapIterator* self) {
            ConstructMapConstIterator((std.CoordMapConstIterator*)self);
            return self;
        }

        internal static unsafe std.IntMapValue* DereferenceIntMapIterator(std.IntMapIterator* self) {
            return Dereference((std.IntMapConstIterator*)self);
        }

        internal static unsafe bool IntMapConstIteratorNotEqual(std.IntMapConstIterator* self, std.IntMapConstIterator* _Right) {
            return !IntMapConstIteratorEquals(self, _Right);
        }

        internal static unsafe std.IntMapIterator* CopyIntMapIterator(std.IntMapIterator* self, std.IntMapIterator* other) {
            CopyIntMapConstIterator((std.IntMapConstIterator*)self, (std.IntMapConstIterator*)other);
            return self;
        }

        internal static unsafe std.IntMapConstIterator* CopyIntMapConstIterator(std.IntMapConstIterator* self, std.IntMapConstIterator* other) {
            ConstructIntMapTreeIterator((std.IntTreeIterator*)self, (std.IntTreeIterator*)other);
            return self;
        }

        internal static unsafe std.IntIteratorBase* CopyIntMapIteratorBase(std.IntIteratorBase* self, std.IntIteratorBase* other) {
            ConstructIterator((std._Iterator_base12*)self, (std._Iterator_base12*)other);
            return self;
        }

        /// <summary>
        /// Int trees use the same head layout as the float-keyed tree: the head pointer is at byte
        /// 4 and the count at byte 8.
        /// </summary>
        internal static unsafe std.IntNode** IntTreeLeftmost(std.IntTree* self) {
            return IntNodeLeft(*(std.IntNode**)((byte*)self + 4));
        }

        internal static unsafe std.CoordMapConstIterator* ConstructMapConstIterator(std.CoordMapConstIterator* self) {
            ConstructMapTreeIterator((std.CoordTreeIterator*)self);
            return self;
        }

        internal static unsafe std.IntMapIterator* ConstructIntMapIterator(std.IntMapIterator* self, std.IntNode* _Pnode, std.IntTreeContainer* _Plist) {
            ConstructIntMapConstIterator((std.IntMapConstIterator*)self, _Pnode, _Plist);
            return self;
        }

        internal static unsafe std.IntMapIterator* ConstructIntMapIterator(std.IntMapIterator* self) {
            ConstructIntMapConstIterator((std.IntMapConstIterator*)self);
            return self;
        }

        /// <summary>
        /// Same steps and order as ClearTree: iterators are orphaned and nodes erased from the root
        /// before the head links and count are reset to the empty state.
        /// </summary>
        internal static unsafe void ClearIntTree(std.IntTree* self) {
            OrphanIterators(self, self, null);
            EraseSubtree(self, *IntTreeRoot(self));
            std.IntNode* head = *(std.IntNode**)((byte*)self + 4);
            *IntTreeRoot(self) = head;
            *IntTreeLeftmost(self) = head;
            *IntTreeRightmost(self) = head;
            *(int*)((byte*)self + 8) = 0;
        }

        internal static unsafe std.IntNode** IntNodeLeft(std.IntNode* _Pnode) {
            return (std.IntNode**)_Pnode;
        }

        /// <summary>
        /// The int map value also starts at byte 16; AllocateIntNodeArray's 24-byte nodes leave 8
        /// bytes for it, and its key is the first int, as IntMapValueKey reads it.
        /// </summary>
        internal static unsafe std.IntMapValue* IntNodeValue(std.IntNode* _Pnode) {
            return (std.IntMapValue*)((byte*)_Pnode + 16);
        }

        internal static unsafe std.IntMapConstIterator* ConstructIntMapConstIterator(std.IntMapConstIterator* self, std.IntNode* _Pnode, std.IntTreeContainer* _Plist) {
            ConstructIntMapTreeIterator((std.IntTreeIterator*)self, _Pnode, _Plist);
            return self;
        }

        /// <summary>
        /// Left rotation on the int tree, step for step the same as RotateLeft, including the rule
        /// that nil links are never re-parented.
        /// </summary>
        internal static unsafe void IntTreeRotateLeft(std.IntTree* self, std.IntNode* _Wherenode) {
            std.IntNode* pivot = *IntNodeRight(_Wherenode);
            *IntNodeRight(_Wherenode) = *IntNodeLeft(pivot);
            if (*IntNodeIsNil(*IntNodeLeft(pivot)) == 0) {
                *IntNodeParent(*IntNodeLeft(pivot)) = _Wherenode;
            }
            *IntNodeParent(pivot) = *IntNodeParent(_Wherenode);
            if (_Wherenode == *IntTreeRoot(self)) {
                *IntTreeRoot(self) = pivot;
            } else if (_Wherenode == *IntNodeLeft(*IntNodeParent(_Wherenode))) {
                *IntNodeLeft(*IntNodeParent(_Wherenode)) = pivot;
            } else {
                *IntNodeRight(*IntNodeParent(_Wherenode)) = pivot;
            }
            *IntNodeLeft(pivot) = _Wherenode;
            *IntNodeParent(_Wherenode) = pivot;
        }

        internal static unsafe std.IntNode** IntTreeRightmost(std.IntTree* self) {
            return IntNodeRight(*(std.IntNode**)((byte*)self + 4));
        }

        internal static unsafe std.IntNode** IntTreeRoot(std.IntTree* self) {
            return IntNodeParent(*(std.IntNode**)((byte*)self + 4));
        }

        /// <summary>
        /// Right rotation on the int tree, step for step the same as RotateRight.
        /// </summary>
        internal static unsafe void IntTreeRotateRight(std.IntTree* self, std.IntNode* _Wherenode) {
            std.IntNode* pivot = *IntNodeLeft(_Wherenode);
            *IntNodeLeft(_Wherenode) = *IntNodeRight(pivot);
            if (*IntNodeIsNil(*IntNodeRight(pivot)) == 0) {
                *IntNodeParent(*IntNodeRight(pivot)) = _Wherenode;
            }
            *IntNodeParent(pivot) = *IntNodeParent(_Wherenode);
            if (_Wherenode == *IntTreeRoot(self)) {
                *IntTreeRoot(self) = pivot;
            } else if (_Wherenode == *IntNodeRight(*IntNodeParent(_Wherenode))) {
                *IntNodeRight(*IntNodeParent(_Wherenode)) = pivot;
            } else {
                *IntNodeLeft(*IntNodeParent(_Wherenode)) = pivot;
            }
            *IntNodeRight(pivot) = _Wherenode;
            *IntNodeParent(_Wherenode) = pivot;
        }

        /// <summary>
        /// Finds the key by taking the node's value at byte 16 and reading its first int through
        /// IntTreeKeyOf.
        /// </summary>
        internal static unsafe int* IntTreeNodeKey(std.IntTree* self, std.IntNode* _Pnode) {
            return IntTreeKeyOf(self, IntNodeValue(_Pnode));
        }

        /// <summary>
        /// Returns result unchanged; the int comparator holds no state to copy.
        /// </summary>
        internal static unsafe std.IntLess* GetIntTreeKeyCompare(std.IntTreeComp* self, std.IntLess* result) {
            return result;
        }

        internal static unsafe std.IntNodeAllocator* GetIntNodeAllocator(std.IntTreeVal* self, std.IntNodeAllocator* result) {
            InitIntNodeAllocator(result);
            return result;
        }

        internal static unsafe void DeallocateIntNode(std.IntNodeAllocator* self, std.IntNode* _Ptr, uint _Count) {
            DeallocateIntNodeBase((std.IntNodeAllocatorBase*)self, _Ptr, _Count);
        }

        internal static unsafe sbyte* IntNodeColor(std.IntNode* _Pnode) {
            return (sbyte*)((byte*)_Pnode + 12);
        }

        internal static unsafe sbyte* IntNodeIsNil(std.IntNode* _Pnode) {
            return (sbyte*)((byte*)_Pnode + 13);
        }

        internal static unsafe std.IntNode** IntNodeParent(std.IntNode* _Pnode) {
            return (std.IntNode**)((byte*)_Pnode + 4);
        }

        internal static unsafe std.IntNode** IntNodeRight(std.IntNode* _Pnode) {
            return (std.IntNode**)((byte*)_Pnode + 8);
        }

        internal static unsafe std.IntNode* IntTreeMax(std.IntNode* _Pnode) {
            while (*IntNodeIsNil(*IntNodeRight(_Pnode)) == 0) {
                _Pnode = *IntNodeRight(_Pnode);
            }
            return _Pnode;
        }

        internal static unsafe std.IntNode* IntTreeMin(std.IntNode* _Pnode) {
            while (*IntNodeIsNil(*IntNodeLeft(_Pnode)) == 0) {
                _Pnode = *IntNodeLeft(_Pnode);
            }
            return _Pnode;
        }

        /// <summary>
        /// In-order successor on the int tree, with the same end and climbing rules as
        /// IncrementTreeIterator.
        /// </summary>
        internal static unsafe std.IntTreeIterator* IncrementIntTreeIterator(std.IntTreeIterator* self) {
            std.IntNode** current = (std.IntNode**)((byte*)self + 8);
            if (*IntNodeIsNil(*current) == 0) {
                if (*IntNodeIsNil(*IntNodeRight(*current)) == 0) {
                    *current = IntTreeMin(*IntNodeRight(*current));
                } else {
                    std.IntNode* parent;
                    while (true) {
                        parent = *IntNodeParent(*current);
                        if (*IntNodeIsNil(parent) != 0 || *current != *IntNodeRight(parent)) {
                            break;
                        }
                        *current = parent;
                    }
                    *current = parent;
                }
            }
            return self;
        }

        internal static unsafe std.IntNode* GetIntIteratorNode(std.IntTreeIterator* self) {
            return *(std.IntNode**)((byte*)self + 8);
        }

        internal static unsafe std.IntIteratorBase* ConstructIntMapIteratorBase(std.IntIteratorBase* self) {
            ConstructIterator((std._Iterator_base12*)self);
            return self;
        }

        internal static unsafe int* IntTreeKeyOf(std.IntTree* self, std.IntMapValue* _Val) {
            return IntMapValueKey(_Val);
        }

        internal static unsafe std.IntNodeAllocator* InitIntNodeAllocator(std.IntNodeAllocator* self) {
            InitIntNodeAllocatorBase((std.IntNodeAllocatorBase*)self);
            return self;
        }

        /// <summary>
        /// Frees one node with delete whatever the count.
        /// </summary>
        internal static unsafe void DeallocateIntNodeBase(std.IntNodeAllocatorBase* self, std.IntNode* _Ptr, uint unused) {
            delete(_Ptr);
        }

        internal static unsafe std.IntNodeAllocatorBase* InitIntNodeAllocatorBase(std.IntNodeAllocatorBase* self) {
            return self;
        }

        internal static unsafe float* ForwardFloat(float* _Arg) {
            return _Arg;
        }

        internal static unsafe Coord* ForwardCoord(Coord* _Arg) {
            return _Arg;
        }

        internal static unsafe std.CoordMapValue* ForwardMapValueArg(std.CoordMapValue* _Arg) {
            return _Arg;
        }

        internal static unsafe std.DistancePair* ForwardDistancePair(std.DistancePair* _Arg) {
            return _Arg;
        }

        internal static unsafe void DestroyMapValueBase(std.CoordNodeAllocatorBase* _Al, std.CoordMapValue* _Ptr) {
            DestroyMapValueCore(_Al, _Ptr);
        }

        internal static unsafe std.ProxyAllocatorBase* ConvertNodeAllocatorBase(std.ProxyAllocatorBase* self, std.CoordNodeAllocatorBase* other) {
            return self;
        }

        internal static unsafe void DestroyNodePointerBase(std.CoordNodeAllocatorBase* _Al, std.CoordNode** _Ptr) {
            DestroyNodePointerCore(_Al, _Ptr);
        }

        internal static unsafe std.CoordNode** ForwardNodePointerArg(std.CoordNode** _Arg) {
            return _Arg;
        }

        internal static unsafe void ConstructNodePointerBase(std.CoordNodeAllocatorBase* _Al, std.CoordNode** _Ptr, std.CoordNode** value) {
            ConstructPointer(_Al, _Ptr, ForwardNodePointerArg(value));
        }

        internal static unsafe std.IntMapValue* ForwardIntMapValue(std.IntMapValue* _Val) {
            return _Val;
        }

        internal static unsafe void DestroyIntMapValue(std.IntNodeAllocator* self, std.IntMapValue* _Ptr) {
            DestroyIntMapValueBase((std.IntNodeAllocatorBase*)self, _Ptr);
        }

        /// <summary>
        /// The key is the first field of the value, so the key pointer equals the value pointer.
        /// </summary>
        internal static unsafe int* IntMapValueKey(std.IntMapValue* _Val) {
            return (int*)_Val;
        }

        /// <summary>
        /// The int map is destroyed as its underlying tree through DestroyTree.
        /// </summary>
        internal static unsafe void DestroyIntMap(std.IntMap* self) {
            DestroyTree((std.IntTree*)self);
        }

        internal static unsafe void DestroyIntTreeComp(std.IntTreeComp* self) {
            DestroyIntTreeAlloc((std.IntTreeAlloc*)self);
        }

        internal static unsafe void DestroyIntTreeAlloc(std.IntTreeAlloc* self) {
            DestroyTreeVal((std.IntTreeVal*)self);
        }

        internal static unsafe std.IntTree* ConstructIntTree(std.IntTree* self, std.IntLess* _Parg, std.IntMapAllocator* _Al) {
            ConstructIntTreeComp((std.IntTreeComp*)self, _Parg, _Al);
            return self;
        }

        internal static unsafe std.IntMapAllocator* ConstructIntTreeAllocator(std.IntMapAllocator* self) {
            return self;
        }

        internal static unsafe void ReleaseIntTreeContainer(std.IntTreeContainer* self) {
            DestroyContainer((std._Container_base12*)self);
        }

        internal static unsafe std.IntTreeComp* ConstructIntTreeComp(std.IntTreeComp* self, std.IntLess* unused, std.IntMapAllocator* _Al) {
            ConstructIntTreeAlloc((std.IntTreeAlloc*)self, _Al);
            return self;
        }

        internal static unsafe std.IntTreeAlloc* ConstructIntTreeAlloc(std.IntTreeAlloc* self, std.IntMapAllocator* _Al) {
            ConstructTreeVal((std.IntTreeVal*)self, _Al);
            return self;
        }

        internal static unsafe std.IntNode* AllocateIntNodes(std.IntNodeAllocator* self, uint _Count) {
            return AllocateIntNodesBase((std.IntNodeAllocatorBase*)self, _Count);
        }

        internal static unsafe std.IntNode* AllocateIntNodesBase(std.IntNodeAllocatorBase* self, uint _Count) {
            return AllocateIntNodeArray(_Count, null);
        }

        internal static unsafe void DestroyMapValueCore(std.CoordNodeAllocatorBase* self, std.CoordMapValue* _Ptr) {
        }

        internal static unsafe void DestroyNodePointerCore(std.CoordNodeAllocatorBase* self, std.CoordNode** _Ptr) {
        }

        internal static unsafe void DestroyIntMapValueBase(std.IntNodeAllocatorBase* _Al, std.IntMapValue* _Ptr) {
            Destroy(_Al, _Ptr);
        }

        internal static unsafe std.IntMapIterator* ForwardIntMapIterator(std.IntMapIterator* _Arg) {
            return _Arg;
        }

        /// <summary>
        /// Unlike ConvertNodeAllocator, this goes through ConstructAllocator with the int node
        /// allocator; self is returned.
        /// </summary>
        internal static unsafe std.ProxyAllocator* ConvertIntNodeAllocator(std.ProxyAllocator* self, std.IntNodeAllocator* _Right) {
            ConstructAllocator((std.ProxyAllocatorBase*)self, (std.IntNodeAllocatorBase*)_Right);
            return self;
        }

        internal static unsafe std.IntNode** ForwardIntNodePointer(std.IntNode** _Val) {
            return _Val;
        }

        internal static unsafe void DestroyIntNodePointer(std.IntNodeAllocator* self, std.IntNode** _Ptr) {
            Destroy((std.IntNodeAllocatorBase*)self, _Ptr);
        }

        internal static unsafe void ConstructIntNodePointer(std.IntNodeAllocator* self, std.IntNode** _Ptr, std.IntNode** value) {
            Construct((std.IntNodeAllocatorBase*)self, _Ptr, Forward(value));
        }

        internal static unsafe std.IntNode* AllocateIntNodeArray(uint _Count, std.IntNode* unused) {
            void* memory = null;
            if (_Count != 0u) {
                if (178956970u >= _Count) {
                    memory = @new(_Count * 24u);
                }
                if (memory == null) {
                    ThrowBadAlloc();
                }
            }
            return (std.IntNode*)memory;
        }

        /// <summary>
        /// Key extraction passes the stored value to KeyOf; the tree is ordered by this float.
        /// </summary>
        internal static unsafe float* MapKeyOf(std.CoordTree* self, std.CoordMapValue* _Val) {
            return KeyOf(_Val);
        }

        internal static unsafe float* MapNodeKey(std.CoordTree* self, std.CoordNode* _Pnode) {
            return MapKeyOf(self, NodeValue(_Pnode));
        }

        /// <summary>
        /// Returns result untouched; the float less-than comparator carries no state.
        /// </summary>
        internal static unsafe std.FloatLess* GetMapKeyCompare(std.CoordTreeComp* self, std.FloatLess* result) {
            return result;
        }

        /// <summary>
        /// Advances by casting to the const iterator and calling its increment; self is returned so
        /// calls can be chained.
        /// </summary>
        internal static unsafe std.CoordMapIterator* IncrementMapIterator(std.CoordMapIterator* self) {
            IncrementMapConstIterator((std.CoordMapConstIterator*)self);
            return self;
        }
    }
