using System.Runtime.InteropServices;

// i at 0, j at 4.
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Coord { }
// Fields of ints (dx) and floats (cv): width 0, height 4, buffer 8.
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct dx { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct cv {
    internal enum FILE_TYPE { BMP, PGM, RAW, PPM, UNKNOWN }
}
// Fields of map<float,int> cells (jx) and of narrow-band iterators (iq), 12 bytes a cell.
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct jx { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct iq { }
// A dx of pixel states first, then int 12, int 16, float 20, float 28.
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct FLAGS {
    internal const int FAR_AWAY = 0, KNOWN = 1, NARROW_BAND = 2, BOUNDARY = 3;
}
// A list of Coords: buffer 0, count 4.
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jy { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct kq { }
// The C runtime's FILE, opaque.
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _iobuf { }
// FLAGS* 0, arrival values cv* 4, narrow band hx 8, iq grid of band iterators 20, labels U
// cv* 32 (null but in a ModifiedFastMarchingMethod), failed two-sided updates int 40.
[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct FastMarchingMethod { }
// A FastMarchingMethod, then option 80, METHOD 84, LABELING 88, result 92.
[StructLayout(LayoutKind.Sequential, Size = 96)] internal struct ModifiedFastMarchingMethod {
    internal enum METHOD { UPWIND }
    internal enum LABELING { ARC_LENGTH }
}
