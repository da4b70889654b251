/*
 * Control that creates an inner ListView and holds it in a private field.
 */
using System.Drawing.Design;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    public class UIListView : UIControl
    {
        private ListView lv;

        public UIListView()
        {
            lv = new ListView();
        }
    }
}
