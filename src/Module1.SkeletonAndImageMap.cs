/*
 * Turns contour maps into a skeleton mask, and holds the low-level helpers the rest of the program
 * uses. comp_grad or comp_grad2 fills a gradient image from one or two contour maps, measuring
 * differences on a cycle of size length. postprocess then thresholds that image into skel and
 * records where the largest marked gradient lies. Alongside sit GLUT draw and reshape handlers,
 * image constructors, a red-black tree of int-to-Image* pairs with its iterators and allocator,
 * string, fpos and filebuf routines, and DLL-entry checks. The tree, string and filebuf code reads
 * fields at fixed byte offsets, so every routine touching the same object must agree on them.
 */
using System;
using std;

#pragma warning disable 109
internal unsafe partial class Module1
{

/// <summary>
/// Distance between two values on a cycle of size length, given their difference cd: the shorter of
/// going forward by |cd| or wrapping the other way. With length 100, cd 90 gives min(90, 10) = 10
/// and cd -30 gives 30. The outer Abs keeps the second term positive when |cd| exceeds length, so
/// cd 130 gives min(130, 30) = 30.
/// </summary>
internal static float distance(int cd)
{
    return Math.Min(Math.Abs((float) cd), Math.Abs((float) ((double) length - Math.Abs((float) cd))));
}

/// <summary>
/// Always releases the image's contents through DestroyImage. The object itself is freed only when
/// bit 0 of flags is set. The same pointer is returned either way, so after a bit-0 call it must
/// not be dereferenced.
/// </summary>
internal static void* DeleteImage(Image* image, uint flags)
{
    DestroyImage(image);
    if ((flags & 1u) != 0)
    {
        delete(image);
    }
    return image;
}

/// <summary>
/// Same pattern as DeleteImage, for a FLAGS mask: contents always destroyed, object deleted only
/// when bit 0 of flags is set.
/// </summary>
internal static void* DeleteFlags(FLAGS* mask, uint flags)
{
    DestroyFlags(mask);
    if ((flags & 1u) != 0)
    {
        delete(mask);
    }
    return mask;
}

/// <summary>
/// Each pixel inside the mask forig gets the smaller forward-difference magnitude of the two
/// contour maps, or 0 when both exceed half of length (a jump that large is that run's seam); pixels
/// outside the mask are 0.
/// </summary>
internal static void comp_grad2(FLAGS* forig, Image* cnt1, Image* cnt2, Image* grad)
{
    // Any step larger than half the cycle counts as a seam crossing. With length 100 the threshold
    // is 50.
    float threshold = (float) (length / 2d);
    for (int i = 0; i < Height(grad); i++)
    {
        for (int j = 0; j < Width(grad); j++)
        {
            // Forward differences to the right and downward neighbours. m1 keeps whichever of the
            // two has the larger magnitude.
            float dx1 = *Pixel(cnt1, j + 1, i) - *Pixel(cnt1, j, i);
            float dy1 = *Pixel(cnt1, j, i + 1) - *Pixel(cnt1, j, i);
            float m1 = Math.Max(Math.Abs(dx1), Math.Abs(dy1));
            float dx2 = *Pixel(cnt2, j + 1, i) - *Pixel(cnt2, j, i);
            float dy2 = *Pixel(cnt2, j, i + 1) - *Pixel(cnt2, j, i);
            float m2 = Math.Max(Math.Abs(dx2), Math.Abs(dy2));
            float value;
            // A pixel is zeroed only when both maps jump past the threshold. With threshold 50, m1
            // 60 and m2 3 give 3, while m1 60 and m2 70 give 0.
            if (InShape(forig, j, i) && (!(m1 > threshold) || !(m2 > threshold)))
            value = Math.Min(m1, m2);
            else
            value = 0.0f;
            *Pixel(grad, j, i) = value;
        }
    }
}

/// <summary>
/// Single-map form of the gradient. Instead of discarding seam jumps, it folds each difference onto
/// the cycle with distance, so a wrap-around step counts as small.
/// </summary>
internal static void comp_grad(FLAGS* forig, Image* cnt, Image* grad)
{
    for (int i = 0; i < Height(grad); i++)
    {
        for (int j = 0; j < Width(grad); j++)
        {
            // The differences are cast to int before distance is applied, which truncates the
            // fractional part: 2.7 becomes 2, and -2.7 becomes -2.
            float dx = *Pixel(cnt, j + 1, i) - *Pixel(cnt, j, i);
            float dy = *Pixel(cnt, j, i + 1) - *Pixel(cnt, j, i);
            float value;
            // With length 100, dx 98 and dy -3 give distance 2 and distance 3, so the pixel gets
            // 3. Pixels outside forig are 0.
            if (InShape(forig, j, i))
            value = Math.Max(distance((int) dx), distance((int) dy));
            else
            value = 0.0f;
            *Pixel(grad, j, i) = value;
        }
    }
}

/// <summary>
/// Writes 1 into skel where grad exceeds level and 0 elsewhere. Among the marked pixels, it reports
/// the one with the largest gradient through maximp_pt[0] (column) and maximp_pt[1] (row).
/// </summary>
internal static void postprocess(Image* grad, Image* skel, float level, int* maximp_pt)
{
    // Because max_grad starts at 0, maximp_pt is written only if some marked pixel has a value
    // above 0. Otherwise the caller's values stay untouched, so the caller must initialise them.
    float max_grad = 0.0f;
    for (int i = 0; i < Height(grad); i++)
    {
        for (int j = 0; j < Width(grad); j++)
        {
            float val = *Pixel(grad, j, i);
            int mark;
            // float.MaxValue is marked even when level is float.MaxValue itself, since the strict
            // comparison below would reject it.
            if (val == float.MaxValue)
            mark = 1;
            else if (val > level)
            mark = 1;
            else
            mark = 0;
            *Pixel(skel, j, i) = mark;
            // The comparison is strict, so on a tie the first pixel in row-major scan order wins.
            // A float.MaxValue pixel beats every finite value.
            if ((mark == 1) && (val > max_grad))
            {
                maximp_pt[0] = j;
                maximp_pt[1] = i;
                max_grad = val;
            }
        }
    }
}

/// <summary>
/// Walks a NUL-terminated byte string and hands each character to glutBitmapCharacter with font id
/// 6. Each glyph is drawn at the current raster position, which GLUT advances after each one.
/// </summary>
internal static void glutDrawString(sbyte* s)
{
    while (*s != 0)
    {
        // Widening sbyte to int sign-extends, so bytes of 0x80 and above reach GLUT as negative
        // codes.
        int c = *s;
        glutBitmapCharacter(6, c);
        s += 1;
    }
}

/// <summary>
/// Sets the viewport to the whole window and loads an orthographic 2D projection mapping
/// (0,0)-(w,h), so drawing coordinates equal window pixels with the origin at the bottom left.
/// ReshapeWindow repeats these same steps.
/// </summary>
internal static void reshape_cb(int w, int h)
{
    glViewport(0, 0, w, h);
    glMatrixMode(5889);
    glLoadIdentity();
    gluOrtho2D(0.0, w, 0.0, h);
}

internal static std.basic_string* StringOperatorAssign(std.basic_string* str, sbyte* filename)
{
    return StringAssign(str, filename);
}

internal static bool SentryIsOk(std.basic_istream.sentry* sentry)
{
        // The byte at offset 4 of the sentry serves as its success flag: any nonzero value reads
        // as true.
        return *((byte*) sentry + 4) != 0;
}

/// <summary>
/// The grid's width is its first int and its height is the int at offset 4.
/// </summary>
internal static int Width(FloatIntMapGrid* pair)
{
        return *(int*) pair;
}

internal static int Height(FloatIntMapGrid* pair)
{
        return *(int*) ((byte*) pair + 4);
}

/// <summary>
/// The element count is the int at offset 8, reinterpreted as unsigned.
/// </summary>
internal static uint Size(std.FloatIntTree* self)
{
        return (uint) (*(int*) ((byte*) self + 8));
}

/// <summary>
/// Sets the offset to _Off and clears the file position and state. Because FposOffset adds the
/// first two fields, this position reports exactly _Off.
/// </summary>
internal static std.fpos* ConstructFpos(std.fpos* pos, long _Off)
{
        *(long*) pos = _Off;
        *(long*) ((byte*) pos + 8) = 0L;
        *(int*) ((byte*) pos + 16) = 0;
        return pos;
}

internal static std.basic_string* StringAppend(std.basic_string* str, uint _Count, sbyte _Ch)
{
        // Unsigned wrap: when the free room up to npos is not more than _Count, ThrowLengthError is called before
        // any append.
        if ((uint) ((int) npos - *(int*) ((byte*) str + 20)) <= _Count)
        {
                ThrowLengthError(str);
        }
        // A zero count returns the string unchanged, without calling StringGrow.
        if (0U < _Count)
        {
            uint newSize = (uint) (*(int*) ((byte*) str + 20)) + _Count;
            // When StringGrow reports false, nothing is written and the size stays as it was.
            if (StringGrow(str, newSize, false))
            {
                // Fills _Count copies of _Ch starting at the old size. Example: size 5, _Count 3
                // and '-' write indices 5 to 7, and the size becomes 8.
                AssignChars(str, (uint) (*(int*) ((byte*) str + 20)), _Count, _Ch);
                SetStringSize(str, newSize);
            }
        }
        return str;
}

internal static std.basic_string* StringAssign(std.basic_string* str, uint _Count, sbyte _Ch)
{
        // ThrowLengthError is called only when _Count equals npos exactly.
        if (_Count == npos)
        {
                ThrowLengthError(str);
        }
        // Replaces the whole contents. Example: _Count 4 with 'x' leaves "xxxx" and size 4. If
        // StringGrow returns false, the string is left as it was.
        if (StringGrow(str, _Count, false))
        {
            AssignChars(str, 0U, _Count, _Ch);
            SetStringSize(str, _Count);
        }
        return str;
}

/// <summary>
/// Each iterator level below constructs, destroys or assigns itself by casting to its base type and
/// delegating, ending at _Iterator_base12. Only levels that add fields write anything more.
/// </summary>
internal static void DestroyIterator(std.StringIterator* iter)
{
    DestroyIterator((std.StringConstIterator*) iter);
}

internal static void DestroyIterator(std.StringConstIterator* iter)
{
    DestroyIterator((std.StringIteratorBase*) iter);
}

internal static void DestroyIterator(std.OtherStringConstIterator* iter)
{
    DestroyIterator((std.OtherStringIteratorBase*) iter);
}

internal static std.StringIteratorBase* ConstructIterator(std.StringIteratorBase* self, std.StringIteratorBase* other)
{
    ConstructIterator((std._Iterator_base12*) self, (std._Iterator_base12*) other);
    return self;
}

internal static void DestroyIterator(std.StringIteratorBase* self)
{
    DestroyIterator((std._Iterator_base12*) self);
}

internal static std.OtherStringIteratorBase* ConstructIterator(std.OtherStringIteratorBase* self, std.OtherStringIteratorBase* other)
{
    ConstructIterator((std._Iterator_base12*) self, (std._Iterator_base12*) other);
    return self;
}

internal static void DestroyIterator(std.OtherStringIteratorBase* self)
{
    DestroyIterator((std._Iterator_base12*) self);
}

internal static std.StringIterator* ConstructIterator(std.StringIterator* self, sbyte* _Parg, std._Container_base12* _Pstring)
{
    ConstructIterator((std.StringConstIterator*) self, _Parg, _Pstring);
    return self;
}

internal static std.StringIterator* ConstructIterator(std.StringIterator* self, std.StringIterator* other)
{
    ConstructIterator((std.StringConstIterator*) self, (std.StringConstIterator*) other);
    return self;
}

internal static std.OtherStringIterator* ConstructIterator(std.OtherStringIterator* self, std.OtherStringIterator* other)
{
    ConstructIterator((std.OtherStringConstIterator*) self, (std.OtherStringConstIterator*) other);
    return self;
}

internal static std.StringIteratorBase* ConstructIterator(std.StringIteratorBase* self)
{
    ConstructIterator((std._Iterator_base12*) self);
    return self;
}

/// <summary>
/// Copy constructor. It copies width and height (the first two ints), allocates width × height
/// 4-byte elements, and copies the pixel data. The result owns its own buffer.
/// </summary>
internal static IntImage* ConstructImage(IntImage* self, IntImage* _Right)
{
        *(int*) self = *(int*) _Right;
        *((int*) self + 1) = *((int*) _Right + 1);
        int* data;
        int count = *(int*) _Right * *((int*) _Right + 1);
        // An empty image gets a null data pointer, and the memcpy below is skipped.
        if (count != 0)
        {
            uint elements = (uint) count;
            // Requests at most uint.MaxValue bytes: above 1073741823 elements, multiplying by 4
            // would no longer fit in 32 bits. Example: 1000 × 1000 = 1,000,000 elements asks for
            // 4,000,000 bytes.
            uint bytes = ((elements <= 1073741823U) ? elements * 4U : uint.MaxValue);
            data = (int*) NewArray(bytes);
        }
        else
        {
            data = null;
        }
        *(int**) ((byte*) self + 8) = data;
        if (*(int*) self * *((int*) self + 1) != 0)
        {
            memcpy(*(int**) ((byte*) self + 8), *(int**) ((byte*) _Right + 8), (uint) (*(int*) self * *((int*) self + 1) * 4));
        }
        return self;
}

/// <summary>
/// Float-pixel copy constructor, following the same steps as the IntImage version.
/// </summary>
internal static Image* ConstructImage(Image* self, Image* _Right)
{
        *(int*) self = *(int*) _Right;
        *((int*) self + 1) = *((int*) _Right + 1);
        float* data;
        int count = *(int*) _Right * *((int*) _Right + 1);
        if (count != 0)
        {
            uint elements = (uint) count;
            uint bytes = ((elements <= 1073741823U) ? elements * 4U : uint.MaxValue);
            data = (float*) NewArray(bytes);
        }
        else
        {
            data = null;
        }
        *(float**) ((byte*) self + 8) = data;
        if (*(int*) self * *((int*) self + 1) != 0)
        {
            memcpy(*(float**) ((byte*) self + 8), *(float**) ((byte*) _Right + 8), (uint) (*(int*) self * *((int*) self + 1) * 4));
        }
        return self;
}

/// <summary>
/// Sizes an nx × ny float image. The buffer is allocated but neither copied into nor filled here.
/// </summary>
internal static Image* ConstructImage(Image* self, int nx, int ny)
{
        *(int*) self = nx;
        *((int*) self + 1) = ny;
        float* data;
        int count = nx * ny;
        if (count != 0)
        {
            uint elements = (uint) count;
            uint bytes = ((elements <= 1073741823U) ? elements * 4U : uint.MaxValue);
            data = (float*) NewArray(bytes);
        }
        else
        {
            data = null;
        }
        *(float**) ((byte*) self + 8) = data;
        return self;
}

/// <summary>
/// Stores the flag, then requests a redraw so the next display pass uses the new mode.
/// </summary>
internal static void SetShowSkeleton(bool mode)
{
    showSkeleton = mode;
    glutPostRedisplay();
}

/// <summary>
/// Picks the reader by the type GetFileType reports for the name. Any other type yields null, so
/// callers must check the result.
/// </summary>
internal static Image* ReadImage(sbyte* filename)
{
    Image* img;
    sbyte* name = filename;
    switch (GetFileType(name))
    {
    case Image.FILE_TYPE.BMP:
        img = ReadBmp(name);
        break;
    case Image.FILE_TYPE.PGM:
        img = ReadPgm(name);
        break;
    case Image.FILE_TYPE.RAW:
        img = ReadRaw(name);
        break;
    case Image.FILE_TYPE.PPM:
        img = ReadPpm(name);
        break;
    default:
        img = null;
        break;
    }
    return img;
}

internal static void DestroyIterator(std.ImageMapIterator* iter)
{
    DestroyIterator((std.ImageMapConstIterator*) iter);
}

internal static std.ImageMapIterator* AssignIterator(std.ImageMapIterator* self, std.ImageMapIterator* _Right)
{
    AssignIterator((std.ImageMapConstIterator*) self, (std.ImageMapConstIterator*) _Right);
    return self;
}

internal static std.ImageMapConstIterator* ConstructIterator(std.ImageMapConstIterator* self, std.ImageMapConstIterator* other)
{
    ConstructIterator((std.ImageTreeIterator*) self, (std.ImageTreeIterator*) other);
    return self;
}

internal static void DestroyIterator(std.ImageMapConstIterator* self)
{
    DestroyIterator((std.ImageTreeIterator*) self);
}

internal static void DestroyIterator(std.ImageMapIteratorWrapper* iter)
{
    DestroyIterator((std.ImageMapIterator*) iter);
}

internal static std.ImageMapConstIterator* AssignIterator(std.ImageMapConstIterator* self, std.ImageMapConstIterator* _Right)
{
    AssignIterator((std.ImageTreeIterator*) self, (std.ImageTreeIterator*) _Right);
    return self;
}

internal static void DestroyIterator(std.ImageTreeIterator* self)
{
    DestroyIterator((std.ImageIteratorBase*) self);
}

/// <summary>
/// Copies the base iterator bookkeeping first, then the current node pointer at offset 8, the same
/// field IteratorNode reads.
/// </summary>
internal static std.ImageTreeIterator* AssignIterator(std.ImageTreeIterator* self, std.ImageTreeIterator* _Right)
{
    AssignIterator((std.ImageIteratorBase*) self, (std.ImageIteratorBase*) _Right);
    *(std.ImageNode**) ((byte*) self + 8) = *(std.ImageNode**) ((byte*) _Right + 8);
    return self;
}

internal static std.ImageIteratorBase* ConstructIterator(std.ImageIteratorBase* self, std.ImageIteratorBase* other)
{
    ConstructIterator((std._Iterator_base12*) self, (std._Iterator_base12*) other);
    return self;
}

internal static void DestroyIterator(std.ImageIteratorBase* self)
{
    DestroyIterator((std._Iterator_base12*) self);
}

internal static std.ImageIteratorBase* AssignIterator(std.ImageIteratorBase* self, std.ImageIteratorBase* _Right)
{
    AssignIterator((std._Iterator_base12*) self, (std._Iterator_base12*) _Right);
    return self;
}

internal static std.ImageMapIterator* ConstructIterator(std.ImageMapIterator* self)
{
    ConstructIterator((std.ImageMapConstIterator*) self);
    return self;
}

/// <summary>
/// Reaches the stored key/Image* pair by going through the const iterator.
/// </summary>
internal static std.ImageMapValue* IteratorValue(std.ImageMapIterator* self)
{
    return Dereference((std.ImageMapConstIterator*) self);
}

internal static bool NotEqual(std.ImageMapConstIterator* self, std.ImageMapConstIterator* _Right)
{
        return !Equal(self, _Right);
}

internal static std.ImageMapIterator* ConstructIterator(std.ImageMapIterator* self, std.ImageMapIterator* _Right)
{
    ConstructIterator((std.ImageMapConstIterator*) self, (std.ImageMapConstIterator*) _Right);
    return self;
}

/// <summary>
/// The tree keeps its head node pointer at offset 4. The head's left link is the leftmost node, its
/// parent link is the root, and its right link is the rightmost node, as Leftmost, Root and
/// Rightmost read.
/// </summary>
internal static std.ImageNode** Leftmost(std.ImageTree* tree)
{
    return NodeLeft(*(std.ImageNode**) ((byte*) tree + 4));
}

/// <summary>
/// Left rotation, which keeps in-order order. The right child becomes the pivot, the pivot's left
/// subtree becomes _Wherenode's right subtree, the pivot takes _Wherenode's place under its parent,
/// and _Wherenode becomes the pivot's left child. The right child must not be the nil sentinel.
/// </summary>
internal static void RotateLeft(std.ImageTree* tree, std.ImageNode* _Wherenode)
{
    std.ImageNode* pivot = *NodeRight(_Wherenode);
    *NodeRight(_Wherenode) = *NodeLeft(pivot);
    // The moved subtree's parent link is updated only for a real node, so the shared nil sentinel
    // is never rewired.
    if (*NodeIsNil(*NodeLeft(pivot)) == 0)
    {
        *NodeParent(*NodeLeft(pivot)) = _Wherenode;
    }
    *NodeParent(pivot) = *NodeParent(_Wherenode);
    // When _Wherenode is the root, the head's parent link is redirected instead of a child link.
    if (_Wherenode == *Root(tree))
    {
        *Root(tree) = pivot;
    }
    else if (_Wherenode == *NodeLeft(*NodeParent(_Wherenode)))
    {
        *NodeLeft(*NodeParent(_Wherenode)) = pivot;
    }
    else
    {
        *NodeRight(*NodeParent(_Wherenode)) = pivot;
    }
    *NodeLeft(pivot) = _Wherenode;
    *NodeParent(_Wherenode) = pivot;
}

internal static std.ImageNode** Rightmost(std.ImageTree* tree)
{
    return NodeRight(*(std.ImageNode**) ((byte*) tree + 4));
}

internal static std.ImageNode** Root(std.ImageTree* tree)
{
    return NodeParent(*(std.ImageNode**) ((byte*) tree + 4));
}

/// <summary>
/// Mirror image of RotateLeft. The left child rises, its right subtree moves under _Wherenode, and
/// _Wherenode becomes its right child.
/// </summary>
internal static void RotateRight(std.ImageTree* tree, std.ImageNode* _Wherenode)
{
    std.ImageNode* pivot = *NodeLeft(_Wherenode);
    *NodeLeft(_Wherenode) = *NodeRight(pivot);
    if (*NodeIsNil(*NodeRight(pivot)) == 0)
    {
        *NodeParent(*NodeRight(pivot)) = _Wherenode;
    }
    *NodeParent(pivot) = *NodeParent(_Wherenode);
    if (_Wherenode == *Root(tree))
    {
        *Root(tree) = pivot;
    }
    else if (_Wherenode == *NodeRight(*NodeParent(_Wherenode)))
    {
        *NodeRight(*NodeParent(_Wherenode)) = pivot;
    }
    else
    {
        *NodeLeft(*NodeParent(_Wherenode)) = pivot;
    }
    *NodeRight(pivot) = _Wherenode;
    *NodeParent(_Wherenode) = pivot;
}

internal static std.ImageNodeAllocator* GetNodeAllocator(std.ImageTreeVal* self, std.ImageNodeAllocator* _Al)
{
    ConstructAllocator(_Al);
    return _Al;
}

internal static void Deallocate(std.ImageNodeAllocator* self, std.ImageNode* _Ptr, uint _Count)
{
    Deallocate((std.ImageNodeAllocatorBase*) self, _Ptr, _Count);
}

/// <summary>
/// Node layout used by these accessors: left at offset 0, parent at 4, right at 8, a color byte at
/// 12, an is-nil byte at 13, and the key/Image* pair from 16. That makes 24 bytes, the size
/// AllocateImageNodeArray reserves per node.
/// </summary>
internal static sbyte* NodeColor(std.ImageNode* _Pnode)
{
    return (sbyte*) ((byte*) _Pnode + 12);
}

internal static sbyte* NodeIsNil(std.ImageNode* _Pnode)
{
    return (sbyte*) ((byte*) _Pnode + 13);
}

internal static std.ImageNode** NodeLeft(std.ImageNode* _Pnode)
{
    return (std.ImageNode**) _Pnode;
}

internal static std.ImageNode** NodeParent(std.ImageNode* _Pnode)
{
    return (std.ImageNode**) ((byte*) _Pnode + 4);
}

internal static std.ImageNode** NodeRight(std.ImageNode* _Pnode)
{
    return (std.ImageNode**) ((byte*) _Pnode + 8);
}

internal static std.ImageMapValue* NodeValue(std.ImageNode* _Pnode)
{
    return (std.ImageMapValue*) ((byte*) _Pnode + 16);
}

/// <summary>
/// Follows right links until the next one is the nil sentinel. The start node must be a real node.
/// </summary>
internal static std.ImageNode* TreeMax(std.ImageNode* _Pnode)
{
    while (*NodeIsNil(*NodeRight(_Pnode)) == 0)
    {
        _Pnode = *NodeRight(_Pnode);
    }
    return _Pnode;
}

internal static std.ImageNode* TreeMin(std.ImageNode* _Pnode)
{
    while (*NodeIsNil(*NodeLeft(_Pnode)) == 0)
    {
        _Pnode = *NodeLeft(_Pnode);
    }
    return _Pnode;
}

internal static std.ImageMapIterator* ConstructIterator(std.ImageMapIterator* self, std.ImageNode* _Pnode, std.ImageTreeContainer* _Plist)
{
    ConstructIterator((std.ImageMapConstIterator*) self, _Pnode, _Plist);
    return self;
}

internal static std.ImageMapIterator* ConstructEmptyIterator(std.ImageMapIterator* self)
{
    ConstructIterator((std.ImageMapConstIterator*) self);
    return self;
}

internal static std.ImageMapConstIterator* ConstructIterator(std.ImageMapConstIterator* self)
{
    ConstructIterator((std.ImageTreeIterator*) self);
    return self;
}

internal static std.ImageNode* IteratorNode(std.ImageTreeIterator* self)
{
        return *(std.ImageNode**) ((byte*) self + 8);
}

/// <summary>
/// Detaches all iterators, then frees every node under the root. The head's root, leftmost and
/// rightmost links then point back at the head, which marks an empty tree, and the count at offset
/// 8 is set to 0. Erasing has to come first because it starts from the old root.
/// </summary>
internal static void ClearTree(std.ImageTree* tree)
{
    OrphanIterators(tree, tree, 0);
    EraseSubtree(tree, *Root(tree));
    std.ImageNode* head = *(std.ImageNode**) ((byte*) tree + 4);
    *Root(tree) = head;
    *Leftmost(tree) = head;
    *Rightmost(tree) = head;
    *(int*) ((byte*) tree + 8) = 0;
}

internal static std.ImageNodeAllocator* ConstructAllocator(std.ImageNodeAllocator* self)
{
    ConstructAllocator((std.ImageNodeAllocatorBase*) self);
    return self;
}

/// <summary>
/// Frees the node block with delete. The count is not read.
/// </summary>
internal static void Deallocate(std.ImageNodeAllocatorBase* _al, std.ImageNode* _Ptr, uint count)
{
    delete(_Ptr);
}

internal static std.ImageMapConstIterator* ConstructIterator(std.ImageMapConstIterator* self, std.ImageNode* _Pnode, std.ImageTreeContainer* _Plist)
{
    ConstructIterator((std.ImageTreeIterator*) self, _Pnode, _Plist);
    return self;
}

/// <summary>
/// Moves to the in-order successor. An iterator on the head (end) stays put. With a right subtree,
/// it goes to that subtree's minimum. Otherwise it climbs while it is a right child and stops at
/// the first ancestor reached from the left; from the maximum this ends on the head.
/// </summary>
internal static std.ImageTreeIterator* IncrementIterator(std.ImageTreeIterator* iter)
{
    std.ImageNode** current = (std.ImageNode**) ((byte*) iter + 8);
    if (*NodeIsNil(*current) != 0)
    {
    }
    else if (*NodeIsNil(*NodeRight(*current)) == 0)
    {
        *current = TreeMin(*NodeRight(*current));
    }
    else
    {
        std.ImageNode* _Parent;
        while (true)
        {
            _Parent = *NodeParent(*current);
            // The climb stops at the head, or once the current node is not its parent's right
            // child.
            if (*NodeIsNil(_Parent) != 0 || *current != *NodeRight(_Parent))
            {
                break;
            }
            *current = _Parent;
        }
        *current = _Parent;
    }
    return iter;
}

internal static std.ImageIteratorBase* ConstructIterator(std.ImageIteratorBase* self)
{
    ConstructIterator((std._Iterator_base12*) self);
    return self;
}

internal static int* GetKey(std.ImageTree* tree, std.ImageNode* _Pnode)
{
    return GetKey(tree, NodeValue(_Pnode));
}

/// <summary>
/// Returns _Arg unchanged. self is not read.
/// </summary>
internal static std.IntLess* GetComparator(std.ImageTreeComp* self, std.IntLess* _Arg)
{
    return _Arg;
}

internal static std.ImageNodeAllocatorBase* ConstructAllocator(std.ImageNodeAllocatorBase* self)
{
    return self;
}

/// <summary>
/// The key is the int at the start of the pair, as KeyOf shows.
/// </summary>
internal static int* GetKey(std.ImageTree* tree, std.ImageMapValue* _Val)
{
    return KeyOf(_Val);
}

internal static void ReshapeWindow(int width, int height)
{
    glViewport(0, 0, width, height);
    glMatrixMode(5889);
    glLoadIdentity();
    gluOrtho2D(0.0, width, 0.0, height);
}

/// <summary>
/// Fills the pair: the int key at offset 0 and the Image* at offset 4.
/// </summary>
internal static std.ImageMapValue* ConstructPair(std.ImageMapValue* pair, int* _Val1, Image** _Val2)
{
    *(int*) pair = *ForwardInt(_Val1);
    *(Image**) ((byte*) pair + 4) = *Forward(_Val2);
    return pair;
}

internal static std.ImageMapValue* AddressOf(std.ImageMapValue* _Val)
{
    return _Val;
}

internal static void Destroy(std.ImageNodeAllocator* self, std.ImageMapValue* _Ptr)
{
    Destroy((std.ImageNodeAllocatorBase*) self, _Ptr);
}

internal static int* KeyOf(std.ImageMapValue* _Val)
{
    return (int*) _Val;
}

/// <summary>
/// Both teardown calls work on the address 120 bytes into stream: the ifstream part first, then the
/// ios part.
/// </summary>
internal static void DestroyIfstreamWithBase(std.basic_ifstream* stream)
{
    DestroyIfstream((std.basic_ifstream*) ((byte*) stream + 120));
    DestroyIos((std.basic_ios*) ((byte*) stream + 120));
}

internal static void DestroyMap(std.ImageMap* map)
{
    DestroyTree((std.ImageTree*) map);
}

/// <summary>
/// The FILE* lives at offset 80 of the filebuf. Locking and unlocking are skipped when no file is
/// open.
/// </summary>
internal static void LockFile(std.basic_filebuf* buf)
{
    if (*(_iobuf**) ((byte*) buf + 80) != null)
    {
        _lock_file(*(_iobuf**) ((byte*) buf + 80));
    }
}

internal static void UnlockFile(std.basic_filebuf* buf)
{
    if (*(_iobuf**) ((byte*) buf + 80) != null)
    {
        _unlock_file(*(_iobuf**) ((byte*) buf + 80));
    }
}

/// <summary>
/// Without an open file, this returns null. Mode 4 is passed only when both the buffer is null and
/// the count is 0; any other combination passes 0. On success the filebuf is reset as open over the
/// same file. If setvbuf fails, null is returned and the filebuf state is left as it was.
/// </summary>
internal static std.basic_streambuf* SetBuffer(std.basic_filebuf* buf, sbyte* _Buffer, long _Count)
{
    _iobuf* file = *(_iobuf**) ((byte*) buf + 80);
    if (file != null)
    {
        int mode;
        if (_Buffer == null && _Count == 0L)
        mode = 4;
        else
        mode = 0;
        if (setvbuf(file, _Buffer, mode, (uint) _Count) == 0)
        {
            InitFilebuf(buf, file, std.basic_filebuf._Initfl._Openfl);
            return (std.basic_streambuf*) buf;
        }
    }
    return null;
}

internal static void Imbue(std.basic_filebuf* buf, std.locale* _Loc)
{
    InitCodecvt(buf, UseCodecvt(_Loc));
}

internal static void DestroyTree(std.ImageTreeComp* self)
{
    DestroyTree((std.ImageTreeAlloc*) self);
}

internal static void DestroyTree(std.ImageTreeAlloc* self)
{
    DestroyTreeVal((std.ImageTreeVal*) self);
}

internal static std.ImageTree* ConstructTree(std.ImageTree* tree, std.IntLess* _Parg, std.ImageMapAllocator* _Al)
{
    ConstructTree((std.ImageTreeComp*) tree, _Parg, _Al);
    return tree;
}

internal static std.ImageMapAllocator* ConstructAllocator(std.ImageMapAllocator* self)
{
    return self;
}

/// <summary>
/// Unlike the one-argument form, this puts the file position and state in their own fields and
/// leaves the offset at 0.
/// </summary>
internal static std.fpos* ConstructFpos(std.fpos* pos, int _State, long _Fileposition)
{
    *(long*) pos = 0L;
    *(long*) ((byte*) pos + 8) = _Fileposition;
    *(int*) ((byte*) pos + 16) = _State;
    return pos;
}

internal static int FposState(std.fpos* pos)
{
        return *(int*) ((byte*) pos + 16);
}

internal static long FposFilePosition(std.fpos* pos)
{
        return *(long*) ((byte*) pos + 8);
}

internal static long FposOffset(std.fpos* pos)
{
        // The reported position is offset plus file position. Example: offset 10 with file
        // position 90 gives 100.
        return *(long*) pos + *(long*) ((byte*) pos + 8);
}

internal static sbyte* IteratorPointer(std.StringIterator* iter)
{
    return IteratorPointer((std.StringConstIterator*) iter);
}

/// <summary>
/// The filebuf itself is returned only when both EndWrite and fclose succeed. fclose still runs
/// after EndWrite fails, and the filebuf is always reset to closed, even when no file was open, in
/// which case null is returned.
/// </summary>
internal static std.basic_filebuf* CloseFilebuf(std.basic_filebuf* buf)
{
    std.basic_filebuf* result = buf;
    _iobuf* file = *(_iobuf**) ((byte*) buf + 80);
    if (file == null)
    result = null;
    else
    {
        if (!EndWrite(buf))
        {
            result = null;
        }
        if (fclose(file) != 0)
        {
            result = null;
        }
    }
    InitFilebuf(buf, null, std.basic_filebuf._Initfl._Closefl);
    return result;
}

/// <summary>
/// Resets the filebuf around _File. The byte at 76 records whether it is open, the byte at 69 is
/// cleared, the FILE* is stored at 80, the state at 72 comes from initialState, and the codecvt
/// slot at 64 is zeroed.
/// </summary>
internal static void InitFilebuf(std.basic_filebuf* buf, _iobuf* _File, std.basic_filebuf._Initfl _Which)
{
    int opened;
    if (_Which == std.basic_filebuf._Initfl._Openfl)
    opened = 1;
    else
    opened = 0;
    *((sbyte*) buf + 76) = (sbyte) opened;
    *((sbyte*) buf + 69) = 0;
    InitStreambuf((std.basic_streambuf*) buf);
    // With a file, the stream's get and put pointers are aimed at the FILE's own buffer fields
    // (offsets 0, 4 and 8), so reads and writes go straight through its buffer.
    if (_File != null)
    {
        sbyte** next = (sbyte**) ((byte*) _File + 8);
        sbyte** first = (sbyte**) _File;
        int* count = (int*) ((byte*) _File + 4);
        InitStreambuf((std.basic_streambuf*) buf, next, first, count, next, first, count);
    }
    *(_iobuf**) ((byte*) buf + 80) = _File;
    *(int*) ((byte*) buf + 72) = initialState;
    *(int*) ((byte*) buf + 64) = 0;
}

/// <summary>
/// A codecvt that never converts is stored as null, so no conversion step runs. Any other codecvt
/// is stored and the stream buffer pointers are reset.
/// </summary>
internal static void InitCodecvt(std.basic_filebuf* buf, std.codecvt* _Newpcvt)
{
    if (AlwaysNoconv((std.codecvt_base*) _Newpcvt))
    {
        *(std.codecvt**) ((byte*) buf + 64) = null;
    }
    else
    {
        *(std.codecvt**) ((byte*) buf + 64) = _Newpcvt;
        InitStreambuf((std.basic_streambuf*) buf);
    }
}

/// <summary>
/// Undoes SetBack: if the get area is still the one-byte area at offset 68, the get area saved at
/// offsets 56 and 60 is restored.
/// </summary>
internal static void ResetBack(std.basic_filebuf* buf)
{
    if ((byte*) Eback((std.basic_streambuf*) buf) == (byte*) buf + 68)
    {
        Setg((std.basic_streambuf*) buf, *(sbyte**) ((byte*) buf + 56), *(sbyte**) ((byte*) buf + 56), *(sbyte**) ((byte*) buf + 60));
    }
}

/// <summary>
/// Points the get area at the single byte at offset 68, for example to hold one pushed-back
/// character. The previous get area is saved first, unless it is already this byte, so a repeated
/// call does not overwrite the saved pointers.
/// </summary>
internal static void SetBack(std.basic_filebuf* buf)
{
    if ((byte*) Eback((std.basic_streambuf*) buf) != (byte*) buf + 68)
    {
        *(sbyte**) ((byte*) buf + 56) = Eback((std.basic_streambuf*) buf);
        *(sbyte**) ((byte*) buf + 60) = Egptr((std.basic_streambuf*) buf);
    }
    Setg((std.basic_streambuf*) buf, (sbyte*) buf + 68, (sbyte*) buf + 68, (sbyte*) buf + 69);
}

internal static void DestroyContainer(std.ImageTreeContainer* list)
{
    DestroyContainer((std._Container_base12*) list);
}

internal static std.ImageTreeComp* ConstructTree(std.ImageTreeComp* self, std.IntLess* _Parg, std.ImageMapAllocator* _Al)
{
    ConstructTree((std.ImageTreeAlloc*) self, _Al);
    return self;
}

internal static std.ImageTreeAlloc* ConstructTree(std.ImageTreeAlloc* self, std.ImageMapAllocator* _Al)
{
    ConstructTreeVal((std.ImageTreeVal*) self, _Al);
    return self;
}

internal static std.ImageNode* Allocate(std.ImageNodeAllocator* self, uint _Count)
{
    return Allocate((std.ImageNodeAllocatorBase*) self, _Count);
}

/// <summary>
/// Always calls AllocateImageNodeArray with a null hint.
/// </summary>
internal static std.ImageNode* Allocate(std.ImageNodeAllocatorBase* self, uint _Count)
{
    return AllocateImageNodeArray(_Count, null);
}

internal static std.basic_istream* ReadChar(std.basic_istream* _Istr, byte* _Ch)
{
    return ReadChar(_Istr, (sbyte*) _Ch);
}

internal static Image** Forward(Image** _Arg)
{
    return _Arg;
}

internal static std.ImageMapValue* Forward(std.ImageMapValue* _Arg)
{
    return _Arg;
}

internal static void Destroy(std.ImageNodeAllocatorBase* _al, std.ImageMapValue* _Ptr)
{
    DestroyDefault(_al, _Ptr);
}

internal static std.ImageMapIterator* Forward(std.ImageMapIterator* _Arg)
{
    return _Arg;
}

internal static std.ProxyAllocator* ConstructAllocator(std.ProxyAllocator* self, std.ImageNodeAllocator* _Right)
{
    ConstructAllocator((std.ProxyAllocatorBase*) self, (std.ImageNodeAllocatorBase*) _Right);
    return self;
}

internal static std.ImageNode** Move(std.ImageNode** _Val)
{
    return _Val;
}

internal static void Destroy(std.ImageNodeAllocator* self, std.ImageNode** _Ptr)
{
    Destroy((std.ImageNodeAllocatorBase*) self, _Ptr);
}

internal static void Construct(std.ImageNodeAllocator* self, std.ImageNode** _Ptr, std.ImageNode** _Val2)
{
    Construct((std.ImageNodeAllocatorBase*) self, _Ptr, Forward(_Val2));
}

internal static std.ImageNode* AllocateImageNodeArray(uint _Count, std.ImageNode* hint)
{
    void* memory = null;
    if (_Count != 0U)
    {
        // 178956970 × 24 fits in 32 bits. Larger counts go to ThrowBadAlloc without allocating.
        if (_Count <= 178956970U)
        {
            memory = @new(_Count * 24U);
            if (memory != null)
            {
                return (std.ImageNode*) memory;
            }
        }
        ThrowBadAlloc();
    }
    return (std.ImageNode*) memory;
}

internal static std.ImageMapIterator* DecrementIterator(std.ImageMapIterator* self)
{
    DecrementIterator((std.ImageMapConstIterator*) self);
    return self;
}

/// <summary>
/// Moves to the in-order predecessor. From the head (end), it goes to the head's right link, the
/// maximum. With a left subtree, it goes to that subtree's maximum. Otherwise it climbs while it is
/// a left child and takes the next parent; from the minimum this lands on the head.
/// </summary>
internal static std.ImageTreeIterator* DecrementIterator(std.ImageTreeIterator* iter)
{
    std.ImageNode** current = (std.ImageNode**) ((byte*) iter + 8);
    if (*NodeIsNil(*current) != 0)
    {
        *current = *NodeRight(*current);
    }
    else if (*NodeIsNil(*NodeLeft(*current)) == 0)
    {
        *current = TreeMax(*NodeLeft(*current));
    }
    else
    {
        std.ImageNode* _Parent;
        while (true)
        {
            _Parent = *NodeParent(*current);
            if (*NodeIsNil(_Parent) != 0 || *current != *NodeLeft(_Parent))
            {
                break;
            }
            *current = _Parent;
        }
        if (*NodeIsNil(*current) == 0)
        {
            *current = _Parent;
        }
    }
    return iter;
}

internal static void Construct(std.ImageNodeAllocator* self, std.ImageMapValue* _Ptr, std.ImageMapValue* _Val2)
{
    Construct((std.ImageNodeAllocatorBase*) self, _Ptr, Forward(_Val2));
}

internal static void DestroyDefault(std.ImageNodeAllocatorBase* _al, std.ImageMapValue* _Ptr)
{
}

internal static std.ProxyAllocatorBase* ConstructAllocator(std.ProxyAllocatorBase* self, std.ImageNodeAllocatorBase* _Right)
{
    return self;
}

internal static void Destroy(std.ImageNodeAllocatorBase* _al, std.ImageNode** _Ptr)
{
    DestroyDefault(_al, _Ptr);
}

internal static std.ImageNode** Forward(std.ImageNode** _Arg)
{
    return _Arg;
}

internal static void Construct(std.ImageNodeAllocatorBase* _al, std.ImageNode** _Ptr, std.ImageNode** _Val2)
{
    ConstructPointer(_al, _Ptr, Forward(_Val2));
}

internal static uint MaxNodeCount(std.ImageNodeAllocator* self)
{
    return MaxNodeCount((std.ImageNodeAllocatorBase*) self);
}

internal static uint MaxNodeCount(std.ImageNodeAllocatorBase* _al)
{
    return MaxNodeCountDefault(_al);
}

/// <summary>
/// Same node limit that AllocateImageNodeArray enforces before multiplying by 24.
/// </summary>
internal static uint MaxNodeCountDefault(std.ImageNodeAllocatorBase* _al)
{
    return 178956970U;
}

internal static void Construct(std.ImageNodeAllocatorBase* _al, std.ImageMapValue* _Ptr, std.ImageMapValue* _Val2)
{
    ConstructValue(_al, _Ptr, Forward(_Val2));
}

/// <summary>
/// Returns _Node as given. value is not read.
/// </summary>
internal static std.ImageNode* SelectNode(std.ImageTree* tree, std.ImageNode* _Node, std.ImageMapValue* value)
{
    return _Node;
}

internal static std.ImageMapIterator* Move(std.ImageMapIterator* _Arg)
{
    return _Arg;
}

internal static void DestroyDefault(std.ImageNodeAllocatorBase* _al, std.ImageNode** _Ptr)
{
}

/// <summary>
/// uint.MaxValue in __native_dllmain_reason means no entry reason has been recorded.
/// </summary>
internal static bool HasNativeDllMainReason()
{
        return __native_dllmain_reason != uint.MaxValue;
}

/// <summary>
/// Process attach is reason value 1, and process detach below is value 0.
/// </summary>
internal static bool IsProcessAttach()
{
        return __native_dllmain_reason == 1U;
}

internal static bool IsProcessDetach()
{
        return __native_dllmain_reason == 0U;
}

}

#pragma warning restore 109
