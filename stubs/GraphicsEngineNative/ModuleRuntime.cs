// Stand-in for the module-loading runtime of the native half (the C++/CLI start-up support): the
// load exceptions, the unload-handler list, the progress markers and the language-support block
// the managed start-up code uses. Compiled into GraphicsEngine.
using System;
using System.Collections.Generic;

namespace CrtImplementationDetails
{
	internal enum Progress { NotStarted }

	// Its module is the one whose metadata tokens ResolveMethodPointer resolves.
	internal class ThisModule { }

	// The start-up block: its first 8 bytes are the GCHandle slot of the load-failure message.
	internal struct LanguageSupport { internal StringHandle message; }

	internal class ModuleLoadException : Exception
	{
		public ModuleLoadException(string message) : base(message) { }

		public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
	}

	// A load failure whose clean-up failed too: the first error is the inner exception, the
	// clean-up's error the nested one.
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
		{
			NestedException = nestedException;
		}

		public Exception NestedException { get; }
	}

	// Runs the handlers registered with AddHandler once, last registered first, when the app
	// domain unloads or the process exits.
	internal class ModuleUninitializer
	{
		internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

		private readonly Stack<EventHandler> handlers = new Stack<EventHandler>();

		private ModuleUninitializer()
		{
			AppDomain.CurrentDomain.DomainUnload += RunHandlers;
			AppDomain.CurrentDomain.ProcessExit += RunHandlers;
		}

		internal void AddHandler(EventHandler handler)
		{
			lock (handlers)
			{
				handlers.Push(handler);
			}
		}

		private void RunHandlers(object sender, EventArgs e)
		{
			lock (handlers)
			{
				while (handlers.Count > 0)
				{
					handlers.Pop()(sender, e);
				}
			}
		}
	}
}

namespace msclr.interop.details
{
	// A native buffer holder: FreeNativeBlock frees the pointer in its first 8 bytes.
	internal unsafe struct char_buffer { internal void* buffer; }
}
