// STAND-IN: the DevExpress grid that EditFingersNew uses, on WinForms. GridControl draws its
// GridView: a header with the visible columns' captions and one row per item of the data source
// (each column's FieldName value), sorted by the view's sort info, scrolled by pixels; hit tests,
// row bounds and visibility answer from what is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.Data
{
    /// <summary>
    /// Holds only None and Ascending, while the DevExpress enum also has Descending, so this stub
    /// cannot express a descending sort.
    /// </summary>
    public enum ColumnSortOrder { None, Ascending }
}

namespace DevExpress.XtraGrid
{
    public class GridControl : Control, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;

        private object dataSource;
        private BaseView mainView;

        public GridControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, true);
        }

        /// <summary>
        /// Raised once the grid's handle exists.
        /// </summary>
        public event EventHandler Load;

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public BaseView MainView
        {
            get => mainView;
            set { mainView = value; if (value != null) value.GridControl = this; }
        }

        public object DataSource
        {
            get => dataSource;
            set { dataSource = value; (mainView as GridView)?.RefreshData(); }
        }

        /// <summary>
        /// The items of the data source, in its order.
        /// </summary>
        internal IEnumerable<object> Items()
        {
            var list = dataSource == null ? null : ListBindingHelper.GetList(dataSource) as IEnumerable;
            return list == null ? Enumerable.Empty<object>() : list.Cast<object>();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Load?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            (mainView as GridView)?.Draw(e.Graphics, ClientRectangle);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    using DevExpress.Data;

    /// <summary>
    /// These option classes only store values, and the drawing code never reads them, so flags such
    /// as AllowEdit, AllowMove or AllowSort have no effect here, unlike in DevExpress, where they
    /// control editing, column dragging and sorting by header click.
    /// </summary>
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public DefaultBoolean AllowSort { get; set; }
    }

    public class OptionsColumnFilter
    {
        public bool AllowAutoFilter { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
    }

    public class GridColumn
    {
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Visible and VisibleIndex are stored separately here and neither changes the other, so
        /// VisibleColumns draws a column only when Visible is true and VisibleIndex is 0 or more;
        /// in DevExpress, setting Visible to true gives the column a visible index, and setting
        /// VisibleIndex to -1 hides it.
        /// </summary>
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; } = 75;
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();

        /// <summary>
        /// This column's value of an item: its FieldName property.
        /// </summary>
        public object GetValue(object item)
            => item == null || FieldName == null ? null : TypeDescriptor.GetProperties(item)[FieldName]?.GetValue(item);
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        public GridColumn Column { get; }
        public ColumnSortOrder SortOrder { get; }
    }

    public class GridColumnCollection : List<GridColumn>
    {
    }

    public class GridColumnSortInfoCollection : List<GridColumnSortInfo>
    {
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ScrollVisibility { Never }
    public enum ShowFilterPanelMode { Never }

    public abstract class BaseView : Component, ISupportInitialize
    {
        public GridControl GridControl { get; set; }
        public string Name { get; set; }
        public bool ActiveFilterEnabled { get; set; }
        public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum RowVisibleState { Hidden, Visible, Partially }

    public class GridHitInfo
    {
        public bool InRow { get; set; }
        public int RowHandle { get; set; } = GridControl.InvalidRowHandle;
    }

    public class GridRowInfo
    {
        public int RowHandle { get; set; }
        public Rectangle Bounds { get; set; }
    }

    public class GridViewRects
    {
        public Rectangle Rows { get; set; }
    }

    public class GridViewInfo
    {
        public GridViewRects ViewRects { get; } = new GridViewRects();
        public List<GridRowInfo> RowsInfo { get; } = new List<GridRowInfo>();
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.Data;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;

    public enum DrawFocusRectStyle { CellFocus }

    public class GridViewAppearances
    {
        public AppearanceObject Empty { get; } = new AppearanceObject();
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject HorzLine { get; } = new AppearanceObject();
        public AppearanceObject VertLine { get; } = new AppearanceObject();
        public AppearanceObject Row { get; } = new AppearanceObject();
    }

    public class GridOptionsBehavior
    {
        public DefaultBoolean AllowPixelScrolling { get; set; }
        public bool Editable { get; set; } = true;
    }

    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowColumnResizing { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
    }

    public class GridOptionsDetail
    {
        public bool EnableMasterViewMode { get; set; } = true;
    }

    public class GridOptionsFilter
    {
        public bool AllowFilterEditor { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceHideSelection { get; set; } = true;
    }

    public class GridOptionsView
    {
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public bool ShowDetailButtons { get; set; } = true;
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool ShowGroupPanel { get; set; } = true;
        public DefaultBoolean ShowHorizontalLines { get; set; }
        public bool ShowIndicator { get; set; } = true;
        public DefaultBoolean ShowVerticalLines { get; set; }
    }

    /// <summary>
    /// Nothing in this view handles the mouse or keyboard, so a click neither focuses nor selects a
    /// row and no cell editor opens, while a DevExpress view focuses the clicked row; no scroll
    /// bars are drawn either, and the rows move only when TopRowPixel is set.
    /// </summary>
    public class GridView : BaseView
    {
        private readonly HashSet<int> selected = new HashSet<int>();
        private List<object> rows = new List<object>();
        private int topRowPixel;
        private int focusedRowHandle = GridControl.InvalidRowHandle;

        public event EventHandler TopRowChanged;
        public event EventHandler RowCountChanged;

        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        /// <summary>
        /// Changing SortInfo takes effect only on the next RefreshData, where each key is the
        /// cell's text compared case-insensitively in the current culture, so numbers sort as text
        /// ("10" before "9"); DevExpress re-sorts as soon as the sort info changes and compares the
        /// values themselves.
        /// </summary>
        public GridColumnSortInfoCollection SortInfo { get; } = new GridColumnSortInfoCollection();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public ScrollVisibility HorzScrollVisibility { get; set; }
        public ScrollVisibility VertScrollVisibility { get; set; }
        public int RowHeight { get; set; } = 20;
        public int ColumnPanelRowHeight { get; set; } = 20;

        public int RowCount => rows.Count;

        public int FocusedRowHandle
        {
            get => focusedRowHandle;
            set { focusedRowHandle = value; Redraw(); }
        }

        private int HeaderHeight => ColumnPanelRowHeight;

        private Rectangle Bounds => GridControl?.ClientRectangle ?? Rectangle.Empty;

        /// <summary>
        /// The first pixel of the rows shown at the top; kept between 0 and the last full page.
        /// </summary>
        public int TopRowPixel
        {
            get => topRowPixel;
            set
            {
                int maximum = Math.Max(0, rows.Count * RowHeight - (Bounds.Height - HeaderHeight));
                int clamped = Math.Max(0, Math.Min(maximum, value));
                if (clamped == topRowPixel)
                    return;
                topRowPixel = clamped;
                Redraw();
                TopRowChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Redraw() => GridControl?.Invalidate();

        private IEnumerable<GridColumn> VisibleColumns()
            => Columns.Where(c => c.Visible && c.VisibleIndex >= 0).OrderBy(c => c.VisibleIndex);

        /// <summary>
        /// Reads the data source again, sorted by the sort info.
        /// </summary>
        public void RefreshData()
        {
            int oldCount = rows.Count;
            IEnumerable<object> items = GridControl?.Items() ?? Enumerable.Empty<object>();
            IOrderedEnumerable<object> sorted = null;
            foreach (var sort in SortInfo.Where(s => s.SortOrder != ColumnSortOrder.None))
            {
                Func<object, string> key = item => Convert.ToString(sort.Column.GetValue(item));
                var comparer = StringComparer.CurrentCultureIgnoreCase;
                sorted = sorted == null ? items.OrderBy(key, comparer) : sorted.ThenBy(key, comparer);
            }
            rows = (sorted ?? items).ToList();
            selected.RemoveWhere(handle => handle >= rows.Count);
            TopRowPixel = topRowPixel;
            Redraw();
            if (oldCount != rows.Count)
                RowCountChanged?.Invoke(this, EventArgs.Empty);
        }

        public object GetRow(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count ? rows[rowHandle] : null;

        public void SelectRow(int rowHandle)
        {
            if (rowHandle >= 0 && rowHandle < rows.Count)
                selected.Add(rowHandle);
            Redraw();
        }

        public void ClearSelection()
        {
            selected.Clear();
            Redraw();
        }

        public int GetVisibleRowHandle(int rowVisibleIndex) => rowVisibleIndex >= 0 && rowVisibleIndex < rows.Count ? rowVisibleIndex : GridControl.InvalidRowHandle;

        private Rectangle RowBounds(int rowHandle)
            => new Rectangle(Bounds.Left, Bounds.Top + HeaderHeight + rowHandle * RowHeight - topRowPixel, Bounds.Width, RowHeight);

        public GridHitInfo CalcHitInfo(Point point)
        {
            var info = new GridHitInfo();
            if (point.Y < Bounds.Top + HeaderHeight || !Bounds.Contains(point))
                return info;
            int row = (point.Y - Bounds.Top - HeaderHeight + topRowPixel) / Math.Max(1, RowHeight);
            if (row < rows.Count)
            {
                info.InRow = true;
                info.RowHandle = row;
            }
            return info;
        }

        public object GetViewInfo()
        {
            var info = new GridViewInfo();
            var rowsArea = new Rectangle(Bounds.Left, Bounds.Top + HeaderHeight, Bounds.Width, Math.Max(0, Bounds.Height - HeaderHeight));
            info.ViewRects.Rows = rowsArea;
            for (int handle = 0; handle < rows.Count; handle++)
            {
                var bounds = RowBounds(handle);
                if (bounds.Bottom > rowsArea.Top && bounds.Top < rowsArea.Bottom)
                    info.RowsInfo.Add(new GridRowInfo { RowHandle = handle, Bounds = bounds });
            }
            return info;
        }

        public RowVisibleState IsRowVisibleByIndex(int rowVisibleIndex)
        {
            var rowsArea = ((GridViewInfo)GetViewInfo()).ViewRects.Rows;
            var bounds = RowBounds(rowVisibleIndex);
            if (bounds.Bottom <= rowsArea.Top || bounds.Top >= rowsArea.Bottom)
                return RowVisibleState.Hidden;
            return bounds.Top >= rowsArea.Top && bounds.Bottom <= rowsArea.Bottom ? RowVisibleState.Visible : RowVisibleState.Partially;
        }

        private static Color Pick(params Color[] colors) => colors.FirstOrDefault(c => !c.IsEmpty);

        internal void Draw(Graphics graphics, Rectangle bounds)
        {
            var columns = VisibleColumns().ToList();
            int totalWidth = Math.Max(1, columns.Sum(c => c.Width));
            var lefts = new List<int>();
            int x = bounds.Left;
            foreach (var column in columns)
            {
                lefts.Add(x);
                x += column.Width * bounds.Width / totalWidth;
            }
            lefts.Add(bounds.Right);

            using (var empty = new SolidBrush(Pick(Appearance.Empty.BackColor, SystemColors.Window)))
                graphics.FillRectangle(empty, bounds);
            Font rowFont = Appearance.Row.Font ?? GridControl.Font;
            using (var line = new Pen(Pick(Appearance.HorzLine.BackColor, SystemColors.ControlDark)))
            {
                for (int handle = 0; handle < rows.Count; handle++)
                {
                    var rowBounds = RowBounds(handle);
                    if (rowBounds.Bottom < bounds.Top + HeaderHeight || rowBounds.Top > bounds.Bottom)
                        continue;
                    bool isSelected = selected.Contains(handle) || handle == focusedRowHandle;
                    Color back = isSelected ? Pick(Appearance.FocusedRow.BackColor, SystemColors.Highlight)
                        : Pick(OptionsView.EnableAppearanceEvenRow && handle % 2 == 0 ? Appearance.EvenRow.BackColor : Color.Empty,
                               OptionsView.EnableAppearanceOddRow && handle % 2 == 1 ? Appearance.OddRow.BackColor : Color.Empty,
                               Appearance.Row.BackColor, SystemColors.Window);
                    Color fore = isSelected ? Pick(Appearance.FocusedRow.ForeColor, SystemColors.HighlightText) : Pick(Appearance.Row.ForeColor, SystemColors.WindowText);
                    using (var backBrush = new SolidBrush(back))
                    using (var foreBrush = new SolidBrush(fore))
                    {
                        graphics.FillRectangle(backBrush, rowBounds);
                        for (int i = 0; i < columns.Count; i++)
                        {
                            var cell = new Rectangle(lefts[i] + 8, rowBounds.Top, lefts[i + 1] - lefts[i] - 16, rowBounds.Height);
                            using (var format = Appearance.Row.TextOptions.Format())
                            {
                                if (columns[i].AppearanceCell.Options.UseTextOptions)
                                    format.Alignment = columns[i].AppearanceCell.TextOptions.Format().Alignment;
                                graphics.DrawString(Convert.ToString(columns[i].GetValue(rows[handle])), rowFont, foreBrush, cell, format);
                            }
                            if (OptionsView.ShowVerticalLines != DefaultBoolean.False && i > 0)
                                graphics.DrawLine(line, lefts[i], rowBounds.Top, lefts[i], rowBounds.Bottom);
                        }
                    }
                    if (OptionsView.ShowHorizontalLines != DefaultBoolean.False)
                        graphics.DrawLine(line, rowBounds.Left, rowBounds.Bottom - 1, rowBounds.Right, rowBounds.Bottom - 1);
                }
            }

            var header = new Rectangle(bounds.Left, bounds.Top, bounds.Width, HeaderHeight);
            using (var headerBack = new SolidBrush(Pick(Appearance.HeaderPanel.BackColor, SystemColors.Control)))
            using (var headerFore = new SolidBrush(Pick(Appearance.HeaderPanel.ForeColor, SystemColors.ControlText)))
            {
                graphics.FillRectangle(headerBack, header);
                for (int i = 0; i < columns.Count; i++)
                {
                    var cell = new Rectangle(lefts[i] + 8, header.Top, lefts[i + 1] - lefts[i] - 16, header.Height);
                    using (var format = (columns[i].AppearanceHeader.Options.UseTextOptions ? columns[i].AppearanceHeader : Appearance.HeaderPanel).TextOptions.Format())
                        graphics.DrawString(columns[i].Caption, Appearance.HeaderPanel.Font ?? GridControl.Font, headerFore, cell, format);
                }
            }
        }
    }
}
