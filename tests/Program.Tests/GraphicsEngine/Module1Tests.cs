/*
 * Calls Module1's static helpers directly. Ticker, image and video objects are written to and read
 * from string maps, and event types are given names. It also checks GCHandle slots kept in stack
 * structs, a depth-counted stored lock object, an unmanaged UTF-16 string holder, and start-up and
 * exit counting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GraphicsEngine;
using Xunit;

namespace Program.Tests.GraphicsEngine
{
    // Calls the engine module's Module1 as the native renderer does: a null renderer pointer, the
    // property maps by key and value, the GCHandle slots on native memory (here a local struct).
    // Module1's state is static, so these tests share one collection and never run in parallel.
    [Collection("Module1")]
    public unsafe class Module1Tests
    {
        /// <summary>
        /// Text and ticker properties go into one map, so comparing two maps compares both layers
        /// of a TickerObject.
        /// </summary>
        private static Dictionary<string, string> ReadTicker(TickerObject ticker)
        {
            var props = new Dictionary<string, string>();
            Module1.ReadTextProperties(null, ticker, props);
            Module1.ReadTickerProperties(null, ticker, props);
            return props;
        }

        [Fact]
        public void TickerAndTextPropertiesReadIntoAMapGiveAnEqualObject()
        {
            var source = new TickerObject
            {
                Text = "今日新闻",
                FontFamily = "SimSun",
                FontStyle = GraphicsFontStyle.Italic,
                FontWeight = 700,
                FontSize = 36.5f,
                Fill = new GraphicsSolidColorBrush(new ColorF(1f, 0.5f, 0f, 1f)),
                Speed = 2.5f,
                Direction = (GraphicsTickerDirection)1,
                Type = (GraphicsTickerType)2,
            };
            Dictionary<string, string> props = ReadTicker(source);
            // -33024 is 0xFFFF7F00 as a signed 32-bit value: alpha and red 255, green 127 (0.5 ×
            // 255 truncated), blue 0.
            Assert.Equal("-33024", props["Fill"]);
            Assert.Equal("Italic", props["FontStyle"]);

            var target = new TickerObject();
            foreach (KeyValuePair<string, string> prop in props)
            {
                Module1.ApplyTickerProperty(null, target, prop.Key, prop.Value);
            }
            // A null key must be ignored: the next assert compares the re-read map with the
            // original and would fail if it changed anything.
            Module1.ApplyTickerProperty(null, target, null, "ignored");

            Assert.Equal(props, ReadTicker(target));
            Assert.Equal(source.Text, target.Text);
            Assert.Equal(source.FontSize, target.FontSize);
            Assert.Equal(source.Speed, target.Speed);
            Assert.Equal(source.Direction, target.Direction);
            Assert.Equal(source.Type, target.Type);
        }

        [Fact]
        public void ImagePropertiesMapSourceAndTheThreeSizeModes()
        {
            var image = new ImageObject();
            Module1.ApplyImageProperty(null, image, "Source", "a.png");
            // Source and Bitmap both set Bitmap to a GraphicsBitmapSource carrying the given path.
            Assert.Equal("a.png", ((GraphicsBitmapSource)image.Bitmap).Source);
            Module1.ApplyImageProperty(null, image, "Bitmap", "b.png");
            Assert.Equal("b.png", ((GraphicsBitmapSource)image.Bitmap).Source);

            Module1.ApplyImageProperty(null, image, "SizeMode", "Stretch");
            Assert.Equal(GraphicsBitmapSizeMode.Stretch, image.SizeMode);
            // Fill, a null value and a null key all leave the mode at Stretch. Only Stretch,
            // Centered and Normal change it, and Centered maps to CenteredBitmap.
            Module1.ApplyImageProperty(null, image, "SizeMode", "Fill");
            Module1.ApplyImageProperty(null, image, "SizeMode", null);
            Module1.ApplyImageProperty(null, image, null, "Normal");
            Assert.Equal(GraphicsBitmapSizeMode.Stretch, image.SizeMode);
            Module1.ApplyImageProperty(null, image, "SizeMode", "Centered");
            Assert.Equal(GraphicsBitmapSizeMode.CenteredBitmap, image.SizeMode);
            Module1.ApplyImageProperty(null, image, "SizeMode", "Normal");
            Assert.Equal(GraphicsBitmapSizeMode.Normal, image.SizeMode);
        }

        [Fact]
        public void VideoPropertiesParseTheirThreeKeysAndANullValueResetsThem()
        {
            var video = new VideoObject();
            Module1.ApplyVideoProperty(null, video, "RepeatBehavior", "3");
            Module1.ApplyVideoProperty(null, video, "IsMuted", "True");
            Module1.ApplyVideoProperty(null, video, "Volume", "80");
            // The values are parsed from text, and a null key is ignored here as well.
            Module1.ApplyVideoProperty(null, video, null, "0");
            Assert.Equal(3, video.RepeatBehavior);
            Assert.True(video.IsMuted);
            Assert.Equal(80, video.Volume);

            // For video, unlike SizeMode on images, a null value resets the key to its default (0
            // or false) instead of being skipped.
            Module1.ApplyVideoProperty(null, video, "RepeatBehavior", null);
            Module1.ApplyVideoProperty(null, video, "IsMuted", null);
            Module1.ApplyVideoProperty(null, video, "Volume", null);
            Assert.Equal(0, video.RepeatBehavior);
            Assert.False(video.IsMuted);
            Assert.Equal(0, video.Volume);
            // A value that cannot be parsed throws FormatException rather than being ignored.
            Assert.Throws<FormatException>(() => Module1.ApplyVideoProperty(null, video, "Volume", "loud"));
        }

        [Fact]
        public void EachEventTypeHasItsOwnNameAndAnUnlistedOneNone()
        {
            // Every defined enum value needs a distinct, non-null name. A value outside the enum,
            // such as 99, gets null.
            string[] names = Enum.GetValues(typeof(GraphicsEventType)).Cast<GraphicsEventType>().Select(Module1.GetEventTypeName).ToArray();
            Assert.DoesNotContain(null, names);
            Assert.Equal(names.Length, names.Distinct().Count());
            Assert.Equal("进入动画", Module1.GetEventTypeName(GraphicsEventType.PageEnter));
            Assert.Equal("页面切换动画10", Module1.GetEventTypeName(GraphicsEventType.PageSwitch10));
            Assert.Null(Module1.GetEventTypeName((GraphicsEventType)99));
        }

        /// <summary>
        /// NoInlining keeps the device local in this frame. Once the method returns, only the
        /// slot's handle can keep the device alive, so the collection afterwards tests the slot
        /// alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference StoreNewDevice(DeviceHandle* slot)
        {
            var device = new GraphicsDevice();
            Module1.SetDevice(slot, device);
            return new WeakReference(device);
        }

        [Fact]
        public void SlotKeepsItsObjectReachableAndACopyIsAnIndependentHandle()
        {
            // AllocDevice gives an empty slot. GetDevice returns null until SetDevice fills it.
            DeviceHandle device;
            Module1.AllocDevice(&device);
            Assert.Null(Module1.GetDevice(&device));
            WeakReference stored = StoreNewDevice(&device);
            // A full collection plus waiting for finalizers: the weak target stays alive only if
            // the slot's handle roots it.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.True(stored.IsAlive);
            Assert.Same(stored.Target, Module1.GetDevice(&device));
            Module1.FreeDevice(&device);
            // FreeDevice sets the handle field back to 0.
            Assert.Equal(0L, device.handle);

            var property = new AnimationProperty();
            PropertyHandle original, copy;
            Module1.AllocPropertyFrom(&original, property);
            // A copy gets its own handle to the same object, so freeing the original leaves the
            // copy usable until it is freed too.
            Module1.CopyPropertyHandle(&copy, &original);
            Assert.NotEqual(original.handle, copy.handle);
            Module1.FreeProperty(&original);
            Assert.Same(property, Module1.GetProperty(&copy));
            Module1.FreeProperty(&copy);
        }

        [Fact]
        public void StoredLockObjectIsMadeOnceAndReleasedAtDepthZero()
        {
            // AcquireLock creates the stored object. EnsureStoredValue must then keep that same
            // instance instead of making a new one.
            Module1.AcquireLock();
            object stored = Module1.GetStoredObject();
            Assert.True(Module1.EnsureStoredValue());
            Assert.Same(stored, Module1.GetStoredObject());
            Assert.True(Module1.TryEnterStoredLock());
            Assert.True(Module1.TryExitStoredLock());

            // ReleaseStoredValue alone does not clear the value. It goes only when ReleaseLock
            // brings the depth back to zero, and after that the lock cannot be entered.
            Module1.ReleaseStoredValue();
            Assert.True(Module1.HasStoredValue());
            Module1.ReleaseLock();
            Assert.False(Module1.HasStoredValue());
            Assert.False(Module1.TryEnterStoredLock());
        }

        [Fact]
        public void StringHolderGivesTheUtf16TextUntilDisposed()
        {
            char* text;
            // The holder points text at a NUL-terminated UTF-16 copy, which new string(char*)
            // reads up to the terminator. A null string gives a null pointer.
            using (new msclr.interop.UnmanagedStringHolder(&text, "字幕 title"))
            {
                Assert.Equal("字幕 title", new string(text));
            }
            using (new msclr.interop.UnmanagedStringHolder(&text, null))
            {
                Assert.True(text == null);
            }
        }

        [Fact]
        public void StartUpIsCountedOnceAndUndoneByTheFirstProcessExitOnly()
        {
            // Initializing raises startupCount to 1. The support struct is then read as a
            // StringHandle to get the message it holds.
            CrtImplementationDetails.LanguageSupport support;
            Module1.GetLanguageSupport(&support);
            Module1.InitializeLanguageSupport(&support);
            Assert.Equal(1, Module1.startupCount);
            Assert.Equal("The C++ module failed to load during registration for the unload events.\n", Module1.GetString((StringHandle*)&support));

            // Two exit notifications leave the count at 0, not -1. The first one undoes start-up,
            // marks the exit as pending and clears defaultDomainInitialized.
            Module1.OnProcessExit(null, EventArgs.Empty);
            Module1.OnProcessExit(null, EventArgs.Empty);
            Assert.Equal(0, Module1.startupCount);
            Assert.True(Module1.IsExitPending());
            Assert.False(Module1.defaultDomainInitialized);
            Module1.FreeLanguageSupport(&support);
        }
    }
}
