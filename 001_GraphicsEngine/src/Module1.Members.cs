using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.VisualBasic.CompilerServices;

internal partial class Module1
{
	/// <summary>
	/// Number of start-ups counted by InitializeLanguageSupport and not yet undone.
	/// </summary>
	internal static int startupCount;

	/// <summary>
	/// Set once the default app domain's part of the start-up has run (InitializeDefaultDomain); RunExitCallbacks clears
	/// it.
	/// </summary>
	internal static bool defaultDomainInitialized;

	/// <summary>
	/// Set once the native part of the start-up has run; RunExitCallbacks clears it.
	/// </summary>
	internal static bool nativeInitialized;

	/// <summary>
	/// Set when this module started the native C runtime, so that exit tears it down with _cexit.
	/// </summary>
	internal static bool startedNativeRuntime;

	/// <summary>
	/// Set when the last counted start-up is undone and the exit callbacks are about to run.
	/// </summary>
	internal static bool exitPending;

	/// <summary>
	/// The module's exit list, as _initatexit_m sets it up: its start and its end, both encoded
	/// with EncodePointer, and its capacity in entries. Held as void* (the list's entries are
	/// function pointers): Mono cannot compile a method that reads a field of a function-pointer
	/// type.
	/// </summary>
	internal unsafe static void* __onexitbegin_m;

	internal unsafe static void* __onexitend_m;

	internal static ulong __exit_list_size;

	/// <summary>
	/// The reason of the native DllMain call in progress. The native loader does not call into this
	/// module here, so none is in progress.
	/// </summary>
	internal static uint __scrt_native_dllmain_reason = uint.MaxValue;

	internal static __scrt_native_startup_state __scrt_current_native_startup_state;

	/// <summary>
	/// Applies one text property by the key that ReadTextProperties writes: FontStyle by name,
	/// FontWeight and FontSize as numbers, Fill as the signed ARGB integer. Other keys, and a null
	/// key or value, change nothing.
	/// </summary>
	internal unsafe static void ApplyTextProperty(AnimationRendererGT* e, GraphicsEngine.TextObjectBase textObject, string key, string value)
	{
		if (key == null || value == null)
		{
			return;
		}
		if (key.CompareTo("Text") == 0)
		{
			textObject.Text = value;
		}
		else if (key.CompareTo("FontFamily") == 0)
		{
			textObject.FontFamily = value;
		}
		else if (key.CompareTo("FontStyle") == 0)
		{
			textObject.FontStyle = (GraphicsEngine.GraphicsFontStyle)Enum.Parse(typeof(GraphicsEngine.GraphicsFontStyle), value);
		}
		else if (key.CompareTo("FontWeight") == 0)
		{
			textObject.FontWeight = Conversions.ToInteger(value);
		}
		else if (key.CompareTo("FontSize") == 0)
		{
			textObject.FontSize = Conversions.ToSingle(value);
		}
		else if (key.CompareTo("Fill") == 0)
		{
			int argb = Conversions.ToInteger(value);
			textObject.Fill = new GraphicsEngine.GraphicsSolidColorBrush(new GraphicsEngine.ColorF((argb >> 16 & 255) / 255f, (argb >> 8 & 255) / 255f, (argb & 255) / 255f, (argb >> 24 & 255) / 255f));
		}
	}

	/// <summary>
	/// Stores the object behind a new GCHandle in valueHandle.
	/// </summary>
	internal unsafe static void AllocStoredValue(object value)
	{
		valueHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	/// <summary>
	/// The stored object, or null when nothing is stored.
	/// </summary>
	internal unsafe static object GetStoredObject()
	{
		if (valueHandle == null)
		{
			return null;
		}
		return GCHandle.FromIntPtr(new IntPtr(valueHandle)).Target;
	}

	/// <summary>
	/// Frees the stored handle and clears valueHandle.
	/// </summary>
	internal unsafe static void FreeStoredValue()
	{
		if (valueHandle != null)
		{
			GCHandle.FromIntPtr(new IntPtr(valueHandle)).Free();
			valueHandle = null;
		}
	}

	/// <summary>
	/// Whether this is the process's default app domain, whose part of the start-up InitializeDefaultDomain runs.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDefaultDomain()
	{
		return AppDomain.CurrentDomain.IsDefaultAppDomain();
	}

	/// <summary>
	/// Whether the native half has a C runtime of its own to start. Its stand-in
	/// (stubs/GraphicsEngineNative) has none.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasNativeRuntime()
	{
		return false;
	}

	/// <summary>
	/// The default app domain's part of the start-up.
	/// </summary>
	internal static void InitializeDefaultDomain()
	{
		defaultDomainInitialized = true;
	}

	/// <summary>
	/// The start-up that InitializeLanguageSupport counts: the default domain's part, then the
	/// registration of OnProcessExit, each step storing its failure message first. OnProcessExit
	/// acts once the registration is counted in unloadCounter.
	/// </summary>
	internal unsafe static void RunStartup(CrtImplementationDetails.LanguageSupport* e)
	{
		if (IsDefaultDomain() && !defaultDomainInitialized)
		{
			Module1.FailDefaultAppDomainInit(e);
		}
		Module1.FailUnloadRegistration(e);
		Interlocked.Increment(ref unloadCounter);
	}

	/// <summary>
	/// Runs when the last counted start-up is undone: the exit is pending, and the module's exit
	/// callbacks run.
	/// </summary>
	internal unsafe static void ExitLastDomain()
	{
		exitPending = true;
		Module1.RunExitCallbacks(null);
	}

	/// <summary>
	/// Runs and frees the app domain's exit list, if _initatexit_app_domain has set it up.
	/// </summary>
	internal static void _app_exit_callback()
	{
		if (__exit_list_size_app_domain != 0UL)
		{
			Module1.RunAppDomainExitList();
		}
	}

	/// <summary>
	/// Apart from _app_exit_callback because Mono stops on compiling any method that reads a field
	/// of a function-pointer type, as the app domain's list fields are.
	/// </summary>
	private unsafe static void RunAppDomainExitList()
	{
		Module1.RunExitList(__onexitbegin_app_domain, __onexitend_app_domain);
		__onexitbegin_app_domain = null;
		__onexitend_app_domain = null;
		__exit_list_size_app_domain = 0UL;
	}

	/// <summary>
	/// Runs and frees the module's exit list, if _initatexit_m has set it up.
	/// </summary>
	internal unsafe static void _exit_callback()
	{
		if (__exit_list_size != 0UL)
		{
			Module1.RunExitList(__onexitbegin_m, __onexitend_m);
			__onexitbegin_m = null;
			__onexitend_m = null;
			__exit_list_size = 0UL;
		}
	}

	/// <summary>
	/// Calls the function pointers of an exit list whose start and end are stored encoded, the last
	/// added first, then frees the list.
	/// </summary>
	private unsafe static void RunExitList(void* begin, void* end)
	{
		void** first = (void**)DecodePointer(begin);
		void** last = (void**)DecodePointer(end);
		while (last > first)
		{
			last--;
			((delegate*<void>)*last)();
		}
		Marshal.FreeHGlobal(new IntPtr(first));
	}

	/// <summary>
	/// A block of size bytes from the process heap, for the allocations too large for AllocateHeap.
	/// A size that no block can have, such as ulong.MaxValue, fails with OutOfMemoryException.
	/// </summary>
	internal unsafe static void* AllocateLargeBlock(ulong size)
	{
		return Marshal.AllocHGlobal(new IntPtr((long)size)).ToPointer();
	}

	/// <summary>
	/// Starts the native renderer. Stand-in: the renderer is not rebuilt here, so nothing starts.
	/// </summary>
	internal static void StartNativeRenderer()
	{
	}

	/// <summary>
	/// The render thread's loop. Stand-in: the renderer is not rebuilt here, so it returns at once.
	/// </summary>
	internal unsafe static void RunRenderLoop(AnimationRendererGT* renderer)
	{
	}
}
