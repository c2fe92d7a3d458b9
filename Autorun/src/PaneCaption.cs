/*
 * Paints a pane's caption bar by hand, double-buffered. The Active setter and text changes both
 * invalidate the control, so each repaint picks its gradient and text colours from the current
 * Active value and Text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Autorun
{
    /// <summary>
    /// Caption bar of a pane: shows its Text over a gradient, in the active colours while the
    /// pane has the focus.
    /// </summary>
    public class PaneCaption : Control
    {
        private bool _active;

        public PaneCaption()
        {
            // ResizeRedraw repaints the whole bar on resize, since the gradient spans the full
            // width; AllPaintingInWmPaint with DoubleBuffer avoids flicker from a separate
            // background erase.
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        /// <summary>
        /// Draws the caption with the active or the inactive gradient colors.
        /// </summary>
        [Category("Appearance"), DefaultValue(false)]
        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                // Repaints even when the value is unchanged.
                Invalidate();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Text is drawn only in OnPaint, so a new caption needs a repaint.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // LinearGradientBrush throws on a zero-sized rectangle, so nothing is drawn while the
            // bar is collapsed.
            if (Width > 0 && Height > 0)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle,
                    _active ? SystemColors.ActiveCaption : SystemColors.InactiveCaption,
                    _active ? SystemColors.GradientActiveCaption : SystemColors.GradientInactiveCaption,
                    LinearGradientMode.Horizontal))
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
                // EndEllipsis trims a caption wider than the bar with "...".
                TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle,
                    _active ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            // Called last, so Paint handlers draw over the caption.
            base.OnPaint(e);
        }
    }
}
