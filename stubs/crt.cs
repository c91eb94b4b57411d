// Stand-in for the C runtime and the C++ runtime pieces the program was linked with: the C
// functions come from glibc through Mono's dllmap (App.config), operator new and delete are malloc
// and free, and a failed allocation throws as bad_alloc would.
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern void* malloc(uint size);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern void free(void* memory);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern void* memcpy(void* dest, void* src, uint count);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern void* memset(void* dest, int c, uint count);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern _iobuf* fopen(sbyte* filename, sbyte* mode);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern int fclose(_iobuf* file);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern int fgetc(_iobuf* file);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern int fputc(int c, _iobuf* file);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern int ungetc(int c, _iobuf* file);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern int setvbuf(_iobuf* file, sbyte* buffer, int mode, uint size);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern double pow(double x, double y);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern double fabs(double x);
    [DllImport("msvcrt.dll", EntryPoint = "flockfile", CallingConvention = CallingConvention.Cdecl)] internal static extern void _lock_file(_iobuf* file);
    [DllImport("msvcrt.dll", EntryPoint = "funlockfile", CallingConvention = CallingConvention.Cdecl)] internal static extern void _unlock_file(_iobuf* file);

    // std::string::npos, the filebuf's initial conversion state, and the DllMain reason (none).
    internal static uint npos = uint.MaxValue;
    internal static int initialState = 0;
    internal static uint __native_dllmain_reason = uint.MaxValue;

    internal static void* @new(uint size)
    {
        return malloc(size);
    }

    internal static void delete(void* memory)
    {
        free(memory);
    }

    /// <summary>
    /// new[] of a field buffer: a failed allocation throws.
    /// </summary>
    internal static void* NewArray(uint size)
    {
        void* memory = malloc(size);
        if (memory == null)
            ThrowBadAlloc();
        return memory;
    }

    internal static void DeleteArray(int address)
    {
        free((void*) address);
    }

    internal static void ThrowBadAlloc()
    {
        throw new OutOfMemoryException("bad allocation");
    }
}
