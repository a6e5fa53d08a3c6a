// Stand-in for the vendor's base control library (HSUCF.Controls): the button look flags and the
// split container's enums.
using System;

namespace HSUCF.Controls
{
    /// <summary>How a flat button marks itself: plain, never shown selected, a point on the left,
    /// an arrow on the right (a drop-down).</summary>
    [Flags]
    public enum RadioStyle
    {
        Standard = 0,
        NoSelected = 1,
        LeftPoint = 2,
        RightArrow = 4
    }
}

namespace HSUCF.Controls.SplitContainer
{
    /// <summary>Which panel the splitter can collapse (the screen collapses none).</summary>
    public enum CollapsePanel
    {
        None = 0
    }

    public enum hsSpliterPanelState
    {
        Expanded = 0
    }
}

namespace HSUCF.Helper
{
    using System.Drawing;

    /// <summary>Drawing of the small marks the base controls put on buttons.</summary>
    public static class DrawHelper
    {
        /// <summary>A small dot at the left edge, vertically centred.</summary>
        public static void DrawLeftPoint(Graphics graphics, Color color, Rectangle bounds)
        {
            using (Brush brush = new SolidBrush(color))
            {
                int middle = bounds.Top + bounds.Height / 2;
                graphics.FillEllipse(brush, bounds.Left + 4, middle - 2, 4, 4);
            }
        }

        /// <summary>A small down arrow at the right edge, vertically centred.</summary>
        public static void DrawRightArrow(Graphics graphics, Color color, Rectangle bounds)
        {
            using (Brush brush = new SolidBrush(color))
            {
                int middle = bounds.Top + bounds.Height / 2;
                int right = bounds.Right - 6;
                graphics.FillPolygon(brush, new[]
                {
                    new Point(right - 6, middle - 2), new Point(right, middle - 2), new Point(right - 3, middle + 2)
                });
            }
        }
    }
}
