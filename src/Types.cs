using System.Runtime.InteropServices;

// i at 0, j at 4.
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Coord { }
// Fields of ints (IntImage) and floats (Image): width 0, height 4, buffer 8.
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct IntImage { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct Image {
    internal enum FILE_TYPE { BMP, PGM, RAW, PPM, UNKNOWN }
}
// Fields of map<float,int> cells and of narrow-band iterators, 12 bytes a cell.
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct FloatIntMapGrid { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct IteratorGrid { }
// An IntImage of pixel states first, then int 12, int 16, float 20, float 28.
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct FLAGS {
    internal const int FAR_AWAY = 0, KNOWN = 1, NARROW_BAND = 2, BOUNDARY = 3;
}
// A list of Coords: buffer 0, count 4.
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CoordList { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CoordListBase { }
// The C runtime's FILE, opaque.
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _iobuf { }
// FLAGS* 0, arrival values Image* 4, narrow band CoordMultimap 8, IteratorGrid of band iterators 20, labels U
// Image* 32 (null but in a ModifiedFastMarchingMethod), failed two-sided updates int 40.
[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct FastMarchingMethod { }
// A FastMarchingMethod, then option 80, METHOD 84, LABELING 88, result 92.
[StructLayout(LayoutKind.Sequential, Size = 96)] internal struct ModifiedFastMarchingMethod {
    internal enum METHOD { UPWIND }
    internal enum LABELING { ARC_LENGTH }
}
