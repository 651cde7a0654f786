/*
 * Shows one employee's details and enrolls that employee's fingerprints on the ZKteko scanner
 * through a three-step progress display. It can also delete all of the employee's fingerprints.
 * The constructor fills the labels, resets progress and, unless the per-employee limit is already
 * reached, puts the device into register mode. FingerScan takes each scan event and updates the
 * picture, text and steps on the UI thread through ExecuteOnUiThread. On a finished enrollment it
 * appends the hash, saves the record and registers again. Closing the form always stops register
 * mode, while the delete button confirms, clears the device and storage, then closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using ZKtekoAPI;
using BioCheckNS.Конфиг_Плагина_и_Название;

namespace BioCheckNS
{
    /// <summary>
    /// The UserFingers object passed in is changed in place: FingerHash grows with each saved scan
    /// and FingerCount is rewritten, and the same object is handed to the save and delete calls.
    /// </summary>
    public class EditUserNew : XtraForm
    {
        /// <summary>
        /// Lit-step colour for UpdateProgress. The designer draws step one in this colour, so the
        /// form starts with one step lit until the constructor calls UpdateProgress(0).
        /// </summary>
        private static readonly Color AccentColor = Color.FromArgb(226, 231, 126);
        private static readonly Color InactiveProgressColor = Color.FromArgb(154, 154, 154);

        private readonly UserFingers user;
        private readonly CompactFormLayout compactLayout;
        /// <summary>
        /// Null selects XtraMessageBox dialogs and the server-only save and delete. Non-null routes
        /// every popup through BraratroWindowHost.
        /// </summary>
        private readonly Resto.Front.Api.UI.IViewManager viewManager;
        private readonly int? maxFingerprintsPerEmployee;
        /// <summary>
        /// Written only by UpdateProgress, which keeps it within 0..3.
        /// </summary>
        private int completedScans;
        /// <summary>
        /// Changed only through SetDeleteAvailability, so it always matches the delete icon shown.
        /// </summary>
        private bool canDelete;

        /// <summary>
        /// Created in InitializeComponent, handed to WindowShadow and CompactFormLayout, and
        /// disposed in Dispose.
        /// </summary>
        private IContainer components;
        private WindowShadow windowShadow;
        private PanelControl headerPanel;
        private SvgImageBox logoBox;
        private SimpleButton DeleteButton;
        private SimpleButton CloseButton;
        private PanelControl contentPanel;
        private PanelControl scannerPanel;
        private PictureEdit fingerprintPicture;
        private PanelControl employeePanel;
        private LabelControl employeeCaptionLabel;
        private LabelControl roleCaptionLabel;
        private LabelControl fingerCountCaptionLabel;
        private LabelControl employeeValueLabel;
        private LabelControl roleValueLabel;
        private LabelControl fingerCountValueLabel;
        private LabelControl statusTitleLabel;
        private MemoEdit statusMemo;
        private SvgImageBox stepOneImage;
        private SvgImageBox stepTwoImage;
        private SvgImageBox stepThreeImage;
        private LabelControl stepOneLabel;
        private LabelControl stepTwoLabel;
        private LabelControl stepThreeLabel;
        private System.Windows.Forms.Panel firstConnector;
        private System.Windows.Forms.Panel secondConnector;
        private System.Windows.Forms.Panel infoGridPanel;
        private System.Windows.Forms.Panel columnSeparator;

        public EditUserNew( UserFingers user,  Resto.Front.Api.UI.IViewManager viewManager,  int? maxFingerprintsPerEmployee = null)
        {
            this.user = user ?? throw new ArgumentNullException( nameof( user ));
            this.viewManager = viewManager;
            this.maxFingerprintsPerEmployee = maxFingerprintsPerEmployee;
            // This is a global DevExpress setting and affects every form in the process, not just
            // this one.
            WindowsFormsSettings.AllowRoundedWindowCorners = DevExpress.Utils.DefaultBoolean.True;

            InitializeComponent();
            // components is assigned inside InitializeComponent and is still null before that
            // call, so this line must come after it.
            compactLayout = new CompactFormLayout( components );

            // Later code adds hashes and counts them, so the list must exist.
            if (this.user.FingerHash == null)
            {
                this.user.FingerHash = new List<string>();
            }

            // These replace the designer's placeholder captions and sample employee values.
            employeeCaptionLabel.Text = Transl.Get("Сотрудник", "Employee");
            roleCaptionLabel.Text = Transl.Get("Должность", "Position");
            fingerCountCaptionLabel.Text = Transl.Get("Отпечатков", "Fingerprints");

            statusTitleLabel.Text = Transl.Get("ПРИЛОЖИТЕ ПАЛЕЦ", "PLACE YOUR FINGER");
            statusMemo.Text = Transl.Get("Для добавления отпечатков просканируйте палец 3 раза", "To add fingerprints, scan your finger 3 times");
            employeeValueLabel.Text = this.user.Username;
            roleValueLabel.Text = this.user.UserRole;
            // Shown as the stored text, not recounted from FingerHash; it becomes the list count
            // only after the first save here.
            fingerCountValueLabel.Text = this.user.FingerCount;
            // Delete starts enabled only when at least one hash is already stored.
            SetDeleteAvailability(this.user.FingerHash.Count > 0);
            // Clears the step that the designer draws as lit and sets the prompt title. The
            // constructor runs on the UI thread, so this direct call needs no marshalling.
            UpdateProgress(0);

            // The device is never put into register mode when the employee is already at the
            // limit.
            if (IsFingerprintLimitReached())
            {
                ShowFingerprintLimitMessage();
                return;
            }

            // Register mode stays on until the form closes; OnFormClosed stops it on every path.
            MainDataCL.ZKteko.Register(this.user.Username, this.user.UserID);
        }

        protected override void OnShown( EventArgs e )
        {
            base.OnShown( e );
            // Applied on Shown rather than in the constructor; this form's code applies it only
            // once the window is shown.
            compactLayout.Apply( this, windowShadow );
        }

        /// <summary>
        /// Runs on whatever thread delivers the event. Only the display updates are marshalled, and
        /// Invoke makes this method wait for each one. The save and the device calls run on the
        /// caller's thread.
        /// </summary>
        public void FingerScan(FingeArgs e)
        {
            // Scan events can arrive after the form has closed; they are ignored.
            if (e == null || IsDisposed || Disposing) return;

            // Scans can still arrive after the limit is reached, so the limit is enforced here and
            // not just in the constructor.
            if (IsFingerprintLimitReached())
            {
                ShowFingerprintLimitMessage();
                return;
            }

            // Runs for the final scan as well; GetProgressFromScan then returns 3, so the steps
            // are already full before the save.
            UpdateScanDisplay(e);

            // Only a finished enrollment carries both a hash and a user id; intermediate scans
            // only update the display above.
            if (!string.IsNullOrEmpty(e.Hash) && e.UserID != Guid.Empty)
            {
                // The hash is added and the count text updated before saving, so the save receives
                // the grown list. If the save throws, the hash stays in the in-memory list, but
                // the form closes anyway.
                user.FingerHash.Add(e.Hash);
                // Kept as text; for a list of two hashes this becomes "2".
                user.FingerCount = user.FingerHash.Count.ToString();

                try
                {
                    // With no view manager, the form is running in the office, which keeps no
                    // local files and saves to the server only; the front saves to both.
                    FingersCL.SaveFinger(user, viewManager == null ? SaveSelect.braratro : SaveSelect.both);
                    Plugin.Log_Mess_Info("Отпечаток успешно сохранён, можно сканировать следующий", "The fingerprint has been successfully saved, you can scan the next one");
                }
                catch (Exception ex)
                {
                    ShowSaveError(ex);
                    // The form closes on save failure, so there is no re-registration and no
                    // further scans.
                    return;
                }

                // UpdateProgress(3) rewrites the title with the same text, so the order inside
                // this block does not change the result.
                ExecuteOnUiThread(() =>
                {
                    statusTitleLabel.Text = Transl.Get("ОТПЕЧАТОК ЗАПИСАН", "FINGERPRINT RECORDED");
                    // The SDK's own message stays on the first line and the new-finger hint
                    // follows on a second line.
                    statusMemo.Text = Transl.Get(e.UserText + "\r\nМожно сканировать новый палец", e.UserText + "\r\nYou can scan a new finger");
                    fingerCountValueLabel.Text = user.FingerCount;
                    SetDeleteAvailability(true);
                    UpdateProgress(3);
                });

                // The limit is checked again after the save; when it is reached, the device is
                // left out of register mode.
                if (IsFingerprintLimitReached())
                {
                    ShowFingerprintLimitMessage();
                    return;
                }

                // Restarts register mode on the device so the next finger can be scanned.
                MainDataCL.ZKteko.Register(user.Username, user.UserID);
            }
        }

        /// <summary>
        /// A null limit means unlimited. The check uses &gt;=, so with a limit of 3 and 3 stored
        /// hashes, no more scans are taken.
        /// </summary>
        private bool IsFingerprintLimitReached()
        {
            return maxFingerprintsPerEmployee.HasValue && user.FingerHash.Count >= maxFingerprintsPerEmployee.Value;
        }

        /// <summary>
        /// Changes only the title and memo; the progress steps keep whatever state they had.
        /// </summary>
        private void ShowFingerprintLimitMessage()
        {
            ExecuteOnUiThread(() =>
            {
                statusTitleLabel.Text = Transl.Get("ЛИМИТ ДОСТИГНУТ", "LIMIT REACHED");
                // Only reached when IsFingerprintLimitReached returned true, so the limit has a
                // value here.
                statusMemo.Text = Transl.Get($"Нельзя добавить больше {maxFingerprintsPerEmployee.Value} отпечатков", $"You cannot add more than {maxFingerprintsPerEmployee.Value} fingerprints");
            });
        }

        /// <summary>
        /// Stopregister runs before base.OnFormClosed, so the device leaves register mode before
        /// any FormClosed handlers run. It also runs when the constructor never called Register
        /// because of the limit.
        /// </summary>
        protected override void OnFormClosed( FormClosedEventArgs e )
        {
            MainDataCL.ZKteko.Stopregister();
            base.OnFormClosed( e );
        }

        /// <summary>
        /// The memo is replaced on every scan, becoming empty when UserText is null. A null Bmp
        /// clears the picture.
        /// </summary>
        private void UpdateScanDisplay(FingeArgs e)
        {
            ExecuteOnUiThread(() =>
            {
                fingerprintPicture.Image = e.Bmp;
                statusMemo.Text = e.UserText ?? string.Empty;

                int? progress = GetProgressFromScan(e);
                if (progress.HasValue)
                {
                    UpdateProgress(progress.Value);
                }
            });
        }

        /// <summary>
        /// Maps an SDK scan event to how many of the three progress steps to light, or null to
        /// leave the steps unchanged. A hash with a non-empty user id means all three scans are
        /// done, so this returns 3.
        /// </summary>
        private int? GetProgressFromScan(FingeArgs e)
        {
            if (!string.IsNullOrEmpty(e.Hash) && e.UserID != Guid.Empty)
            {
                return 3;
            }

            string userText = e.UserText ?? string.Empty;
            // The remaining-scan count is read only from the SDK's user text. "2 left" means one
            // scan is done, so this returns 1; "1 left" means two are done, so it returns 2. If
            // the SDK wording changes, the steps stop advancing.
            if (userText.IndexOf("Осталось 2", StringComparison.OrdinalIgnoreCase) >= 0 ||
                userText.IndexOf("Left 2", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return 1;
            }

            if (userText.IndexOf("Осталось 1", StringComparison.OrdinalIgnoreCase) >= 0 ||
                userText.IndexOf("Left 1", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return 2;
            }

            // A nonzero return code with neither remaining-count phrase resets progress to 0;
            // otherwise the current steps stay.
            if (e.Ret != 0)
            {
                return 0;
            }

            return null;
        }

        /// <summary>
        /// Touches controls directly, so it must run on the UI thread. For example,
        /// UpdateProgress(2) lights steps one and two and both connectors, leaves step three grey,
        /// and shows the prompt title. UpdateProgress(5) is treated as 3 and UpdateProgress(-1) as
        /// 0.
        /// </summary>
        private void UpdateProgress(int scanCount)
        {
            // Clamps the value to 0..3, so callers may pass any count. This also sets the status
            // title, so callers that want a different title must set it after this call.
            completedScans = Math.Max(0, Math.Min(3, scanCount));
            bool stepOne = completedScans >= 1;
            bool stepTwo = completedScans >= 2;
            bool stepThree = completedScans >= 3;

            stepOneImage.SvgImage = stepOne ? Properties.Resources.ProgressStepActive : Properties.Resources.ProgressStepInactive;
            stepTwoImage.SvgImage = stepTwo ? Properties.Resources.ProgressStepActive : Properties.Resources.ProgressStepInactive;
            stepThreeImage.SvgImage = stepThree ? Properties.Resources.ProgressStepActive : Properties.Resources.ProgressStepInactive;
            stepOneLabel.Appearance.ForeColor = stepOne ? AccentColor : InactiveProgressColor;
            stepTwoLabel.Appearance.ForeColor = stepTwo ? AccentColor : InactiveProgressColor;
            stepThreeLabel.Appearance.ForeColor = stepThree ? AccentColor : InactiveProgressColor;
            firstConnector.BackColor = completedScans >= 1 ? AccentColor : InactiveProgressColor;
            secondConnector.BackColor = completedScans >= 2 ? AccentColor : InactiveProgressColor;

            // For a count of 3 or more this shows the "recorded" title; below 3 it shows the
            // "place your finger" prompt.
            statusTitleLabel.Text = completedScans >= 3
                ? Transl.Get("ОТПЕЧАТОК ЗАПИСАН", "FINGERPRINT RECORDED")
                : Transl.Get("ПРИЛОЖИТЕ ПАЛЕЦ", "PLACE YOUR FINGER");
        }

        /// <summary>
        /// The popup and Close run inside the UI action. If the form is already disposed,
        /// ExecuteOnUiThread skips the action, so neither happens, but the error is still logged.
        /// </summary>
        private void ShowSaveError(Exception ex)
        {
            ExecuteOnUiThread(() =>
            {
                try
                {
                    if (viewManager != null)
                    {
                        // Only the host popup is shown; without a view manager, the save error is
                        // only logged before closing.
                        BraratroWindowHost.ShowBraratroDialog(this, () => viewManager.ShowErrorPopup(Transl.Get("Не удалось сохранить отпечаток:\n" + ex.Message, "The fingerprint could not be saved:\n" + ex.Message)));
                    }
                }
                finally
                {
                    // In finally, so the form closes even if showing the popup throws.
                    Close();
                }
            });
            // Invoke waits for the UI action, so when called from another thread these log entries
            // are written after the popup and Close have returned.
            Plugin.Log_Mess_Error("Не удалось сохранить отпечаток:" + ex.Message, "The fingerprint could not be saved:" + ex.Message);
            Plugin.Log_Error(ex.Message + ex.StackTrace);
        }

        private void CloseButton_Click( object sender, EventArgs e )
        {
            Close();
        }

        private void DeleteButton_Click( object sender, EventArgs e )
        {
            // Deletion is gated by the canDelete flag rather than by disabling the button. Only
            // the icon signals whether it is available.
            if (!canDelete)
            {
                return;
            }

            // Starts false, so a dismissed or cancelled dialog deletes nothing.
            bool canDeleteFingerprints = false;
            if (viewManager != null)
            {
                canDeleteFingerprints = BraratroWindowHost.ShowBraratroDialog(this, () => viewManager.ShowOkCancelPopup(user.Username, Transl.Get("Удалить все отпечатки у данного сотрудника?", "Delete all fingerprints from this employee?")));
            }
            else
            {
                // Only the OK button counts as confirmation; closing the box any other way returns
                // a different result.
                canDeleteFingerprints = XtraMessageBox.Show(this, Transl.Get("Удалить все отпечатки у " + user.Username + "?", "Delete all fingerprints for " + user.Username), Transl.Get("Подтверждение действия", "Action Confirmation"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
            }

            // The form may have been closed or disposed while the confirmation dialog was open; in
            // that case nothing is deleted.
            if (!canDeleteFingerprints || IsDisposed || Disposing || DialogResult != DialogResult.None)
            {
                return;
            }

            try
            {
                // Fingerprints are removed from the device first, then from storage. If the
                // storage delete throws, the device is already cleared.
                MainDataCL.ZKteko.DelFinger(user.UserID);
                // True in the office, which keeps no local files, matching the save above.
                FingersCL.DelFinger(user, viewManager == null);
                Plugin.Log_Mess_Info("У сотрудника " + user.Username + " были удалены все отпечатки", "From an employee " + user.Username + " all fingerprints have been deleted");
                // Cleared before Close so that canDelete is false even if closing is interrupted.
                SetDeleteAvailability(false);
                Close();
            }
            catch (Exception ex)
            {
                // Unlike a save failure, a delete failure leaves the form open, and the user can
                // retry.
                ShowDeleteError(ex);
            }
        }

        /// <summary>
        /// Called only from the click handler, which already runs on the UI thread, so it shows
        /// dialogs directly without ExecuteOnUiThread.
        /// </summary>
        private void ShowDeleteError(Exception ex)
        {
            if (viewManager != null)
            {
                BraratroWindowHost.ShowBraratroDialog(this, () => viewManager.ShowErrorPopup(Transl.Get("Не удалось удалить отпечаток:\n" + ex.Message, "The fingerprint could not be deleted:\n" + ex.Message)));
            }
            else
            {
                XtraMessageBox.Show(this, Transl.Get("Не удалось удалить отпечаток:\n" + ex.Message, "The fingerprint could not be deleted:\n" + ex.Message), "BioCheck", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            Plugin.Log_Mess_Error("Не удалось удалить отпечаток", "The fingerprint could not be deleted");
            Plugin.Log_Error(ex.Message + ex.StackTrace);
        }

        /// <summary>
        /// The white icon marks delete as available and the plain icon marks it as unavailable. The
        /// button stays enabled in both cases.
        /// </summary>
        private void SetDeleteAvailability(bool available)
        {
            canDelete = available;
            DeleteButton.ImageOptions.SvgImage = available ? Properties.Resources.DeleteWhite : Properties.Resources.Delete;
        }

        /// <summary>
        /// Runs the action on the UI thread, because scan events may come from another thread.
        /// Invoke blocks the caller until the action finishes.
        /// </summary>
        private void ExecuteOnUiThread(Action action)
        {
            // Updates are dropped silently once the form is disposed. Invoke can throw the two
            // caught exception types when the window handle is destroyed or not yet created
            // between this check and the call, and those updates are lost too. Exceptions of these
            // types thrown by the action itself are swallowed in the same way.
            if (action == null || IsDisposed || Disposing)
            {
                return;
            }

            try
            {
                if (InvokeRequired)
                {
                    Invoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Disposes the container that holds windowShadow and anything else registered with
        /// components, then the form's controls through the base class.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds the borderless 798x568 layout: a 90-pixel header with delete on the left and
        /// close on the right, then a 460-wide employee column beside the scanner picture. The info
        /// grid is dark grey with white labels inset one pixel, so the gaps form grid lines:
        /// captions span x 1–177 and values start at 178, and rows start at 1, 61 and 121 with
        /// height 59. Step circles sit at x 46, 201 and 356 with width 58, so each 97-wide
        /// connector runs exactly from one circle's edge to the next: 46+58=104 and 104+97=201.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.windowShadow = new WindowShadow( this.components );
            this.headerPanel = new DevExpress.XtraEditors.PanelControl();
            this.logoBox = new DevExpress.XtraEditors.SvgImageBox();
            this.DeleteButton = new DevExpress.XtraEditors.SimpleButton();
            this.CloseButton = new DevExpress.XtraEditors.SimpleButton();
            this.contentPanel = new DevExpress.XtraEditors.PanelControl();
            this.scannerPanel = new DevExpress.XtraEditors.PanelControl();
            this.fingerprintPicture = new DevExpress.XtraEditors.PictureEdit();
            this.employeePanel = new DevExpress.XtraEditors.PanelControl();
            this.stepThreeImage = new DevExpress.XtraEditors.SvgImageBox();
            this.stepThreeLabel = new DevExpress.XtraEditors.LabelControl();
            this.stepTwoImage = new DevExpress.XtraEditors.SvgImageBox();
            this.stepTwoLabel = new DevExpress.XtraEditors.LabelControl();
            this.stepOneImage = new DevExpress.XtraEditors.SvgImageBox();
            this.stepOneLabel = new DevExpress.XtraEditors.LabelControl();
            this.secondConnector = new System.Windows.Forms.Panel();
            this.firstConnector = new System.Windows.Forms.Panel();
            this.statusMemo = new DevExpress.XtraEditors.MemoEdit();
            this.statusTitleLabel = new DevExpress.XtraEditors.LabelControl();
            this.infoGridPanel = new System.Windows.Forms.Panel();
            this.employeeCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            this.employeeValueLabel = new DevExpress.XtraEditors.LabelControl();
            this.roleCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            this.roleValueLabel = new DevExpress.XtraEditors.LabelControl();
            this.fingerCountCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            this.fingerCountValueLabel = new DevExpress.XtraEditors.LabelControl();
            this.columnSeparator = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.headerPanel)).BeginInit();
            this.headerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.contentPanel)).BeginInit();
            this.contentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scannerPanel)).BeginInit();
            this.scannerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fingerprintPicture.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.employeePanel)).BeginInit();
            this.employeePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stepThreeImage)).BeginInit();
            this.stepThreeImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stepTwoImage)).BeginInit();
            this.stepTwoImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stepOneImage)).BeginInit();
            this.stepOneImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statusMemo.Properties)).BeginInit();
            this.infoGridPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerPanel
            // 
            this.headerPanel.Appearance.BackColor = System.Drawing.Color.FromArgb(61, 64, 63);
            this.headerPanel.Appearance.Options.UseBackColor = true;
            this.headerPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.headerPanel.Controls.Add(this.logoBox);
            this.headerPanel.Controls.Add(this.DeleteButton);
            this.headerPanel.Controls.Add(this.CloseButton);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(798, 90);
            this.headerPanel.TabIndex = 0;
            // 
            // logoBox
            // 
            this.logoBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.logoBox.BackColor = System.Drawing.Color.Transparent;
            this.logoBox.Location = new System.Drawing.Point(212, 14);
            this.logoBox.Name = "logoBox";
            this.logoBox.Size = new System.Drawing.Size(365, 63);
            this.logoBox.SizeMode = DevExpress.XtraEditors.SvgImageSizeMode.Squeeze;
            this.logoBox.SvgImage = Properties.Resources.BioCheckHeader;
            this.logoBox.SvgImageColorizationMode = DevExpress.Utils.SvgImageColorizationMode.Full;
            this.logoBox.TabIndex = 2;
            this.logoBox.TabStop = false;
            // 
            // DeleteButton
            // 
            this.DeleteButton.AllowFocus = false;
            this.DeleteButton.Appearance.BackColor = System.Drawing.Color.FromArgb(61, 64, 63);
            this.DeleteButton.Appearance.BorderColor = System.Drawing.Color.FromArgb(61, 64, 63);
            this.DeleteButton.Appearance.Options.UseBackColor = true;
            this.DeleteButton.Appearance.Options.UseBorderColor = true;
            this.DeleteButton.AppearanceDisabled.BackColor = System.Drawing.Color.FromArgb(61, 64, 63);
            this.DeleteButton.AppearanceDisabled.Options.UseBackColor = true;
            this.DeleteButton.AppearanceHovered.BackColor = System.Drawing.Color.FromArgb(61, 64, 63);
            this.DeleteButton.AppearanceHovered.Options.UseBackColor = true;
            this.DeleteButton.AppearancePressed.BackColor = System.Drawing.Color.FromArgb(61, 64, 63);
            this.DeleteButton.AppearancePressed.Options.UseBackColor = true;
            this.DeleteButton.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.DeleteButton.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.DeleteButton.ImageOptions.SvgImage = Properties.Resources.Delete;
            this.DeleteButton.ImageOptions.SvgImageColorizationMode = SvgImageColorizationMode.Full;
            this.DeleteButton.ImageOptions.SvgImageSize = new System.Drawing.Size(52, 52);
            this.DeleteButton.Location = new System.Drawing.Point(0, 0);
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Size = new System.Drawing.Size(90, 90);
            this.DeleteButton.TabIndex = 0;
            this.DeleteButton.TabStop = false;
            this.DeleteButton.ToolTip = "Удалить все отпечатки";
            this.DeleteButton.Click += new EventHandler(this.DeleteButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.AllowFocus = false;
            this.CloseButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.CloseButton.Appearance.BackColor = System.Drawing.Color.FromArgb(61, 64, 63);
            this.CloseButton.Appearance.BorderColor = System.Drawing.Color.FromArgb(61, 64, 63);
            this.CloseButton.Appearance.Options.UseBackColor = true;
            this.CloseButton.Appearance.Options.UseBorderColor = true;
            this.CloseButton.AppearanceDisabled.BackColor = System.Drawing.Color.FromArgb(61, 64, 63);
            this.CloseButton.AppearanceDisabled.Options.UseBackColor = true;
            this.CloseButton.AppearanceHovered.BackColor = System.Drawing.Color.FromArgb(61, 64, 63);
            this.CloseButton.AppearanceHovered.Options.UseBackColor = true;
            this.CloseButton.AppearancePressed.BackColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.CloseButton.AppearancePressed.Options.UseBackColor = true;
            this.CloseButton.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.CloseButton.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.CloseButton.ImageOptions.SvgImage = Properties.Resources.Cancel;
            this.CloseButton.ImageOptions.SvgImageColorizationMode = SvgImageColorizationMode.Full;
            this.CloseButton.ImageOptions.SvgImageSize = new System.Drawing.Size(56, 56);
            this.CloseButton.Location = new System.Drawing.Point(708, 0);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(90, 90);
            this.CloseButton.TabIndex = 1;
            this.CloseButton.TabStop = false;
            this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
            // 
            // contentPanel
            // 
            this.contentPanel.Appearance.BackColor = System.Drawing.Color.White;
            this.contentPanel.Appearance.Options.UseBackColor = true;
            this.contentPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.contentPanel.Controls.Add(this.scannerPanel);
            this.contentPanel.Controls.Add(this.employeePanel);
            this.contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentPanel.Location = new System.Drawing.Point(0, 90);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Size = new System.Drawing.Size(798, 478);
            this.contentPanel.TabIndex = 1;
            // 
            // scannerPanel
            // 
            this.scannerPanel.Appearance.BackColor = System.Drawing.Color.White;
            this.scannerPanel.Appearance.Options.UseBackColor = true;
            this.scannerPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.scannerPanel.Controls.Add(this.fingerprintPicture);
            this.scannerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scannerPanel.Location = new System.Drawing.Point(460, 0);
            this.scannerPanel.Name = "scannerPanel";
            this.scannerPanel.Size = new System.Drawing.Size(338, 478);
            this.scannerPanel.TabIndex = 1;
            // 
            // fingerprintPicture
            // 
            this.fingerprintPicture.Location = new System.Drawing.Point(14, 14);
            this.fingerprintPicture.Name = "fingerprintPicture";
            this.fingerprintPicture.Properties.AllowFocused = false;
            this.fingerprintPicture.Properties.AllowScrollOnMouseWheel = DevExpress.Utils.DefaultBoolean.False;
            this.fingerprintPicture.Properties.AllowZoom = DevExpress.Utils.DefaultBoolean.False;
            this.fingerprintPicture.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.fingerprintPicture.Properties.Appearance.Options.UseBackColor = true;
            this.fingerprintPicture.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.fingerprintPicture.Properties.NullText = " ";
            this.fingerprintPicture.Properties.ReadOnly = true;
            this.fingerprintPicture.Properties.ShowMenu = false;
            this.fingerprintPicture.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
            this.fingerprintPicture.Size = new System.Drawing.Size(310, 450);
            this.fingerprintPicture.TabIndex = 0;
            // 
            // employeePanel
            // 
            this.employeePanel.Appearance.BackColor = System.Drawing.Color.White;
            this.employeePanel.Appearance.Options.UseBackColor = true;
            this.employeePanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.employeePanel.Controls.Add(this.stepThreeImage);
            this.employeePanel.Controls.Add(this.stepTwoImage);
            this.employeePanel.Controls.Add(this.stepOneImage);
            this.employeePanel.Controls.Add(this.secondConnector);
            this.employeePanel.Controls.Add(this.firstConnector);
            this.employeePanel.Controls.Add(this.statusMemo);
            this.employeePanel.Controls.Add(this.statusTitleLabel);
            this.employeePanel.Controls.Add(this.infoGridPanel);
            this.employeePanel.Controls.Add(this.columnSeparator);
            this.employeePanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.employeePanel.Location = new System.Drawing.Point(0, 0);
            this.employeePanel.Name = "employeePanel";
            this.employeePanel.Size = new System.Drawing.Size(460, 478);
            this.employeePanel.TabIndex = 0;
            // 
            // stepThreeImage
            // 
            this.stepThreeImage.BackColor = System.Drawing.Color.Transparent;
            this.stepThreeImage.Controls.Add(this.stepThreeLabel);
            this.stepThreeImage.Location = new System.Drawing.Point(356, 220);
            this.stepThreeImage.Name = "stepThreeImage";
            this.stepThreeImage.Size = new System.Drawing.Size(58, 58);
            this.stepThreeImage.SizeMode = DevExpress.XtraEditors.SvgImageSizeMode.Squeeze;
            this.stepThreeImage.SvgImage = Properties.Resources.ProgressStepInactive;
            this.stepThreeImage.SvgImageColorizationMode = DevExpress.Utils.SvgImageColorizationMode.Full;
            this.stepThreeImage.TabIndex = 16;
            this.stepThreeImage.TabStop = false;
            // 
            // stepThreeLabel
            // 
            this.stepThreeLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.stepThreeLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 22F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.stepThreeLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(154, 154, 154);
            this.stepThreeLabel.Appearance.Options.UseBackColor = true;
            this.stepThreeLabel.Appearance.Options.UseFont = true;
            this.stepThreeLabel.Appearance.Options.UseForeColor = true;
            this.stepThreeLabel.Appearance.Options.UseTextOptions = true;
            this.stepThreeLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.stepThreeLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.stepThreeLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.stepThreeLabel.Location = new System.Drawing.Point(0, 0);
            this.stepThreeLabel.Name = "stepThreeLabel";
            this.stepThreeLabel.Size = new System.Drawing.Size(58, 58);
            this.stepThreeLabel.TabIndex = 19;
            this.stepThreeLabel.Text = "3";
            // 
            // stepTwoImage
            // 
            this.stepTwoImage.BackColor = System.Drawing.Color.Transparent;
            this.stepTwoImage.Controls.Add(this.stepTwoLabel);
            this.stepTwoImage.Location = new System.Drawing.Point(201, 220);
            this.stepTwoImage.Name = "stepTwoImage";
            this.stepTwoImage.Size = new System.Drawing.Size(58, 58);
            this.stepTwoImage.SizeMode = DevExpress.XtraEditors.SvgImageSizeMode.Squeeze;
            this.stepTwoImage.SvgImage = Properties.Resources.ProgressStepInactive;
            this.stepTwoImage.SvgImageColorizationMode = DevExpress.Utils.SvgImageColorizationMode.Full;
            this.stepTwoImage.TabIndex = 15;
            this.stepTwoImage.TabStop = false;
            // 
            // stepTwoLabel
            // 
            this.stepTwoLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.stepTwoLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 22F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.stepTwoLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(154, 154, 154);
            this.stepTwoLabel.Appearance.Options.UseBackColor = true;
            this.stepTwoLabel.Appearance.Options.UseFont = true;
            this.stepTwoLabel.Appearance.Options.UseForeColor = true;
            this.stepTwoLabel.Appearance.Options.UseTextOptions = true;
            this.stepTwoLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.stepTwoLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.stepTwoLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.stepTwoLabel.Location = new System.Drawing.Point(0, 0);
            this.stepTwoLabel.Name = "stepTwoLabel";
            this.stepTwoLabel.Size = new System.Drawing.Size(58, 58);
            this.stepTwoLabel.TabIndex = 18;
            this.stepTwoLabel.Text = "2";
            // 
            // stepOneImage
            // 
            this.stepOneImage.BackColor = System.Drawing.Color.Transparent;
            this.stepOneImage.Controls.Add(this.stepOneLabel);
            this.stepOneImage.Location = new System.Drawing.Point(46, 220);
            this.stepOneImage.Name = "stepOneImage";
            this.stepOneImage.Size = new System.Drawing.Size(58, 58);
            this.stepOneImage.SizeMode = DevExpress.XtraEditors.SvgImageSizeMode.Squeeze;
            this.stepOneImage.SvgImage = Properties.Resources.ProgressStepActive;
            this.stepOneImage.SvgImageColorizationMode = DevExpress.Utils.SvgImageColorizationMode.Full;
            this.stepOneImage.TabIndex = 14;
            this.stepOneImage.TabStop = false;
            // 
            // stepOneLabel
            // 
            this.stepOneLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.stepOneLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 22F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.stepOneLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(226, 231, 126);
            this.stepOneLabel.Appearance.Options.UseBackColor = true;
            this.stepOneLabel.Appearance.Options.UseFont = true;
            this.stepOneLabel.Appearance.Options.UseForeColor = true;
            this.stepOneLabel.Appearance.Options.UseTextOptions = true;
            this.stepOneLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.stepOneLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.stepOneLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.stepOneLabel.Location = new System.Drawing.Point(0, 0);
            this.stepOneLabel.Name = "stepOneLabel";
            this.stepOneLabel.Size = new System.Drawing.Size(58, 58);
            this.stepOneLabel.TabIndex = 17;
            this.stepOneLabel.Text = "1";
            // 
            // secondConnector
            // 
            this.secondConnector.BackColor = System.Drawing.Color.FromArgb(154, 154, 154);
            this.secondConnector.Location = new System.Drawing.Point(259, 248);
            this.secondConnector.Name = "secondConnector";
            this.secondConnector.Size = new System.Drawing.Size(97, 3);
            this.secondConnector.TabIndex = 13;
            // 
            // firstConnector
            // 
            this.firstConnector.BackColor = System.Drawing.Color.FromArgb(154, 154, 154);
            this.firstConnector.Location = new System.Drawing.Point(104, 248);
            this.firstConnector.Name = "firstConnector";
            this.firstConnector.Size = new System.Drawing.Size(97, 3);
            this.firstConnector.TabIndex = 12;
            // 
            // statusMemo
            // 
            this.statusMemo.EditValue = "Для добавления отпечатков просканируйте палец 3 раза";
            this.statusMemo.Location = new System.Drawing.Point(18, 368);
            this.statusMemo.Name = "statusMemo";
            this.statusMemo.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.statusMemo.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.statusMemo.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(17, 17, 17);
            this.statusMemo.Properties.Appearance.Options.UseBackColor = true;
            this.statusMemo.Properties.Appearance.Options.UseFont = true;
            this.statusMemo.Properties.Appearance.Options.UseForeColor = true;
            this.statusMemo.Properties.Appearance.Options.UseTextOptions = true;
            this.statusMemo.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.statusMemo.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.statusMemo.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.statusMemo.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.statusMemo.Properties.ReadOnly = true;
            this.statusMemo.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.statusMemo.Size = new System.Drawing.Size(424, 96);
            this.statusMemo.TabIndex = 11;
            this.statusMemo.TabStop = false;
            // 
            // statusTitleLabel
            // 
            this.statusTitleLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 22F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.statusTitleLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(17, 17, 17);
            this.statusTitleLabel.Appearance.Options.UseFont = true;
            this.statusTitleLabel.Appearance.Options.UseForeColor = true;
            this.statusTitleLabel.Appearance.Options.UseTextOptions = true;
            this.statusTitleLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.statusTitleLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.statusTitleLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.statusTitleLabel.Location = new System.Drawing.Point(16, 315);
            this.statusTitleLabel.Name = "statusTitleLabel";
            this.statusTitleLabel.Size = new System.Drawing.Size(428, 43);
            this.statusTitleLabel.TabIndex = 10;
            this.statusTitleLabel.Text = "ПРИЛОЖИТЕ ПАЛЕЦ";
            // 
            // infoGridPanel
            // 
            this.infoGridPanel.BackColor = System.Drawing.Color.FromArgb(90, 90, 90);
            this.infoGridPanel.Controls.Add(this.employeeCaptionLabel);
            this.infoGridPanel.Controls.Add(this.employeeValueLabel);
            this.infoGridPanel.Controls.Add(this.roleCaptionLabel);
            this.infoGridPanel.Controls.Add(this.roleValueLabel);
            this.infoGridPanel.Controls.Add(this.fingerCountCaptionLabel);
            this.infoGridPanel.Controls.Add(this.fingerCountValueLabel);
            this.infoGridPanel.Location = new System.Drawing.Point(0, 0);
            this.infoGridPanel.Name = "infoGridPanel";
            this.infoGridPanel.Size = new System.Drawing.Size(460, 181);
            this.infoGridPanel.TabIndex = 3;
            // 
            // employeeCaptionLabel
            // 
            this.employeeCaptionLabel.Appearance.BackColor = System.Drawing.Color.White;
            this.employeeCaptionLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.employeeCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(17, 17, 17);
            this.employeeCaptionLabel.Appearance.Options.UseBackColor = true;
            this.employeeCaptionLabel.Appearance.Options.UseFont = true;
            this.employeeCaptionLabel.Appearance.Options.UseForeColor = true;
            this.employeeCaptionLabel.Appearance.Options.UseTextOptions = true;
            this.employeeCaptionLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.employeeCaptionLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.employeeCaptionLabel.Location = new System.Drawing.Point(1, 1);
            this.employeeCaptionLabel.Name = "employeeCaptionLabel";
            this.employeeCaptionLabel.Padding = new System.Windows.Forms.Padding(18, 0, 8, 0);
            this.employeeCaptionLabel.Size = new System.Drawing.Size(176, 59);
            this.employeeCaptionLabel.TabIndex = 4;
            this.employeeCaptionLabel.Text = "Сотрудник";
            // 
            // employeeValueLabel
            // 
            this.employeeValueLabel.Appearance.BackColor = System.Drawing.Color.White;
            this.employeeValueLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.employeeValueLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(17, 17, 17);
            this.employeeValueLabel.Appearance.Options.UseBackColor = true;
            this.employeeValueLabel.Appearance.Options.UseFont = true;
            this.employeeValueLabel.Appearance.Options.UseForeColor = true;
            this.employeeValueLabel.Appearance.Options.UseTextOptions = true;
            this.employeeValueLabel.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.employeeValueLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.employeeValueLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.employeeValueLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.employeeValueLabel.Location = new System.Drawing.Point(178, 1);
            this.employeeValueLabel.Name = "employeeValueLabel";
            this.employeeValueLabel.Padding = new System.Windows.Forms.Padding(17, 0, 8, 0);
            this.employeeValueLabel.Size = new System.Drawing.Size(281, 59);
            this.employeeValueLabel.TabIndex = 7;
            this.employeeValueLabel.Text = "Петров Иван Сергеевич";
            // 
            // roleCaptionLabel
            // 
            this.roleCaptionLabel.Appearance.BackColor = System.Drawing.Color.White;
            this.roleCaptionLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.roleCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(17, 17, 17);
            this.roleCaptionLabel.Appearance.Options.UseBackColor = true;
            this.roleCaptionLabel.Appearance.Options.UseFont = true;
            this.roleCaptionLabel.Appearance.Options.UseForeColor = true;
            this.roleCaptionLabel.Appearance.Options.UseTextOptions = true;
            this.roleCaptionLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.roleCaptionLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.roleCaptionLabel.Location = new System.Drawing.Point(1, 61);
            this.roleCaptionLabel.Name = "roleCaptionLabel";
            this.roleCaptionLabel.Padding = new System.Windows.Forms.Padding(18, 0, 8, 0);
            this.roleCaptionLabel.Size = new System.Drawing.Size(176, 59);
            this.roleCaptionLabel.TabIndex = 5;
            this.roleCaptionLabel.Text = "Должность";
            // 
            // roleValueLabel
            // 
            this.roleValueLabel.Appearance.BackColor = System.Drawing.Color.White;
            this.roleValueLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.roleValueLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(17, 17, 17);
            this.roleValueLabel.Appearance.Options.UseBackColor = true;
            this.roleValueLabel.Appearance.Options.UseFont = true;
            this.roleValueLabel.Appearance.Options.UseForeColor = true;
            this.roleValueLabel.Appearance.Options.UseTextOptions = true;
            this.roleValueLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.roleValueLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.roleValueLabel.Location = new System.Drawing.Point(178, 61);
            this.roleValueLabel.Name = "roleValueLabel";
            this.roleValueLabel.Padding = new System.Windows.Forms.Padding(17, 0, 8, 0);
            this.roleValueLabel.Size = new System.Drawing.Size(281, 59);
            this.roleValueLabel.TabIndex = 8;
            this.roleValueLabel.Text = "Охранник";
            // 
            // fingerCountCaptionLabel
            // 
            this.fingerCountCaptionLabel.Appearance.BackColor = System.Drawing.Color.White;
            this.fingerCountCaptionLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.fingerCountCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(17, 17, 17);
            this.fingerCountCaptionLabel.Appearance.Options.UseBackColor = true;
            this.fingerCountCaptionLabel.Appearance.Options.UseFont = true;
            this.fingerCountCaptionLabel.Appearance.Options.UseForeColor = true;
            this.fingerCountCaptionLabel.Appearance.Options.UseTextOptions = true;
            this.fingerCountCaptionLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.fingerCountCaptionLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.fingerCountCaptionLabel.Location = new System.Drawing.Point(1, 121);
            this.fingerCountCaptionLabel.Name = "fingerCountCaptionLabel";
            this.fingerCountCaptionLabel.Padding = new System.Windows.Forms.Padding(18, 0, 8, 0);
            this.fingerCountCaptionLabel.Size = new System.Drawing.Size(176, 59);
            this.fingerCountCaptionLabel.TabIndex = 6;
            this.fingerCountCaptionLabel.Text = "Отпечатков";
            // 
            // fingerCountValueLabel
            // 
            this.fingerCountValueLabel.Appearance.BackColor = System.Drawing.Color.White;
            this.fingerCountValueLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.fingerCountValueLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(17, 17, 17);
            this.fingerCountValueLabel.Appearance.Options.UseBackColor = true;
            this.fingerCountValueLabel.Appearance.Options.UseFont = true;
            this.fingerCountValueLabel.Appearance.Options.UseForeColor = true;
            this.fingerCountValueLabel.Appearance.Options.UseTextOptions = true;
            this.fingerCountValueLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.fingerCountValueLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.fingerCountValueLabel.Location = new System.Drawing.Point(178, 121);
            this.fingerCountValueLabel.Name = "fingerCountValueLabel";
            this.fingerCountValueLabel.Padding = new System.Windows.Forms.Padding(17, 0, 8, 0);
            this.fingerCountValueLabel.Size = new System.Drawing.Size(281, 59);
            this.fingerCountValueLabel.TabIndex = 9;
            this.fingerCountValueLabel.Text = "Нет";
            // 
            // columnSeparator
            // 
            this.columnSeparator.BackColor = System.Drawing.Color.FromArgb(90, 90, 90);
            this.columnSeparator.Location = new System.Drawing.Point(459, 0);
            this.columnSeparator.Name = "columnSeparator";
            this.columnSeparator.Size = new System.Drawing.Size(1, 478);
            this.columnSeparator.TabIndex = 2;
            // 
            // EditUserNew
            // 
            this.Appearance.BackColor = System.Drawing.Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(798, 568);
            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.headerPanel);
            this.FormBorderEffect = DevExpress.XtraEditors.FormBorderEffect.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditUserNew";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BioCheck";
            this.windowShadow.ShadowSize = 29;
            this.windowShadow.ShadowOpacity = 120;
            this.windowShadow.CornerRadius = 8;
            this.windowShadow.OffsetY = 6;
            this.windowShadow.TargetForm = this;
            ((System.ComponentModel.ISupportInitialize)(this.headerPanel)).EndInit();
            this.headerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.logoBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.contentPanel)).EndInit();
            this.contentPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scannerPanel)).EndInit();
            this.scannerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fingerprintPicture.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.employeePanel)).EndInit();
            this.employeePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.stepThreeImage)).EndInit();
            this.stepThreeImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.stepTwoImage)).EndInit();
            this.stepTwoImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.stepOneImage)).EndInit();
            this.stepOneImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.statusMemo.Properties)).EndInit();
            this.infoGridPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
