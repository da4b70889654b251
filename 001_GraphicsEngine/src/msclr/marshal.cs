/*
 * Helpers for handing managed strings and buffers to native code. marshal_context keeps a list of
 * objects and disposes each IDisposable one when it is disposed, while each holder class owns one
 * native allocation and frees it in Dispose. UnmanagedStringHolder copies a string into unmanaged
 * memory and passes the pointer back through the caller's slot.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr
    {
    internal struct _detail_class
        {
        public static string _safe_true = _detail_class.dummy_struct.dummy_string;
        public static string _safe_false = null;

        public struct dummy_struct
            {
            public static readonly string dummy_string = "";
            }
        }
    }

namespace msclr.interop
    {
    internal class context_node_base
        {
        public context_node_base()
            {
            }

        public static bool _Needs_Context = true;
        }

    internal class marshal_context : IDisposable
        {
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        public marshal_context()
            {
            }

        private void CleanUp()
            {
            // Items that do not implement IDisposable stay in the list but are skipped.
            foreach (object item in _clean_up_list)
                {
                IDisposable disposable = item as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
                }
            }

        protected virtual void Dispose(bool disposing)
            {
            // Only the disposing path walks the list; a false argument does nothing.
            if (disposing)
                CleanUp();
            }

        public void Dispose()
            {
            Dispose(true);
            GC.SuppressFinalize(this);
            }

        public class MarshalScope
            {
            public MarshalScope()
                {
                }
            }
        }

    internal class NativeBufferHandle : context_node_base, IDisposable
        {
        private unsafe sbyte* _ptr;

        private unsafe void FreeBuffer()
            {
            Module1.Free(_ptr);
            }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool disposing)
            {
            // Both branches free _ptr through Module1.Free, the else branch by way of FreeBuffer.
            if (disposing)
                Module1.Free(_ptr);
            else
                FreeBuffer();
            }

        public void Dispose()
            {
            Dispose(true);
            GC.SuppressFinalize(this);
            }
        }

    internal class UnmanagedStringHolder : context_node_base, IDisposable
        {
        private IntPtr _ip;

        public unsafe UnmanagedStringHolder(char** _to_object, string _from_object)
            {
            // StringToHGlobalUni allocates a null-terminated UTF-16 copy, and its address goes
            // into the caller's char* while this holder keeps ownership of the memory.
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip.ToPointer();
            }

        private void FreeString()
            {
            // StringToHGlobalUni returns zero for a null string, so a null source leaves nothing
            // to free.
            if (_ip != IntPtr.Zero)
                Marshal.FreeHGlobal(_ip);
            }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
            {
            FreeString();
            }

        public void Dispose()
            {
            Dispose(true);
            GC.SuppressFinalize(this);
            }
        }
    }
