/*
 * Builds the back-office employee list in code: a three-column grid sorted by name, under a top
 * strip that holds a status label and a button. The controller fills it through ShowStatus and
 * ShowUsers. A mouse press focuses the row under the pointer, and a double click or the button
 * opens that employee in a modal EditUserNew. While that dialog is open, the form is published in
 * EditUser, where the controller's scan handler picks it up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Resto.Front.Api.UI;
using BioCheckNS.Конфиг_Плагина_и_Название;

namespace BioCheckNS
{
    /// <summary>
    /// The back-office BioCheck tab: the employees with their role and print count; the selected
    /// one is opened in EditUserNew to enrol or delete prints.
    /// </summary>
    public class PageFirst : UserControl
    {
        /// <summary>
        /// Null except while OpenSelected's dialog is showing. It is written with Volatile.Write
        /// and read with Volatile.Read, so a reader on any thread sees either the open form or
        /// null.
        /// </summary>
        public EditUserNew EditUser;
        private readonly IViewManager viewManager;
        private readonly LabelControl statusLabel;
        private readonly SimpleButton editButton;
        private readonly GridControl grid;
        private readonly GridView view;

        public PageFirst(IViewManager vm)
        {
            viewManager = vm;
            Dock = DockStyle.Fill;
            BackColor = Color.White;

            view = new GridView { RowHeight = 32, ColumnPanelRowHeight = 34 };
            // Each FieldName must match a UserFingers property name, because the grid finds the
            // values by name on the objects in DataSource.
            view.Columns.AddRange(new[]
            {
                new GridColumn { Caption = Transl.Get("Сотрудник", "Employee"), FieldName = "Username", Visible = true, VisibleIndex = 0, Width = 300 },
                new GridColumn { Caption = Transl.Get("Должность", "Position"), FieldName = "UserRole", Visible = true, VisibleIndex = 1, Width = 200 },
                new GridColumn { Caption = Transl.Get("Отпечатков", "Fingerprints"), FieldName = "FingerCount", Visible = true, VisibleIndex = 2, Width = 120 }
            });
            // Rows are sorted ascending by the employee column, so row handles follow the sorted
            // order. SelectedUser therefore asks the view for the row instead of indexing the
            // list.
            view.SortInfo.Add(new GridColumnSortInfo(view.Columns[0], DevExpress.Data.ColumnSortOrder.Ascending));
            view.Appearance.FocusedRow.BackColor = Color.FromArgb(226, 231, 126);
            grid = new GridControl { Dock = DockStyle.Fill, MainView = view };
            // The press selects the row before any double click arrives, so OpenSelected acts on
            // the row that was clicked. A press outside the rows sets InvalidRowHandle, which
            // makes SelectedUser null, and then the button and the double click do nothing.
            grid.MouseDown += (sender, e) => SelectAt(e.Location);
            grid.MouseDoubleClick += (sender, e) => OpenSelected();

            editButton = new SimpleButton { Dock = DockStyle.Right, Width = 220, Text = Transl.Get("Отпечатки сотрудника", "Employee's fingerprints") };
            editButton.Click += (sender, e) => OpenSelected();
            statusLabel = new LabelControl { Dock = DockStyle.Fill, AutoSizeMode = LabelAutoSizeMode.None, TextAlign = ContentAlignment.MiddleLeft };
            Panel top = new Panel { Dock = DockStyle.Top, Height = 44, Padding = new Padding(6) };
            // Order matters for docking: WinForms docks the later-added control first. The Right
            // button and, below, the Top strip take their edges before the Fill control takes the
            // rest.
            top.Controls.Add(statusLabel);
            top.Controls.Add(editButton);

            Controls.Add(grid);
            Controls.Add(top);
        }

        public void ShowStatus(string text)
        {
            statusLabel.Text = text;
        }

        public void ShowUsers(List<UserFingers> users)
        {
            // The view shows the very objects in this list, so changes EditUserNew makes to a
            // UserFingers appear after RefreshData.
            grid.DataSource = users;
            view.RefreshData();
        }

        private void SelectAt(Point location)
        {
            GridHitInfo hit = view.CalcHitInfo(location);
            view.ClearSelection();
            view.FocusedRowHandle = hit.InRow ? hit.RowHandle : GridControl.InvalidRowHandle;
            if (hit.InRow)
            {
                view.SelectRow(hit.RowHandle);
            }
        }

        public UserFingers SelectedUser => view.GetRow(view.FocusedRowHandle) as UserFingers;

        /// <summary>
        /// Opens the selected employee's prints, when a reader is attached; the reader's scans go
        /// to that form while it is open.
        /// </summary>
        public void OpenSelected()
        {
            UserFingers user = SelectedUser;
            // No employee selected, or no reader attached (ZKteko is null), means nothing opens.
            if (user == null || MainDataCL.ZKteko == null)
            {
                return;
            }

            using (EditUserNew form = new EditUserNew(user, viewManager, Config.Instance.MaxFingerprintsPerEmployee))
            {
                // Reading Handle creates the form's window before the form is published. A scan
                // forwarded before ShowDialog runs therefore reaches a form that already has its
                // window.
                IntPtr handle = form.Handle;
                Volatile.Write(ref EditUser, form);
                try
                {
                    form.ShowDialog(this);
                }
                finally
                {
                    // EditUser is cleared before the using block disposes the form, so scans after
                    // that are dropped instead of being sent to it. RefreshData then shows the
                    // print counts the dialog changed.
                    Volatile.Write(ref EditUser, null);
                    view.RefreshData();
                }
            }
        }
    }
}
