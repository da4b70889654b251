/*
 * Builds the outline of a rectangle as a GraphicsPath, going clockwise from the top left, with
 * each corner either rounded to the radius or left square.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace NortaRix
{
    public static class DrawToBitmapUtil
    {
        /// <summary>
        /// The outline of the rectangle with the chosen corners rounded to the radius; the others
        /// stay square.
        /// </summary>
        public static GraphicsPath CreateRoundedRectanglePath(Rectangle rect, int radius, bool topLeft, bool topRight, bool bottomRight, bool bottomLeft)
        {
            // Each arc is drawn inside a square box the size of the diameter, so radius 8 gives a
            // 16 × 16 box tucked into each rounded corner.
            int d = radius * 2;
            GraphicsPath path = new GraphicsPath();
            if (topLeft)
            {
                path.AddArc(rect.Left, rect.Top, d, d, 180, 90);
            }
            else
            {
                // A zero-length line adds the square corner's point to the path, so the outline
                // runs through that corner.
                path.AddLine(rect.Left, rect.Top, rect.Left, rect.Top);
            }
            if (topRight)
            {
                path.AddArc(rect.Right - d, rect.Top, d, d, 270, 90);
            }
            else
            {
                path.AddLine(rect.Right, rect.Top, rect.Right, rect.Top);
            }
            if (bottomRight)
            {
                path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0, 90);
            }
            else
            {
                path.AddLine(rect.Right, rect.Bottom, rect.Right, rect.Bottom);
            }
            if (bottomLeft)
            {
                path.AddArc(rect.Left, rect.Bottom - d, d, d, 90, 90);
            }
            else
            {
                path.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Bottom);
            }
            // Joins the last corner back to the first, closing the left edge.
            path.CloseFigure();
            return path;
        }
    }
}
