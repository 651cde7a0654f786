/*
 * Shows employees in a touch-oriented grid: a tap selects one and enables the enrol button, which
 * opens EditUserNew as a modal dialog for that employee. On the first grid load, users from the
 * plugin API are merged into MainDataCL.MainData and the list is bound; a search rebinds a
 * filtered snapshot and cancelling rebinds the full list. Mouse handlers on the grid sort each
 * press into a tap, a drag or a timer-driven fling, and two floating arrow buttons scroll by whole
 * rows. After every scroll change UpdateScrollButtons shows or hides the arrows. The chosen user
 * is held in selectedUser and selectedRowHandle and is reapplied to the grid after drags and after
 * the editor closes.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Resto.Front.Api.UI;
using Resto.Front.Api.Data.Common;

namespace BioCheckNS
{
    /// <summary>
    /// Touch-oriented list of employees and their fingerprint counts; selecting a row enables the
    /// enrol button, which opens EditUserNew for that employee.
    /// </summary>
    public class EditFingersNew : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Pixels a press must travel on either axis before it counts as a drag rather than a tap.
        /// </summary>
        private const int TouchDragThreshold = 10;
        /// <summary>
        /// Per-tick multiplier for fling velocity; at 16 ms ticks a velocity of 20 falls below the
        /// 0.45 stop threshold after about 37 ticks.
        /// </summary>
        private const double InertiaDecay = 0.9;
        /// <summary>
        /// Milliseconds a finger may rest after its last move and still fling on release.
        /// </summary>
        private const int FlingReleaseWindow = 100;
        /// <summary>
        /// Non-null only while the enrol dialog is open; OpenSelectedUser sets it before ShowDialog
        /// and clears it in a finally block, both times with a volatile write.
        /// </summary>
        public EditUserNew EditUser;
        private readonly IViewManager viewManager;
        /// <summary>
        /// Created after InitializeComponent because it needs the components container; it scales
        /// the form in OnShown and supplies ScaleLength for every fingerprint icon size.
        /// </summary>
        private readonly CompactFormLayout compactLayout;
        /// <summary>
        /// Its 45 ms ticks drive the 24-frame pulse of the enrol icon, so one pulse lasts about
        /// 1.08 seconds.
        /// </summary>
        private readonly Timer attentionTimer;
        /// <summary>
        /// Its 16 ms ticks drive the fling. MouseMove measures velocity in pixels per interval of
        /// this timer, so each tick moves the list at about the speed the finger last moved.
        /// </summary>
        private readonly Timer scrollTimer;
        /// <summary>
        /// Repeats arrow scrolling while a button is held; the first repeat waits 350 ms and the
        /// Tick handler then lowers the interval to 75 ms.
        /// </summary>
        private readonly Timer arrowScrollTimer;
        /// <summary>
        /// The designer image, captured in the constructor so that disabling the button can restore
        /// it after the active icon has been shown.
        /// </summary>
        private readonly SvgImage inactiveFingerIcon;
        private readonly SvgImage activeFingerIcon;
        /// <summary>
        /// Same colours as the grid's focused row and the cancel-search button, so the enabled
        /// enrol button matches the highlighted row.
        /// </summary>
        private static readonly Color AccentColor = Color.FromArgb(226, 231, 126);
        private static readonly Color AccentPressedColor = Color.FromArgb(207, 213, 103);
        /// <summary>
        /// Set on the first grid Load and never reset, so the merge runs at most once per form.
        /// </summary>
        private bool dataLoaded;
        /// <summary>
        /// True from a left press on the grid until its release; MouseMove does nothing while it is
        /// false.
        /// </summary>
        private bool touchDown;
        /// <summary>
        /// Set once a press passes the drag threshold and left true until the next press, which
        /// lets MouseDoubleClick tell a drag from a tap.
        /// </summary>
        private bool touchMoved;
        /// <summary>
        /// Drag deltas are measured from this point, not from the previous move, so small steps
        /// cannot add up to drift.
        /// </summary>
        private Point touchStartPoint;
        /// <summary>
        /// The previous move sample, used only to compute velocity between two moves.
        /// </summary>
        private Point lastTouchPoint;
        /// <summary>
        /// GridControl.InvalidRowHandle marks "no row selected" and is also written to
        /// FocusedRowHandle to clear focus.
        /// </summary>
        private int selectedRowHandle = DevExpress.XtraGrid.GridControl.InvalidRowHandle;
        /// <summary>
        /// The scroll offset at press time. For example, with 200 here and the finger moved 30 px
        /// down, the drag sets TopRowPixel to 170.
        /// </summary>
        private int touchStartTopPixel;
        /// <summary>
        /// A raw Stopwatch timestamp; differences are turned into milliseconds through
        /// Stopwatch.Frequency.
        /// </summary>
        private long lastTouchTimestamp;
        /// <summary>
        /// Pixels per scrollTimer tick. A positive value raises TopRowPixel (scrolls down), because
        /// a finger moving up makes lastTouchPoint.Y - e.Y positive.
        /// </summary>
        private double inertiaVelocity;
        /// <summary>
        /// -1 while the up arrow is held, 1 for the down arrow, 0 when no hold is active.
        /// </summary>
        private int arrowScrollDirection;
        /// <summary>
        /// Kept apart from the grid's focused row so the chosen user survives focus changes caused
        /// by drags and by rebinding.
        /// </summary>
        private UserFingers selectedUser;
        /// <summary>
        /// Counts from 0 to 24 during a pulse; SetCreateFingerState resets it to 0 before each
        /// pulse starts.
        /// </summary>
        private int pulseFrame;
        /// <summary>
        /// Owns the three timers, the window shadow, the binding source and the compact layout;
        /// Dispose releases them all together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private WindowShadow windowShadow;
        private DevExpress.XtraEditors.PanelControl headerPanel;
        private DevExpress.XtraEditors.SimpleButton CloseButton;
        private DevExpress.XtraEditors.SimpleButton CreateFinger;
        private DevExpress.XtraEditors.SimpleButton searchButton;
        private DevExpress.XtraEditors.SimpleButton cancelSearchButton;
        private DevExpress.XtraEditors.SimpleButton scrollDownButton;
        private DevExpress.XtraEditors.SimpleButton scrollUpButton;
        private DevExpress.XtraEditors.SvgImageBox logoBox;
        private DevExpress.XtraEditors.TextEdit searchText;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private System.Windows.Forms.BindingSource userFingersBindingSource;
        private DevExpress.XtraGrid.Columns.GridColumn colUsername;
        private DevExpress.XtraGrid.Columns.GridColumn colUserRole;
        private DevExpress.XtraGrid.Columns.GridColumn colFingerCount;

        public EditFingersNew(IViewManager vm)
        {
            // Set before InitializeComponent so the setting is in place when the form's handle is
            // created.
            DevExpress.XtraEditors.WindowsFormsSettings.AllowRoundedWindowCorners = DevExpress.Utils.DefaultBoolean.True;
            InitializeComponent();
            // The timers, the shadow and the layout are all added to components, so one Dispose
            // call frees them.
            compactLayout = new CompactFormLayout(components);
            // The arrow buttons are reparented onto the grid so they float over its rows; their
            // positions are recomputed in OnShown once the final layout is known.
            scrollUpButton.Parent = gridControl1;
            // The up arrow sits at the right edge just below the column header row, so it never
            // covers the captions.
            scrollUpButton.Location = new Point(gridControl1.ClientSize.Width - scrollUpButton.Width, gridView1.ColumnPanelRowHeight);
            scrollDownButton.Parent = gridControl1;
            // The down arrow sits at the grid's bottom-right corner.
            scrollDownButton.Location = new Point(gridControl1.ClientSize.Width - scrollDownButton.Width, gridControl1.ClientSize.Height - scrollDownButton.Height);
            viewManager = vm;
            // Read after InitializeComponent so it holds the designer's fingerprint image.
            inactiveFingerIcon = CreateFinger.ImageOptions.SvgImage;
            // The active icon is read directly from the form's resources and may be null, in which
            // case SetCreateFingerState falls back to the inactive icon.
            activeFingerIcon = (DevExpress.Utils.Svg.SvgImage)new System.ComponentModel.ComponentResourceManager(typeof(EditFingersNew)).GetObject("CreateFingerActive.SvgImage");
            attentionTimer = new Timer(components)
            {
                Interval = 45
            };
            attentionTimer.Tick += attentionTimer_Tick;
            scrollTimer = new Timer(components)
            {
                Interval = 16
            };
            scrollTimer.Tick += scrollTimer_Tick;
            arrowScrollTimer = new Timer(components)
            {
                Interval = 350
            };
            arrowScrollTimer.Tick += arrowScrollTimer_Tick;
            DoubleBuffered = true;
            TopLevel = true;
            // These runtime captions replace the ones set in InitializeComponent and come from
            // Transl.Get, which is given a Russian and an English text.
            colUsername.Caption = Конфиг_Плагина_и_Название.Transl.Get("СОТРУДНИК", "Name");
            colUserRole.Caption = Конфиг_Плагина_и_Название.Transl.Get("ДОЛЖНОСТЬ", "Role");
            colFingerCount.Caption = Конфиг_Плагина_и_Название.Transl.Get("ОТПЕЧАТКИ", "Fingers");
            searchText.Properties.NullValuePrompt = Конфиг_Плагина_и_Название.Transl.Get("Поиск", "Search");
            // Nothing is selected yet, so the enrol button starts disabled.
            SetCreateFingerState(false, false);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Layout scaling changes the grid size, so the arrow buttons must be positioned again
            // after it runs.
            compactLayout.Apply(this, windowShadow, gridView1);
            scrollUpButton.Location = new Point(gridControl1.ClientSize.Width - scrollUpButton.Width, gridView1.ColumnPanelRowHeight);
            scrollDownButton.Location = new Point(gridControl1.ClientSize.Width - scrollDownButton.Width, gridControl1.ClientSize.Height - scrollDownButton.Height);
        }

        /// <summary>
        /// Square size scaled by the compact layout; the pulse animation and all resets go through
        /// here so the icon always matches the scaling.
        /// </summary>
        private Size FingerIconSize(int size)
        {
            int scaledSize = compactLayout.ScaleLength(size);
            return new Size(scaledSize, scaledSize);
        }

        private void EditFingersNew_FormClosed(object sender, FormClosedEventArgs e)
        {
            attentionTimer.Stop();
            scrollTimer.Stop();
            arrowScrollTimer.Stop();
            attentionTimer.Dispose();
            scrollTimer.Dispose();
            arrowScrollTimer.Dispose();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void gridControl1_Load(object sender, EventArgs e)
        {
            // Load can fire again when the grid handle is recreated; the guard stops users from
            // being merged twice.
            if (dataLoaded)
            {
                return;
            }

            dataLoaded = true;
            // The merge runs before binding, so the first list shown already includes users who
            // were added or updated.
            MergeBraratroUsers();
            BindUsers(MainDataCL.MainData);
        }

        /// <summary>
        /// Adds till staff missing from MainData and refreshes the name, role and code of those
        /// already present, keyed by user ID.
        /// </summary>
        private void MergeBraratroUsers()
        {
            // Used only to look up the roles of each local user.
            var operations = Resto.Front.Api.PluginContext.Operations;
            var localUsers = MainDataCL.LocalUsers();
            // Indexes MainData by UserID so each local user is matched without scanning the list.
            var existingUsers = new System.Collections.Generic.Dictionary<Guid, UserFingers>();
            foreach (var user in MainDataCL.MainData)
            {
                // Duplicate IDs in MainData are tolerated; the first entry wins and only that one
                // is updated.
                if (!existingUsers.ContainsKey(user.UserID))
                {
                    existingUsers.Add(user.UserID, user);
                }
            }

            Plugin.Log_Mess_Info("Внимание! Отображены только сотрудники, у которых есть карта", "Attention! Only employees who have a card are displayed");
            foreach (var localUser in localUsers)
            {
                var roles = operations.GetUserRoles(localUser);
                // A user with no roles gets the localised "Guest" label; with several roles, only
                // the first is shown.
                string role = roles == null || roles.Count == 0
                    ? Конфиг_Плагина_и_Название.Transl.Get("Гость", "Guest")
                    : roles.First().Name;

                UserFingers existing;
                // TryGetValue leaves existing null when the ID is absent, which leads to the add
                // path below.
                existingUsers.TryGetValue(localUser.Id, out existing);
                if (existing != null)
                {
                    // Only these three fields are refreshed; any other fields of an existing entry
                    // are left as they are.
                    existing.Username = localUser.Name;
                    existing.UserRole = role;
                    existing.UserCode = localUser.Code;
                    continue;
                }

                var user = new UserFingers
                {
                    UserID = localUser.Id,
                    Username = localUser.Name,
                    UserRole = role,
                    UserCode = localUser.Code
                };
                // Added straight to MainDataCL.MainData, the same list that BindUsers shows and
                // that search filters.
                MainDataCL.MainData.Add(user);
                // Recorded so a repeated ID later in localUsers updates this entry instead of
                // adding a second one.
                existingUsers.Add(user.UserID, user);
            }
        }

        /// <summary>
        /// Takes object because it is given either MainDataCL.MainData or the List built by a
        /// search; every rebind returns to the top with nothing selected.
        /// </summary>
        private void BindUsers(object users)
        {
            // Inertia is stopped before the data source changes so the next tick does not scroll
            // the new list.
            StopInertia();
            gridControl1.DataSource = users;
            // Makes the grid re-read the rows, which also applies the ascending Username sort to
            // the new data.
            gridView1.RefreshData();
            // Each new list starts at its first row instead of the old scroll offset.
            gridView1.TopRowPixel = 0;
            // Row handles belong to the old data source, so the selection is dropped along with
            // them.
            ClearSelectedUser();
            // Row count and offset have both changed, so the arrows are shown or hidden again.
            UpdateScrollButtons();
        }

        /// <summary>
        /// Resets both the stored selection and the grid's own selection and focus, then disables
        /// the enrol button with no pulse.
        /// </summary>
        private void ClearSelectedUser()
        {
            selectedUser = null;
            selectedRowHandle = DevExpress.XtraGrid.GridControl.InvalidRowHandle;
            gridView1.ClearSelection();
            gridView1.FocusedRowHandle = DevExpress.XtraGrid.GridControl.InvalidRowHandle;
            SetCreateFingerState(false, false);
        }

        /// <summary>
        /// Only the left button starts a touch; a right or middle press leaves any fling running.
        /// </summary>
        private void gridControl1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // A press stops a running fling, so touching a moving list halts it.
            StopInertia();
            touchDown = true;
            touchMoved = false;
            touchStartPoint = e.Location;
            lastTouchPoint = e.Location;
            touchStartTopPixel = gridView1.TopRowPixel;
            lastTouchTimestamp = Stopwatch.GetTimestamp();
            // Clears the last drag's speed so it cannot carry into this gesture.
            inertiaVelocity = 0;
            // Capturing the mouse keeps move and up events coming even when a drag leaves the
            // grid.
            gridControl1.Capture = true;
        }

        /// <summary>
        /// Example: after a press at Y=300, a move to Y=305 is ignored because 5 &lt; 10, while a
        /// move to Y=288 starts the drag and raises TopRowPixel by 12 from its press-time value.
        /// </summary>
        private void gridControl1_MouseMove(object sender, MouseEventArgs e)
        {
            // The live button state is checked because a release outside the window may never
            // arrive as MouseUp.
            if (!touchDown || (Control.MouseButtons & MouseButtons.Left) == 0)
            {
                return;
            }

            int deltaX = e.X - touchStartPoint.X;
            int deltaY = e.Y - touchStartPoint.Y;
            if (!touchMoved && Math.Abs(deltaX) < TouchDragThreshold && Math.Abs(deltaY) < TouchDragThreshold)
            {
                return;
            }

            if (!touchMoved)
            {
                touchMoved = true;
                // Dragging can move grid focus; this puts the highlight back on the user who was
                // tapped earlier.
                RestoreSelectedRowAppearance();
            }

            // The grid scrolls relative to its position at press time, clamped at the top; the
            // grid limits the bottom.
            gridView1.TopRowPixel = Math.Max(0, touchStartTopPixel - deltaY);
            UpdateScrollButtons();
            long timestamp = Stopwatch.GetTimestamp();
            // Stopwatch ticks are converted to milliseconds; the check below skips two samples
            // with the same timestamp, which would divide by zero.
            double elapsedMilliseconds = (timestamp - lastTouchTimestamp) * 1000.0 / Stopwatch.Frequency;
            if (elapsedMilliseconds > 0)
            {
                // Converts this move into pixels per timer tick. For example, 8 px in 32 ms at 16
                // ms ticks gives 4 px per tick.
                double moveDelta = (lastTouchPoint.Y - e.Y) * (scrollTimer.Interval / elapsedMilliseconds);
                // The exponential smoothing weights recent movement at 65% so a single jittery
                // sample cannot dominate the fling.
                inertiaVelocity = inertiaVelocity * 0.35 + moveDelta * 0.65;
            }

            // The sample is updated only after velocity is computed, because the formula needs the
            // previous point.
            lastTouchPoint = e.Location;
            lastTouchTimestamp = timestamp;
        }

        /// <summary>
        /// A release either starts a fling, ends a plain drag, or counts as a tap that selects a
        /// row.
        /// </summary>
        private void gridControl1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || !touchDown)
            {
                return;
            }

            touchDown = false;
            gridControl1.Capture = false;
            if (touchMoved)
            {
                RestoreSelectedRowAppearance();
                // Slow releases, and releases after the finger came to rest, are treated as a
                // plain drag with no fling.
                double restMilliseconds = (Stopwatch.GetTimestamp() - lastTouchTimestamp) * 1000.0 / Stopwatch.Frequency;
                // The lowest fling speed, 0.8 px per 16 ms tick, is 50 px per second.
                if (Math.Abs(inertiaVelocity) >= 0.8 && restMilliseconds < FlingReleaseWindow)
                {
                    scrollTimer.Start();
                }
                return;
            }

            // A press that never passed the drag threshold is a tap; it selects the row and pulses
            // the enrol button.
            SelectUserAt(e.Location, true);
        }

        /// <summary>
        /// Selects the row without the pulse and opens the editor at once.
        /// </summary>
        private void gridControl1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double click that ends a drag must not open the editor.
            if (e.Button != MouseButtons.Left || touchMoved)
            {
                return;
            }

            if (SelectUserAt(e.Location, false))
            {
                OpenSelectedUser();
            }
        }

        /// <summary>
        /// Returns true only when the point lies on a data row whose object is a UserFingers;
        /// otherwise the current selection is left untouched.
        /// </summary>
        private bool SelectUserAt(Point location, bool animate)
        {
            GridHitInfo hitInfo = gridView1.CalcHitInfo(location);
            // Negative handles are group or other non-data rows, and presses outside a row are
            // ignored.
            if (!hitInfo.InRow || hitInfo.RowHandle < 0)
            {
                return false;
            }

            UserFingers user = gridView1.GetRow(hitInfo.RowHandle) as UserFingers;
            if (user == null)
            {
                return false;
            }

            selectedUser = user;
            selectedRowHandle = hitInfo.RowHandle;
            // Both focus and selection are set, so the row shows the highlight colour either way.
            gridView1.FocusedRowHandle = selectedRowHandle;
            gridView1.SelectRow(selectedRowHandle);
            SetCreateFingerState(true, animate);
            return true;
        }

        /// <summary>
        /// Reapplies the stored selection to the grid; with no stored user, focus is cleared so no
        /// row looks selected.
        /// </summary>
        private void RestoreSelectedRowAppearance()
        {
            gridView1.ClearSelection();
            if (selectedUser == null || selectedRowHandle < 0)
            {
                gridView1.FocusedRowHandle = DevExpress.XtraGrid.GridControl.InvalidRowHandle;
                return;
            }

            gridView1.FocusedRowHandle = selectedRowHandle;
            gridView1.SelectRow(selectedRowHandle);
        }

        /// <summary>
        /// Example: a velocity of 20 moves 20 px, then 18, then 16.2 rounded to 16, and so on until
        /// it falls below the stop value.
        /// </summary>
        private void scrollTimer_Tick(object sender, EventArgs e)
        {
            // At this point a rounded step would be at most 0, so the fling ends.
            if (Math.Abs(inertiaVelocity) < 0.45)
            {
                StopInertia();
                return;
            }

            int oldTopPixel = gridView1.TopRowPixel;
            // Math.Round rounds halves to even, so a velocity between 0.45 and 0.5 gives a step of
            // 0; the unchanged offset then stops the fling below.
            int newTopPixel = Math.Max(0, oldTopPixel + (int)Math.Round(inertiaVelocity));
            gridView1.TopRowPixel = newTopPixel;
            UpdateScrollButtons();
            // An unchanged TopRowPixel means the grid has hit an end; stopping here prevents ticks
            // that do nothing.
            if (gridView1.TopRowPixel == oldTopPixel)
            {
                StopInertia();
                return;
            }

            inertiaVelocity *= InertiaDecay;
        }

        /// <summary>
        /// Called before every change of data or scroll mode, so only one source ever moves the
        /// list at a time.
        /// </summary>
        private void StopInertia()
        {
            scrollTimer.Stop();
            inertiaVelocity = 0;
        }

        private void scrollUpButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // -1 moves up, toward a smaller TopRowPixel.
                StartArrowScroll(-1);
            }
        }

        private void scrollDownButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // 1 moves down, toward a larger TopRowPixel.
                StartArrowScroll(1);
            }
        }

        private void scrollButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                StopArrowScroll();
            }
        }

        /// <summary>
        /// Leaving the button while it is still held keeps the repeat running; the hold ends when
        /// MouseUp arrives or when the list can no longer scroll that way.
        /// </summary>
        private void scrollButton_MouseLeave(object sender, EventArgs e)
        {
            if (Control.MouseButtons == MouseButtons.None)
            {
                StopArrowScroll();
            }
        }

        /// <summary>
        /// Scrolls one row at once, then starts the repeat timer only if further steps are
        /// possible.
        /// </summary>
        private void StartArrowScroll(int direction)
        {
            StopInertia();
            // Cancels any earlier hold so two directions never run together.
            StopArrowScroll();
            arrowScrollDirection = direction;
            // Holding a button only repeats when the first step actually moved the view and
            // UpdateScrollButtons did not cancel the direction.
            if (!ScrollByArrow(direction) || arrowScrollDirection == 0)
            {
                return;
            }

            // The interval is set back to 350 because an earlier hold left it at 75.
            arrowScrollTimer.Interval = 350;
            arrowScrollTimer.Start();
        }

        private void arrowScrollTimer_Tick(object sender, EventArgs e)
        {
            // After the 350 ms first delay, repeats run every 75 ms.
            arrowScrollTimer.Interval = 75;
            // arrowScrollDirection may have been set to 0 by UpdateScrollButtons between ticks;
            // either that or a step that did not move ends the hold.
            if (arrowScrollDirection == 0 || !ScrollByArrow(arrowScrollDirection))
            {
                StopArrowScroll();
            }
        }

        /// <summary>
        /// Example: with RowHeight 50, an offset of 120 going up becomes 70; an offset of 30
        /// becomes 0; at 0 it stays 0 and the method returns false.
        /// </summary>
        private bool ScrollByArrow(int direction)
        {
            int oldTopPixel = gridView1.TopRowPixel;
            // Scrolls by one row; the minimum of 1 keeps the step non-zero if RowHeight is 0 or
            // negative.
            int step = Math.Max(1, gridView1.RowHeight);
            gridView1.TopRowPixel = Math.Max(0, oldTopPixel + direction * step);
            UpdateScrollButtons();
            return gridView1.TopRowPixel != oldTopPixel;
        }

        private void StopArrowScroll()
        {
            // Reached from UpdateScrollButtons while InitializeComponent is still running, before
            // the timers exist.
            if (arrowScrollTimer != null)
            {
                arrowScrollTimer.Stop();
            }
            arrowScrollDirection = 0;
        }

        /// <summary>
        /// Keeps the arrows in step with any change to the scroll offset, including changes made by
        /// the grid itself.
        /// </summary>
        private void gridView1_TopRowChanged(object sender, EventArgs e)
        {
            UpdateScrollButtons();
        }

        /// <summary>
        /// Keeps the arrows in step when the number of rows changes.
        /// </summary>
        private void gridView1_RowCountChanged(object sender, EventArgs e)
        {
            UpdateScrollButtons();
        }

        /// <summary>
        /// Keeps the arrows in step when the grid is resized, which changes how many rows fit.
        /// </summary>
        private void gridControl1_SizeChanged(object sender, EventArgs e)
        {
            UpdateScrollButtons();
        }

        /// <summary>
        /// Called after each scroll, rebind, size change and row count change, so arrow visibility
        /// always matches the current offset.
        /// </summary>
        private void UpdateScrollButtons()
        {
            // Grid events can fire during InitializeComponent, before these fields are assigned.
            if (gridView1 == null || scrollUpButton == null || scrollDownButton == null)
            {
                return;
            }

            // Up is possible only when rows exist and the view is not already at its top.
            bool canScrollUp = gridView1.RowCount > 0 && gridView1.TopRowPixel > 0;
            bool canScrollDown = CanScrollDown();
            scrollUpButton.Visible = canScrollUp;
            scrollDownButton.Visible = canScrollDown;
            // Releases an arrow hold once its direction can no longer scroll.
            if ((arrowScrollDirection < 0 && !canScrollUp) || (arrowScrollDirection > 0 && !canScrollDown))
            {
                StopArrowScroll();
            }
            if (canScrollUp)
            {
                // The arrows are children of the grid, so this keeps a visible arrow above the
                // grid's other child controls.
                scrollUpButton.BringToFront();
            }
            if (canScrollDown)
            {
                scrollDownButton.BringToFront();
            }
        }

        /// <summary>
        /// Returns true when the last row is either not drawn at all or drawn only in part.
        /// </summary>
        private bool CanScrollDown()
        {
            if (gridView1.RowCount == 0)
            {
                return false;
            }

            // Without a GridViewInfo the check only tests whether the last row is visible, not
            // whether it is clipped.
            GridViewInfo viewInfo = gridView1.GetViewInfo() as GridViewInfo;
            if (viewInfo == null)
            {
                return gridView1.IsRowVisibleByIndex(gridView1.RowCount - 1) != RowVisibleState.Visible;
            }

            // Turns the last visible index into a row handle, because RowsInfo is matched by
            // handle and sorting can make handle and index differ.
            int lastRowHandle = gridView1.GetVisibleRowHandle(gridView1.RowCount - 1);
            var rowsBounds = viewInfo.ViewRects.Rows;
            // Only a row of non-zero height that overlaps the rows area counts as drawn; a row
            // fully outside it counts as off screen.
            var lastRow = viewInfo.RowsInfo.FirstOrDefault(row => row.RowHandle == lastRowHandle && row.Bounds.Height > 0 && row.Bounds.Bottom > rowsBounds.Top && row.Bounds.Top < rowsBounds.Bottom);
            // Scrolling down is still possible when the last row is off screen or its bottom is
            // cut off.
            return lastRow == null || lastRow.Bounds.Bottom > rowsBounds.Bottom;
        }

        /// <summary>
        /// Disabled means the Light paint style, the inactive icon and transparent colours; enabled
        /// means the Default paint style, the active icon, the accent colours and, when animate is
        /// true, a pulse.
        /// </summary>
        private void SetCreateFingerState(bool enabled, bool animate)
        {
            // Any running pulse is cancelled so the icon cannot keep resizing after a state
            // change.
            attentionTimer.Stop();
            CreateFinger.Enabled = enabled;
            // The icon size is reset on every call so an interrupted pulse cannot leave it
            // enlarged.
            CreateFinger.ImageOptions.SvgImageSize = FingerIconSize(64);
            if (!enabled)
            {
                CreateFinger.PaintStyle = DevExpress.XtraEditors.Controls.PaintStyles.Light;
                CreateFinger.ImageOptions.SvgImage = inactiveFingerIcon;
                ApplyCreateFingerColors(Color.Transparent, Color.Transparent);
                return;
            }

            CreateFinger.PaintStyle = DevExpress.XtraEditors.Controls.PaintStyles.Default;
            CreateFinger.ImageOptions.SvgImage = activeFingerIcon ?? inactiveFingerIcon;
            ApplyCreateFingerColors(AccentColor, AccentPressedColor);
            if (animate)
            {
                pulseFrame = 0;
                attentionTimer.Start();
            }
        }

        /// <summary>
        /// The disabled appearance gets the normal colour too, so a disabled button shows
        /// transparent rather than the designer's disabled colour.
        /// </summary>
        private void ApplyCreateFingerColors(Color normalColor, Color pressedColor)
        {
            CreateFinger.Appearance.BackColor = normalColor;
            CreateFinger.AppearanceHovered.BackColor = normalColor;
            CreateFinger.AppearancePressed.BackColor = pressedColor;
            CreateFinger.AppearanceDisabled.BackColor = normalColor;
        }

        /// <summary>
        /// One call per 45 ms frame; frame 24 restores the base size and ends the pulse.
        /// </summary>
        private void attentionTimer_Tick(object sender, EventArgs e)
        {
            pulseFrame++;
            if (pulseFrame >= 24)
            {
                attentionTimer.Stop();
                CreateFinger.ImageOptions.SvgImageSize = FingerIconSize(64);
                return;
            }

            // Over 24 frames, |sin(n·π/12)| peaks twice, at frames 6 and 18, growing the icon from
            // 64 to 73 before it settles back to 64.
            double emphasis = Math.Abs(Math.Sin(pulseFrame * Math.PI / 12));
            // Example: at frame 3, sin(π/4) is about 0.707, 9 × 0.707 rounds to 6, and the icon
            // becomes 70 before scaling.
            int size = 64 + (int)Math.Round(9 * emphasis);
            CreateFinger.ImageOptions.SvgImageSize = FingerIconSize(size);
        }

        private void CreateFinger_Click(object sender, EventArgs e)
        {
            OpenSelectedUser();
        }

        /// <summary>
        /// Does nothing without a selected user; otherwise hides this form, shows the editor
        /// modally, then refreshes and shows this form again.
        /// </summary>
        private void OpenSelectedUser()
        {
            if (selectedUser == null)
            {
                return;
            }

            // Stops any pulse and restores the base icon size so the button looks settled when the
            // form comes back.
            attentionTimer.Stop();
            CreateFinger.ImageOptions.SvgImageSize = FingerIconSize(64);
            using (var editUserForm = new EditUserNew(selectedUser, viewManager, Config.Instance.MaxFingerprintsPerEmployee))
            {
                // Puts the editor on the same screen as this form.
                CompactFormLayout.PositionOnOwnerScreen(editUserForm, this);
                // Reading Handle forces the window handle to be created before the dialog becomes
                // reachable through EditUser.
                IntPtr editUserHandle = editUserForm.Handle;
                // Volatile writes publish the open editor to code that may read EditUser from
                // another thread.
                System.Threading.Volatile.Write(ref EditUser, editUserForm);
                // Recorded before Hide so the finally block knows whether this form should be
                // shown again.
                bool wasVisible = Visible;
                try
                {
                    Hide();
                    // This form is passed as owner, so the dialog stays tied to it while this form
                    // is hidden.
                    editUserForm.ShowDialog(this);
                }
                finally
                {
                    // Cleared even if ShowDialog throws, so EditUser never points at a disposed
                    // dialog.
                    System.Threading.Volatile.Write(ref EditUser, null);
                    try
                    {
                        // The form can be disposed while the dialog is open, so it is only touched
                        // if it still exists.
                        if (!IsDisposed && !Disposing)
                        {
                            // Refreshes the grid so the finger count changed in the editor is
                            // shown.
                            gridView1.RefreshData();
                            RestoreSelectedRowAppearance();
                        }
                    }
                    finally
                    {
                        // The form is shown again only if it was visible before and has not been
                        // closed in the meantime.
                        if (wasVisible && !IsDisposed && !Disposing && DialogResult == DialogResult.None)
                        {
                            Show();
                            // Activate gives focus back to this form after the dialog closes.
                            Activate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the on-screen keyboard as a modal dialog and, on non-blank input, rebinds the grid
        /// to the matching users and swaps the logo for the query text.
        /// </summary>
        private void searchButton_Click(object sender, EventArgs e)
        {
            string searchValue = BraratroWindowHost.ShowBraratroDialog(this, () => viewManager.ShowKeyboard(Конфиг_Плагина_и_Название.Transl.Get("Поиск по имени, табельному номеру или должности", "Search by name, service number, or position"), "", true, int.MaxValue, false, false, null, null));
            // The keyboard dialog is modal, so the form may have been closed meanwhile; blank
            // input leaves the current list unchanged.
            if (IsDisposed || Disposing || DialogResult != DialogResult.None || string.IsNullOrWhiteSpace(searchValue))
            {
                return;
            }

            // Matching is a case-insensitive substring test in the current culture against name,
            // role or code. The result is a snapshot, so later MainData changes are not reflected
            // until the search is cleared.
            var search = MainDataCL.MainData
                .Where(user => ContainsIgnoreCase(user.Username, searchValue)
                    || ContainsIgnoreCase(user.UserRole, searchValue)
                    || ContainsIgnoreCase(user.UserCode, searchValue))
                .ToList();
            // BindUsers also resets the scroll and clears the selection, so a user chosen before
            // the search is no longer selected.
            BindUsers(search);
            searchButton.Visible = false;
            cancelSearchButton.Visible = true;
            logoBox.Visible = false;
            // The read-only text box only shows the query; editing it does not search again.
            searchText.Text = searchValue;
            searchText.Visible = true;
        }

        /// <summary>
        /// Rebinds the full MainData list, so users changed after the search appear again, and the
        /// header returns to its normal state.
        /// </summary>
        private void cancelSearchButton_Click(object sender, EventArgs e)
        {
            BindUsers(MainDataCL.MainData);
            searchButton.Visible = true;
            cancelSearchButton.Visible = false;
            logoBox.Visible = true;
            searchText.Visible = false;
            searchText.Text = String.Empty;
        }

        /// <summary>
        /// Example: "ann" matches "Anna" because the comparison ignores case.
        /// </summary>
        private static bool ContainsIgnoreCase(string source, string value)
        {
            // Null or empty fields never match.
            return !String.IsNullOrEmpty(source) && source.IndexOf(value, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Disposing components also disposes the timers, the shadow, the binding source and the
        /// compact layout.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 90-pixel header docked at the top and a grid that fills the rest. The grid has
        /// no scroll bars, is sorted by Username and allows pixel scrolling, so touch and the arrow
        /// buttons are its only ways to scroll.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.windowShadow = new BioCheckNS.WindowShadow(this.components);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditFingersNew));
            this.headerPanel = new DevExpress.XtraEditors.PanelControl();
            this.searchText = new DevExpress.XtraEditors.TextEdit();
            this.cancelSearchButton = new DevExpress.XtraEditors.SimpleButton();
            this.logoBox = new DevExpress.XtraEditors.SvgImageBox();
            this.searchButton = new DevExpress.XtraEditors.SimpleButton();
            this.CreateFinger = new DevExpress.XtraEditors.SimpleButton();
            this.CloseButton = new DevExpress.XtraEditors.SimpleButton();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.userFingersBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colUsername = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colUserRole = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFingerCount = new DevExpress.XtraGrid.Columns.GridColumn();
            this.scrollDownButton = new DevExpress.XtraEditors.SimpleButton();
            this.scrollUpButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.headerPanel)).BeginInit();
            this.headerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchText.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logoBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.userFingersBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // headerPanel
            // 
            this.headerPanel.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.headerPanel.Appearance.Options.UseBackColor = true;
            this.headerPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.headerPanel.Controls.Add(this.searchText);
            this.headerPanel.Controls.Add(this.cancelSearchButton);
            this.headerPanel.Controls.Add(this.logoBox);
            this.headerPanel.Controls.Add(this.searchButton);
            this.headerPanel.Controls.Add(this.CreateFinger);
            this.headerPanel.Controls.Add(this.CloseButton);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(1024, 90);
            this.headerPanel.TabIndex = 0;
            // 
            // searchText
            // 
            this.searchText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.searchText.Location = new System.Drawing.Point(250, 24);
            this.searchText.Name = "searchText";
            this.searchText.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.searchText.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.searchText.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.searchText.Properties.Appearance.Options.UseBackColor = true;
            this.searchText.Properties.Appearance.Options.UseFont = true;
            this.searchText.Properties.Appearance.Options.UseForeColor = true;
            this.searchText.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.searchText.Properties.ReadOnly = true;
            this.searchText.Size = new System.Drawing.Size(524, 34);
            this.searchText.TabIndex = 5;
            this.searchText.Visible = false;
            // 
            // cancelSearchButton
            // 
            this.cancelSearchButton.AllowFocus = false;
            this.cancelSearchButton.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(231)))), ((int)(((byte)(126)))));
            this.cancelSearchButton.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.cancelSearchButton.Appearance.Options.UseBackColor = true;
            this.cancelSearchButton.Appearance.Options.UseForeColor = true;
            this.cancelSearchButton.AppearanceHovered.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(231)))), ((int)(((byte)(126)))));
            this.cancelSearchButton.AppearanceHovered.Options.UseBackColor = true;
            this.cancelSearchButton.AppearancePressed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(213)))), ((int)(((byte)(103)))));
            this.cancelSearchButton.AppearancePressed.Options.UseBackColor = true;
            this.cancelSearchButton.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.cancelSearchButton.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.cancelSearchButton.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("cancelSearchButton.ImageOptions.SvgImage")));
            this.cancelSearchButton.ImageOptions.SvgImageColorizationMode = DevExpress.Utils.SvgImageColorizationMode.Full;
            this.cancelSearchButton.ImageOptions.SvgImageSize = new System.Drawing.Size(52, 52);
            this.cancelSearchButton.Location = new System.Drawing.Point(96, 0);
            this.cancelSearchButton.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.cancelSearchButton.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cancelSearchButton.Name = "cancelSearchButton";
            this.cancelSearchButton.Size = new System.Drawing.Size(90, 90);
            this.cancelSearchButton.TabIndex = 2;
            this.cancelSearchButton.ToolTip = "Сбросить поиск";
            this.cancelSearchButton.Visible = false;
            this.cancelSearchButton.Click += new System.EventHandler(this.cancelSearchButton_Click);
            // 
            // logoBox
            // 
            this.logoBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.logoBox.BackColor = System.Drawing.Color.Transparent;
            this.logoBox.Location = new System.Drawing.Point(276, 14);
            this.logoBox.Name = "logoBox";
            this.logoBox.Size = new System.Drawing.Size(472, 63);
            this.logoBox.SizeMode = DevExpress.XtraEditors.SvgImageSizeMode.Squeeze;
            this.logoBox.SvgImage = global::BioCheckNS.Properties.Resources.BioCheckHeader;
            this.logoBox.SvgImageColorizationMode = DevExpress.Utils.SvgImageColorizationMode.Full;
            this.logoBox.TabIndex = 4;
            this.logoBox.Text = "logoBox";
            // 
            // searchButton
            // 
            this.searchButton.AllowFocus = false;
            this.searchButton.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.searchButton.Appearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.searchButton.Appearance.ForeColor = System.Drawing.Color.White;
            this.searchButton.Appearance.Options.UseBackColor = true;
            this.searchButton.Appearance.Options.UseBorderColor = true;
            this.searchButton.Appearance.Options.UseForeColor = true;
            this.searchButton.AppearanceDisabled.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.searchButton.AppearanceDisabled.Options.UseBackColor = true;
            this.searchButton.AppearanceHovered.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.searchButton.AppearanceHovered.Options.UseBackColor = true;
            this.searchButton.AppearancePressed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.searchButton.AppearancePressed.Options.UseBackColor = true;
            this.searchButton.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.searchButton.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.searchButton.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("searchButton.ImageOptions.SvgImage")));
            this.searchButton.ImageOptions.SvgImageColorizationMode = DevExpress.Utils.SvgImageColorizationMode.Full;
            this.searchButton.ImageOptions.SvgImageSize = new System.Drawing.Size(52, 52);
            this.searchButton.Location = new System.Drawing.Point(96, 0);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new System.Drawing.Size(90, 90);
            this.searchButton.TabIndex = 1;
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            // 
            // CreateFinger
            // 
            this.CreateFinger.AllowFocus = false;
            this.CreateFinger.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.CreateFinger.Appearance.BorderColor = System.Drawing.Color.Transparent;
            this.CreateFinger.Appearance.Options.UseBackColor = true;
            this.CreateFinger.Appearance.Options.UseBorderColor = true;
            this.CreateFinger.AppearanceDisabled.BackColor = System.Drawing.Color.Transparent;
            this.CreateFinger.AppearanceDisabled.Options.UseBackColor = true;
            this.CreateFinger.AppearanceHovered.BackColor = System.Drawing.Color.Transparent;
            this.CreateFinger.AppearanceHovered.Options.UseBackColor = true;
            this.CreateFinger.AppearancePressed.BackColor = System.Drawing.Color.Transparent;
            this.CreateFinger.AppearancePressed.Options.UseBackColor = true;
            this.CreateFinger.Enabled = false;
            this.CreateFinger.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.CreateFinger.ImageOptions.SvgImage = global::BioCheckNS.Properties.Resources.Fingerprint;
            this.CreateFinger.ImageOptions.SvgImageColorizationMode = DevExpress.Utils.SvgImageColorizationMode.Full;
            this.CreateFinger.ImageOptions.SvgImageSize = new System.Drawing.Size(64, 64);
            this.CreateFinger.Location = new System.Drawing.Point(0, 0);
            this.CreateFinger.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.CreateFinger.Name = "CreateFinger";
            this.CreateFinger.PaintStyle = DevExpress.XtraEditors.Controls.PaintStyles.Light;
            this.CreateFinger.Size = new System.Drawing.Size(90, 90);
            this.CreateFinger.TabIndex = 0;
            this.CreateFinger.ToolTip = "Добавить отпечаток выбранному сотруднику";
            this.CreateFinger.Click += new System.EventHandler(this.CreateFinger_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.AllowFocus = false;
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.CloseButton.Appearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.CloseButton.Appearance.Options.UseBackColor = true;
            this.CloseButton.Appearance.Options.UseBorderColor = true;
            this.CloseButton.AppearanceDisabled.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.CloseButton.AppearanceDisabled.Options.UseBackColor = true;
            this.CloseButton.AppearanceHovered.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.CloseButton.AppearanceHovered.Options.UseBackColor = true;
            this.CloseButton.AppearancePressed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.CloseButton.AppearancePressed.Options.UseBackColor = true;
            this.CloseButton.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.CloseButton.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.CloseButton.ImageOptions.SvgImage = global::BioCheckNS.Properties.Resources.Cancel;
            this.CloseButton.ImageOptions.SvgImageColorizationMode = DevExpress.Utils.SvgImageColorizationMode.Full;
            this.CloseButton.ImageOptions.SvgImageSize = new System.Drawing.Size(56, 56);
            this.CloseButton.Location = new System.Drawing.Point(934, 1);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(90, 89);
            this.CloseButton.TabIndex = 3;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // gridControl1
            // 
            this.gridControl1.DataSource = this.userFingersBindingSource;
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(0, 90);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(1024, 622);
            this.gridControl1.TabIndex = 1;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            this.gridControl1.Load += new System.EventHandler(this.gridControl1_Load);
            this.gridControl1.SizeChanged += new System.EventHandler(this.gridControl1_SizeChanged);
            this.gridControl1.MouseDoubleClick += gridControl1_MouseDoubleClick;
            this.gridControl1.MouseDown += gridControl1_MouseDown;
            this.gridControl1.MouseMove += gridControl1_MouseMove;
            this.gridControl1.MouseUp += gridControl1_MouseUp;
            // 
            // userFingersBindingSource
            // 
            this.userFingersBindingSource.DataSource = typeof(UserFingers);
            // 
            // gridView1
            // 
            this.gridView1.ActiveFilterEnabled = false;
            this.gridView1.Appearance.Empty.BackColor = System.Drawing.Color.White;
            this.gridView1.Appearance.Empty.Options.UseBackColor = true;
            this.gridView1.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.gridView1.Appearance.EvenRow.Options.UseBackColor = true;
            this.gridView1.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(231)))), ((int)(((byte)(126)))));
            this.gridView1.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.gridView1.Appearance.FocusedRow.Options.UseBackColor = true;
            this.gridView1.Appearance.FocusedRow.Options.UseForeColor = true;
            this.gridView1.Appearance.HeaderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.gridView1.Appearance.HeaderPanel.Font = new System.Drawing.Font("Segoe UI Semibold", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.gridView1.Appearance.HeaderPanel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(63)))), ((int)(((byte)(63)))));
            this.gridView1.Appearance.HeaderPanel.Options.UseBackColor = true;
            this.gridView1.Appearance.HeaderPanel.Options.UseFont = true;
            this.gridView1.Appearance.HeaderPanel.Options.UseForeColor = true;
            this.gridView1.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.gridView1.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.gridView1.Appearance.HeaderPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.gridView1.Appearance.HideSelectionRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(231)))), ((int)(((byte)(126)))));
            this.gridView1.Appearance.HideSelectionRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.gridView1.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.gridView1.Appearance.HideSelectionRow.Options.UseForeColor = true;
            this.gridView1.Appearance.HorzLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.gridView1.Appearance.HorzLine.Options.UseBackColor = true;
            this.gridView1.Appearance.OddRow.BackColor = System.Drawing.Color.White;
            this.gridView1.Appearance.OddRow.Options.UseBackColor = true;
            this.gridView1.Appearance.Row.BackColor = System.Drawing.Color.White;
            this.gridView1.Appearance.Row.Font = new System.Drawing.Font("Tahoma", 17F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.gridView1.Appearance.Row.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(17)))), ((int)(((byte)(17)))));
            this.gridView1.Appearance.Row.Options.UseBackColor = true;
            this.gridView1.Appearance.Row.Options.UseFont = true;
            this.gridView1.Appearance.Row.Options.UseForeColor = true;
            this.gridView1.Appearance.Row.Options.UseTextOptions = true;
            this.gridView1.Appearance.Row.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.gridView1.Appearance.VertLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.gridView1.Appearance.VertLine.Options.UseBackColor = true;
            this.gridView1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.gridView1.ColumnPanelRowHeight = 52;
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colUsername,
            this.colUserRole,
            this.colFingerCount});
            this.gridView1.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.CellFocus;
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.HorzScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.AllowPixelScrolling = DevExpress.Utils.DefaultBoolean.True;
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsCustomization.AllowColumnMoving = false;
            this.gridView1.OptionsCustomization.AllowColumnResizing = false;
            this.gridView1.OptionsCustomization.AllowFilter = false;
            this.gridView1.OptionsCustomization.AllowGroup = false;
            this.gridView1.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridView1.OptionsDetail.EnableMasterViewMode = false;
            this.gridView1.OptionsFilter.AllowFilterEditor = false;
            this.gridView1.OptionsMenu.EnableColumnMenu = false;
            this.gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView1.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridView1.OptionsView.EnableAppearanceEvenRow = true;
            this.gridView1.OptionsView.EnableAppearanceOddRow = true;
            this.gridView1.OptionsView.ShowDetailButtons = false;
            this.gridView1.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.True;
            this.gridView1.OptionsView.ShowIndicator = false;
            this.gridView1.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.True;
            this.gridView1.RowHeight = 50;
            this.gridView1.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colUsername, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gridView1.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            this.gridView1.TopRowChanged += gridView1_TopRowChanged;
            this.gridView1.RowCountChanged += gridView1_RowCountChanged;
            // 
            // colUsername
            // 
            this.colUsername.Caption = "СОТРУДНИК";
            this.colUsername.FieldName = "Username";
            this.colUsername.Name = "colUsername";
            this.colUsername.OptionsColumn.AllowEdit = false;
            this.colUsername.OptionsColumn.AllowFocus = false;
            this.colUsername.OptionsColumn.AllowMove = false;
            this.colUsername.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.colUsername.OptionsFilter.AllowAutoFilter = false;
            this.colUsername.OptionsFilter.AllowFilter = false;
            this.colUsername.Visible = true;
            this.colUsername.VisibleIndex = 0;
            this.colUsername.Width = 441;
            // 
            // colUserRole
            // 
            this.colUserRole.Caption = "ДОЛЖНОСТЬ";
            this.colUserRole.FieldName = "UserRole";
            this.colUserRole.Name = "colUserRole";
            this.colUserRole.OptionsColumn.AllowEdit = false;
            this.colUserRole.OptionsColumn.AllowFocus = false;
            this.colUserRole.OptionsColumn.AllowMove = false;
            this.colUserRole.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.colUserRole.OptionsFilter.AllowAutoFilter = false;
            this.colUserRole.OptionsFilter.AllowFilter = false;
            this.colUserRole.Visible = true;
            this.colUserRole.VisibleIndex = 1;
            this.colUserRole.Width = 302;
            // 
            // colFingerCount
            // 
            this.colFingerCount.AppearanceCell.Options.UseTextOptions = true;
            this.colFingerCount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colFingerCount.AppearanceHeader.Options.UseTextOptions = true;
            this.colFingerCount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colFingerCount.Caption = "ОТПЕЧАТКИ";
            this.colFingerCount.FieldName = "FingerCount";
            this.colFingerCount.Name = "colFingerCount";
            this.colFingerCount.OptionsColumn.AllowEdit = false;
            this.colFingerCount.OptionsColumn.AllowFocus = false;
            this.colFingerCount.OptionsColumn.AllowMove = false;
            this.colFingerCount.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.colFingerCount.OptionsFilter.AllowAutoFilter = false;
            this.colFingerCount.OptionsFilter.AllowFilter = false;
            this.colFingerCount.Visible = true;
            this.colFingerCount.VisibleIndex = 2;
            this.colFingerCount.Width = 281;
            // 
            // scrollDownButton
            // 
            this.scrollDownButton.AllowFocus = false;
            this.scrollDownButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.scrollDownButton.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.scrollDownButton.Appearance.BorderColor = System.Drawing.Color.Transparent;
            this.scrollDownButton.Appearance.Options.UseBackColor = true;
            this.scrollDownButton.Appearance.Options.UseBorderColor = true;
            this.scrollDownButton.AppearanceHovered.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.scrollDownButton.AppearanceHovered.Options.UseBackColor = true;
            this.scrollDownButton.AppearancePressed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.scrollDownButton.AppearancePressed.Options.UseBackColor = true;
            this.scrollDownButton.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.scrollDownButton.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.scrollDownButton.ImageOptions.SvgImage = global::BioCheckNS.Properties.Resources.ScrollDown;
            this.scrollDownButton.ImageOptions.SvgImageColorizationMode = DevExpress.Utils.SvgImageColorizationMode.Full;
            this.scrollDownButton.ImageOptions.SvgImageSize = new System.Drawing.Size(40, 40);
            this.scrollDownButton.Location = new System.Drawing.Point(952, 640);
            this.scrollDownButton.Name = "scrollDownButton";
            this.scrollDownButton.Size = new System.Drawing.Size(72, 72);
            this.scrollDownButton.TabIndex = 7;
            this.scrollDownButton.TabStop = false;
            this.scrollDownButton.ToolTip = "Прокрутить вниз";
            this.scrollDownButton.Visible = false;
            this.scrollDownButton.MouseDown += scrollDownButton_MouseDown;
            this.scrollDownButton.MouseLeave += scrollButton_MouseLeave;
            this.scrollDownButton.MouseUp += scrollButton_MouseUp;
            // 
            // scrollUpButton
            // 
            this.scrollUpButton.AllowFocus = false;
            this.scrollUpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.scrollUpButton.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.scrollUpButton.Appearance.BorderColor = System.Drawing.Color.Transparent;
            this.scrollUpButton.Appearance.Options.UseBackColor = true;
            this.scrollUpButton.Appearance.Options.UseBorderColor = true;
            this.scrollUpButton.AppearanceHovered.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.scrollUpButton.AppearanceHovered.Options.UseBackColor = true;
            this.scrollUpButton.AppearancePressed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.scrollUpButton.AppearancePressed.Options.UseBackColor = true;
            this.scrollUpButton.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.scrollUpButton.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.scrollUpButton.ImageOptions.SvgImage = global::BioCheckNS.Properties.Resources.ScrollUp;
            this.scrollUpButton.ImageOptions.SvgImageColorizationMode = DevExpress.Utils.SvgImageColorizationMode.Full;
            this.scrollUpButton.ImageOptions.SvgImageSize = new System.Drawing.Size(40, 40);
            this.scrollUpButton.Location = new System.Drawing.Point(952, 142);
            this.scrollUpButton.Name = "scrollUpButton";
            this.scrollUpButton.Size = new System.Drawing.Size(72, 72);
            this.scrollUpButton.TabIndex = 6;
            this.scrollUpButton.TabStop = false;
            this.scrollUpButton.ToolTip = "Прокрутить вверх";
            this.scrollUpButton.Visible = false;
            this.scrollUpButton.MouseDown += scrollUpButton_MouseDown;
            this.scrollUpButton.MouseLeave += scrollButton_MouseLeave;
            this.scrollUpButton.MouseUp += scrollButton_MouseUp;
            // 
            // EditFingersNew
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(64)))), ((int)(((byte)(63)))));
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1024, 712);
            this.ControlBox = false;
            this.Controls.Add(this.scrollDownButton);
            this.Controls.Add(this.scrollUpButton);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.headerPanel);
            this.FormBorderEffect = DevExpress.XtraEditors.FormBorderEffect.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditFingersNew";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EditFingersNew_FormClosed);
            this.windowShadow.ShadowSize = 29;
            this.windowShadow.ShadowOpacity = 120;
            this.windowShadow.CornerRadius = 8;
            this.windowShadow.OffsetY = 6;
            this.windowShadow.TargetForm = this;
            ((System.ComponentModel.ISupportInitialize)(this.headerPanel)).EndInit();
            this.headerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.searchText.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logoBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.userFingersBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
