/*
 * Extension methods that clip a control to a rounded rectangle and centre a control inside a given
 * parent by moving it, using the parent's outer Width and Height.
 */
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace System.Windows.Forms
{
	public static class ControlExt2
	{
		public static void SetRaduis(this Control ctrl,
			int raduis, UICornerRadiusSides sides = UICornerRadiusSides.All)
		{
			// The path is disposed once the Region is built, and the shape matches the client
			// rectangle as it is at call time.
			using (var path = GDIExt.CreateRoundedRectanglePath(ctrl.ClientRectangle, raduis, sides))
				ctrl.Region = new Region(path);
		}

		public static void SetHorCenter(this Control ctrl, Control parent)
		{
			if (parent == null)
			{
				return;
			}

			if (ctrl == null)
			{
				return;
			}

			if (parent.Width == 0 || parent.Height == 0)
			{
				return;
			}

			// Integer division rounds toward zero, and a control wider than its parent gets a
			// negative Left: a parent of 100 and a control of 120 give -10.
			ctrl.Left = (parent.Width - ctrl.Width) / 2;
		}

		public static void SetVerCenter(this Control ctrl, Control parent)
		{
			if (parent == null)
			{
				return;
			}

			if (ctrl == null)
			{
				return;
			}

			if (parent.Width == 0 || parent.Height == 0)
			{
				return;
			}

			ctrl.Top = (parent.Height - ctrl.Height) / 2;
		}

		public static void SetCenter(this Control ctrl, Control parent)
		{
			if (parent == null)
			{
				return;
			}

			if (ctrl == null)
			{
				return;
			}

			if (parent.Width == 0 || parent.Height == 0)
			{
				return;
			}

			ctrl.Location = new Point(
				(parent.Width - ctrl.Width) / 2,
				(parent.Height - ctrl.Height) / 2);
		}
	}
}
