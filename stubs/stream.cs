// Stand-in for the pieces of the C++ library's streams that the program was compiled with. The
// streambuf keeps pointers to its get and put pointers: first 12 and 16, next 28 and 32,
// count 44 and 48, with its own pointers at 4, 8, 20, 24, 36 and 40. An istream finds its
// basic_ios through the offset its vbptr names; the basic_ios holds its state at 8 and its
// streambuf at 56. No virtual dispatch and no locale machinery: the char codecvt converts nothing.
using std;

internal unsafe partial class Module1
{
    internal static sbyte* Eback(basic_streambuf* buf)
    {
        return **(sbyte***) ((byte*) buf + 12);
    }

    internal static sbyte* Egptr(basic_streambuf* buf)
    {
        return **(sbyte***) ((byte*) buf + 28) + **(int**) ((byte*) buf + 44);
    }

    internal static void Setg(basic_streambuf* buf, sbyte* _First, sbyte* _Next, sbyte* _Last)
    {
        **(sbyte***) ((byte*) buf + 12) = _First;
        **(sbyte***) ((byte*) buf + 28) = _Next;
        **(int**) ((byte*) buf + 44) = (int) (_Last - _Next);
    }

    internal static void InitStreambuf(basic_streambuf* buf)
    {
        InitStreambuf(buf, (sbyte**) ((byte*) buf + 4), (sbyte**) ((byte*) buf + 20), (int*) ((byte*) buf + 36), (sbyte**) ((byte*) buf + 8), (sbyte**) ((byte*) buf + 24), (int*) ((byte*) buf + 40));
        Setg(buf, null, null, null);
        **(sbyte***) ((byte*) buf + 16) = null;
        **(sbyte***) ((byte*) buf + 32) = null;
        **(int**) ((byte*) buf + 48) = 0;
    }

    internal static void InitStreambuf(basic_streambuf* buf, sbyte** _Gf, sbyte** _Gn, int* _Gc, sbyte** _Pf, sbyte** _Pn, int* _Pc)
    {
        *(sbyte***) ((byte*) buf + 12) = _Gf;
        *(sbyte***) ((byte*) buf + 16) = _Pf;
        *(sbyte***) ((byte*) buf + 28) = _Gn;
        *(sbyte***) ((byte*) buf + 32) = _Pn;
        *(int**) ((byte*) buf + 44) = _Gc;
        *(int**) ((byte*) buf + 48) = _Pc;
    }

    internal static bool AlwaysNoconv(codecvt_base* self)
    {
        return true;
    }

    internal static codecvt* UseCodecvt(locale* _Loc)
    {
        return null;
    }

    /// <summary>
    /// With no conversion there is no shift state to write back.
    /// </summary>
    internal static bool EndWrite(basic_filebuf* buf)
    {
        *((sbyte*) buf + 69) = 0;
        return true;
    }

    internal static void DestroySentryBase(basic_istream._Sentry_base* self)
    {
    }

    /// <summary>
    /// Takes one char from the get area; an empty one sets eof and fail.
    /// </summary>
    internal static basic_istream* ReadChar(basic_istream* _Istr, sbyte* _Ch)
    {
        byte* ios = (byte*) _Istr + *(int*) (*(byte**) _Istr + 4);
        basic_streambuf* buf = *(basic_streambuf**) (ios + 56);
        if (buf != null && **(int**) ((byte*) buf + 44) > 0)
        {
            *_Ch = *(**(sbyte***) ((byte*) buf + 28))++;
            **(int**) ((byte*) buf + 44) -= 1;
        }
        else
        {
            *(int*) (ios + 8) |= 3;
        }
        return _Istr;
    }

    /// <summary>
    /// Called with the ifstream's basic_ios; its filebuf lies 104 bytes before it and is closed.
    /// </summary>
    internal static void DestroyIfstream(basic_ifstream* self)
    {
        CloseFilebuf((basic_filebuf*) ((byte*) self - 104));
    }

    internal static void DestroyIos(basic_ios* self)
    {
    }
}
