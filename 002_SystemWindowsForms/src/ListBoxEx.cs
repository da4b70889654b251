namespace System.Windows.Forms
{
    /// <summary>
    /// Base of the owner-drawn lists: every row is painted in OnDrawItem by the derived class, and
    /// a left click reaches OnClick with its MouseEventArgs, which the derived lists hit-test.
    /// </summary>
    public abstract class ListBoxEx : ListBox
    {
        /// <summary>
        /// Mono's ListBox raises Click with empty EventArgs before MouseClick; .NET raises it with
        /// the MouseEventArgs.
        /// </summary>
        private static readonly bool emptyClickArgs = Type.GetType("Mono.Runtime") != null;

        public ListBoxEx()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        protected override void OnClick(EventArgs e)
        {
            // Under Mono the empty click is dropped here and raised again from OnMouseClick with
            // the position, so Click handlers run once.
            if (emptyClickArgs && !(e is MouseEventArgs))
                return;
            base.OnClick(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (emptyClickArgs)
                OnClick(e);
            base.OnMouseClick(e);
        }
    }
}
