using System;
using System.Runtime.InteropServices;

using size_t = System.Int32;
using std;


#region explicit dependents

#pragma warning disable 109
internal unsafe partial class Module1
{

internal static float distance(int cd)
{
    // Cyclic distance: a difference and its wrap-around complement are treated as the same step.
    // Example with length 256: cd 250 gives min(250, 6) = 6.
    float d = Math.Min(Math.Abs((float) cd), Math.Abs((float) ((double) length - (double) Math.Abs((float) cd))));
    return d;
}

internal static void* bkk(cv* image, uint flags)
{
    blo(image);
    if ((flags & 1u) != 0)
    {
        delete((void*) image);
    }
    void* result = (void*) image;
    return result;
}

internal static void* bkl(FLAGS* mask, uint flags)
{
    DestroyFlags(mask);
    if ((flags & 1u) != 0)
    {
        delete((void*) mask);
    }
    void* result = (void*) mask;
    return result;
}

/// <summary>
/// forig is not read here. Each pixel gets the smaller forward-difference magnitude of the two
/// contour maps, or 0 once either exceeds half of length.
/// </summary>
internal static void comp_grad2(FLAGS* forig, cv* cnt1, cv* cnt2, cv* grad)
{
    float threshold = (float) (length / 2d);
    // Reads column j+1 and row i+1, so cnt1 and cnt2 must be at least one pixel larger than grad
    // in each direction.
    for (int i = 0; i < Height(grad); i++)
    {
        for (int j = 0; j < Width(grad); j++)
        {
            float dx1 = *Pixel(cnt1, j + 1, i) - *Pixel(cnt1, j, i);
            float dy1 = *Pixel(cnt1, j, i + 1) - *Pixel(cnt1, j, i);
            float m1 = Math.Max(Math.Abs(dx1), Math.Abs(dy1));
            float dx2 = *Pixel(cnt2, j + 1, i) - *Pixel(cnt2, j, i);
            float dy2 = *Pixel(cnt2, j, i + 1) - *Pixel(cnt2, j, i);
            float m2 = Math.Max(Math.Abs(dx2), Math.Abs(dy2));
            float value;
            // A NaN magnitude fails the comparison and so is treated as not above the threshold.
            if (!(m1 > threshold) && !(m2 > threshold))
            value = Math.Min(m1, m2);
            else
            value = 0.0f;
            *Pixel(grad, j, i) = value;
        }
    }
}

/// <summary>
/// Gradient is computed only where the mask forig holds; pixels outside it are zeroed so they never
/// reach the skeleton.
/// </summary>
internal static void comp_grad(FLAGS* forig, cv* cnt, cv* grad)
{
    for (int i = 0; i < Height(grad); i++)
    {
        for (int j = 0; j < Width(grad); j++)
        {
            // Forward differences read one pixel beyond grad, so cnt must be at least one pixel
            // wider and taller.
            float dx = *Pixel(cnt, j + 1, i) - *Pixel(cnt, j, i);
            float dy = *Pixel(cnt, j, i + 1) - *Pixel(cnt, j, i);
            float value;
            // The differences are truncated to int before the cyclic distance, so fractional parts
            // are dropped.
            if (alo(forig, j, i))
            value = Math.Max(distance((int) dx), distance((int) dy));
            else
            value = 0.0f;
            *Pixel(grad, j, i) = value;
        }
    }
}

/// <summary>
/// Marks pixels above level as skeleton (1) and records in maximp_pt the column and row of the
/// largest marked value. If nothing is marked, maximp_pt is never written and keeps its old
/// contents.
/// </summary>
internal static void postprocess(cv* grad, cv* skel, float level, int* maximp_pt)
{
    float max_grad = 0.0f;
    for (int i = 0; i < Height(grad); i++)
    {
        for (int j = 0; j < Width(grad); j++)
        {
            float val = *Pixel(grad, j, i);
            int mark;
            // float.MaxValue is always marked, even when level is not below it.
            if (val == float.MaxValue)
            mark = 1;
            else if (val > level)
            mark = 1;
            else
            mark = 0;
            *Pixel(skel, j, i) = mark;
            // Strict comparison keeps the first pixel in scan order on ties. Only values above 0
            // can update the point.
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
/// Draws a NUL-terminated string one glyph at a time with GLUT bitmap font 6. The raster position
/// must be set by the caller.
/// </summary>
internal static void glutDrawString(sbyte* s)
{
    while (*s != 0)
    {
        int c = *s;
        glutBitmapCharacter(6, c);
        s += 1;
    }
}

internal static void reshape_cb(int w, int h)
{
    glViewport(0, 0, (int) w, (int) h);
    // 5889 selects the projection matrix, so the orthographic setup below replaces the projection
    // and not the model view.
    glMatrixMode(5889);
    glLoadIdentity();
    // One unit equals one pixel with the origin at the bottom left, so text and overlays can be
    // placed in window coordinates.
    gluOrtho2D(0.0, w, 0.0, h);
}

internal static std.ck* bkm(std.ck* str, sbyte* filename)
{
    std.ck* result = ama(str, filename);
    return result;
}

[return: MarshalAs(UnmanagedType.U1)]
internal static bool bko(std.cr.sentry* sentry)
{
        // Byte 4 of the sentry holds its ok flag.
        bool ok = *((byte*) sentry + 4) != 0;
        return ok;
}

internal static int bkq(jx* pair)
{
        int first = *(int*) pair;
        return first;
}

internal static int bkr(jx* pair)
{
        int second = *(int*) ((byte*) pair + 4);
        return second;
}

internal static uint bks(std.ke* self)
{
        uint value = (uint) (*(int*) ((byte*) self + 8));
        return value;
}

internal static std.dw* bku(std.dw* pos, long _Off)
{
        *(long*) pos = _Off;
        *(long*) ((byte*) pos + 8) = 0L;
        *(int*) ((byte*) pos + 16) = 0;
        return pos;
}

internal static std.ck* bkv(std.ck* str, uint _Count, sbyte _Ch)
{
        // Unsigned wrap: when the free room up to sx is not more than _Count, amo is called before
        // any append.
        if ((uint) ((int) sx - *(int*) ((byte*) str + 20)) <= _Count)
        {
                amo(str);
        }
        // A zero count leaves the string unchanged.
        if (0U < _Count)
        {
            // The current length is stored at byte 20. The new length is that length plus _Count.
            uint newSize = (uint) (*(int*) ((byte*) str + 20)) + _Count;
            if (amm(str, newSize, false))
            {
                // Fills _Count copies of _Ch starting at the old end, then sets the new length.
                bkw(str, (uint) (*(int*) ((byte*) str + 20)), _Count, _Ch);
                aml(str, newSize);
            }
        }
        std.ck* result = str;
        return result;
}

/// <summary>
/// Replaces the contents with _Count copies of _Ch, starting at offset 0.
/// </summary>
internal static std.ck* ama(std.ck* str, uint _Count, sbyte _Ch)
{
        // amo is called only when _Count equals sx exactly.
        if ((_Count == sx))
        {
                amo(str);
        }
        if (amm(str, _Count, false))
        {
            bkw(str, 0U, _Count, _Ch);
            aml(str, _Count);
        }
        std.ck* result = str;
        return result;
}

internal static void bkx(std.lv* iter)
{
    bkz((std.lw*) iter);
}

internal static void bkz(std.lw* iter)
{
    bld((std.lz*) iter);
}

internal static void blb(std.ly* iter)
{
    blf((std.ma*) iter);
}

internal static std.lz* blc(std.lz* self, std.lz* other)
{
    ajh((std._Iterator_base12*) self, (std._Iterator_base12*) other);
    return self;
}

internal static void bld(std.lz* self)
{
    ajj((std._Iterator_base12*) self);
}

internal static std.ma* ble(std.ma* self, std.ma* other)
{
    ajh((std._Iterator_base12*) self, (std._Iterator_base12*) other);
    return self;
}

internal static void blf(std.ma* self)
{
    ajj((std._Iterator_base12*) self);
}

internal static std.lv* blh(std.lv* self, sbyte* _Parg, std._Container_base12* _Pstring)
{
    bky((std.lw*) self, _Parg, _Pstring);
    return self;
}

internal static std.lv* blh(std.lv* self, std.lv* other)
{
    bky((std.lw*) self, (std.lw*) other);
    return self;
}

internal static std.lx* bli(std.lx* self, std.lx* other)
{
    bla((std.ly*) self, (std.ly*) other);
    return self;
}

internal static std.lz* blc(std.lz* self)
{
    ajh((std._Iterator_base12*) self);
    return self;
}

/// <summary>
/// Deep copy: width and height come first, then a fresh buffer at byte 8 that receives the source
/// elements.
/// </summary>
internal static dx* ann(dx* self, dx* _Right)
{
        *(int*) self = *(int*) _Right;
        *((int*) self + 1) = *((int*) _Right + 1);
        int* data;
        int count = *(int*) _Right * *((int*) _Right + 1);
        if ((count != 0))
        {
            uint elements = (uint) count;
            // Caps the byte count at uint.MaxValue when elements * 4 would overflow 32 bits, so
            // the allocation fails and does not come back too small. Example: 1073741824 elements
            // would wrap to 0 bytes.
            uint bytes = ((elements <= 1073741823U) ? elements * 4U : uint.MaxValue);
            data = (int*) bvk(bytes);
        }
        else
        {
            // An empty matrix holds a null data pointer, not a zero-length buffer.
            data = null;
        }
        *(int**) ((byte*) self + 8) = data;
        if (*(int*) self * *((int*) self + 1) != 0)
        {
            // The element count is recomputed from the copied dimensions, so it matches the size
            // that was allocated.
            memcpy(*(int**) ((byte*) self + 8), *(int**) ((byte*) _Right + 8), (uint) (*(int*) self * *((int*) self + 1) * 4));
        }
        return self;
}

internal static cv* bln(cv* self, cv* _Right)
{
        *(int*) self = *(int*) _Right;
        *((int*) self + 1) = *((int*) _Right + 1);
        float* data;
        int count = *(int*) _Right * *((int*) _Right + 1);
        if ((count != 0))
        {
            uint elements = (uint) count;
            uint bytes = ((elements <= 1073741823U) ? elements * 4U : uint.MaxValue);
            data = (float*) bvk(bytes);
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
/// Allocates nx * ny floats and leaves them uninitialised. Callers must write every element before
/// reading it.
/// </summary>
internal static cv* bln(cv* self, int nx, int ny)
{
        *(int*) self = nx;
        *((int*) self + 1) = ny;
        float* data;
        int count = nx * ny;
        if ((count != 0))
        {
            uint elements = (uint) count;
            uint bytes = ((elements <= 1073741823U) ? elements * 4U : uint.MaxValue);
            data = (float*) bvk(bytes);
        }
        else
        {
            data = null;
        }
        *(float**) ((byte*) self + 8) = data;
        return self;
}

internal static void bls([MarshalAs(UnmanagedType.U1)] bool mode)
{
    // Stores the display flag and asks GLUT to repaint so the change shows on the next frame.
    aek = mode;
    glutPostRedisplay();
}

/// <summary>
/// Picks the loader from the detected file type. Unrecognised types return null, so callers must
/// check for null.
/// </summary>
internal static cv* blt(sbyte* filename)
{
    cv* img;
    sbyte* name = filename;
    switch (bob(name))
    {
    case cv.FILE_TYPE.BMP:
        img = bod(name);
        break;
    case cv.FILE_TYPE.PGM:
        img = bof(name);
        break;
    case cv.FILE_TYPE.RAW:
        img = boe(name);
        break;
    case cv.FILE_TYPE.PPM:
        img = bog(name);
        break;
    default:
        img = null;
        break;
    }
    return img;
}

internal static void bly(std.mb* iter)
{
    bmb((std.mc*) iter);
}

internal static std.mb* blz(std.mb* self, std.mb* _Right)
{
    bme((std.mc*) self, (std.mc*) _Right);
    return self;
}

internal static std.mc* bma(std.mc* self, std.mc* other)
{
    bmf((std.me*) self, (std.me*) other);
    return self;
}

internal static void bmb(std.mc* self)
{
    bmg((std.me*) self);
}

internal static void bmc(std.md* iter)
{
    bly((std.mb*) iter);
}

internal static std.mc* bme(std.mc* self, std.mc* _Right)
{
    bmh((std.me*) self, (std.me*) _Right);
    return self;
}

internal static void bmg(std.me* self)
{
    bmj((std.mf*) self);
}

internal static std.me* bmh(std.me* self, std.me* _Right)
{
    bmk((std.mf*) self, (std.mf*) _Right);
    *(std.mj**) ((byte*) self + 8) = *(std.mj**) ((byte*) _Right + 8);
    return self;
}

internal static std.mf* bmi(std.mf* self, std.mf* other)
{
    ajh((std._Iterator_base12*) self, (std._Iterator_base12*) other);
    return self;
}

internal static void bmj(std.mf* self)
{
    ajj((std._Iterator_base12*) self);
}

internal static std.mf* bmk(std.mf* self, std.mf* _Right)
{
    aji((std._Iterator_base12*) self, (std._Iterator_base12*) _Right);
    return self;
}

internal static std.mb* bmo(std.mb* self)
{
    bma((std.mc*) self);
    return self;
}

internal static std.mh* bmp(std.mb* self)
{
    std.mh* value = bnl((std.mc*) self);
    return value;
}

[return: MarshalAs(UnmanagedType.U1)]
internal static bool bms(std.mc* self, std.mc* _Right)
{
        bool notEqual = !bmr(self, _Right);
        return notEqual;
}

internal static std.mb* bmo(std.mb* self, std.mb* _Right)
{
    bma((std.mc*) self, (std.mc*) _Right);
    return self;
}

internal static std.mj** bmv(std.mg* tree)
{
    std.mj** leftmost = bnf(*(std.mj**) ((byte*) tree + 4));
    return leftmost;
}

/// <summary>
/// Left rotation around _Wherenode: its right child becomes the parent. The child links of pivot
/// are fixed up before the parent links.
/// </summary>
internal static void bmw(std.mg* tree, std.mj* _Wherenode)
{
    std.mj* pivot = *bnh(_Wherenode);
    *bnh(_Wherenode) = *bnf(pivot);
    // A real (non-nil) subtree moved across gets its parent pointer updated. The shared nil node
    // is never written.
    if (*bne(*bnf(pivot)) == 0)
    {
        *bng(*bnf(pivot)) = _Wherenode;
    }
    *bng(pivot) = *bng(_Wherenode);
    // If _Wherenode was the root, the root is stored as the parent of the head node.
    if (_Wherenode == *bmy(tree))
    {
        *bmy(tree) = pivot;
    }
    else if (_Wherenode == *bnf(*bng(_Wherenode)))
    {
        *bnf(*bng(_Wherenode)) = pivot;
    }
    else
    {
        *bnh(*bng(_Wherenode)) = pivot;
    }
    *bnf(pivot) = _Wherenode;
    *bng(_Wherenode) = pivot;
}

internal static std.mj** bmx(std.mg* tree)
{
    std.mj** rightmost = bnh(*(std.mj**) ((byte*) tree + 4));
    return rightmost;
}

internal static std.mj** bmy(std.mg* tree)
{
    std.mj** root = bng(*(std.mj**) ((byte*) tree + 4));
    return root;
}

/// <summary>
/// Mirror of the left rotation: the left child is raised, and left and right are swapped
/// throughout.
/// </summary>
internal static void bmz(std.mg* tree, std.mj* _Wherenode)
{
    std.mj* pivot = *bnf(_Wherenode);
    *bnf(_Wherenode) = *bnh(pivot);
    if (*bne(*bnh(pivot)) == 0)
    {
        *bng(*bnh(pivot)) = _Wherenode;
    }
    *bng(pivot) = *bng(_Wherenode);
    if (_Wherenode == *bmy(tree))
    {
        *bmy(tree) = pivot;
    }
    else if (_Wherenode == *bnh(*bng(_Wherenode)))
    {
        *bnh(*bng(_Wherenode)) = pivot;
    }
    else
    {
        *bnf(*bng(_Wherenode)) = pivot;
    }
    *bnh(pivot) = _Wherenode;
    *bng(_Wherenode) = pivot;
}

internal static std.ml* bnb(std.mk* self, std.ml* _Al)
{
    bnq(_Al);
    return _Al;
}

internal static void bnc(std.ml* self, std.mj* _Ptr, uint _Count)
{
    bnr((std.mo*) self, _Ptr, _Count);
}

internal static sbyte* bnd(std.mj* _Pnode)
{
    // Node layout: left at 0, parent at 4, right at 8, colour at 12, nil flag at 13, value at 16.
    sbyte* color = (sbyte*) ((byte*) _Pnode + 12);
    return color;
}

internal static sbyte* bne(std.mj* _Pnode)
{
    sbyte* isNil = (sbyte*) ((byte*) _Pnode + 13);
    return isNil;
}

internal static std.mj** bnf(std.mj* _Pnode)
{
    std.mj** left = (std.mj**) _Pnode;
    return left;
}

internal static std.mj** bng(std.mj* _Pnode)
{
    std.mj** parent = (std.mj**) ((byte*) _Pnode + 4);
    return parent;
}

internal static std.mj** bnh(std.mj* _Pnode)
{
    std.mj** right = (std.mj**) ((byte*) _Pnode + 8);
    return right;
}

internal static std.mh* bni(std.mj* _Pnode)
{
    std.mh* value = (std.mh*) ((byte*) _Pnode + 16);
    return value;
}

/// <summary>
/// Follows right links to the largest node in the subtree. The starting node must not be nil.
/// </summary>
internal static std.mj* bnj(std.mj* _Pnode)
{
    while (*bne(*bnh(_Pnode)) == 0)
    {
        _Pnode = *bnh(_Pnode);
    }
    std.mj* result = _Pnode;
    return result;
}

/// <summary>
/// Follows left links to the smallest node in the subtree.
/// </summary>
internal static std.mj* bnk(std.mj* _Pnode)
{
    while (*bne(*bnf(_Pnode)) == 0)
    {
        _Pnode = *bnf(_Pnode);
    }
    std.mj* result = _Pnode;
    return result;
}

internal static std.mb* bmo(std.mb* self, std.mj* _Pnode, std.mn* _Plist)
{
    bma((std.mc*) self, _Pnode, _Plist);
    return self;
}

internal static std.mb* bmq(std.mb* self)
{
    bma((std.mc*) self);
    return self;
}

internal static std.mc* bma(std.mc* self)
{
    bmf((std.me*) self);
    return self;
}

internal static std.mj* bnn(std.me* self)
{
        std.mj* node = *(std.mj**) ((byte*) self + 8);
        return node;
}

/// <summary>
/// Empties the tree and resets the head links to point at the head itself, which marks an empty
/// tree, then sets the count at byte 8 to 0.
/// </summary>
internal static void bno(std.mg* tree)
{
    bna(tree, tree, 0);
    bnt(tree, *bmy(tree));
    std.mj* head = *(std.mj**) ((byte*) tree + 4);
    *bmy(tree) = head;
    *bmv(tree) = head;
    *bmx(tree) = head;
    *(int*) ((byte*) tree + 8) = 0;
}

internal static std.ml* bnq(std.ml* self)
{
    bnw((std.mo*) self);
    return self;
}

internal static void bnr(std.mo* _al, std.mj* _Ptr, uint count)
{
    delete((void*) _Ptr);
}

internal static std.mc* bma(std.mc* self, std.mj* _Pnode, std.mn* _Plist)
{
    bmf((std.me*) self, _Pnode, _Plist);
    return self;
}

/// <summary>
/// Moves to the in-order successor. On the nil or head node, the iterator stays where it is.
/// </summary>
internal static std.me* bns(std.me* iter)
{
    std.mj** current = (std.mj**) ((byte*) iter + 8);
    if (*bne(*current) != 0)
    {
    }
    else if (*bne(*bnh(*current)) == 0)
    {
        *current = bnk(*bnh(*current));
    }
    else
    {
        std.mj* _Parent;
        // Climbs while the current node is a right child. The first ancestor reached from the left
        // is the successor.
        while (true)
        {
            _Parent = *bng(*current);
            if (*bne(_Parent) != 0 || *current != *bnh(_Parent))
            {
                break;
            }
            *current = _Parent;
        }
        *current = _Parent;
    }
    return iter;
}

internal static std.mf* bmi(std.mf* self)
{
    ajh((std._Iterator_base12*) self);
    return self;
}

internal static int* bnu(std.mg* tree, std.mj* _Pnode)
{
    int* key = bnx(tree, bni(_Pnode));
    return key;
}

internal static std.bj* bnv(std.mp* self, std.bj* _Arg)
{
    return _Arg;
}

internal static std.mo* bnw(std.mo* self)
{
    return self;
}

internal static int* bnx(std.mg* tree, std.mh* _Val)
{
    int* key = bop(_Val);
    return key;
}

internal static void boc(int width, int height)
{
    glViewport(0, 0, (int) width, (int) height);
    glMatrixMode(5889);
    glLoadIdentity();
    gluOrtho2D(0.0, width, 0.0, height);
}

internal static std.mh* boj(std.mh* pair, int* _Val1, cv** _Val2)
{
    *(int*) pair = *ForwardInt(_Val1);
    *(cv**) ((byte*) pair + 4) = *bqz(_Val2);
    return pair;
}

internal static std.mh* bol(std.mh* _Val)
{
    return _Val;
}

internal static void bom(std.ml* self, std.mh* _Ptr)
{
    brd((std.mo*) self, _Ptr);
}

internal static int* bop(std.mh* _Val)
{
    int* key = (int*) _Val;
    return key;
}

internal static void bos(std.mr* stream)
{
    boy((std.mr*) ((byte*) stream + 120));
    bwp((std.dm*) ((byte*) stream + 120));
}

internal static void bot(std.ms* map)
{
    bov((std.mg*) map);
}

internal static void bpc(std.mt* buf)
{
    if (*(_iobuf**) ((byte*) buf + 80) != null)
    {
        _lock_file(*(_iobuf**) ((byte*) buf + 80));
    }
}

internal static void bpd(std.mt* buf)
{
    if (*(_iobuf**) ((byte*) buf + 80) != null)
    {
        _unlock_file(*(_iobuf**) ((byte*) buf + 80));
    }
}

internal static std.dd* bpk(std.mt* buf, sbyte* _Buffer, long _Count)
{
    _iobuf* file = *(_iobuf**) ((byte*) buf + 80);
    if (file != null)
    {
        int mode;
        // A null buffer with a zero count selects mode 4, which turns buffering off. Otherwise
        // mode 0 uses the given buffer.
        if (_Buffer == null && _Count == 0L)
        mode = 4;
        else
        mode = 0;
        if (setvbuf(file, _Buffer, mode, (uint) _Count) == 0)
        {
            // Resets the get and put pointers to the FILE's own buffer, since setvbuf has replaced
            // it.
            bqd(buf, file, std.mt._Initfl._Openfl);
            return (std.dd*) buf;
        }
    }
    return null;
}

internal static void bpm(std.mt* buf, std.locale* _Loc)
{
    bqf(buf, brh(_Loc));
}

internal static void bpn(std.mp* self)
{
    bpq((std.mu*) self);
}

internal static void bpq(std.mu* self)
{
    bpv((std.mk*) self);
}

internal static std.mg* bpr(std.mg* tree, std.bj* _Parg, std.mv* _Al)
{
    bqk((std.mp*) tree, _Parg, _Al);
    return tree;
}

internal static std.mv* bpu(std.mv* self)
{
    return self;
}

internal static std.dw* bku(std.dw* pos, int _State, long _Fileposition)
{
    *(long*) pos = 0L;
    *(long*) ((byte*) pos + 8) = _Fileposition;
    *(int*) ((byte*) pos + 16) = _State;
    return pos;
}

internal static int bpw(std.dw* pos)
{
        int state = *(int*) ((byte*) pos + 16);
        return state;
}

internal static long bpx(std.dw* pos)
{
        long filePosition = *(long*) ((byte*) pos + 8);
        return filePosition;
}

internal static long bpy(std.dw* pos)
{
        long offset = *(long*) pos + *(long*) ((byte*) pos + 8);
        return offset;
}

internal static sbyte* bpz(std.lv* iter)
{
    sbyte* value = bqn((std.lw*) iter);
    return value;
}

/// <summary>
/// Attempts every close step even after an earlier one fails. The result is null if any step fails,
/// and the buffer is always reset to closed.
/// </summary>
internal static std.mt* bqc(std.mt* buf)
{
    std.mt* result = buf;
    _iobuf* file = *(_iobuf**) ((byte*) buf + 80);
    if (file == null)
    result = null;
    else
    {
        if (!bqe(buf))
        {
            result = null;
        }
        if (fclose(file) != 0)
        {
            result = null;
        }
    }
    // The state is reset even when there was no file, so the object always ends up closed.
    bqd(buf, null, std.mt._Initfl._Closefl);
    return result;
}

internal static void bqd(std.mt* buf, _iobuf* _File, std.mt._Initfl _Which)
{
    int opened;
    if ((_Which == std.mt._Initfl._Openfl))
    opened = 1;
    else
    opened = 0;
    *((sbyte*) buf + 76) = (sbyte) opened;
    *((sbyte*) buf + 69) = 0;
    bxl((std.dd*) buf);
    if (_File != null)
    {
        // Points the stream buffer pointers at the FILE's internal pointers, so reads and writes
        // go straight through the C runtime buffer.
        sbyte** next = (sbyte**) ((byte*) _File + 8);
        sbyte** first = (sbyte**) _File;
        int* count = (int*) ((byte*) _File + 4);
        bxl((std.dd*) buf, next, first, count, next, first, count);
    }
    *(_iobuf**) ((byte*) buf + 80) = _File;
    *(int*) ((byte*) buf + 72) = afc;
    *(int*) ((byte*) buf + 64) = 0;
}

internal static void bqf(std.mt* buf, std.dc* _Newpcvt)
{
    // When the converter does no conversion it is dropped, so characters pass through unchanged.
    if (bwm((std.codecvt_base*) _Newpcvt))
    {
        *(std.dc**) ((byte*) buf + 64) = null;
    }
    else
    {
        *(std.dc**) ((byte*) buf + 64) = _Newpcvt;
        bxl((std.dd*) buf);
    }
}

internal static void bqg(std.mt* buf)
{
    // Byte 68 is a one-character buffer. If it is still the active get area, the saved area at
    // bytes 56 and 60 is restored.
    if ((byte*) bxc((std.dd*) buf) == (byte*) buf + 68)
    {
        bxk((std.dd*) buf, *(sbyte**) ((byte*) buf + 56), *(sbyte**) ((byte*) buf + 56), *(sbyte**) ((byte*) buf + 60));
    }
}

internal static void bqh(std.mt* buf)
{
    // The current get area is saved only when it is not already the one-character buffer, so the
    // saved pointers are never overwritten with it.
    if ((byte*) bxc((std.dd*) buf) != (byte*) buf + 68)
    {
        *(sbyte**) ((byte*) buf + 56) = bxc((std.dd*) buf);
        *(sbyte**) ((byte*) buf + 60) = bxd((std.dd*) buf);
    }
    bxk((std.dd*) buf, (sbyte*) buf + 68, (sbyte*) buf + 68, (sbyte*) buf + 69);
}

internal static void bqi(std.mn* list)
{
    bvg((std._Container_base12*) list);
}

internal static std.mp* bqk(std.mp* self, std.bj* _Parg, std.mv* _Al)
{
    bqo((std.mu*) self, _Al);
    return self;
}

internal static std.mu* bqo(std.mu* self, std.mv* _Al)
{
    bqp((std.mk*) self, _Al);
    return self;
}

internal static std.mj* bqt(std.ml* self, uint _Count)
{
    std.mj* nodes = bqu((std.mo*) self, _Count);
    return nodes;
}

internal static std.mj* bqu(std.mo* self, uint _Count)
{
    std.mj* nodes = brm(_Count, null);
    return nodes;
}

internal static std.cr* bqy(std.cr* _Istr, byte* _Ch)
{
    std.cr* stream = brt(_Istr, (sbyte*) _Ch);
    return stream;
}

internal static cv** bqz(cv** _Arg)
{
    return _Arg;
}

internal static std.mh* bra(std.mh* _Arg)
{
    return _Arg;
}

internal static void brd(std.mo* _al, std.mh* _Ptr)
{
    bry(_al, _Ptr);
}

internal static std.mb* brg(std.mb* _Arg)
{
    return _Arg;
}

internal static std.fj* bri(std.fj* self, std.ml* _Right)
{
    brz((std.eo*) self, (std.mo*) _Right);
    return self;
}

internal static std.mj** brj(std.mj** _Val)
{
    return _Val;
}

internal static void brk(std.ml* self, std.mj** _Ptr)
{
    bsa((std.mo*) self, _Ptr);
}

internal static void brl(std.ml* self, std.mj** _Ptr, std.mj** _Val2)
{
    bsc((std.mo*) self, _Ptr, bsb(_Val2));
}

internal static std.mj* brm(uint _Count, std.mj* hint)
{
    void* memory = null;
    if (_Count != 0U)
    {
        // 178956970 × 24 fits in 32 bits. Larger counts go to bvr without allocating.
        if (_Count <= 178956970U)
        {
            memory = @new(_Count * 24U);
            if (memory != null)
            {
                return (std.mj*) memory;
            }
        }
        // Reached both for counts over the cap and when the allocation returns null.
        bvr();
    }
    return (std.mj*) memory;
}

internal static std.mb* brq(std.mb* self)
{
    brr((std.mc*) self);
    return self;
}

/// <summary>
/// Moves to the in-order predecessor. From the head node it moves to the rightmost element.
/// </summary>
internal static std.me* brs(std.me* iter)
{
    std.mj** current = (std.mj**) ((byte*) iter + 8);
    if (*bne(*current) != 0)
    {
        *current = *bnh(*current);
    }
    else if (*bne(*bnf(*current)) == 0)
    {
        *current = bnj(*bnf(*current));
    }
    else
    {
        std.mj* _Parent;
        while (true)
        {
            _Parent = *bng(*current);
            if (*bne(_Parent) != 0 || *current != *bnf(_Parent))
            {
                break;
            }
            *current = _Parent;
        }
        // Stepping back from the first element stops on the nil node and does not move to the
        // head.
        if (*bne(*current) == 0)
        {
            *current = _Parent;
        }
    }
    return iter;
}

internal static void bru(std.ml* self, std.mh* _Ptr, std.mh* _Val2)
{
    bsh((std.mo*) self, _Ptr, bra(_Val2));
}

internal static void bry(std.mo* _al, std.mh* _Ptr)
{
}

internal static std.eo* brz(std.eo* self, std.mo* _Right)
{
    return self;
}

internal static void bsa(std.mo* _al, std.mj** _Ptr)
{
    bsk(_al, _Ptr);
}

internal static std.mj** bsb(std.mj** _Arg)
{
    return _Arg;
}

internal static void bsc(std.mo* _al, std.mj** _Ptr, std.mj** _Val2)
{
    bsl(_al, _Ptr, bsb(_Val2));
}

internal static uint bse(std.ml* self)
{
    uint maxSize = bsf((std.mo*) self);
    return maxSize;
}

internal static uint bsf(std.mo* _al)
{
    uint maxSize = bsg(_al);
    return maxSize;
}

internal static uint bsg(std.mo* _al)
{
    uint maxSize = 178956970U;
    return maxSize;
}

internal static void bsh(std.mo* _al, std.mh* _Ptr, std.mh* _Val2)
{
    bsm(_al, _Ptr, bra(_Val2));
}

internal static std.mj* bsi(std.mg* tree, std.mj* _Node, std.mh* value)
{
    return _Node;
}

internal static std.mb* bsj(std.mb* _Arg)
{
    return _Arg;
}

internal static void bsk(std.mo* _al, std.mj** _Ptr)
{
}

[return: MarshalAs(UnmanagedType.U1)]
internal static bool bso()
{
        // A reason value of uint.MaxValue means no DllMain reason has been recorded. Reason 1 is
        // process attach and 0 is process detach.
        bool result = __native_dllmain_reason != uint.MaxValue;
        return result;
}

[return: MarshalAs(UnmanagedType.U1)]
internal static bool bsp()
{
        bool result = __native_dllmain_reason == 1U;
        return result;
}

[return: MarshalAs(UnmanagedType.U1)]
internal static bool bsq()
{
        bool result = __native_dllmain_reason == 0U;
        return result;
}

}

#pragma warning restore 109
#endregion
