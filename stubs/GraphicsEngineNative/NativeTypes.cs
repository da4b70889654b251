// Stand-in for the native (C++) half of the GraphicsEngine module: the renderer, its C++ runtime,
// D3D/D2D and Win32 are not rebuilt here. These are the native types the managed half names, each
// only as large as the managed code reads; nothing here renders. Compiled into GraphicsEngine.

// GCHandle slots: the native structs that keep a managed object reachable. The managed code reads
// and writes only their first 8 bytes, the handle as a 64-bit integer.
internal struct aq { internal long handle; }
internal struct bf { internal long handle; }
internal struct bj { internal long handle; }
internal struct bk { internal long handle; }
internal struct bn { internal long handle; }
internal struct bo { internal long handle; }
internal struct bp { internal long handle; }
internal struct bq { internal long handle; }
internal struct br { internal long handle; }
internal struct bs { internal long handle; }
internal struct bt { internal long handle; }
internal struct bw { internal long handle; }
internal struct bz { internal long handle; }
internal struct ca { internal long handle; }
internal struct cb { internal long handle; }
internal struct cc { internal long handle; }
internal struct cd { internal long handle; }
internal struct ce { internal long handle; }
internal struct cf { internal long handle; }
internal struct cg { internal long handle; }
internal struct ch { internal long handle; }
internal struct ci { internal long handle; }
internal struct dy { internal long handle; }
internal struct dz { internal long handle; }
internal struct ea { internal long handle; }
internal struct ej { internal long handle; }
internal struct ek { internal long handle; }
internal struct el { internal long handle; }
internal struct em { internal long handle; }
internal struct en { internal long handle; }
internal struct eo { internal long handle; }
internal struct ep { internal long handle; }
internal struct eq { internal long handle; }
internal struct er { internal long handle; }
internal struct es { internal long handle; }
internal struct et { internal long handle; }
internal struct eu { internal long handle; }
internal struct fd { internal long handle; }
internal struct fe { internal long handle; }
internal struct ff { internal long handle; }
internal struct fg { internal long handle; }
internal struct fh { internal long handle; }

// The native renderers and their interfaces; the managed code only passes pointers to them.
internal struct IAnimationRenderer { }
internal struct IFrameRenderedCallback { }
internal struct AnimationRendererGT { }
internal struct AnimationRendererSSWPF { }
internal struct AnimationRendererWPFSW { }
internal struct AnimationRendererWPFSW2 { }

// Win32 and C runtime structs, passed by pointer only.
internal struct HWND__ { }
internal struct HINSTANCE__ { }
internal struct tagMSG { }
internal struct _EXCEPTION_POINTERS { }
internal struct _s__ThrowInfo { }
internal struct __std_exception_data { }

// Conversion state of the C runtime; ComputeCodecvtState reads its first 16 bits.
internal struct _Mbstatet { internal ushort state; }

// Native start-up state of the module; the managed code only compares it with its default and
// resets it.
internal enum __scrt_native_startup_state { uninitialized }

// Managed helper classes of the native half, held in GCHandle slots; the managed code reads no
// member of them.
internal class s { }
internal class q { }
internal class u { }
internal class v { }
internal class eb { }
internal class ec { }
internal class ed { }
internal class ew { }
internal class ey { }
internal class ez { }
