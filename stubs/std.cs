// Stand-ins for the C++ standard library types that the program was compiled with: layouts only,
// the code reaches their fields by offset.
using System.Runtime.InteropServices;

namespace std {
    // Iterator and container bases: an iterator records its container's proxy.
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Iterator_base12 { }
    /// <summary>
    /// These structs fix only sizes and declare no fields or methods, unlike the library's classes,
    /// so nothing here builds, balances, iterates or frees a container; code reaches their members
    /// by byte offsets from a pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Container_base12 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Container_proxy { }
    // Red-black trees (proxy 0, head 4, size 8) with their comparator, allocator and value bases.
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CoordMultimap { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CoordTree { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CoordTreeComp { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CoordTreeAlloc { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CoordTreeVal { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct IntMap { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct IntTree { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct IntTreeComp { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct IntTreeAlloc { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct IntTreeVal { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct FloatIntMap { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct FloatIntTree { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct FloatIntTreeComp { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct FloatIntTreeAlloc { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct FloatIntTreeVal { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ImageMap { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ImageTree { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ImageTreeComp { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ImageTreeAlloc { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ImageTreeVal { }
    // Container bases of the trees.
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CoordTreeContainer { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct IntTreeContainer { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct FloatIntTreeContainer { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ImageTreeContainer { }
    // Tree iterators (base 8, node 8) and their bases.
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CoordMapIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CoordMapConstIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CoordTreeIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CoordMapIteratorWrapper { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct IntMapIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct IntMapConstIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct IntTreeIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct FloatIntMapIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct FloatIntMapConstIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct FloatIntTreeIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct FloatIntMapIteratorWrapper { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ImageMapIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ImageMapConstIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ImageMapIteratorWrapper { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ImageTreeIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CoordIteratorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct IntIteratorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct FloatIntIteratorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ImageIteratorBase { }
    // Tree nodes: left 0, parent 4, right 8, colour 12, is-nil 13, value 16.
    [StructLayout(LayoutKind.Sequential, Size = 28)] internal struct CoordNode { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct IntNode { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct FloatIntNode { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ImageNode { }
    // Values kept in the trees and other containers.
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CoordMapValue { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct DistancePair { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct IntMapValue { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct FloatIntPair { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct IntPair { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ImageMapValue { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct Entry { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct EntryValue { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct eq { }
    // Allocators, comparators and tags.
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct IntLess { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct FloatLess { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct CharAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ProxyAllocatorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct EntryAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct EntryAllocatorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ProxyAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct CoordMapAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct CoordNodeAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct CoordNodeAllocatorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct IntNodeAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct IntNodeAllocatorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct IntMapAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct FloatIntMapAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct FloatIntNodeAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct FloatIntNodeAllocatorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ImageNodeAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ImageNodeAllocatorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ImageMapAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Nil { }
    // std::string (proxy 0, buffer or pointer 4, size 20, capacity 24) and its iterators.
    [StructLayout(LayoutKind.Sequential, Size = 28)] internal struct basic_string { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct StringConstIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct StringIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct OtherStringIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct OtherStringConstIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct StringIteratorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct OtherStringIteratorBase { }
    // Streams.
    [StructLayout(LayoutKind.Sequential, Size = 56)] internal struct basic_streambuf { }
    [StructLayout(LayoutKind.Sequential, Size = 200)] internal struct basic_ifstream { }
    [StructLayout(LayoutKind.Sequential, Size = 80)] internal struct basic_ios { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct codecvt { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct codecvt_base { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct locale { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct fpos { }
    [StructLayout(LayoutKind.Sequential, Size = 84)] internal struct basic_filebuf { internal enum _Initfl { _Newfl, _Openfl, _Closefl } }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct basic_istream {
        /// <summary>
        /// Unlike the library's istream sentry, which checks the stream's state and may skip
        /// leading whitespace before input, this one does nothing when made.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct sentry { }
        [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Sentry_base { }
    }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct basic_ostream {
        /// <summary>
        /// The library's ostream sentry flushes a tied stream before output; this one does nothing.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct sentry { }
    }
}
