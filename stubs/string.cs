// Stand-in for the pieces of the C++ library's std::string that the program was compiled with:
// proxy 0, a 16-byte buffer (capacity below 16) or a pointer to the heap at 4, size 20, capacity 24.
using System;
using std;

internal unsafe partial class Module1
{
    internal static sbyte* StringChars(basic_string* str)
    {
        if (*(uint*) ((byte*) str + 24) < 16u)
            return (sbyte*) ((byte*) str + 4);
        return *(sbyte**) ((byte*) str + 4);
    }

    internal static void SetStringSize(basic_string* str, uint _Newsize)
    {
        *(uint*) ((byte*) str + 20) = _Newsize;
        StringChars(str)[_Newsize] = 0;
    }

    /// <summary>
    /// Makes room for _Newsize chars, keeping the contents; false when _Newsize is 0.
    /// </summary>
    internal static bool StringGrow(basic_string* str, uint _Newsize, bool _Trim)
    {
        // Only npos is rejected here; the library rejects every size above max_size().
        if (_Newsize == npos)
            ThrowLengthError(str);
        if (*(uint*) ((byte*) str + 24) < _Newsize)
        {
            // Capacity becomes exactly _Newsize; the library rounds a grown capacity up.
            sbyte* chars = (sbyte*) NewArray(_Newsize + 1u);
            memcpy(chars, StringChars(str), *(uint*) ((byte*) str + 20) + 1u);
            if (*(uint*) ((byte*) str + 24) >= 16u)
                DeleteArray(*(int*) ((byte*) str + 4));
            *(sbyte**) ((byte*) str + 4) = chars;
            *(uint*) ((byte*) str + 24) = _Newsize;
        }
        else if (_Newsize == 0u)
        {
            SetStringSize(str, 0u);
        }
        return _Newsize > 0u;
    }

    internal static void ThrowLengthError(basic_string* str)
    {
        // The library throws std::length_error; this stub throws ArgumentOutOfRangeException
        // instead.
        throw new ArgumentOutOfRangeException("string too long");
    }

    internal static void AssignChars(basic_string* str, uint _Offset, uint _Count, sbyte _Ch)
    {
        FillChars(StringChars(str) + _Offset, _Count, _Ch);
    }

    internal static basic_string* StringAssign(basic_string* str, sbyte* _Ptr)
    {
        uint count = 0u;
        while (_Ptr[count] != 0)
            count++;
        if (StringGrow(str, count, false))
        {
            memcpy(StringChars(str), _Ptr, count);
            SetStringSize(str, count);
        }
        return str;
    }

    internal static StringConstIterator* ConstructIterator(StringConstIterator* self, sbyte* _Parg, _Container_base12* _Pstring)
    {
        ConstructIterator((_Iterator_base12*) self);
        *(int*) self = *(int*) _Pstring;
        *(sbyte**) ((byte*) self + 8) = _Parg;
        return self;
    }

    internal static StringConstIterator* ConstructIterator(StringConstIterator* self, StringConstIterator* other)
    {
        ConstructIterator((_Iterator_base12*) self, (_Iterator_base12*) other);
        *(int*) ((byte*) self + 8) = *(int*) ((byte*) other + 8);
        return self;
    }

    internal static OtherStringConstIterator* ConstructIterator(OtherStringConstIterator* self, OtherStringConstIterator* other)
    {
        ConstructIterator((StringConstIterator*) self, (StringConstIterator*) other);
        return self;
    }

    internal static sbyte* IteratorPointer(StringConstIterator* iter)
    {
        return *(sbyte**) ((byte*) iter + 8);
    }
}
