/*
 * Shrinks a form evenly so that it fits the working area of the screen it is on, leaving room for
 * a shadow, and then centres it there. Apply works out one fit ratio and applies it to the form's
 * bounds, to every child's font and, if a grid is given, to the grid's row heights and fonts. It
 * also multiplies that ratio into a running factor, which ScaleLength uses for lengths laid out in
 * code after scaling. A form that already fits is only centred.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Grid;

namespace BioCheckNS
{
    /// <summary>
    /// Fits a form to its screen's working area: when the screen is smaller than the designed
    /// size, controls, fonts and the grid's row and header heights are scaled by one factor.
    /// </summary>
    public class CompactFormLayout : Component
    {
        /// <summary>
        /// The product of every fit applied so far. It stays 1 until Apply has to shrink the form,
        /// and repeated shrinks compound: 0.8 and then 0.9 give 0.72.
        /// </summary>
        private float factor = 1f;

        public CompactFormLayout(IContainer container)
        {
            container?.Add(this);
        }

        public void Apply(Form form, WindowShadow shadow, GridView grid = null)
        {
            Rectangle area = Screen.FromControl(form).WorkingArea;
            // The shadow reaches ShadowSize past each side, so twice that is kept free: a
            // ShadowSize of 20 reserves 40 pixels across and 40 down.
            int margin = shadow == null ? 0 : shadow.ShadowSize * 2;
            // The tighter of the two ratios wins, and it is capped at 1 so a form never grows. A
            // 1200×800 form on a 1040×760 area with a 20-pixel shadow gets min(1000/1200, 720/800)
            // = 0.833.
            float fit = Math.Min(1f, Math.Min(
                (area.Width - margin) / (float)form.Width,
                (area.Height - margin) / (float)form.Height));
            if (fit < 1f)
            {
                factor *= fit;
                // Layout is suspended while sizes and fonts change, so docked and anchored
                // children are laid out once, at ResumeLayout(true), rather than after every step.
                form.SuspendLayout();
                form.Scale(new SizeF(fit, fit));
                // Form.Scale moves and resizes the controls but leaves their fonts alone, so the
                // fonts are scaled separately, down the whole control tree.
                ScaleFonts(form, fit);
                if (grid != null)
                {
                    // Heights are rounded to the nearest pixel: a 32-pixel row at 0.833 becomes
                    // 27.
                    grid.RowHeight = (int)Math.Round(grid.RowHeight * fit);
                    grid.ColumnPanelRowHeight = (int)Math.Round(grid.ColumnPanelRowHeight * fit);
                    ScaleFont(grid.Appearance.Row, fit);
                    ScaleFont(grid.Appearance.HeaderPanel, fit);
                    grid.RefreshData();
                }
                form.ResumeLayout(true);
            }
            // Centring always runs, using the size after any scaling.
            CentreIn(form, area);
        }

        /// <summary>
        /// A designed length at the current factor.
        /// </summary>
        public int ScaleLength(int length)
        {
            return (int)Math.Round(length * factor);
        }

        /// <summary>
        /// Centres the form on the screen of its owner.
        /// </summary>
        public static void PositionOnOwnerScreen(Form form, IWin32Window owner)
        {
            Screen screen = owner is Control control ? Screen.FromControl(control) : Screen.FromHandle(owner.Handle);
            form.StartPosition = FormStartPosition.Manual;
            CentreIn(form, screen.WorkingArea);
        }

        private static void CentreIn(Form form, Rectangle area)
        {
            // Max(0, …) pins a form that is larger than the area to the area's top-left corner, so
            // it overflows to the right and bottom instead.
            form.Location = new Point(
                area.Left + Math.Max(0, (area.Width - form.Width) / 2),
                area.Top + Math.Max(0, (area.Height - form.Height) / 2));
        }

        private static void ScaleFonts(Control parent, float fit)
        {
            foreach (Control control in parent.Controls)
            {
                control.Font = new Font(control.Font.FontFamily, control.Font.Size * fit, control.Font.Style);
                ScaleFonts(control, fit);
            }
        }

        private static void ScaleFont(AppearanceObject appearance, float fit)
        {
            // An appearance with no font of its own is left unchanged.
            if (appearance.Font != null)
            {
                appearance.Font = new Font(appearance.Font.FontFamily, appearance.Font.Size * fit, appearance.Font.Style);
            }
        }
    }
}
