/*
 * Lets native rendering code hold managed objects and call native libraries. Most methods keep a
 * GCHandle in the first eight bytes of a native struct, and each slot type gets some of the Alloc,
 * Set, Get, Read, Free and Copy helpers, so native structs can reach engine objects, WPF elements,
 * threads, streams and dictionaries. Win32, C++ runtime and FFmpeg entry points are declared for
 * encoding, decoding, scaling and message-loop work. Property helpers move text, ticker, image and
 * video settings between objects and string dictionaries, and the XAML loaders strip x:Class
 * before XamlReader builds a FrameworkElement. Module start-up counts initialisations in
 * startupCount and undoes them on failure or process exit, while a lock object in valueHandle
 * lives only while AcquireLock calls outnumber ReleaseLock calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using FFmpeg.AutoGen;
using Microsoft.VisualBasic.CompilerServices;

internal partial class Module1
{
	/// <summary>
	/// Every static marked FixedAddressValueType stays at one memory location, so native code can
	/// keep its address. appExitGuard is the once-only latch for OnProcessExit.
	/// Interlocked.Exchange sets it to 1, and only the caller that saw 0 runs the exit work.
	/// ResetAppExitGuard puts it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int appExitGuard;

	/// <summary>
	/// Progress marker for loading. ResetLoadProgress writes default(Progress) back into it.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress loadProgress;

	/// <summary>
	/// Progress marker for unloading, cleared to default(Progress) by ResetUnloadProgress.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress unloadProgress;

	/// <summary>
	/// OnProcessExit returns at once while this is 0, so exit work needs it to be non-zero first.
	/// ResetUnloadCounter sets it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int unloadCounter;

	/// <summary>
	/// Cleared to false by ResetLoadFailed.
	/// </summary>
	[FixedAddressValueType]
	internal static bool loadFailed;

	/// <summary>
	/// startupProgress and shutdownProgress are cleared to default(Progress) by
	/// ResetStartupProgress and ResetShutdownProgress, in the same way as the load and unload
	/// markers.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress startupProgress;

	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress shutdownProgress;

	/// <summary>
	/// End of the app-domain exit list. _initatexit_app_domain sets it equal to
	/// __onexitbegin_app_domain, and a begin equal to the end means the list is empty. Like the
	/// begin pointer, it holds the value returned by EncodePointer.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Raw GCHandle value behind the stored lock object, with null meaning that nothing is stored.
	/// GetStoredValue turns it back into a GCHandle. SetStoredValue clears it before
	/// AllocStoredValue writes a new one.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* valueHandle;

	/// <summary>
	/// Nesting count for AcquireLock and ReleaseLock; ReleaseLock calls FreeStoredValue when the count drops
	/// back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockDepth;

	/// <summary>
	/// Capacity of the app-domain exit list, counted in entries. _initatexit_app_domain allocates
	/// 256 bytes and sets 32, which is 256 / 8 for eight-byte function pointers.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Start of the app-domain exit list, stored as the value returned by EncodePointer. It must
	/// pass through DecodePointer before it can be used as an address.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Win32 pair that encodes and decodes a pointer with a per-process secret. DecodePointer
	/// returns the original value only for a value made by EncodePointer in the same process.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	public static extern unsafe void* DecodePointer(void* _Ptr);

	/// <summary>
	/// Applied to the exit-list blocks in _initatexit_m and _initatexit_app_domain before their
	/// addresses are stored.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* EncodePointer(void* _Ptr);

	/// <summary>
	/// The msvcp140.dll imports use the C calling convention and SetLastError, so
	/// Marshal.GetLastWin32Error reports the error left by the call. The pointer arguments are
	/// native C++ standard-library structures and are passed through unchanged.
	/// </summary>
	[DllImport("msvcp140.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLocaleId", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ulong GetLocaleId(std.locale.id* p0);

	[DllImport("msvcp140.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RegisterLocaleFacet", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void RegisterLocaleFacet(std.locale._Locimp* p0, std.locale.facet* p1, ulong p2);

	[DllImport("msvcp140.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ConvertMultibyte", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ConvertMultibyte(std.bd* p0, _Mbstatet* p1, char* p2, char* p3, char** p4, sbyte* p5, sbyte* p6, sbyte** p7);

	[DllImport("msvcp140.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ReserveBuffer", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bd* ReserveBuffer(std.bd* p0, ulong p1);

	[DllImport("msvcp140.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ReleaseBuffer", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseBuffer(std.bd* p0);

	[DllImport("msvcp140.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssignString", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bm* AssignString(std.bm* p0, sbyte* p1);

	[DllImport("msvcp140.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FreeString", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void FreeString(sbyte* p0);

	/// <summary>
	/// Declared without DllImport: MethodImplOptions.Unmanaged marks the body as native code inside
	/// this image. Free, calloc and AllocateHeap below are declared the same way.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* Allocate(ulong p0);

	/// <summary>
	/// C runtime bounded copy of a null-terminated wide string. p1 is the destination size in
	/// characters including the terminator, and the result is 0 on success.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int wcscpy_s(char* p0, ulong p1, char* p2);

	/// <summary>
	/// Win32 global-memory allocation: p0 holds the allocation flags and p1 the size in bytes. A
	/// null result means the allocation failed.
	/// </summary>
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GlobalAlloc", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* GlobalAlloc(uint p0, ulong p1);

	/// <summary>
	/// Returns non-zero on success. Each Win32 handle is closed once.
	/// </summary>
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CloseHandle", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CloseHandle(void* p0);

	/// <summary>
	/// Blocks until object p0 is signalled or p1 milliseconds pass. A timeout of 0xFFFFFFFF waits
	/// without limit, and a return of 0 means the object was signalled.
	/// </summary>
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "WaitForSingleObject", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint WaitForSingleObject(void* p0, uint p1);

	/// <summary>
	/// Converts UTF-16 text to multibyte text in code page p0. A source length p3 of -1 means the
	/// input is null-terminated, and a destination size p5 of 0 returns the needed byte count
	/// without writing anything.
	/// </summary>
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "WideCharToMultiByte", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void Free(void* p0);

	/// <summary>
	/// Allocates p0 elements of p1 bytes each, all zeroed, or returns null on failure.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* calloc(ulong p0, ulong p1);

	/// <summary>
	/// The __Cxx entries are C++ runtime exception bookkeeping. They register, filter and release
	/// native exception objects when C++ exceptions pass through these frames.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int __CxxDetectRethrow(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[DllImport("msvcp140.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CopyLocaleImpl", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.locale._Locimp* CopyLocaleImpl(std.locale._Locimp* p0);

	/// <summary>
	/// The bool argument is marshalled as U1, one byte, to match a C++ bool. The default four-byte
	/// marshalling would not fit that parameter.
	/// </summary>
	[DllImport("msvcp140.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CreateLocaleImpl", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.locale._Locimp* CreateLocaleImpl([MarshalAs(UnmanagedType.U1)] bool p0);

	/// <summary>
	/// Raises a C++ exception for the object p0, described by the throw information p1. It does not
	/// return normally.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	/// <summary>
	/// Used by AllocCharBuffer, AllocNodeBuffer and AllocSlotBuffer for non-empty requests under
	/// 4096 bytes.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* AllocateHeap(ulong p0);

	/// <summary>
	/// Sized delete, where p1 is the byte size of the block. FreeCrBlock and FreeCtBlock pass 24.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* p0, ulong p1);

	/// <summary>
	/// __std_exception_copy and __std_exception_destroy manage the message data of a standard C++
	/// exception. Data copied by one is released by the other.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

	/// <summary>
	/// Reports an invalid parameter to the C runtime and does not return.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	/// <summary>
	/// Copies p2 bytes from p1 to p0 and stays correct when the two ranges overlap. It returns p0.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* memmove(void* p0, void* p1, ulong p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void FreeSized(void* p0, ulong p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void delete(void* p0);

	/// <summary>
	/// p1 is the show command. The result tells whether the window was visible before the call, not
	/// whether the call succeeded.
	/// </summary>
	[DllImport("USER32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ShowWindow", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ShowWindow(HWND__* p0, int p1);

	/// <summary>
	/// Suspends the calling thread for p0 milliseconds.
	/// </summary>
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Sleep", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint p0);

	/// <summary>
	/// Returns the same message number for the same string across the whole system, in the range
	/// 0xC000 to 0xFFFF, and 0 on failure.
	/// </summary>
	[DllImport("USER32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RegisterWindowMessageW", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint RegisterWindowMessageW(char* p0);

	[DllImport("USER32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DestroyWindow", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int DestroyWindow(HWND__* p0);

	/// <summary>
	/// DispatchMessageW, TranslateMessage and PeekMessageW are the pieces of a Win32 message loop.
	/// PeekMessageW returns 0 at once when no message is waiting, and its last argument decides
	/// whether the message is removed from the queue.
	/// </summary>
	[DllImport("USER32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DispatchMessageW", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long DispatchMessageW(tagMSG* p0);

	[DllImport("USER32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TranslateMessage", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int TranslateMessage(tagMSG* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("USER32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PeekMessageW", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int PeekMessageW(tagMSG* p0, HWND__* p1, uint p2, uint p3, uint p4);

	/// <summary>
	/// Waits on up to p0 handles in p1, or for input of the kinds in p3. p2 is the timeout in
	/// milliseconds and p4 holds flags. It lets a thread wait for handles and still wake for window
	/// messages.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("USER32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "MsgWaitForMultipleObjectsEx", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint MsgWaitForMultipleObjectsEx(uint p0, void** p1, uint p2, uint p3, uint p4);

	/// <summary>
	/// Returns a pseudo-handle that stands for the calling thread. It does not need CloseHandle.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetCurrentThread", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* GetCurrentThread();

	/// <summary>
	/// LoadLibraryW raises a module's reference count and FreeLibrary lowers it, and the module
	/// unloads when the count reaches 0. GetModuleHandleW only finds a module that is already
	/// loaded and adds no reference, so its result is not passed to FreeLibrary.
	/// </summary>
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FreeLibrary", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int FreeLibrary(HINSTANCE__* p0);

	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LoadLibraryW", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HINSTANCE__* LoadLibraryW(char* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetModuleHandleW", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HINSTANCE__* GetModuleHandleW(char* p0);

	/// <summary>
	/// The FFmpeg libraries are named without extensions, and the loader resolves them.
	/// avformat_free_context frees an output context made by avformat_alloc_output_context2, while
	/// input contexts go through avformat_close_input.
	/// </summary>
	[DllImport("avformat", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avformat_free_context", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void avformat_free_context(AVFormatContext* p0);

	/// <summary>
	/// Closes the I/O context and sets *p0 to null, so a second call finds null and does nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("avformat", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avio_closep", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int avio_closep(AVIOContext** p0);

	/// <summary>
	/// Closes an input opened by avformat_open_input, frees the context and sets *p0 to null.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("avformat", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avformat_close_input", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void avformat_close_input(AVFormatContext** p0);

	/// <summary>
	/// avcodec_free_context and av_frame_free both take the address of the pointer and set it to
	/// null after freeing.
	/// </summary>
	[DllImport("avcodec", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avcodec_free_context", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void avcodec_free_context(AVCodecContext** p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("avutil", CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_frame_free", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void av_frame_free(AVFrame** p0);

	/// <summary>
	/// Writes the container trailer. FFmpeg needs it after avformat_write_header and all packets,
	/// and before the I/O context is closed.
	/// </summary>
	[DllImport("avformat", CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_write_trailer", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int av_write_trailer(AVFormatContext* p0);

	/// <summary>
	/// Writes one packet without interleaving. A null packet makes the muxer flush any data it has
	/// buffered.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("avformat", CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_write_frame", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int av_write_frame(AVFormatContext* p0, AVPacket* p1);

	/// <summary>
	/// Writes the container header. p1 passes muxer options and receives back any options that were
	/// not used.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("avformat", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avformat_write_header", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int avformat_write_header(AVFormatContext* p0, AVDictionary** p1);

	/// <summary>
	/// Opens the output resource named by the UTF-8 string p1 with the access flags p2, for example
	/// write access when encoding.
	/// </summary>
	[DllImport("avformat", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avio_open", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int avio_open(AVIOContext** p0, sbyte* p1, int p2);

	/// <summary>
	/// Encoder output side. It returns 0 with a packet, AVERROR(EAGAIN) when more frames must be
	/// sent first, and AVERROR_EOF once the encoder is drained after a null frame.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("avcodec", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avcodec_receive_packet", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int avcodec_receive_packet(AVCodecContext* p0, AVPacket* p1);

	/// <summary>
	/// Encoder input side. Sending a null frame starts draining, after which avcodec_receive_packet
	/// hands out the packets still held.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("avcodec", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avcodec_send_frame", SetLastError = true)]
	internal static extern unsafe int avcodec_send_frame(AVCodecContext* p0, AVFrame* p1);

	[DllImport("swscale", CallingConvention = CallingConvention.Cdecl, EntryPoint = "sws_freeContext", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void sws_freeContext(SwsContext* p0);

	/// <summary>
	/// Converts the source rows from p3 to p3 + p4 of the planes p1, with strides p2, into the
	/// destination planes p5 with strides p6. It returns the height of the output slice.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("swscale", CallingConvention = CallingConvention.Cdecl, EntryPoint = "sws_scale", SetLastError = true)]
	internal static extern unsafe int sws_scale(SwsContext* p0, byte** p1, int* p2, int p3, int p4, byte** p5, int* p6);

	/// <summary>
	/// Allocates data buffers for a frame whose format, width and height are already set. An
	/// alignment p1 of 0 lets FFmpeg choose.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("avutil", CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_frame_get_buffer", SetLastError = true)]
	internal static extern unsafe int av_frame_get_buffer(AVFrame* p0, int p1);

	/// <summary>
	/// Creates a scaler from source width, height and pixel format to destination width, height and
	/// format, with p6 as the scaling flags. It returns null when the formats or sizes are not
	/// supported.
	/// </summary>
	[DllImport("swscale", CallingConvention = CallingConvention.Cdecl, EntryPoint = "sws_getContext", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe SwsContext* sws_getContext(int p0, int p1, AVPixelFormat p2, int p3, int p4, AVPixelFormat p5, int p6, SwsFilter* p7, SwsFilter* p8, double* p9);

	/// <summary>
	/// Copies encoder settings into stream parameters. This comes after the encoder context is
	/// configured and before avformat_write_header.
	/// </summary>
	[DllImport("avcodec", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avcodec_parameters_from_context", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int avcodec_parameters_from_context(AVCodecParameters* p0, AVCodecContext* p1);

	[DllImport("avformat", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avformat_new_stream", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe AVStream* avformat_new_stream(AVFormatContext* p0, AVCodec* p1);

	/// <summary>
	/// Returns null when the loaded library has no encoder for the codec id.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("avcodec", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avcodec_find_encoder", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe AVCodec* avcodec_find_encoder(AVCodecID p0);

	/// <summary>
	/// Allocates an output context. p2 names the format and p3 the file name, and either can select
	/// the muxer. A negative return is an error code.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("avformat", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avformat_alloc_output_context2", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int avformat_alloc_output_context2(AVFormatContext** p0, AVOutputFormat* p1, sbyte* p2, sbyte* p3);

	/// <summary>
	/// Decoder output side, with the same EAGAIN and EOF results as avcodec_receive_packet.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("avcodec", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avcodec_receive_frame", SetLastError = true)]
	internal static extern unsafe int avcodec_receive_frame(AVCodecContext* p0, AVFrame* p1);

	/// <summary>
	/// Decoder input side. A null packet starts draining the decoder.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("avcodec", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avcodec_send_packet", SetLastError = true)]
	internal static extern unsafe int avcodec_send_packet(AVCodecContext* p0, AVPacket* p1);

	/// <summary>
	/// Releases the data a packet refers to and resets its fields, so the same packet can be reused
	/// for the next av_read_frame.
	/// </summary>
	[DllImport("avcodec", CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_packet_unref", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void av_packet_unref(AVPacket* p0);

	/// <summary>
	/// Reads the next packet from any stream of the input. A negative result, such as AVERROR_EOF
	/// at the end of the input, ends reading.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("avformat", CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_read_frame", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int av_read_frame(AVFormatContext* p0, AVPacket* p1);

	/// <summary>
	/// Opens codec context p0 with codec p1. p2 passes options and receives back the ones that were
	/// not used.
	/// </summary>
	[DllImport("avcodec", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avcodec_open2", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int avcodec_open2(AVCodecContext* p0, AVCodec* p1, AVDictionary** p2);

	/// <summary>
	/// Copies stream parameters into a codec context. When decoding, this is the step between
	/// avcodec_alloc_context3 and avcodec_open2.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("avcodec", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avcodec_parameters_to_context", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int avcodec_parameters_to_context(AVCodecContext* p0, AVCodecParameters* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("avcodec", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avcodec_alloc_context3", SetLastError = true)]
	internal static extern unsafe AVCodecContext* avcodec_alloc_context3(AVCodec* p0);

	/// <summary>
	/// Returns null when no decoder for the codec id is available.
	/// </summary>
	[DllImport("avcodec", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avcodec_find_decoder", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe AVCodec* avcodec_find_decoder(AVCodecID p0);

	/// <summary>
	/// Finds the preferred stream of type p1. A p2 of -1 lets FFmpeg choose and a p3 of -1 means no
	/// related stream. The result is a stream index or a negative error.
	/// </summary>
	[DllImport("avformat", CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_find_best_stream", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int av_find_best_stream(AVFormatContext* p0, AVMediaType p1, int p2, int p3, AVCodec** p4, int p5);

	/// <summary>
	/// Reads some packets to fill in stream details that the container header alone does not give.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("avformat", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avformat_find_stream_info", SetLastError = true)]
	internal static extern unsafe int avformat_find_stream_info(AVFormatContext* p0, AVDictionary** p1);

	/// <summary>
	/// Opens the input named by the UTF-8 string p1, where *p0 may be null to get a new context. On
	/// failure FFmpeg frees the context and sets *p0 to null.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("avformat", CallingConvention = CallingConvention.Cdecl, EntryPoint = "avformat_open_input", SetLastError = true)]
	internal static extern unsafe int avformat_open_input(AVFormatContext** p0, sbyte* p1, AVInputFormat* p2, AVDictionary** p3);

	/// <summary>
	/// Sets a packet's optional fields to their defaults.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("avcodec", CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_init_packet", SetLastError = true)]
	internal static extern unsafe void av_init_packet(AVPacket* p0);

	/// <summary>
	/// Returns a frame with default fields and no data buffers, which av_frame_get_buffer or a
	/// decoder later fills. Null means the allocation failed.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("avutil", CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_frame_alloc", SetLastError = true)]
	internal static extern unsafe AVFrame* av_frame_alloc();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* _getFiberPtrId();

	/// <summary>
	/// C runtime termination that runs the native exit handlers without ending the process.
	/// RunExitCallbacks calls it only when startedNativeRuntime is set.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	/// <summary>
	/// abort and terminate end the process without normal cleanup.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void abort();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void terminate();

	/// <summary>
	/// Reports false for every renderer pointer. The U1 return marshalling hands the result to
	/// native callers as a single byte.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsRendererActive(IAnimationRenderer* e)
	{
		return false;
	}

	/// <summary>
	/// Returns 0 whatever path is given; neither argument is read.
	/// </summary>
	internal unsafe static int OpenRendererFile(IAnimationRenderer* e, char* filePath)
	{
		return 0;
	}

	internal unsafe static void OpenRendererPipe(IAnimationRenderer* e, char* pipeName)
	{
	}

	internal unsafe static void DisposeRenderer(AnimationRendererGT* e)
	{
	}

	/// <summary>
	/// Calls StartNativeRenderer and then always returns 1; InitializeRendererState and InitAnimationObject pass
	/// this call along.
	/// </summary>
	internal static int StartRenderer()
	{
		Module1.StartNativeRenderer();
		return 1;
	}

	/// <summary>
	/// Has the shape of a Win32 thread procedure. lpData is the AnimationRendererGT the loop runs
	/// on, and the thread's exit code is 0 once RunRenderLoop returns.
	/// </summary>
	internal unsafe static uint RenderThreadProc(void* lpData)
	{
		Module1.RunRenderLoop((AnimationRendererGT*)lpData);
		return 0U;
	}

	/// <summary>
	/// Writes the text object's settings into props as strings under fixed keys. Dictionary.Add
	/// throws ArgumentException if props already holds any of these keys, so props must not contain
	/// them yet.
	/// </summary>
	internal unsafe static void ReadTextProperties(AnimationRendererGT* e, GraphicsEngine.TextObjectBase textObject, Dictionary<string, string> props)
	{
		props.Add("Text", textObject.Text);
		props.Add("FontFamily", textObject.FontFamily.ToString());
		props.Add("FontStyle", textObject.FontStyle.ToString());
		props.Add("FontWeight", string.Format("{0}", textObject.FontWeight));
		props.Add("FontSize", textObject.FontSize.ToString());
		GraphicsEngine.ColorF color = textObject.Fill.Color;
		// Packs the colour as one 32-bit ARGB integer. Each channel from 0 to 1 is scaled by 255,
		// truncated, masked to 8 bits and shifted into place, with A highest. Example: A=1, R=1,
		// G=0.5, B=0 gives 255, 255, 127 and 0, which is 0xFFFF7F00. Because the packing is a
		// signed int, this is written as -33024, and any alpha of 128 or more gives a negative
		// number.
		props.Add("Fill", string.Format("{0}", ((((int)(uint)(color.A * 255.0) & 255) << 8 | (int)(uint)(color.R * 255.0) & 255) << 8 | (int)(uint)(color.G * 255.0) & 255) << 8 | (int)(uint)(color.B * 255.0) & 255));
	}

	/// <summary>
	/// Does nothing if key or value is null. Otherwise it always passes the pair to ApplyTextProperty first, then
	/// handles the ticker-only keys Speed, Direction and Type. Any other key reaches ApplyTextProperty only.
	/// </summary>
	internal unsafe static void ApplyTickerProperty(AnimationRendererGT* e, GraphicsEngine.TickerObject @object, string key, string value)
	{
		if (key != null && value != null)
		{
			// ApplyTextProperty sees every key first, including Speed, Direction and Type. A key
			// known to text objects is therefore applied there before the ticker branches below.
			Module1.ApplyTextProperty(e, @object, key, value);
			if (key.CompareTo("Speed") == 0)
			{
				// Conversions.ToSingle throws InvalidCastException for text that is not a number.
				// The text part has already been applied by then.
				@object.Speed = Conversions.ToSingle(value);
				return;
			}
			if (key.CompareTo("Direction") == 0)
			{
				// The integer written by ReadTickerProperties is cast back to the enum with no
				// range check, so a number outside the defined members is kept as it is. Type
				// below is handled the same way.
				@object.Direction = (GraphicsEngine.GraphicsTickerDirection)Conversions.ToInteger(value);
				return;
			}
			if (key.CompareTo("Type") == 0)
			{
				@object.Type = (GraphicsEngine.GraphicsTickerType)Conversions.ToInteger(value);
				return;
			}
		}
	}

	/// <summary>
	/// Writes Direction and Type as integers, which ApplyTickerProperty casts back, so a dictionary
	/// filled here can be applied again without change. For example, a direction whose integer
	/// value is 1 is stored as "1". Dictionary.Add throws ArgumentException if props already has
	/// one of these keys.
	/// </summary>
	internal unsafe static void ReadTickerProperties(AnimationRendererGT* e, GraphicsEngine.TickerObject tickObject, Dictionary<string, string> props)
	{
		props.Add("Speed", string.Format("{0}", tickObject.Speed));
		props.Add("Direction", string.Format("{0}", Conversions.ToInteger(tickObject.Direction)));
		props.Add("Type", string.Format("{0}", Conversions.ToInteger(tickObject.Type)));
	}

	/// <summary>
	/// Unlike the ticker path, value may be null for Source and Bitmap; only the SizeMode branch
	/// checks it.
	/// </summary>
	internal unsafe static void ApplyImageProperty(AnimationRendererGT* e, GraphicsEngine.ImageObject @object, string key, string value)
	{
		if (key == null)
		{
			return;
		}
		// Source and Bitmap are aliases. Bitmap must be a GraphicsBitmapSource: the as-cast yields
		// null otherwise, and setting Source on it then throws NullReferenceException.
		if (key.CompareTo("Source") == 0 || key.CompareTo("Bitmap") == 0)
		{
			(@object.Bitmap as GraphicsEngine.GraphicsBitmapSource).Source = value;
			return;
		}
		// Values are matched with exact, culture-sensitive CompareTo. "Centered" maps to
		// CenteredBitmap, and any other text, for example "Zoom", leaves SizeMode unchanged.
		if (key.CompareTo("SizeMode") == 0 && value != null)
		{
			if (value.CompareTo("Normal") == 0)
			{
				@object.SizeMode = GraphicsEngine.GraphicsBitmapSizeMode.Normal;
				return;
			}
			if (value.CompareTo("Stretch") == 0)
			{
				@object.SizeMode = GraphicsEngine.GraphicsBitmapSizeMode.Stretch;
				return;
			}
			if (value.CompareTo("Centered") == 0)
			{
				@object.SizeMode = GraphicsEngine.GraphicsBitmapSizeMode.CenteredBitmap;
			}
		}
	}

	/// <summary>
	/// Keys other than RepeatBehavior, IsMuted and Volume are ignored.
	/// </summary>
	internal unsafe static void ApplyVideoProperty(AnimationRendererGT* e, GraphicsEngine.VideoObject @object, string key, string value)
	{
		if (key == null)
		{
			return;
		}
		if (key.CompareTo("RepeatBehavior") == 0)
		{
			// Convert.ToInt32 returns 0 for a null string and throws FormatException for text that
			// is not an integer. Volume below behaves the same way.
			@object.RepeatBehavior = Convert.ToInt32(value);
			return;
		}
		if (key.CompareTo("IsMuted") == 0)
		{
			// Convert.ToBoolean accepts True or False in any letter case and returns false for
			// null. It throws FormatException for anything else, such as "1".
			@object.IsMuted = Convert.ToBoolean(value);
			return;
		}
		if (key.CompareTo("Volume") == 0)
		{
			@object.Volume = Convert.ToInt32(value);
		}
	}

	/// <summary>
	/// Maps each event type to a fixed Chinese display label, with each numbered page-switch type
	/// ending in its own number. Any value without a case gives null, so callers must check for
	/// null before showing the result.
	/// </summary>
	internal static string GetEventTypeName(GraphicsEngine.GraphicsEventType type)
	{
		string result;
		switch (type)
		{
		case GraphicsEngine.GraphicsEventType.PageStatic:
			result = "静态画面";
			break;
		case GraphicsEngine.GraphicsEventType.PageEnter:
			result = "进入动画";
			break;
		case GraphicsEngine.GraphicsEventType.PageSwitch1:
			result = "页面切换动画1";
			break;
		case GraphicsEngine.GraphicsEventType.PageSwitch2:
			result = "页面切换动画2";
			break;
		case GraphicsEngine.GraphicsEventType.PageSwitch3:
			result = "页面切换动画3";
			break;
		case GraphicsEngine.GraphicsEventType.PageSwitch4:
			result = "页面切换动画4";
			break;
		case GraphicsEngine.GraphicsEventType.PageSwitch5:
			result = "页面切换动画5";
			break;
		case GraphicsEngine.GraphicsEventType.PageSwitch6:
			result = "页面切换动画6";
			break;
		case GraphicsEngine.GraphicsEventType.PageSwitch7:
			result = "页面切换动画7";
			break;
		case GraphicsEngine.GraphicsEventType.PageSwitch8:
			result = "页面切换动画8";
			break;
		case GraphicsEngine.GraphicsEventType.PageSwitch9:
			result = "页面切换动画9";
			break;
		case GraphicsEngine.GraphicsEventType.PageSwitch10:
			result = "页面切换动画10";
			break;
		case GraphicsEngine.GraphicsEventType.PageLeave:
			result = "退出动画";
			break;
		case GraphicsEngine.GraphicsEventType.PageEnterCustom:
			result = "进入动画（修改）";
			break;
		case GraphicsEngine.GraphicsEventType.PageLeaveCustom:
			result = "退出动画（修改）";
			break;
		case GraphicsEngine.GraphicsEventType.ContinueAnim:
			result = "持续动画";
			break;
		default:
			result = null;
			break;
		}
		return result;
	}

	internal static unsafe int GetStateZero(std.bi* e)
	{
		return 0;
	}

	internal static unsafe int GetStateSix(std.bi* e)
	{
		return 6;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsStateFinal(std.bi* e)
	{
		return false;
	}

	/// <summary>
	/// Sets *_Mid2 to _First2, so no output bytes are reported. The first 16 bits of the state pick
	/// the result: 0 or 1 gives 0, and any larger value gives 2. In std::codecvt's result codes, 0
	/// is ok and 2 is error. Example: a state word of 3 returns 2.
	/// </summary>
	internal unsafe static int ComputeCodecvtState(std.bi* e, _Mbstatet* _State, sbyte* _First2, sbyte* _Last2, sbyte** _Mid2)
	{
		*_Mid2 = _First2;
		if (*(ushort*)_State <= 1)
		{
			return 0;
		}
		return 2;
	}

	/// <summary>
	/// The handle pattern below is the same for every GCHandle slot type. The first 8 bytes
	/// of the native struct hold a GCHandle as a 64-bit integer, and that handle keeps the managed
	/// object reachable from native memory. Get/Read return its Target, Set replaces the Target
	/// while keeping the same handle, Free releases the handle and zeroes the slot, Alloc creates
	/// an empty handle, and Copy allocates a second, independent handle to the same object.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static GraphicsEngine.GraphicsDevice GetDevice(DeviceHandle* e)
	{
		// GCHandle.FromIntPtr throws InvalidOperationException when the slot holds 0, as it does
		// after FreeDevice. So Get must not follow Free on the same slot.
		return (GraphicsEngine.GraphicsDevice)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static DeviceHandle* SetDevice(DeviceHandle* e, GraphicsEngine.GraphicsDevice t)
	{
		// The handle value in the slot stays the same. Structs that copied the eight raw bytes
		// share this handle and see the new target too.
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeDevice(DeviceHandle* e)
	{
		// After Free the slot is zeroed, so holders can test for 0. A second Free on the zeroed
		// slot throws InvalidOperationException in the cast instead of releasing another handle.
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static DeviceHandle* AllocDevice(DeviceHandle* e)
	{
		// Creates a Normal handle with no target, so the slot is valid at once and GetDevice
		// returns null until SetDevice fills it. The slot is overwritten without reading it, so
		// this runs on a slot that holds no live handle.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	/// <summary>
	/// GetFactory and ReadFactory have the same body. A null target comes back as null, and a
	/// target of another type throws InvalidCastException in the cast.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static D2DEngine.D2DFactory GetFactory(FactoryHandle* e)
	{
		return (D2DEngine.D2DFactory)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static D2DEngine.D2DFactory ReadFactory(FactoryHandle* e)
	{
		return (D2DEngine.D2DFactory)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static FactoryHandle* SetFactory(FactoryHandle* e, D2DEngine.D2DFactory t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeFactory(FactoryHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static FactoryHandle* AllocFactory(FactoryHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	/// <summary>
	/// Passes the pointer stored in the first eight bytes of the buffer to Free. The buffer struct
	/// itself is left in place.
	/// </summary>
	internal unsafe static void FreeNativeBlock(msclr.interop.details.char_buffer* e)
	{
		Module1.Free(*(void**)e);
	}

	[SecuritySafeCritical]
	internal unsafe static GraphicsEngine.SignalGTTitleServer GetTitleServer(TitleServerHandle* e)
	{
		return (GraphicsEngine.SignalGTTitleServer)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static GraphicsEngine.SignalGTTitleServer ReadTitleServer(TitleServerHandle* e)
	{
		return (GraphicsEngine.SignalGTTitleServer)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static TitleServerHandle* SetTitleServer(TitleServerHandle* e, GraphicsEngine.SignalGTTitleServer t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeTitleServer(TitleServerHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static TitleServerHandle* AllocTitleServer(TitleServerHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static Thread GetThread(ThreadHandle* e)
	{
		return (Thread)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static Thread ReadThread(ThreadHandle* e)
	{
		return (Thread)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static ThreadHandle* SetThread(ThreadHandle* e, Thread t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	/// <summary>
	/// Releasing the handle only stops it from keeping the Thread object reachable. The running
	/// thread is not affected.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeThread(ThreadHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static ThreadHandle* AllocThread(ThreadHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static MemoryStream GetStream(StreamHandle* e)
	{
		return (MemoryStream)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static StreamHandle* SetStream(StreamHandle* e, MemoryStream t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	/// <summary>
	/// Releases only the handle. The MemoryStream is not disposed here, and its buffer stays for as
	/// long as other references to the stream remain.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeStream(StreamHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static StreamHandle* AllocStream(StreamHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static string GetString(StringHandle* e)
	{
		return (string)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	/// <summary>
	/// Also called with a LanguageSupport pointer cast to StringHandle*. There the stored text is
	/// the current load-failure message.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static StringHandle* SetString(StringHandle* e, string t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeString(StringHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	/// <summary>
	/// GetLanguageSupport calls this on a LanguageSupport, so the slot holds an empty handle before
	/// InitializeLanguageSupport sets the text.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static StringHandle* AllocString(StringHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static GraphicsEngine.D3D9SharedDestination GetSharedDestination(SharedDestinationHandle* e)
	{
		return (GraphicsEngine.D3D9SharedDestination)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static GraphicsEngine.D3D9SharedDestination ReadSharedDestination(SharedDestinationHandle* e)
	{
		return (GraphicsEngine.D3D9SharedDestination)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static SharedDestinationHandle* SetSharedDestination(SharedDestinationHandle* e, GraphicsEngine.D3D9SharedDestination t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeSharedDestination(SharedDestinationHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static SharedDestinationHandle* AllocSharedDestination(SharedDestinationHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	/// <summary>
	/// The cast needs exactly Dictionary&lt;string, bool&gt;; a target of any other type throws
	/// InvalidCastException.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Dictionary<string, bool> GetBoolMap(BoolMapHandle* e)
	{
		return (Dictionary<string, bool>)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeBoolMap(BoolMapHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	internal unsafe static AnimationProperty GetProperty(PropertyHandle* e)
	{
		return (AnimationProperty)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static AnimationProperty ReadProperty(PropertyHandle* e)
	{
		return (AnimationProperty)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeProperty(PropertyHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	/// <summary>
	/// Makes a second, independent handle to the same AnimationProperty. Each copy is freed with
	/// FreeProperty on its own, and freeing one leaves the other valid. r must hold a live handle,
	/// since FromIntPtr throws on 0.
	/// </summary>
	[SpecialName]
	internal unsafe static PropertyHandle* CopyPropertyHandle(PropertyHandle* e, PropertyHandle* r)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(GCHandle.FromIntPtr(new IntPtr(*(long*)r)).Target);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	/// <summary>
	/// Allocates the handle with its target in one step, the same result as Alloc followed by Set.
	/// The slot is overwritten without being read.
	/// </summary>
	internal unsafe static PropertyHandle* AllocPropertyFrom(PropertyHandle* e, AnimationProperty t)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static GraphicsEngine.GraphicsObject GetGraphicsObject(GraphicsObjectHandle* e)
	{
		return (GraphicsEngine.GraphicsObject)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static GraphicsEngine.GraphicsObject ReadGraphicsObject(GraphicsObjectHandle* e)
	{
		return (GraphicsEngine.GraphicsObject)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeGraphicsObject(GraphicsObjectHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	internal unsafe static GraphicsEngine.GraphicsEventItem GetEventItem(EventItemHandle* e)
	{
		return (GraphicsEngine.GraphicsEventItem)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static GraphicsEngine.GraphicsEventItem ReadEventItem(EventItemHandle* e)
	{
		return (GraphicsEngine.GraphicsEventItem)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static EventItemHandle* SetEventItem(EventItemHandle* e, GraphicsEngine.GraphicsEventItem t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeEventItem(EventItemHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static EventItemHandle* AllocEventItem(EventItemHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static GraphicsEngine.GraphicsComposition GetComposition(CompositionHandle* e)
	{
		return (GraphicsEngine.GraphicsComposition)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static GraphicsEngine.GraphicsComposition ReadComposition(CompositionHandle* e)
	{
		return (GraphicsEngine.GraphicsComposition)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static CompositionHandle* SetComposition(CompositionHandle* e, GraphicsEngine.GraphicsComposition t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeComposition(CompositionHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static CompositionHandle* AllocComposition(CompositionHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static GraphicsEngine.GraphicsInstance GetInstance(InstanceHandle* e)
	{
		return (GraphicsEngine.GraphicsInstance)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static GraphicsEngine.GraphicsInstance ReadInstance(InstanceHandle* e)
	{
		return (GraphicsEngine.GraphicsInstance)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static InstanceHandle* SetInstance(InstanceHandle* e, GraphicsEngine.GraphicsInstance t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeInstance(InstanceHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static InstanceHandle* AllocInstance(InstanceHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static s GetSlot(cc* e)
	{
		return (s)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static cc* SetSlot(cc* e, s t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeSlot(cc* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static cc* AllocSlot(cc* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static q GetItem(cd* e)
	{
		return (q)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static cd* SetItem(cd* e, q t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeItem(cd* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static cd* AllocItem(cd* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static v GetValue(ce* e)
	{
		return (v)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ce* SetValue(ce* e, v t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeValue(ce* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static ce* AllocValue(ce* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static u GetUnit(cf* e)
	{
		return (u)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static cf* SetUnit(cf* e, u t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeUnit(cf* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static cf* AllocUnit(cf* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeCell(cg* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static cg* AllocCell(cg* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static Dictionary<string, string> GetStringMap(StringMapHandle* e)
	{
		return (Dictionary<string, string>)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static Dictionary<string, string> ReadStringMap(StringMapHandle* e)
	{
		return (Dictionary<string, string>)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static StringMapHandle* SetStringMap(StringMapHandle* e, Dictionary<string, string> t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeStringMap(StringMapHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static StringMapHandle* AllocStringMap(StringMapHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static Queue GetQueue(QueueHandle* e)
	{
		return (Queue)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static Queue ReadQueue(QueueHandle* e)
	{
		return (Queue)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static QueueHandle* SetQueue(QueueHandle* e, Queue t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeQueue(QueueHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static QueueHandle* AllocQueue(QueueHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeBuffer(bf* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeObjectRef(ObjectHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	/// <summary>
	/// Copies by the same rule as CopyPropertyHandle, for untyped targets that GetObject reads
	/// back.
	/// </summary>
	[SpecialName]
	internal unsafe static ObjectHandle* CopyObjectRef(ObjectHandle* e, ObjectHandle* r)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(GCHandle.FromIntPtr(new IntPtr(*(long*)r)).Target);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	/// <summary>
	/// Reinterprets the struct and, through FreeCrBlock, releases the 24-byte block that its first
	/// eight bytes point to.
	/// </summary>
	internal unsafe static void FreeCjBlock(std.cj* e)
	{
		Module1.FreeCrBlock((std.cr*)e);
	}

	/// <summary>
	/// Same as FreeCjBlock, but routed through FreeCtBlock, which also releases 24 bytes.
	/// </summary>
	internal unsafe static void FreeCkBlock(std.ck* e)
	{
		Module1.FreeCtBlock((std.ct*)e);
	}

	internal unsafe static void ReleaseCl(std.cl* e)
	{
	}

	internal unsafe static void ReleaseCm(std.cm* e)
	{
	}

	internal unsafe static void ReleaseCnBuffer(std.cn._Bxty* e)
	{
	}

	/// <summary>
	/// Passes the pointer stored in the first eight bytes to sized delete with a size of 24. The
	/// struct itself is not freed.
	/// </summary>
	internal unsafe static void FreeCrBlock(std.cr* e)
	{
		delete(*(void**)e, 24UL);
	}

	internal unsafe static void FreeCtBlock(std.ct* e)
	{
		delete(*(void**)e, 24UL);
	}

	internal unsafe static void ReleaseCoBuffer(std.co._Bxty* e)
	{
	}

	/// <summary>
	/// Returns long.MaxValue widened to ulong, 9223372036854775807, as the size limit.
	/// </summary>
	internal unsafe static ulong GetMaxSizeBc(std.bc* e)
	{
		return long.MaxValue;
	}

	/// <summary>
	/// Copies by the same rule as the other Copy helpers; FreeBuffer releases each copy separately.
	/// </summary>
	[SpecialName]
	internal unsafe static bf* CopyBfHandle(bf* e, bf* r)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(GCHandle.FromIntPtr(new IntPtr(*(long*)r)).Target);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	/// <summary>
	/// Stores only _Pnode, in the first eight bytes of e, and returns e.
	/// </summary>
	internal unsafe static std.aw* InitNodeList(std.aw* e, std.cp* _Pnode, std.cq* _Plist)
	{
		*(long*)e = (long)_Pnode;
		return e;
	}

	/// <summary>
	/// Returns 9223372036854775806, one less than the limit in GetMaxSizeBc.
	/// </summary>
	internal unsafe static ulong GetMaxSizeBl(std.bl* e)
	{
		return 9223372036854775806UL;
	}

	/// <summary>
	/// Returns memory for _Count two-byte chars. A count above 2^63-1 would overflow when doubled,
	/// so the byte size is set to ulong.MaxValue to make the allocator fail instead of returning a
	/// block that is too small. Requests under 4096 bytes come from AllocateHeap, a count of 0
	/// gives null, and larger requests go to AllocateLargeBlock. For example, 100 chars is 200 bytes and comes from
	/// AllocateHeap.
	/// </summary>
	internal unsafe static char* AllocCharBuffer(std.cw* e, ulong _Count)
	{
		// The product is computed before the range check and wraps for very large counts. Example:
		// _Count = 2^63 wraps to 0, which would look like an empty request if the next branch did
		// not replace it.
		ulong num = _Count * 2UL;
		if (long.MaxValue < _Count)
		{
			num = ulong.MaxValue;
		}
		else if (num < 4096UL)
		{
			void* value;
			if (num != 0UL)
			{
				value = AllocateHeap(num);
			}
			else
			{
				value = null;
			}
			return (char*)value;
		}
		return (char*)Module1.AllocateLargeBlock(num);
	}

	/// <summary>
	/// Same scheme for 24-byte elements. The limit 768614336404564650 is ulong.MaxValue / 24, the
	/// largest count whose byte size still fits. For example, 170 elements is 4080 bytes and comes
	/// from AllocateHeap, while 171 elements is 4104 bytes and goes to AllocateLargeBlock.
	/// </summary>
	internal unsafe static std.cp* AllocNodeBuffer(std.cx* e, ulong _Count)
	{
		// Wraps for counts above the limit. Example: 768614336404564651 times 24 wraps to just 8
		// bytes, which is why the branch below replaces the size with ulong.MaxValue.
		ulong num = _Count * 24UL;
		if (768614336404564650UL < _Count)
		{
			num = ulong.MaxValue;
		}
		else if (num < 4096UL)
		{
			void* value;
			if (num != 0UL)
			{
				value = AllocateHeap(num);
			}
			else
			{
				value = null;
			}
			return (std.cp*)value;
		}
		return (std.cp*)Module1.AllocateLargeBlock(num);
	}

	/// <summary>
	/// Uses the same 24-byte sizing as AllocNodeBuffer. A count of 0 gives null, 10 elements is 240
	/// bytes from AllocateHeap, and counts from 171 up go to AllocateLargeBlock.
	/// </summary>
	internal unsafe static std.cs* AllocSlotBuffer(std.cy* e, ulong _Count)
	{
		ulong num = _Count * 24UL;
		if (768614336404564650UL < _Count)
		{
			num = ulong.MaxValue;
		}
		else if (num < 4096UL)
		{
			void* value;
			if (num != 0UL)
			{
				value = AllocateHeap(num);
			}
			else
			{
				value = null;
			}
			return (std.cs*)value;
		}
		return (std.cs*)Module1.AllocateLargeBlock(num);
	}

	/// <summary>
	/// Returns the target without a cast, so unlike the typed getters it cannot throw
	/// InvalidCastException. It still throws when the slot holds 0.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static object GetObject(ObjectHandle* e)
	{
		return GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	/// <summary>
	/// Copies by the same rule as the other Copy helpers; each handle to the graphics object is
	/// freed separately with FreeGraphicsObject.
	/// </summary>
	[SpecialName]
	internal unsafe static GraphicsObjectHandle* CopyGraphicsObjectHandle(GraphicsObjectHandle* e, GraphicsObjectHandle* r)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(GCHandle.FromIntPtr(new IntPtr(*(long*)r)).Target);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static HwndSource GetHwndSource(HwndSourceHandle* e)
	{
		return (HwndSource)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static HwndSourceHandle* SetHwndSource(HwndSourceHandle* e, HwndSource t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	/// <summary>
	/// Releases only the handle. The HwndSource and its window stay alive until they are disposed.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeHwndSource(HwndSourceHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	/// <summary>
	/// Reading the handle works on any thread, but a Storyboard that is not frozen can only be used
	/// on the thread that created it.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Storyboard GetStoryboard(StoryboardHandle* e)
	{
		return (Storyboard)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static Storyboard ReadStoryboard(StoryboardHandle* e)
	{
		return (Storyboard)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static StoryboardHandle* SetStoryboard(StoryboardHandle* e, Storyboard t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeStoryboard(StoryboardHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	/// <summary>
	/// WPF elements have thread affinity: Get can run anywhere, but using the UserControl has to
	/// happen on its Dispatcher thread.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static UserControl GetUserControl(UserControlHandle* e)
	{
		return (UserControl)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static UserControl ReadUserControl(UserControlHandle* e)
	{
		return (UserControl)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static UserControlHandle* SetUserControl(UserControlHandle* e, UserControl t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeUserControl(UserControlHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	/// <summary>
	/// Ignores the 1 that InitializeRendererState returns and always reports 0.
	/// </summary>
	internal static int InitAnimationObject()
	{
		Module1.InitializeRendererState();
		return 0;
	}

	/// <summary>
	/// Hands back the 1 from StartRenderer, so this path reports 1 while InitAnimationObject
	/// reports 0.
	/// </summary>
	internal static int InitializeRendererState()
	{
		return Module1.StartRenderer();
	}

	[SecuritySafeCritical]
	internal unsafe static string ReadString(StringHandle* e)
	{
		return (string)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	internal unsafe static void DisposeWpfRendererSw(AnimationRendererWPFSW* e)
	{
	}

	internal static FrameworkElement LoadXamlDocument(XmlDocument xmlDocument, string baseUri)
	{
		// Walks the attributes from the last index down, so RemoveAt does not shift attributes not
		// yet visited. Example: for [xmlns, x:Class, Width], index 2 keeps Width, index 1 removes
		// x:Class and index 0 keeps xmlns. XamlReader.Load rejects loose markup that carries
		// x:Class.
		for (int i = xmlDocument.DocumentElement.Attributes.Count - 1; i >= 0; i--)
		{
			// The comparison is case-sensitive and uses the qualified name, so only an attribute
			// written exactly as x:Class is removed.
			if (Operators.CompareString(xmlDocument.DocumentElement.Attributes.Item(i).Name, "x:Class", false) == 0)
			{
				xmlDocument.DocumentElement.Attributes.RemoveAt(i);
			}
		}
		// XmlDocument.Save leaves the stream position at the end. It is rewound to 0 because
		// XamlReader reads from the current position.
		MemoryStream memoryStream = new MemoryStream();
		xmlDocument.Save(memoryStream);
		memoryStream.Position = 0L;
		FrameworkElement result;
		// A base URI lets relative resource paths in the markup resolve against the file location.
		// A relative baseUri is taken from the current directory, as the XML load takes the file.
		if (!string.IsNullOrEmpty(baseUri))
		{
			result = (FrameworkElement)XamlReader.Load(memoryStream, new ParserContext
			{
				BaseUri = new Uri(new Uri(Environment.CurrentDirectory + Path.DirectorySeparatorChar), baseUri)
			});
		}
		else
		{
			// Without a ParserContext, relative references in the markup have no location to
			// resolve against. The cast throws InvalidCastException if the root element is not a
			// FrameworkElement.
			result = (FrameworkElement)XamlReader.Load(memoryStream);
		}
		return result;
	}

	/// <summary>
	/// Inline markup takes precedence over the file. xamlFile is still passed as the base URI, so
	/// it has to be a valid path or URI even when xamlXML is used.
	/// </summary>
	internal static FrameworkElement LoadXamlFromSource(string xamlFile, string xamlXML)
	{
		XmlDocument xmlDocument = new XmlDocument();
		// With no XmlResolver, DTDs and external entities in the document are not fetched.
		xmlDocument.XmlResolver = null;
		if (!string.IsNullOrEmpty(xamlXML))
		{
			xmlDocument.LoadXml(xamlXML);
		}
		else
		{
			xmlDocument.Load(xamlFile);
		}
		return Module1.LoadXamlDocument(xmlDocument, xamlFile);
	}

	internal static FrameworkElement LoadXamlFromStream(Stream stream)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		// Reads from the stream's current position and leaves the stream open.
		xmlDocument.Load(stream);
		// The empty base URI selects the XamlReader.Load overload without a ParserContext.
		return Module1.LoadXamlDocument(xmlDocument, "");
	}

	/// <summary>
	/// The cast needs a FrameworkElement target, and the same thread-affinity rule as UserControl
	/// applies once the element is used.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static FrameworkElement GetFrameworkElement(ElementHandle* e)
	{
		return (FrameworkElement)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeFrameworkElement(ElementHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	/// <summary>
	/// Copies by the same rule as the other Copy helpers; each handle is released on its own with
	/// FreeFrameworkElement.
	/// </summary>
	[SpecialName]
	internal unsafe static ElementHandle* CopyElementHandle(ElementHandle* e, ElementHandle* r)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(GCHandle.FromIntPtr(new IntPtr(*(long*)r)).Target);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static Visual GetVisual(VisualHandle* e)
	{
		return (Visual)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeVisual(VisualHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SpecialName]
	internal unsafe static VisualHandle* CopyVisualHandle(VisualHandle* e, VisualHandle* r)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(GCHandle.FromIntPtr(new IntPtr(*(long*)r)).Target);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static AutoResetEvent GetResetEvent(ResetEventHandle* e)
	{
		return (AutoResetEvent)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static AutoResetEvent ReadResetEvent(ResetEventHandle* e)
	{
		return (AutoResetEvent)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static ResetEventHandle* SetResetEvent(ResetEventHandle* e, AutoResetEvent t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	/// <summary>
	/// Releases only the handle. The AutoResetEvent keeps its wait handle until it is disposed.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeResetEvent(ResetEventHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static ResetEventHandle* AllocResetEvent(ResetEventHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static eb GetDelegateHandle(ep* e)
	{
		return (eb)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static ep* SetDelegateHandle(ep* e, eb t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeDelegateHandle(ep* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static ep* AllocDelegateHandle(ep* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static ec GetDispatchTarget(eq* e)
	{
		return (ec)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static eq* SetDispatchTarget(eq* e, ec t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeDispatchTarget(eq* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static eq* AllocDispatchTarget(eq* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static ed GetHandleTarget(er* e)
	{
		return (ed)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static er* SetHandleTarget(er* e, ed t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeHandleTarget(er* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static er* AllocHandleTarget(er* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	/// <summary>
	/// Unlike the objects it owns, a Dispatcher can be used from any thread, and Invoke or
	/// BeginInvoke on it runs work on its own thread.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Dispatcher GetDispatcher(DispatcherHandle* e)
	{
		return (Dispatcher)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static DispatcherHandle* SetDispatcher(DispatcherHandle* e, Dispatcher t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeDispatcher(DispatcherHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	internal unsafe static HwndSource ReadHwndSource(HwndSourceHandle* e)
	{
		return (HwndSource)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	/// <summary>
	/// Maps names to DoubleAnimation objects; the cast needs exactly Dictionary&lt;string,
	/// DoubleAnimation&gt;.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Dictionary<string, DoubleAnimation> GetAnimationMap(AnimationMapHandle* e)
	{
		return (Dictionary<string, DoubleAnimation>)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static Dictionary<string, DoubleAnimation> ReadAnimationMap(AnimationMapHandle* e)
	{
		return (Dictionary<string, DoubleAnimation>)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeAnimationMap(AnimationMapHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	/// <summary>
	/// A RenderTargetBitmap that is not frozen can only be used on the thread that created it, even
	/// though this getter runs anywhere.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static RenderTargetBitmap GetRenderTarget(RenderTargetHandle* e)
	{
		return (RenderTargetBitmap)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static RenderTargetHandle* SetRenderTarget(RenderTargetHandle* e, RenderTargetBitmap t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeRenderTarget(RenderTargetHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	internal unsafe static DispatcherObject GetDispatcherObject(DispatcherObjectHandle* e)
	{
		return (DispatcherObject)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeDispatcherObject(DispatcherObjectHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SpecialName]
	internal unsafe static DispatcherObjectHandle* CopyDispatcherObjectHandle(DispatcherObjectHandle* e, DispatcherObjectHandle* r)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(GCHandle.FromIntPtr(new IntPtr(*(long*)r)).Target);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	/// <summary>
	/// A GCHandle keeps a delegate reachable while native code may still call a function pointer
	/// made from it. Freeing the handle too early lets the collector reclaim the delegate.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Delegate GetDelegate(DelegateHandle* e)
	{
		return (Delegate)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeDelegate(DelegateHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SpecialName]
	internal unsafe static DelegateHandle* CopyDelegateHandle(DelegateHandle* e, DelegateHandle* r)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(GCHandle.FromIntPtr(new IntPtr(*(long*)r)).Target);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	/// <summary>
	/// Copies by the same rule as the other Copy helpers. Both handles refer to the same string
	/// object, and each is freed with FreeString.
	/// </summary>
	[SpecialName]
	internal unsafe static StringHandle* CopyStringHandle(StringHandle* e, StringHandle* r)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(GCHandle.FromIntPtr(new IntPtr(*(long*)r)).Target);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static Panel GetPanel(PanelHandle* e)
	{
		return (Panel)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static Panel ReadPanel(PanelHandle* e)
	{
		return (Panel)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreePanel(PanelHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SpecialName]
	internal unsafe static PanelHandle* CopyPanelHandle(PanelHandle* e, PanelHandle* r)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(GCHandle.FromIntPtr(new IntPtr(*(long*)r)).Target);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	/// <summary>
	/// Allocates the handle with the Panel as its target in one step, overwriting the slot without
	/// reading it.
	/// </summary>
	internal unsafe static PanelHandle* AllocPanelFrom(PanelHandle* e, Panel t)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	internal unsafe static void DisposeRendererSSWPF(AnimationRendererSSWPF* e)
	{
	}

	internal unsafe static int InitRendererSSWPF(AnimationRendererSSWPF* e, void* data)
	{
		return 0;
	}

	internal unsafe static void SetRendererSSWPFEnabled(AnimationRendererSSWPF* e, int enable)
	{
	}

	/// <summary>
	/// Returns null on every call, so callers have to handle a null text pointer.
	/// </summary>
	internal unsafe static char* GetRendererSSWPFText(AnimationRendererSSWPF* e)
	{
		return null;
	}

	internal unsafe static void SendRendererSSWPFCommand(AnimationRendererSSWPF* e, int commandId)
	{
	}

	[SecuritySafeCritical]
	internal unsafe static ey GetTitleHandle(fd* e)
	{
		return (ey)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static fd* SetTitleHandle(fd* e, ey t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeTitleHandle(fd* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static fd* AllocTitleHandle(fd* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static ez GetTitleSlot(fe* e)
	{
		return (ez)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static fe* SetTitleSlot(fe* e, ez t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeTitleSlot(fe* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static fe* AllocTitleSlot(fe* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static ew GetTitleItem(ff* e)
	{
		return (ew)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ff* SetTitleItem(ff* e, ew t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeTitleItem(ff* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static ff* AllocTitleItem(ff* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	internal unsafe static void DisposeRendererWPFSW2(AnimationRendererWPFSW2* e)
	{
	}

	internal unsafe static int InitRendererWPFSW2(AnimationRendererWPFSW2* e, void* data)
	{
		return 0;
	}

	[SecuritySafeCritical]
	internal unsafe static WPFTitleRenderer GetTitleRenderer(TitleRendererHandle* e)
	{
		return (WPFTitleRenderer)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static WPFTitleRenderer ReadTitleRenderer(TitleRendererHandle* e)
	{
		return (WPFTitleRenderer)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static TitleRendererHandle* SetTitleRenderer(TitleRendererHandle* e, WPFTitleRenderer t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeTitleRenderer(TitleRendererHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static TitleRendererHandle* AllocTitleRenderer(TitleRendererHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static NortaRix.WPFTitleRender.WPFTitle GetWPFTitle(WPFTitleHandle* e)
	{
		return (NortaRix.WPFTitleRender.WPFTitle)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecuritySafeCritical]
	internal unsafe static NortaRix.WPFTitleRender.WPFTitle ReadWPFTitle(WPFTitleHandle* e)
	{
		return (NortaRix.WPFTitleRender.WPFTitle)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static WPFTitleHandle* SetWPFTitle(WPFTitleHandle* e, NortaRix.WPFTitleRender.WPFTitle t)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeWPFTitle(WPFTitleHandle* e)
	{
		IntPtr value = new IntPtr(*(long*)e);
		GCHandle gchandle = (GCHandle)value;
		gchandle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static WPFTitleHandle* AllocWPFTitle(WPFTitleHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = intPtr.ToInt64();
		return e;
	}

	/// <summary>
	/// Used by ReleaseOnFailure when cleanup throws while a load failure is being handled. The
	/// resulting exception carries both the first and the second exception.
	/// </summary>
	internal static void ThrowNestedLoadFailure(Exception innerException, Exception nestedException)
	{
		throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	/// <summary>
	/// Each load failure is raised as a ModuleLoadException; ThrowLoadFailureWithCause also keeps
	/// the inner exception.
	/// </summary>
	internal static void ThrowLoadFailure(string errorMessage)
	{
		throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
	}

	internal static void ThrowLoadFailureWithCause(string errorMessage, Exception innerException)
	{
		throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// Adds the handler to the module uninitializer; FailUnloadRegistration uses it to register
	/// OnProcessExit.
	/// </summary>
	internal static void RegisterUnloadHandler(EventHandler handler)
	{
		CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		// True only when the stored reason value is above 1. Values 0 and 1 report false.
		return __scrt_native_dllmain_reason > 1u;
	}

	[SecuritySafeCritical]
	internal unsafe static int KeepAliveCookie(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShouldRunExitCleanup()
	{
		// Cleanup runs in one of two cases: the first flag is set and defaultDomainInitialized is clear, or the second
		// flag is set, nativeInitialized is clear and native startup is still in its default state.
		return (IsDefaultDomain() && !defaultDomainInitialized) || (HasNativeRuntime() && !nativeInitialized && __scrt_current_native_startup_state == default(__scrt_native_startup_state));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsExitPending()
	{
		return exitPending;
	}

	/// <summary>
	/// Each Reset method writes a default value into one field. ResetAppExitGuard also re-arms
	/// OnProcessExit, and ResetUnloadCounter makes it do nothing until the counter is set again.
	/// </summary>
	internal static void ResetUnloadCounter()
	{
		unloadCounter = 0;
	}

	internal static void ResetAppExitGuard()
	{
		appExitGuard = 0;
	}

	internal static void ResetLoadFailed()
	{
		loadFailed = false;
	}

	internal static void ResetStartupProgress()
	{
		startupProgress = default(CrtImplementationDetails.Progress);
	}

	internal static void ResetLoadProgress()
	{
		loadProgress = default(CrtImplementationDetails.Progress);
	}

	internal static void ResetShutdownProgress()
	{
		shutdownProgress = default(CrtImplementationDetails.Progress);
	}

	internal static void ResetUnloadProgress()
	{
		unloadProgress = default(CrtImplementationDetails.Progress);
	}

	/// <summary>
	/// The slot text is replaced before the step runs. Whoever reads the slot after
	/// InitializeDefaultDomain fails therefore sees this message.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static void FailDefaultAppDomainInit(CrtImplementationDetails.LanguageSupport* e)
	{
		Module1.SetString((StringHandle*)e, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomain();
	}

	/// <summary>
	/// Sets the message before registering OnProcessExit with the module uninitializer, so a
	/// failure during registration reports this text.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FailUnloadRegistration(CrtImplementationDetails.LanguageSupport* e)
	{
		Module1.SetString((StringHandle*)e, "The C++ module failed to load during registration for the unload events.\n");
		Module1.RegisterUnloadHandler(new EventHandler(Module1.OnProcessExit));
	}

	/// <summary>
	/// Shared by OnProcessExit and ReleaseOnFailure, and in both it runs before ExitLastDomain.
	/// </summary>
	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	[SecurityCritical]
	internal unsafe static int RunExitCallbacks(void* cookie)
	{
		// Runs the exit callbacks before the flags are cleared. Native C runtime teardown through
		// _cexit happens only when startedNativeRuntime shows that this module started it, and the startup state is
		// then reset so that a later start begins again from the default.
		_exit_callback();
		defaultDomainInitialized = false;
		if (startedNativeRuntime)
		{
			_cexit();
			__scrt_current_native_startup_state = default(__scrt_native_startup_state);
			startedNativeRuntime = false;
		}
		nativeInitialized = false;
		return 0;
	}

	/// <summary>
	/// Runs only if unloadCounter is non-zero and this is the first call since appExitGuard was
	/// last reset. The counter startupCount tracks how many times initialisation has been registered, and ExitLastDomain
	/// runs only when the decrement brings it to 0.
	/// </summary>
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal static void OnProcessExit(object sender, EventArgs args)
	{
		// Interlocked.Exchange returns the old value: the first caller sees 0 and continues, and
		// later callers see 1 and return. Unlike ReleaseOnFailure, this path runs at most once per
		// guard reset.
		if (unloadCounter != 0 && Interlocked.Exchange(ref appExitGuard, 1) == 0)
		{
			// Decrement returns the new value, so only the call that goes from 1 to 0 runs
			// ExitLastDomain, and it does so after the app-exit callback. Example: with
			// startupCount at 2, this leaves 1 and skips ExitLastDomain.
			bool lastDomain = Interlocked.Decrement(ref startupCount) == 0;
			Module1.RunAppExitCallback();
			if (lastDomain)
			{
				ExitLastDomain();
			}
		}
	}

	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal unsafe static void ReleaseOnFailure(CrtImplementationDetails.LanguageSupport* e, Exception innerException)
	{
		try
		{
			// Undoes the increment made in InitializeLanguageSupport and runs the same exit steps
			// as OnProcessExit, but without the appExitGuard latch.
			bool lastDomain = Interlocked.Decrement(ref startupCount) == 0;
			Module1.RunAppExitCallback();
			if (lastDomain)
			{
				ExitLastDomain();
			}
		}
		catch (Exception ex)
		{
			// If cleanup itself throws, the original and the cleanup exception are kept together
			// in one ModuleLoadExceptionHandlerException.
			Module1.ThrowNestedLoadFailure(innerException, ex);
		}
	}

	/// <summary>
	/// First step of the LanguageSupport lifecycle: it treats the struct as a string slot and gives
	/// it an empty handle. InitializeLanguageSupport then sets the text, and FreeLanguageSupport
	/// releases the handle at the end.
	/// </summary>
	[SecurityCritical]
	internal unsafe static CrtImplementationDetails.LanguageSupport* GetLanguageSupport(CrtImplementationDetails.LanguageSupport* e)
	{
		Module1.AllocString((StringHandle*)e);
		return e;
	}

	[SecurityCritical]
	internal unsafe static void FreeLanguageSupport(CrtImplementationDetails.LanguageSupport* e)
	{
		Module1.FreeString((StringHandle*)e);
	}

	/// <summary>
	/// The increment of startupCount is placed in the finally block of a constrained region so that a thread
	/// abort cannot interrupt it. The registered flag is set together with it, so a failure in RunStartup
	/// undoes the increment only when the increment really happened. The error text is stored first
	/// so that any failure carries the load-failure message.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void InitializeLanguageSupport(CrtImplementationDetails.LanguageSupport* e)
	{
		bool registered = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			Module1.SetString((StringHandle*)e, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref startupCount);
				registered = true;
			}
			RunStartup(e);
		}
		catch (Exception ex)
		{
			if (registered)
			{
				Module1.ReleaseOnFailure(e, ex);
			}
			// Always rethrows as a ModuleLoadException whose message is the slot's current text.
			// Example: if RunStartup throws before any step replaces the text, the message is "The
			// C++ module failed to load.\n".
			Module1.ThrowLoadFailureWithCause(Module1.GetString((StringHandle*)e), ex);
		}
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ValueType GetStoredValue()
	{
		// Returns the GCHandle itself, boxed as a ValueType, not its target. A null valueHandle
		// gives null.
		if (valueHandle != null)
		{
			return GCHandle.FromIntPtr(new IntPtr(valueHandle));
		}
		return null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void SetStoredValue(object value)
	{
		// The field is cleared first, so AllocStoredValue is the only source of the new handle
		// value.
		valueHandle = null;
		AllocStoredValue(value);
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasStoredValue()
	{
		return GetStoredObject() != null;
	}

	/// <summary>
	/// Creates the stored lock object on the first acquire and resets the depth to 0 at that point.
	/// Every AcquireLock must be matched by a ReleaseLock, because the object is released through
	/// FreeStoredValue only when the depth returns to 0.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void AcquireLock()
	{
		if (!Module1.HasStoredValue())
		{
			Module1.SetStoredValue(new object());
			lockDepth = 0;
		}
		lockDepth++;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseLock()
	{
		// Example: two acquires leave the depth at 2. The first release brings it to 1, and the
		// second brings it to 0 and frees the stored object. A release with no matching acquire
		// takes the depth below 0 and frees nothing.
		lockDepth--;
		if (lockDepth == 0)
		{
			FreeStoredValue();
		}
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void EnterStoredLock()
	{
		// Monitor.Enter is re-entrant on the same thread. It throws ArgumentNullException if no
		// object is stored.
		Monitor.Enter(GetStoredObject());
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ExitStoredLock()
	{
		// Must run on the thread that entered; on any other thread Monitor.Exit throws
		// SynchronizationLockException.
		Monitor.Exit(GetStoredObject());
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterStoredLock()
	{
		bool entered = false;
		// The check comes first, so Monitor.Enter never receives a missing object here. A true
		// result means the lock is held and must be released with TryExitStoredLock.
		if (Module1.HasStoredValue())
		{
			Module1.EnterStoredLock();
			entered = true;
		}
		return entered;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitStoredLock()
	{
		bool exited = false;
		if (Module1.HasStoredValue())
		{
			Module1.ExitStoredLock();
			exited = true;
		}
		return exited;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureStoredValue()
	{
		// AcquireLock creates the object if it is missing and raises the depth, then the result
		// reports whether an object is stored. Each call needs a matching ReleaseStoredValue.
		Module1.AcquireLock();
		return Module1.HasStoredValue();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseStoredValue()
	{
		// Pairs with EnsureStoredValue; the release that brings the depth to 0 frees the stored
		// object.
		Module1.ReleaseLock();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		int result = 0;
		if (Module1.EnsureStoredValue())
		{
			// Allocates 256 bytes, room for 32 eight-byte entries. Setting end equal to begin
			// marks the list as empty. Marshal.AllocHGlobal throws OutOfMemoryException rather
			// than returning null.
			IntPtr list = Marshal.AllocHGlobal(256);
			__onexitbegin_m = (delegate*<void>*)EncodePointer(list.ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size = 32UL;
			result = 1;
		}
		// Returns 1 only when EnsureStoredValue reported a stored object. Otherwise it returns 0
		// and allocates no list.
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		if (Module1.EnsureStoredValue())
		{
			IntPtr list = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(list.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32UL;
		}
		// Unlike _initatexit_m, this returns 1 even when no list was allocated.
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		// Uses the module that defines CrtImplementationDetails.ThisModule, which is the module
		// ResolveMethodPointer resolves tokens against.
		return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer value as a metadata token of this module and resolves it to the real
	/// entry address. The token has to belong to the module that contains CrtImplementationDetails.ThisModule, otherwise
	/// resolution throws.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = Module1.GetThisModuleHandle();
		// Only the low 32 bits of the pointer value are used as the token. In a metadata token the
		// top byte names the table, so 0x06000012 is row 18 of the MethodDef table.
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
		// GetFunctionPointer gives a callable entry address for the resolved method, which is
		// returned as an unmanaged function pointer.
		IntPtr pointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)pointer.ToPointer();
	}
}
