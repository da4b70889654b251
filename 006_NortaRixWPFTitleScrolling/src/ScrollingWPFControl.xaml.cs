/*
 * Wraps two named XAML elements, the title text and the scrolling number, as one title control
 * that a host can drive and restyle by string keys. Playback calls go only to the scrolling
 * number, whose Completed and CurrentTimeInvalidated events are re-raised from this control.
 * EnumProperty reads each element's font, colour and text into TitleProperty records, and
 * SetProperty takes the same key names and value formats back, so what one reports the other can
 * apply. Both use nameElementMap to translate between XAML element names and the display names
 * hosts use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace NortaRix.WPFTitle.Scrolling
{
    /// <summary>
    /// ScrollingWPFControl.xaml 的交互逻辑
    /// </summary>
    public partial class ScrollingWPFControl : UserControl
        , ITitleControl
    {
        #region ITitleControl
        public event EventHandler Completed;
        public event EventHandler CurrentTimeInvalidated;
        #endregion

        /// <summary>
        /// Maps the XAML x:Name of each editable element to the display name used in
        /// TitleProperty.element; EnumTextProperty looks up by key, SetProperty searches by value.
        /// </summary>
        private static readonly Dictionary<string, string> nameElementMap;

        static ScrollingWPFControl()
        {
            nameElementMap = new Dictionary<string, string>();
            nameElementMap.Add("title", "标题");
            nameElementMap.Add("scrollingNumber", "滚动值");
        }

        public ScrollingWPFControl()
        {
            InitializeComponent();

            // The handlers pass this control as sender rather than the inner element, so
            // subscribers see the ITitleControl they attached to.
            this.scrollingNumber.Completed += (sender, e) =>
            {
                this.Completed?.Invoke(this, e);
            };
            this.scrollingNumber.CurrentTimeInvalidated += (sender, e) =>
            {
                this.CurrentTimeInvalidated?.Invoke(this, e);
            };
        }


        #region ITitleControl
        public void Start()
        {
            Trace.WriteLine("ScrollingWPFControl::Start");
            this.scrollingNumber.Start();
        }

        public void Stop()
        {
            Trace.WriteLine("ScrollingWPFControl::Stop");
            this.scrollingNumber.Stop();
        }

        public void Resume()
        {
            Trace.WriteLine("ScrollingWPFControl::Resume");
            this.scrollingNumber.Resume();
        }

        public void Pause()
        {
            Trace.WriteLine("ScrollingWPFControl::Pause");
            this.scrollingNumber.Pause();
        }

        /// <summary>
        /// Reset maps to Restart on the scrolling number; the title has no timing of its own.
        /// </summary>
        public void Reset()
        {
            Trace.WriteLine("ScrollingWPFControl::Reset");
            this.scrollingNumber.Restart();
        }

        public void Seek(double sec)
        {
            this.scrollingNumber.Seek(sec);
        }

        public void SeekAlignedToLastTick(double sec)
        {
            this.scrollingNumber.SeekAlignedToLastTick(sec);
        }
        #endregion

        /// <summary>
        /// Entries come out title first, then the scrolling number.
        /// </summary>
        public List<TitleProperty> EnumProperty()
        {
            Trace.WriteLine("ScrollingWPFControl::EnumProperty");
            List<TitleProperty> propertys = new List<TitleProperty>();

            propertys.Add(this.EnumTextProperty(this.title));
            propertys.Add(this.EnumTextProperty(this.scrollingNumber));

            return propertys;
        }

        /// <summary>
        /// Each entry gets its element name from nameElementMap, its font settings and colour from
        /// the inherited TextElement properties, and a Text value taken from whichever of the two
        /// elements was passed.
        /// </summary>
        private TitleProperty EnumTextProperty(FrameworkElement fe)
        {
            TitleProperty titleProperty = new TitleProperty();
            titleProperty.type = TitlePropertyType.TEXT;
            // The indexer throws if fe.Name has no entry, so only the two mapped elements may be
            // passed in.
            titleProperty.element = nameElementMap[fe.Name];

            //字体名称
            titleProperty.properties.Add("FontFamily",
                TextElement.GetFontFamily(fe).ToString());
            //字体大小
            titleProperty.properties.Add("FontSize",
                TextElement.GetFontSize(fe).ToString());
            //字体粗细
            titleProperty.properties.Add("FontWeight",
                TextElement.GetFontWeight(fe).ToOpenTypeWeight().ToString());
            //字体形态
            titleProperty.properties.Add("FontStyle",
                TextElement.GetFontStyle(fe).ToString());
            //字体颜色
            Brush brush = TextElement.GetForeground(fe);
            // Fill is reported only for a SolidColorBrush; gradients or other brushes leave the
            // key out.
            if (null != brush)
            {
                if (brush is SolidColorBrush solidColorBrush)
                {
                    // Packs ARGB into one signed int written in decimal, e.g. opaque red
                    // (255,255,0,0) gives 0xFFFF0000, written as -65536; SetFill unpacks the same
                    // form.
                    string fill = string.Format("{0}",
                        (solidColorBrush.Color.A << 24) |
                        (solidColorBrush.Color.R << 16) |
                        (solidColorBrush.Color.G << 8) |
                        solidColorBrush.Color.B
                        );
                    titleProperty.properties.Add("Fill", fill);
                }
            }

            if (fe == this.scrollingNumber)
            {
                titleProperty.properties.Add("Text", this.scrollingNumber.TargetNumber);
            }
            else if (fe == this.title)
            {
                titleProperty.properties.Add("Text", this.title.Text);
            }

            return titleProperty;
        }

        /// <summary>
        /// Display names are matched against the map's values, and the first match is the only
        /// element changed; unknown keys are ignored.
        /// </summary>
        public void SetProperty(
            string element,
            string key,
            string value)
        {
            // An empty value is ignored as well, so text cannot be cleared through this method.
            if (string.IsNullOrEmpty(element)) { return; }
            if (string.IsNullOrEmpty(key)) { return; }
            if (string.IsNullOrEmpty(value)) { return; }

            foreach (var kv in nameElementMap)
            {
                if (kv.Value == element)
                {
                    //查找元素
                    var frameworkElement = this.FindName(kv.Key) as FrameworkElement;
                    // FindName resolves the XAML name in this control's namescope; an unresolved
                    // name moves on to the next map entry.
                    if (null == frameworkElement) { continue; }

                    switch (key)
                    {
                        case "Text":
                            this.SetText(frameworkElement, value);
                            break;
                        case "FontWeight":
                            {
                                if (int.TryParse(value, out int openTypeWeight))
                                {
                                    this.SetFontWeight(frameworkElement, openTypeWeight);
                                }
                            }
                            break;
                        case "FontStyle":
                            this.SetFontStyle(frameworkElement, value);
                            break;
                        case "FontFamily":
                            this.SetFontFamily(frameworkElement, value);
                            break;
                        case "Fill":
                            this.SetFill(frameworkElement, value);
                            break;
                        case "FontSize":
                            this.SetFontSize(frameworkElement, value);
                            break;
                        default:
                            break;
                    }
                    // Returns after the first matching element even when the key matched no case.
                    return;
                }
            }
        }

        private void SetText(FrameworkElement fe, string text)
        {
            if (fe == this.scrollingNumber)
            {
                this.scrollingNumber.TargetNumber = text;
            }
            else if (fe == this.title)
            {
                this.title.Text = text;
            }
        }

        private void SetFontFamily(FrameworkElement fe, string fontfamily)
        {
            TextElement.SetFontFamily(fe,
                new FontFamily(fontfamily));
        }

        /// <summary>
        /// A value that does not parse as a double is ignored and the size stays as it was.
        /// </summary>
        private void SetFontSize(FrameworkElement fe, string v)
        {
            if (double.TryParse(v, out double fontsize))
            {
                TextElement.SetFontSize(fe, fontsize);
            }
        }

        /// <summary>
        /// Only the exact names Italic, Normal and Oblique are accepted, matching what
        /// FontStyle.ToString gives in EnumTextProperty; any other string leaves the style
        /// unchanged.
        /// </summary>
        private void SetFontStyle(FrameworkElement fe, string fsName)
        {
            FontStyle? fontStyle = null;
            switch (fsName)
            {
                case "Italic":
                    fontStyle = FontStyles.Italic;
                    break;

                case "Normal":
                    fontStyle = FontStyles.Normal;
                    break;

                case "Oblique":
                    fontStyle = FontStyles.Oblique;
                    break;

                default:
                    break;
            }
            if (!fontStyle.HasValue) return;

            TextElement.SetFontStyle(fe,
                fontStyle.Value
                );
        }

        /// <summary>
        /// Takes the OpenType weight number that EnumTextProperty reports, e.g. 700 for Bold and
        /// 400 for Normal.
        /// </summary>
        private void SetFontWeight(FrameworkElement fe, int openTypeWeight)
        {
            TextElement.SetFontWeight(fe,
                FontWeight.FromOpenTypeWeight(openTypeWeight)
                );
        }

        /// <summary>
        /// Reverses the packing in EnumTextProperty, so a value read from there can be written back
        /// unchanged.
        /// </summary>
        private void SetFill(FrameworkElement fe, string value)
        {
            // Unlike FontSize, this conversion has no TryParse check in front of it, so a value
            // that is not a whole number throws instead of being skipped.
            int color = Convert.ToInt32(value);

            // The arithmetic shift copies the sign bit for negative values, and the mask keeps
            // only the low byte, so -65536 still gives a=255, r=255, g=0, b=0.
            int a = (color >> 24) & 0xFF;
            int r = (color >> 16) & 0xFF;
            int g = (color >> 8) & 0xFF;
            int b = (color) & 0xFF;

            TextElement.SetForeground(fe,
                new SolidColorBrush(
                    Color.FromArgb(
                        (byte)a, (byte)r, (byte)g, (byte)b)
                    )
                );
        }
    }
}
