// Stand-ins for the C++ standard library types that the program was compiled with: layouts only,
// the code reaches their fields by offset.
using System.Runtime.InteropServices;

namespace std {
    // Iterator and container bases: an iterator records its container's proxy.
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Iterator_base12 { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Container_base12 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Container_proxy { }
    // Red-black trees (proxy 0, head 4, size 8) with their comparator, allocator and value bases.
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct hx { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ic { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ig { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ih { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ik { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct jk { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct iy { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct jd { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct jl { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct je { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct kd { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ke { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct kg { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct kh { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct kk { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ms { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct mg { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct mp { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct mu { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct mk { }
    // Container bases of the trees.
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct io { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct jc { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct kl { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct mn { }
    // Tree iterators (base 8, node 8) and their bases.
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct hy { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct hz { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ia { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct iu { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct it { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct iv { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct iw { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct jz { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ka { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct kb { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ks { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct mb { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct mc { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct md { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct me { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ib { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ix { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct kc { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct mf { }
    // Tree nodes: left 0, parent 4, right 8, colour 12, is-nil 13, value 16.
    [StructLayout(LayoutKind.Sequential, Size = 28)] internal struct ij { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct jb { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct kj { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct mj { }
    // Values kept in the trees and other containers.
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ie { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ir { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct iz { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct kf { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct kr { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct mh { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ex { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ev { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct eq { }
    // Allocators, comparators and tags.
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct bj { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct hv { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct dy { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct eo { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct fb { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct fd { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct fj { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ii { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct il { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ip { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct jf { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct jh { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct jm { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ki { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct kn { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct kp { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ml { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct mo { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct mv { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Nil { }
    // std::string (proxy 0, buffer or pointer 4, size 20, capacity 24) and its iterators.
    [StructLayout(LayoutKind.Sequential, Size = 28)] internal struct ck { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct lw { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct lv { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct lx { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ly { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct lz { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ma { }
    // Streams.
    [StructLayout(LayoutKind.Sequential, Size = 56)] internal struct dd { }
    [StructLayout(LayoutKind.Sequential, Size = 200)] internal struct mr { }
    [StructLayout(LayoutKind.Sequential, Size = 80)] internal struct dm { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct dc { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct codecvt_base { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct locale { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct dw { }
    [StructLayout(LayoutKind.Sequential, Size = 84)] internal struct mt { internal enum _Initfl { _Newfl, _Openfl, _Closefl } }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct cr {
        [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct sentry { }
        [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Sentry_base { }
    }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct dp {
        [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct sentry { }
    }
}
