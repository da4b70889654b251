// Stand-in for the native (C++) half of the GraphicsEngine module: the renderer, its C++ runtime,
// D3D/D2D and Win32 are not rebuilt here. These are the native types the managed half names, each
// only as large as the managed code reads; nothing here renders. Compiled into GraphicsEngine.

// GCHandle slots: the native structs that keep a managed object reachable. The managed code reads
// and writes only their first 8 bytes, the handle as a 64-bit integer.
internal struct ObjectHandle { internal long handle; }
internal struct bf { internal long handle; }
internal struct DeviceHandle { internal long handle; }
internal struct FactoryHandle { internal long handle; }
internal struct TitleServerHandle { internal long handle; }
internal struct ThreadHandle { internal long handle; }
internal struct StreamHandle { internal long handle; }
internal struct StringHandle { internal long handle; }
internal struct SharedDestinationHandle { internal long handle; }
internal struct BoolMapHandle { internal long handle; }
internal struct PropertyHandle { internal long handle; }
internal struct GraphicsObjectHandle { internal long handle; }
internal struct EventItemHandle { internal long handle; }
internal struct CompositionHandle { internal long handle; }
internal struct InstanceHandle { internal long handle; }
internal struct cc { internal long handle; }
internal struct cd { internal long handle; }
internal struct ce { internal long handle; }
internal struct cf { internal long handle; }
internal struct cg { internal long handle; }
internal struct StringMapHandle { internal long handle; }
internal struct QueueHandle { internal long handle; }
internal struct HwndSourceHandle { internal long handle; }
internal struct StoryboardHandle { internal long handle; }
internal struct UserControlHandle { internal long handle; }
internal struct VisualHandle { internal long handle; }
internal struct ElementHandle { internal long handle; }
internal struct DispatcherObjectHandle { internal long handle; }
internal struct DelegateHandle { internal long handle; }
internal struct PanelHandle { internal long handle; }
internal struct ResetEventHandle { internal long handle; }
internal struct ep { internal long handle; }
internal struct eq { internal long handle; }
internal struct er { internal long handle; }
internal struct DispatcherHandle { internal long handle; }
internal struct AnimationMapHandle { internal long handle; }
internal struct RenderTargetHandle { internal long handle; }
internal struct fd { internal long handle; }
internal struct fe { internal long handle; }
internal struct ff { internal long handle; }
internal struct TitleRendererHandle { internal long handle; }
internal struct WPFTitleHandle { internal long handle; }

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
