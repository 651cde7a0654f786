using System;
using System.Windows.Forms;
using Resto.Front.Api.UI;

namespace BioCheckNS
{
    /// <summary>
    /// Shows the plugin's windows over the front: owned by the front's active window, on its
    /// screen, stepping back while one of the front's popups is up.
    /// </summary>
    public static class BraratroWindowHost
    {
        /// <summary>
        /// The front's active window, or null.
        /// </summary>
        public static IWin32Window CaptureOwner()
        {
            Form active = Form.ActiveForm;
            return active != null && !active.IsDisposed ? active : null;
        }

        /// <summary>
        /// The owner while it is still a live window, else a new capture.
        /// </summary>
        public static IWin32Window CaptureOwner(IWin32Window owner)
        {
            if (owner is Control control && !control.IsDisposed && control.IsHandleCreated)
            {
                return owner;
            }
            return CaptureOwner();
        }

        /// <summary>
        /// Shows the fingerprint editor modally over the owner, on the owner's screen; hands the
        /// form to shown once it is on screen and returns when it closes.
        /// </summary>
        public static void Show(IViewManager vm, IWin32Window owner, Action<EditFingersNew> shown)
        {
            using (EditFingersNew form = new EditFingersNew(vm))
            {
                if (owner != null)
                {
                    CompactFormLayout.PositionOnOwnerScreen(form, owner);
                }
                form.Shown += (sender, e) => shown?.Invoke(form);
                // An owner on another thread cannot own the dialog; it is then shown on its own.
                bool sameThread = owner is Control control && !control.InvokeRequired;
                if (sameThread)
                {
                    form.ShowDialog(owner);
                }
                else
                {
                    form.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Runs a front popup that returns a result while the plugin window steps back.
        /// </summary>
        public static T ShowBraratroDialog<T>(Form form, Func<T> popup)
        {
            bool topMost = form.TopMost;
            try
            {
                form.TopMost = false;
                form.SendToBack();
                return popup();
            }
            finally
            {
                if (!form.IsDisposed)
                {
                    form.TopMost = topMost;
                    form.BringToFront();
                    form.Activate();
                }
            }
        }

        public static void ShowBraratroDialog(Form form, Action popup)
        {
            ShowBraratroDialog(form, () =>
            {
                popup();
                return true;
            });
        }
    }
}
