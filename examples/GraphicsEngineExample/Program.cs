using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GraphicsEngine;

namespace GraphicsEngineExample
{
    /// <summary>
    /// GraphicsEngineExample [key=value ...]: plays the native renderer's part for the engine module.
    /// It starts the module, applies the pairs to a ticker held in a GCHandle slot, prints the
    /// ticker's property map and the name of each animation event type, and ends with the module's
    /// exit path. Keys the module does not know, an empty one among them, change nothing.
    /// </summary>
    internal static unsafe class Program
    {
        private static void Main(string[] args)
        {
            CrtImplementationDetails.LanguageSupport support;
            Module1.GetLanguageSupport(&support);
            Module1.InitializeLanguageSupport(&support);
            Module1.FreeLanguageSupport(&support);

            // The renderer keeps each object of the title behind a GCHandle in a native slot.
            GraphicsObjectHandle slot;
            slot.handle = GCHandle.ToIntPtr(GCHandle.Alloc(new TickerObject())).ToInt64();
            foreach (string arg in args)
            {
                int split = arg.IndexOf('=');
                string key = split < 0 ? arg : arg.Substring(0, split);
                string value = split < 0 ? null : arg.Substring(split + 1);
                Module1.ApplyTickerProperty(null, (TickerObject)Module1.GetGraphicsObject(&slot), key, value);
            }
            var ticker = (TickerObject)Module1.ReadGraphicsObject(&slot);
            var props = new Dictionary<string, string>();
            Module1.ReadTextProperties(null, ticker, props);
            Module1.ReadTickerProperties(null, ticker, props);
            Module1.FreeGraphicsObject(&slot);
            foreach (KeyValuePair<string, string> prop in props)
            {
                Console.WriteLine(prop.Key + "=" + prop.Value);
            }

            foreach (GraphicsEventType type in Enum.GetValues(typeof(GraphicsEventType)))
            {
                Console.WriteLine((int)type + " " + type + ": " + Module1.GetEventTypeName(type));
            }

            // The module's unload handler, as the process exit runs it; a second call does nothing.
            Module1.OnProcessExit(null, EventArgs.Empty);
            Console.WriteLine("exit pending: " + Module1.IsExitPending());
        }
    }
}
