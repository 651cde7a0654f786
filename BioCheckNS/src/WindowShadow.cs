/*
 * Gives a borderless form a drop shadow by keeping a second window behind it. That window is
 * borderless, takes no focus, is ShadowSize larger on every side and is moved down by OffsetY.
 * Setting TargetForm hooks the form's events: Shown creates and shows the window, Move and Resize
 * place it again, VisibleChanged mirrors the form's visibility, and FormClosed disposes the
 * window. Each assignment adds a new set of handlers without removing earlier ones, and the
 * property must be set before the form is shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BioCheckNS
{
    /// <summary>
    /// A soft shadow behind a borderless form while it is shown: a window of its own, just
    /// larger than the form and below it, shading from the form's edge outwards.
    /// </summary>
    public class WindowShadow : Component
    {
        private Form targetForm;
        private ShadowWindow window;

        public WindowShadow(IContainer container)
        {
            container?.Add(this);
        }

        public int ShadowSize { get; set; } = 20;

        /// <summary>
        /// The darkness at the form's edge, 0 to 255.
        /// </summary>
        public int ShadowOpacity { get; set; } = 100;

        public int CornerRadius { get; set; }

        public int OffsetY { get; set; }

        public Form TargetForm
        {
            get => targetForm;
            set
            {
                targetForm = value;
                targetForm.Shown += (sender, e) => ShowShadow();
                targetForm.Move += (sender, e) => Place();
                targetForm.Resize += (sender, e) => Place();
                targetForm.VisibleChanged += (sender, e) =>
                {
                    if (window != null)
                    {
                        // Hiding or showing the form hides or shows its shadow too.
                        window.Visible = targetForm.Visible;
                    }
                };
                targetForm.FormClosed += (sender, e) => HideShadow();
            }
        }

        private void ShowShadow()
        {
            if (window == null)
            {
                window = new ShadowWindow(this);
            }
            Place();
            window.Show();
            // The shadow is shown first and the form is then raised, so the form sits above its
            // shadow.
            targetForm.BringToFront();
        }

        private void Place()
        {
            if (window != null)
            {
                Rectangle bounds = targetForm.Bounds;
                // Inflate grows the bounds by ShadowSize on each side: a 400×300 form at (100,100)
                // gives 440×340 at (80,80), which OffsetY then moves down.
                bounds.Inflate(ShadowSize, ShadowSize);
                bounds.Offset(0, OffsetY);
                window.Bounds = bounds;
            }
        }

        private void HideShadow()
        {
            window?.Close();
            window?.Dispose();
            // Cleared so that the next Shown builds a fresh window.
            window = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                HideShadow();
            }
            base.Dispose(disposing);
        }

        private sealed class ShadowWindow : Form
        {
            private readonly WindowShadow shadow;

            public ShadowWindow(WindowShadow shadow)
            {
                this.shadow = shadow;
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.Manual;
                BackColor = Color.Black;
                // All painting happens in OnPaint with the background erase skipped and double
                // buffering on, so the rings repaint without flicker.
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            }

            /// <summary>
            /// Showing the shadow never takes activation away from the form.
            /// </summary>
            protected override bool ShowWithoutActivation => true;

            protected override void OnPaint(PaintEventArgs e)
            {
                // The shades are opaque greys, not transparency. For step s, alpha =
                // ShadowOpacity·(s+1)/size and the grey is 255 − alpha. With size 20 and opacity
                // 100, the outermost ring (s = 0) has alpha 5 and is grey 250, and the innermost
                // ring (s = 19) has alpha 100 and is grey 155. The shadow therefore darkens
                // towards the form. The black interior stays under the form.
                int size = Math.Max(1, shadow.ShadowSize);
                for (int step = 0; step < size; step++)
                {
                    int alpha = shadow.ShadowOpacity * (step + 1) / size;
                    // The −1 allows for the pen drawing on the pixel at Right and Bottom, which
                    // keeps every ring inside the window.
                    Rectangle ring = new Rectangle(step, step, Width - 2 * step - 1, Height - 2 * step - 1);
                    using (Pen pen = new Pen(Color.FromArgb(255 - alpha, 255 - alpha, 255 - alpha)))
                    using (GraphicsPath path = RoundedRectangle(ring, shadow.CornerRadius + size - step))
                    {
                        e.Graphics.DrawPath(pen, path);
                    }
                }
            }

            private static GraphicsPath RoundedRectangle(Rectangle bounds, int radius)
            {
                GraphicsPath path = new GraphicsPath();
                // The diameter is clamped to the rectangle's shorter side, so the corner arcs
                // cannot overlap, and it is at least 1. A radius of 0 or less gives near-square
                // corners.
                int diameter = Math.Max(1, Math.Min(2 * radius, Math.Min(bounds.Width, bounds.Height)));
                // The arcs run clockwise from the top-left corner (180°) through top-right,
                // bottom-right and bottom-left, and CloseFigure adds the last straight edge.
                path.AddArc(bounds.Left, bounds.Top, diameter, diameter, 180, 90);
                path.AddArc(bounds.Right - diameter, bounds.Top, diameter, diameter, 270, 90);
                path.AddArc(bounds.Right - diameter, bounds.Bottom - diameter, diameter, diameter, 0, 90);
                path.AddArc(bounds.Left, bounds.Bottom - diameter, diameter, diameter, 90, 90);
                path.CloseFigure();
                return path;
            }
        }
    }
}
