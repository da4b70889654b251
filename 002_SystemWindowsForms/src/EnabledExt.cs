namespace System.Windows.Forms
{
    public static class EnabledExt
    {
        /// <summary>
        /// Whether the control takes input: it exists and it and its parents are enabled.
        /// </summary>
        public static bool IsEnabled(this Control control)
        {
            return control != null && control.Enabled;
        }
    }
}
