    using System.Runtime.InteropServices;

    internal partial class Module1 {
        [DllImport("msvcrt.dll", EntryPoint = "sqrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        internal static extern double sqrt(double value);

        internal static unsafe std.ex* AllocateEntries(std.fb* self, uint _Count) {
            return AllocateEntriesBase((std.fd*)self, _Count);
        }

        internal static unsafe std._Container_proxy* AllocateContainerProxies(std.fj* self, uint _Count) {
            return ane((std.eo*)self, _Count);
        }

        internal static unsafe std.ex* AllocateEntriesBase(std.fd* self, uint _Count) {
            return AllocateEntryArray(_Count, null);
        }

        internal static unsafe void DestroyCharPointer(std.dy* self, sbyte** _Ptr) {
        }

        internal static unsafe sbyte* ForwardChars(sbyte* _Arg) {
            return _Arg;
        }

        internal static unsafe void DestroyEntryValue(std.fd* _Al, std.ev* _Ptr) {
            DestroyEntryValueBase(_Al, _Ptr);
        }

        internal static unsafe int* ForwardInt(int* _Arg) {
            return _Arg;
        }

        internal static unsafe std.eq* ForwardEqValue(std.eq* _Arg) {
            return _Arg;
        }

        internal static unsafe std.fj* ConvertEntryAllocator(std.fj* self, std.fb* _Right) {
            ConvertEntryAllocatorBase((std.eo*)self, (std.fd*)_Right);
            return self;
        }

        internal static unsafe void DestroyContainerProxy(std.fj* self, std._Container_proxy* _Ptr) {
            DestroyContainerProxyBase((std.eo*)self, _Ptr);
        }

        internal static unsafe std.ex** ForwardEntryPointer(std.ex** _Val) {
            return _Val;
        }

        internal static unsafe void DestroyEntryPointer(std.fb* self, std.ex** _Ptr) {
            DestroyEntryPointerBase((std.fd*)self, _Ptr);
        }

        internal static unsafe void ConstructContainerProxy(std.fj* self, std._Container_proxy* _Ptr, std._Container_proxy* value) {
            ConstructContainerProxyBase((std.eo*)self, _Ptr, aqa(value));
        }

        internal static unsafe void ConstructEntryPointer(std.fb* self, std.ex** _Ptr, std.ex** value) {
            ConstructEntryPointerBase((std.fd*)self, _Ptr, ForwardEntryPointerArg(value));
        }

        internal static unsafe std.ex* AllocateEntryArray(uint _Count, std.ex* unused) {
            void* memory = null;
            // A count of zero returns null without allocating and without calling bvr. Callers
            // must accept null for an empty request.
            if (_Count != 0u) {
                // 178956970 is 4294967295/24 rounded down, the largest count whose byte size of
                // 24*count still fits in a uint. A larger count skips @new, leaves memory null and
                // falls through to bvr.
                if (178956970u >= _Count) {
                    memory = @new(_Count * 24u);
                }
                // bvr is reached both when the count is too large and when @new returns null.
                if (memory == null) {
                    bvr();
                }
            }
            return (std.ex*)memory;
        }

        internal static unsafe void DestroyEntryValueBase(std.fd* self, std.ev* _Ptr) {
        }

        internal static unsafe std.eo* ConvertEntryAllocatorBase(std.eo* self, std.fd* other) {
            return self;
        }

        internal static unsafe void DestroyContainerProxyBase(std.eo* _Al, std._Container_proxy* _Ptr) {
            anw(_Al, _Ptr);
        }

        internal static unsafe void DestroyEntryPointerBase(std.fd* _Al, std.ex** _Ptr) {
            DestroyEntryPointerCore(_Al, _Ptr);
        }

        internal static unsafe void ConstructContainerProxyBase(std.eo* _Al, std._Container_proxy* _Ptr, std._Container_proxy* value) {
            anv(_Al, _Ptr, aqa(value));
        }

        internal static unsafe std.ex** ForwardEntryPointerArg(std.ex** _Arg) {
            return _Arg;
        }

        internal static unsafe void ConstructEntryPointerBase(std.fd* _Al, std.ex** _Ptr, std.ex** value) {
            asd(_Al, _Ptr, ForwardEntryPointerArg(value));
        }

        internal static unsafe void DestroyEntryPointerCore(std.fd* self, std.ex** _Ptr) {
        }

        internal static void InitializeSquare() {
            yx = (float)((double)zg * zg);
        }

        /// <summary>
        /// Squares in double and rounds once to float.
        /// </summary>
        internal static float SQR(float x) {
            return (float)((double)x * x);
        }

        /// <summary>
        /// Returns y when the values are equal or when either one is NaN.
        /// </summary>
        internal static float min(float x, float y) {
            if (x < y) {
                return x;
            }
            return y;
        }

        /// <summary>
        /// Writes i to the first int and j to the second, at offsets 0 and 4.
        /// </summary>
        internal static unsafe Coord* CoordConstruct(Coord* self, int i_, int j_) {
            *(int*)self = i_;
            *(int*)((byte*)self + 4) = j_;
            return self;
        }

        internal static unsafe Coord* CoordConstruct(Coord* self) {
            return self;
        }

        /// <summary>
        /// The float is widened to double for the native sqrt, then narrowed again.
        /// </summary>
        internal static float sqrtf(float _X) {
            return (float)sqrt((double)_X);
        }

        internal static float sqrt(float _X) {
            return sqrtf(_X);
        }

        internal static unsafe bool IntEquals(int* _Left, int* _Right) {
            return *_Left == *_Right;
        }

        internal static int NegativeOne() {
            return -1;
        }

        internal static unsafe bool IsZeroAt(FLAGS* flags, int i, int j) {
            return *Pixel((dx*)flags, i, j) == 0;
        }

        /// <summary>
        /// Reads the int stored at offset 16 of the flags block.
        /// </summary>
        internal static unsafe int GetFlagsValue(FLAGS* flags) {
            return *(int*)((byte*)flags + 16);
        }

        internal static unsafe void DestroyMap(std.hx* self) {
            atj((std.ic*)self);
        }

        internal static unsafe void DestroyMapIterator(std.hy* self) {
            DestroyMapConstIterator((std.hz*)self);
        }

        internal static unsafe std.hy* AssignMapIterator(std.hy* self, std.hy* other) {
            AssignMapConstIterator((std.hz*)self, (std.hz*)other);
            return self;
        }

        internal static unsafe void DestroyMapConstIterator(std.hz* self) {
            DestroyMapTreeIterator((std.ia*)self);
        }

        internal static unsafe std.hz* AssignMapConstIterator(std.hz* self, std.hz* other) {
            AssignMapTreeIterator((std.ia*)self, (std.ia*)other);
            return self;
        }

        internal static unsafe void DestroyMapTreeIterator(std.ia* self) {
            DestroyMapIteratorBase((std.ib*)self);
        }

        /// <summary>
        /// The base part is copied first, and then the node pointer at offset 8. A copy that skips
        /// either part leaves the iterator pointing at a different node or registration than its
        /// source.
        /// </summary>
        internal static unsafe std.ia* AssignMapTreeIterator(std.ia* self, std.ia* other) {
            AssignMapIteratorBase((std.ib*)self, (std.ib*)other);
            *(int*)((byte*)self + 8) = *(int*)((byte*)other + 8);
            return self;
        }

        internal static unsafe void DestroyMapIteratorBase(std.ib* self) {
            ajj((std._Iterator_base12*)self);
        }

        internal static unsafe std.ib* AssignMapIteratorBase(std.ib* self, std.ib* other) {
            aji((std._Iterator_base12*)self, (std._Iterator_base12*)other);
            return self;
        }

        /// <summary>
        /// Updates *result with the arrival value implied by the two axis neighbours, assuming unit
        /// grid spacing and unit speed. A neighbour counts only when its state is 1 or 3. *result
        /// is only ever lowered, so the caller must seed it, for example with a large value. If
        /// neither state counts, *result is left unchanged.
        /// </summary>
        internal static unsafe void UpdateFromNeighbours(FastMarchingMethod* method, int stateX, int stateY, float valueX, float valueY, float* result) {
            // When only one axis counts, the update collapses to the one-dimensional value+1, and
            // the other value is ignored.
            if (stateX == 1 || stateX == 3) {
                if (stateY == 1 || stateY == 3) {
                    // Comes from solving (u-a)^2 + (u-b)^2 = 1. Its roots are (a+b ±
                    // sqrt(2-(a-b)^2))/2, so this is the discriminant after factoring. Example:
                    // a=0, b=1 gives 2-1 = 1.
                    float discriminant = (float)(2.0 - SQR(valueX - valueY));
                    // A negative discriminant means the two values differ by more than sqrt(2), so
                    // no two-sided solution exists. The only effect is to increment the int at
                    // offset 40 of method. The one-sided update is not used as a fallback in that
                    // case.
                    if (discriminant >= 0f) {
                        float root = sqrt(discriminant);
                        // Tries the smaller root first. With a=b=0 this gives (0-1.414)/2 =
                        // -0.707, which fails the check below.
                        float candidate = (float)(((double)valueX + valueY - root) / 2.0);
                        // An accepted value must not be below either neighbour, so information
                        // flows only from smaller to larger values. It must also improve on the
                        // current *result.
                        if (candidate >= valueX && candidate >= valueY && candidate < *result) {
                            *result = candidate;
                        } else {
                            // Adding root to (a+b-root)/2 once gives the larger root,
                            // (a+b+root)/2. For a=b=0 that is 0.707. For a=0, b=1 it is 1.0, which
                            // equals the one-sided 0+1.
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
            } else if (stateY == 1 || stateY == 3) {
                *result = min(*result, (float)(1.0 + valueY));
            }
        }

        internal static unsafe std.hz* CopyMapConstIterator(std.hz* self, std.hz* other) {
            ate((std.ia*)self, (std.ia*)other);
            return self;
        }

        internal static unsafe std.ib* CopyMapIteratorBase(std.ib* self, std.ib* other) {
            ajh((std._Iterator_base12*)self, (std._Iterator_base12*)other);
            return self;
        }

        internal static unsafe std.ie* DereferenceMapIterator(std.hy* self) {
            return aum((std.hz*)self);
        }

        internal static unsafe void DestroyTreeComp(std.ig* self) {
            DestroyTreeAlloc((std.ih*)self);
        }

        internal static unsafe void DestroyTreeAlloc(std.ih* self) {
            aua((std.ik*)self);
        }

        internal static unsafe std.ic* ConstructTree(std.ic* self, std.hv* _Parg, std.ii* _Al) {
            ConstructTreeComp((std.ig*)self, _Parg, _Al);
            return self;
        }

        /// <summary>
        /// The head node's left link holds the smallest node and its right link the largest. Its
        /// parent link is the root.
        /// </summary>
        internal static unsafe std.ij** TreeLeftmost(std.ic* self) {
            return NodeLeft(*(std.ij**)((byte*)self + 4));
        }

        /// <summary>
        /// Left rotation around _Wherenode. Its right child takes its place, and that child's old
        /// left subtree becomes _Wherenode's right subtree. Ordering is preserved, and colours are
        /// left for the caller to fix.
        /// </summary>
        internal static unsafe void RotateLeft(std.ic* self, std.ij* _Wherenode) {
            std.ij* pivot = *NodeRight(_Wherenode);
            *NodeRight(_Wherenode) = *NodeLeft(pivot);
            // Nil nodes share the head, so a parent pointer is written only into real nodes.
            // Writing into nil would corrupt the head's root link.
            if (*NodeIsNil(*NodeLeft(pivot)) == 0) {
                *NodeParent(*NodeLeft(pivot)) = _Wherenode;
            }
            *NodeParent(pivot) = *NodeParent(_Wherenode);
            // The root is stored as the head's parent. Replacing the root therefore goes through
            // TreeRoot rather than through a parent node's child slot.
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

        internal static unsafe std.ij** TreeRightmost(std.ic* self) {
            return NodeRight(*(std.ij**)((byte*)self + 4));
        }

        internal static unsafe std.ij** TreeRoot(std.ic* self) {
            return NodeParent(*(std.ij**)((byte*)self + 4));
        }

        /// <summary>
        /// Mirror image of RotateLeft. The left child is lifted, and its right subtree moves under
        /// _Wherenode's left.
        /// </summary>
        internal static unsafe void RotateRight(std.ic* self, std.ij* _Wherenode) {
            std.ij* pivot = *NodeLeft(_Wherenode);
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

        internal static unsafe std.ii* ConstructNodeAllocator(std.ii* self) {
            return self;
        }

        internal static unsafe std.il* GetNodeAllocator(std.ik* self, std.il* result) {
            InitNodeAllocator(result);
            return result;
        }

        internal static unsafe void DeallocateNode(std.il* self, std.ij* _Ptr, uint _Count) {
            DeallocateNodeBase((std.ip*)self, _Ptr, _Count);
        }

        /// <summary>
        /// Node layout: left at 0, parent at 4, right at 8, a colour byte at 12, an is-nil byte at
        /// 13 and the value from 16. The int-keyed nodes use the same offsets.
        /// </summary>
        internal static unsafe sbyte* NodeColor(std.ij* _Pnode) {
            return (sbyte*)((byte*)_Pnode + 12);
        }

        internal static unsafe sbyte* NodeIsNil(std.ij* _Pnode) {
            return (sbyte*)((byte*)_Pnode + 13);
        }

        internal static unsafe std.ij** NodeLeft(std.ij* _Pnode) {
            return (std.ij**)_Pnode;
        }

        internal static unsafe std.ij** NodeParent(std.ij* _Pnode) {
            return (std.ij**)((byte*)_Pnode + 4);
        }

        internal static unsafe std.ij** NodeRight(std.ij* _Pnode) {
            return (std.ij**)((byte*)_Pnode + 8);
        }

        /// <summary>
        /// The stored value begins right after the 16-byte link, colour and nil header.
        /// </summary>
        internal static unsafe std.ie* NodeValue(std.ij* _Pnode) {
            return (std.ie*)((byte*)_Pnode + 16);
        }

        internal static unsafe std.ij* TreeMax(std.ij* _Pnode) {
            // Expects a real node. It follows right links until the next child is nil and returns
            // the last real node reached.
            while (*NodeIsNil(*NodeRight(_Pnode)) == 0) {
                _Pnode = *NodeRight(_Pnode);
            }
            return _Pnode;
        }

        /// <summary>
        /// Expects a real node, and walks left links to the smallest key under it.
        /// </summary>
        internal static unsafe std.ij* TreeMin(std.ij* _Pnode) {
            while (*NodeIsNil(*NodeLeft(_Pnode)) == 0) {
                _Pnode = *NodeLeft(_Pnode);
            }
            return _Pnode;
        }

        internal static unsafe std.hy* ConstructMapIterator(std.hy* self, std.ij* _Pnode, std.io* _Plist) {
            ConstructMapConstIterator((std.hz*)self, _Pnode, _Plist);
            return self;
        }

        /// <summary>
        /// The iterator's current node is kept at offset 8, after the base part.
        /// </summary>
        internal static unsafe std.ij* GetIteratorNode(std.ia* self) {
            return *(std.ij**)((byte*)self + 8);
        }

        /// <summary>
        /// The sentry counts as ok when the byte at offset 4 is non-zero.
        /// </summary>
        internal static unsafe bool SentryIsOk(std.dp.sentry* self) {
            return *((byte*)self + 4) != 0;
        }

        internal static unsafe void ReleaseTreeContainer(std.io* self) {
            bvg((std._Container_base12*)self);
        }

        internal static unsafe std.ig* ConstructTreeComp(std.ig* self, std.hv* unused, std.ii* _Al) {
            ConstructTreeAlloc((std.ih*)self, _Al);
            return self;
        }

        internal static unsafe std.il* InitNodeAllocator(std.il* self) {
            InitNodeAllocatorBase((std.ip*)self);
            return self;
        }

        /// <summary>
        /// The count is ignored because each node is released with a single delete.
        /// </summary>
        internal static unsafe void DeallocateNodeBase(std.ip* self, std.ij* _Ptr, uint unused) {
            delete((void*)_Ptr);
        }

        internal static unsafe std.hz* ConstructMapConstIterator(std.hz* self, std.ij* _Pnode, std.io* _Plist) {
            ate((std.ia*)self, _Pnode, _Plist);
            return self;
        }

        /// <summary>
        /// Moves to the in-order successor. If there is a right subtree, it goes to that subtree's
        /// minimum. Otherwise it climbs while the current node is a right child. Past the largest
        /// node it stops on the head, whose is-nil byte is set. Starting on the head leaves the
        /// iterator unchanged.
        /// </summary>
        internal static unsafe std.ia* IncrementTreeIterator(std.ia* self) {
            std.ij** current = (std.ij**)((byte*)self + 8);
            if (*NodeIsNil(*current) == 0) {
                if (*NodeIsNil(*NodeRight(*current)) == 0) {
                    *current = TreeMin(*NodeRight(*current));
                } else {
                    std.ij* parent;
                    while (true) {
                        parent = *NodeParent(*current);
                        // The loop must also stop at a nil parent. Without that check, climbing
                        // from the root would read through the head.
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
        /// atx and avf run while the root pointer is still set; resetting it first would lose the
        /// nodes to be released. Afterwards root, leftmost and rightmost all point back to the
        /// head, which is the empty-tree state. The count at offset 8 is then zeroed.
        /// </summary>
        internal static unsafe void ClearTree(std.ic* self) {
            atx(self, self, null);
            avf(self, *TreeRoot(self));
            std.ij* head = *(std.ij**)((byte*)self + 4);
            *TreeRoot(self) = head;
            *TreeLeftmost(self) = head;
            *TreeRightmost(self) = head;
            *(int*)((byte*)self + 8) = 0;
        }

        internal static unsafe std.ih* ConstructTreeAlloc(std.ih* self, std.ii* _Al) {
            avg((std.ik*)self, _Al);
            return self;
        }

        internal static unsafe std.ip* InitNodeAllocatorBase(std.ip* self) {
            return self;
        }

        internal static unsafe bool MapConstIteratorNotEqual(std.hz* self, std.hz* _Right) {
            return !ato(self, _Right);
        }

        internal static unsafe std.ib* ConstructMapIteratorBase(std.ib* self) {
            ajh((std._Iterator_base12*)self);
            return self;
        }

        internal static unsafe std.ij* AllocateNodes(std.il* self, uint _Count) {
            return AllocateNodesBase((std.ip*)self, _Count);
        }

        internal static unsafe std.ij* AllocateNodesBase(std.ip* self, uint _Count) {
            return AllocateNodeArray(_Count, (std.ij*)null);
        }

        /// <summary>
        /// Returns the 12-byte cell at (x, y), reflecting coordinates that fall outside the grid.
        /// The grid header holds width at offset 0, height at 4 and the cell pointer at 8. Cells
        /// are stored row by row, so the address is cells + (y*width + x)*12.
        /// </summary>
        internal static unsafe std.hy* MirroredElementAt(iq* grid, int x, int y) {
            int width = *(int*)grid;
            int height = *(int*)((byte*)grid + 4);
            // The two sides reflect differently. Below zero the edge cell is not repeated (x=-1
            // maps to 1, x=-2 to 2). At or past width the edge cell is repeated (with width 5, x=5
            // maps to 4 and x=6 to 3). Only one reflection is applied. Inputs below -(width-1) or
            // at 2*width or above still land outside the grid, and the same holds for y.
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
            byte* cells = *(byte**)((byte*)grid + 8);
            return (std.hy*)(cells + y * width * 12 + x * 12);
        }

        internal static unsafe std.ir* ConstructDistancePair(std.ir* self, float* _Val1, Coord* _Val2) {
            ayj(self, ForwardFloat(_Val1), ForwardCoord(_Val2));
            return self;
        }

        internal static unsafe std.ie* ForwardMapValue(std.ie* _Val) {
            return _Val;
        }

        internal static unsafe void DestroyMapValue(std.il* self, std.ie* _Ptr) {
            DestroyMapValueBase((std.ip*)self, _Ptr);
        }

        internal static unsafe std.fj* ConvertNodeAllocator(std.fj* self, std.il* _Right) {
            ConvertNodeAllocatorBase((std.eo*)self, (std.ip*)_Right);
            return self;
        }

        internal static unsafe std.ij** ForwardNodePointer(std.ij** _Val) {
            return _Val;
        }

        internal static unsafe void DestroyNodePointer(std.il* self, std.ij** _Ptr) {
            DestroyNodePointerBase((std.ip*)self, _Ptr);
        }

        internal static unsafe void ConstructNodePointer(std.il* self, std.ij** _Ptr, std.ij** value) {
            ConstructNodePointerBase((std.ip*)self, _Ptr, ForwardNodePointerArg(value));
        }

        internal static unsafe std.ij* AllocateNodeArray(uint _Count, std.ij* unused) {
            void* memory = null;
            if (_Count != 0u) {
                // 153391689 is 4294967295/28 rounded down, so 28*count cannot wrap. The 28 bytes
                // are the node header up to offset 16 plus the 12-byte value.
                if (153391689u >= _Count) {
                    memory = @new(_Count * 28u);
                }
                if (memory == null) {
                    bvr();
                }
            }
            return (std.ij*)memory;
        }

        internal static unsafe void DestroyIntMapIterator(std.it* self) {
            DestroyIntMapConstIterator((std.iv*)self);
        }

        internal static unsafe void DestroyMapIteratorWrapper(std.iu* self) {
            DestroyMapIterator((std.hy*)self);
        }

        internal static unsafe std.hy* CopyMapIterator(std.hy* self, std.hy* other) {
            CopyMapConstIterator((std.hz*)self, (std.hz*)other);
            return self;
        }

        internal static unsafe void DestroyIntMapConstIterator(std.iv* self) {
            DestroyIntMapTreeIterator((std.iw*)self);
        }

        internal static unsafe void DestroyIntMapTreeIterator(std.iw* self) {
            DestroyIntMapIteratorBase((std.ix*)self);
        }

        internal static unsafe void DestroyIntMapIteratorBase(std.ix* self) {
            ajj((std._Iterator_base12*)self);
        }

        internal static unsafe std.hy* ConstructMapIterator(std.hy* self) {
            ConstructMapConstIterator((std.hz*)self);
            return self;
        }

        internal static unsafe std.iz* DereferenceIntMapIterator(std.it* self) {
            return axb((std.iv*)self);
        }

        internal static unsafe bool IntMapConstIteratorNotEqual(std.iv* self, std.iv* _Right) {
            return !axc(self, _Right);
        }

        internal static unsafe std.it* CopyIntMapIterator(std.it* self, std.it* other) {
            CopyIntMapConstIterator((std.iv*)self, (std.iv*)other);
            return self;
        }

        internal static unsafe std.iv* CopyIntMapConstIterator(std.iv* self, std.iv* other) {
            awx((std.iw*)self, (std.iw*)other);
            return self;
        }

        internal static unsafe std.ix* CopyIntMapIteratorBase(std.ix* self, std.ix* other) {
            ajh((std._Iterator_base12*)self, (std._Iterator_base12*)other);
            return self;
        }

        internal static unsafe std.jb** IntTreeLeftmost(std.iy* self) {
            return IntNodeLeft(*(std.jb**)((byte*)self + 4));
        }

        internal static unsafe std.hz* ConstructMapConstIterator(std.hz* self) {
            ate((std.ia*)self);
            return self;
        }

        internal static unsafe std.it* ConstructIntMapIterator(std.it* self, std.jb* _Pnode, std.jc* _Plist) {
            ConstructIntMapConstIterator((std.iv*)self, _Pnode, _Plist);
            return self;
        }

        internal static unsafe std.it* ConstructIntMapIterator(std.it* self) {
            axh((std.iv*)self);
            return self;
        }

        /// <summary>
        /// Same reset sequence as ClearTree for the int-keyed tree: release the nodes through the
        /// root first, then point all three head links at the head and zero the count.
        /// </summary>
        internal static unsafe void ClearIntTree(std.iy* self) {
            axn(self, self, null);
            axi(self, *IntTreeRoot(self));
            std.jb* head = *(std.jb**)((byte*)self + 4);
            *IntTreeRoot(self) = head;
            *IntTreeLeftmost(self) = head;
            *IntTreeRightmost(self) = head;
            *(int*)((byte*)self + 8) = 0;
        }

        internal static unsafe std.jb** IntNodeLeft(std.jb* _Pnode) {
            return (std.jb**)_Pnode;
        }

        internal static unsafe std.iz* IntNodeValue(std.jb* _Pnode) {
            return (std.iz*)((byte*)_Pnode + 16);
        }

        internal static unsafe std.iv* ConstructIntMapConstIterator(std.iv* self, std.jb* _Pnode, std.jc* _Plist) {
            awx((std.iw*)self, _Pnode, _Plist);
            return self;
        }

        /// <summary>
        /// Same rotation as RotateLeft, applied to the int-keyed tree, which uses the same link
        /// offsets.
        /// </summary>
        internal static unsafe void IntTreeRotateLeft(std.iy* self, std.jb* _Wherenode) {
            std.jb* pivot = *IntNodeRight(_Wherenode);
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

        internal static unsafe std.jb** IntTreeRightmost(std.iy* self) {
            return IntNodeRight(*(std.jb**)((byte*)self + 4));
        }

        internal static unsafe std.jb** IntTreeRoot(std.iy* self) {
            return IntNodeParent(*(std.jb**)((byte*)self + 4));
        }

        /// <summary>
        /// Same rotation as RotateRight, applied to the int-keyed tree.
        /// </summary>
        internal static unsafe void IntTreeRotateRight(std.iy* self, std.jb* _Wherenode) {
            std.jb* pivot = *IntNodeLeft(_Wherenode);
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

        internal static unsafe int* IntTreeNodeKey(std.iy* self, std.jb* _Pnode) {
            return IntTreeKeyOf(self, IntNodeValue(_Pnode));
        }

        internal static unsafe std.bj* GetIntTreeKeyCompare(std.jd* self, std.bj* result) {
            return result;
        }

        internal static unsafe std.jf* GetIntNodeAllocator(std.je* self, std.jf* result) {
            InitIntNodeAllocator(result);
            return result;
        }

        internal static unsafe void DeallocateIntNode(std.jf* self, std.jb* _Ptr, uint _Count) {
            DeallocateIntNodeBase((std.jh*)self, _Ptr, _Count);
        }

        internal static unsafe sbyte* IntNodeColor(std.jb* _Pnode) {
            return (sbyte*)((byte*)_Pnode + 12);
        }

        internal static unsafe sbyte* IntNodeIsNil(std.jb* _Pnode) {
            return (sbyte*)((byte*)_Pnode + 13);
        }

        internal static unsafe std.jb** IntNodeParent(std.jb* _Pnode) {
            return (std.jb**)((byte*)_Pnode + 4);
        }

        internal static unsafe std.jb** IntNodeRight(std.jb* _Pnode) {
            return (std.jb**)((byte*)_Pnode + 8);
        }

        internal static unsafe std.jb* IntTreeMax(std.jb* _Pnode) {
            while (*IntNodeIsNil(*IntNodeRight(_Pnode)) == 0) {
                _Pnode = *IntNodeRight(_Pnode);
            }
            return _Pnode;
        }

        internal static unsafe std.jb* IntTreeMin(std.jb* _Pnode) {
            while (*IntNodeIsNil(*IntNodeLeft(_Pnode)) == 0) {
                _Pnode = *IntNodeLeft(_Pnode);
            }
            return _Pnode;
        }

        /// <summary>
        /// Same successor step as IncrementTreeIterator, for the int-keyed tree.
        /// </summary>
        internal static unsafe std.iw* IncrementIntTreeIterator(std.iw* self) {
            std.jb** current = (std.jb**)((byte*)self + 8);
            if (*IntNodeIsNil(*current) == 0) {
                if (*IntNodeIsNil(*IntNodeRight(*current)) == 0) {
                    *current = IntTreeMin(*IntNodeRight(*current));
                } else {
                    std.jb* parent;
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

        internal static unsafe std.jb* GetIntIteratorNode(std.iw* self) {
            return *(std.jb**)((byte*)self + 8);
        }

        internal static unsafe std.ix* ConstructIntMapIteratorBase(std.ix* self) {
            ajh((std._Iterator_base12*)self);
            return self;
        }

        internal static unsafe int* IntTreeKeyOf(std.iy* self, std.iz* _Val) {
            return IntMapValueKey(_Val);
        }

        internal static unsafe std.jf* InitIntNodeAllocator(std.jf* self) {
            InitIntNodeAllocatorBase((std.jh*)self);
            return self;
        }

        /// <summary>
        /// The count is ignored here too, and each node is freed with delete.
        /// </summary>
        internal static unsafe void DeallocateIntNodeBase(std.jh* self, std.jb* _Ptr, uint unused) {
            delete((void*)_Ptr);
        }

        internal static unsafe std.jh* InitIntNodeAllocatorBase(std.jh* self) {
            return self;
        }

        internal static unsafe float* ForwardFloat(float* _Arg) {
            return _Arg;
        }

        internal static unsafe Coord* ForwardCoord(Coord* _Arg) {
            return _Arg;
        }

        internal static unsafe std.ie* ForwardMapValueArg(std.ie* _Arg) {
            return _Arg;
        }

        internal static unsafe std.ir* ForwardDistancePair(std.ir* _Arg) {
            return _Arg;
        }

        internal static unsafe void DestroyMapValueBase(std.ip* _Al, std.ie* _Ptr) {
            DestroyMapValueCore(_Al, _Ptr);
        }

        internal static unsafe std.eo* ConvertNodeAllocatorBase(std.eo* self, std.ip* other) {
            return self;
        }

        internal static unsafe void DestroyNodePointerBase(std.ip* _Al, std.ij** _Ptr) {
            DestroyNodePointerCore(_Al, _Ptr);
        }

        internal static unsafe std.ij** ForwardNodePointerArg(std.ij** _Arg) {
            return _Arg;
        }

        internal static unsafe void ConstructNodePointerBase(std.ip* _Al, std.ij** _Ptr, std.ij** value) {
            azw(_Al, _Ptr, ForwardNodePointerArg(value));
        }

        internal static unsafe std.iz* ForwardIntMapValue(std.iz* _Val) {
            return _Val;
        }

        internal static unsafe void DestroyIntMapValue(std.jf* self, std.iz* _Ptr) {
            DestroyIntMapValueBase((std.jh*)self, _Ptr);
        }

        /// <summary>
        /// The int key sits at the very start of the stored value, so the value pointer doubles as
        /// the key pointer.
        /// </summary>
        internal static unsafe int* IntMapValueKey(std.iz* _Val) {
            return (int*)_Val;
        }

        internal static unsafe void DestroyIntMap(std.jk* self) {
            ayz((std.iy*)self);
        }

        internal static unsafe void DestroyIntTreeComp(std.jd* self) {
            DestroyIntTreeAlloc((std.jl*)self);
        }

        internal static unsafe void DestroyIntTreeAlloc(std.jl* self) {
            azf((std.je*)self);
        }

        internal static unsafe std.iy* ConstructIntTree(std.iy* self, std.bj* _Parg, std.jm* _Al) {
            ConstructIntTreeComp((std.jd*)self, _Parg, _Al);
            return self;
        }

        internal static unsafe std.jm* ConstructIntTreeAllocator(std.jm* self) {
            return self;
        }

        internal static unsafe void ReleaseIntTreeContainer(std.jc* self) {
            bvg((std._Container_base12*)self);
        }

        internal static unsafe std.jd* ConstructIntTreeComp(std.jd* self, std.bj* unused, std.jm* _Al) {
            ConstructIntTreeAlloc((std.jl*)self, _Al);
            return self;
        }

        internal static unsafe std.jl* ConstructIntTreeAlloc(std.jl* self, std.jm* _Al) {
            azl((std.je*)self, _Al);
            return self;
        }

        internal static unsafe std.jb* AllocateIntNodes(std.jf* self, uint _Count) {
            return AllocateIntNodesBase((std.jh*)self, _Count);
        }

        internal static unsafe std.jb* AllocateIntNodesBase(std.jh* self, uint _Count) {
            return AllocateIntNodeArray(_Count, null);
        }

        internal static unsafe void DestroyMapValueCore(std.ip* self, std.ie* _Ptr) {
        }

        internal static unsafe void DestroyNodePointerCore(std.ip* self, std.ij** _Ptr) {
        }

        internal static unsafe void DestroyIntMapValueBase(std.jh* _Al, std.iz* _Ptr) {
            Destroy(_Al, _Ptr);
        }

        internal static unsafe std.it* ForwardIntMapIterator(std.it* _Arg) {
            return _Arg;
        }

        internal static unsafe std.fj* ConvertIntNodeAllocator(std.fj* self, std.jf* _Right) {
            ConstructAllocator((std.eo*)self, (std.jh*)_Right);
            return self;
        }

        internal static unsafe std.jb** ForwardIntNodePointer(std.jb** _Val) {
            return _Val;
        }

        internal static unsafe void DestroyIntNodePointer(std.jf* self, std.jb** _Ptr) {
            Destroy((std.jh*)self, _Ptr);
        }

        internal static unsafe void ConstructIntNodePointer(std.jf* self, std.jb** _Ptr, std.jb** value) {
            Construct((std.jh*)self, _Ptr, Forward(value));
        }

        internal static unsafe std.jb* AllocateIntNodeArray(uint _Count, std.jb* unused) {
            void* memory = null;
            if (_Count != 0u) {
                // Same limit as the 24-byte entry array: 178956970*24 stays within uint range.
                if (178956970u >= _Count) {
                    memory = @new(_Count * 24u);
                }
                if (memory == null) {
                    bvr();
                }
            }
            return (std.jb*)memory;
        }

        internal static unsafe float* MapKeyOf(std.ic* self, std.ie* _Val) {
            return KeyOf(_Val);
        }

        internal static unsafe float* MapNodeKey(std.ic* self, std.ij* _Pnode) {
            return MapKeyOf(self, NodeValue(_Pnode));
        }

        internal static unsafe std.hv* GetMapKeyCompare(std.ig* self, std.hv* result) {
            return result;
        }

        internal static unsafe std.hy* IncrementMapIterator(std.hy* self) {
            ban((std.hz*)self);
            return self;
        }
    }
