// Stand-in for the client framework's user-control bases (AMF.BaseControlWF): OUserControl with
// its auto-run helpers, and OMenuBase, the base of a menu screen hosted in a form.
using System;
using System.Windows.Forms;
using AMF.GlobalContext;
using AMF.TaskWF;
using AMF.ThemeWF.Skin;

namespace AMF.BaseControlWF
{
    public class OUserControl : UserControl, ISkinControl
    {
        public enum UserctrlBackColorEnums
        {
            Default = 0,
            TopWhite = 1
        }

        private UserctrlBackColorEnums backColorStyle;

        public OUserControl()
        {
            ((ISkinControl)this).ApplySkin();
        }

        public UserctrlBackColorEnums BackColorStyle
        {
            get { return backColorStyle; }
            set
            {
                backColorStyle = value;
                ((ISkinControl)this).ApplySkin();
            }
        }

        /// <summary>
        /// Runs the action every interval milliseconds through the auto-run service, but only while
        /// this control is shown (created, not disposed, visible with all its parents).
        /// </summary>
        public void RegisterVisibleAutoRunHandler(Action action, int interval, bool isUI)
        {
            IAutoRunHandlerService service = GContext.Get<IAutoRunHandlerService>();
            if (action == null || service == null)
            {
                return;
            }
            service.RegisterHandler(new AutoRunHandler(() =>
            {
                if (!IsDisposed && IsHandleCreated && Visible)
                {
                    action();
                }
            }, isUI, interval));
        }

        /// <summary>Runs the action now, on the UI thread of this control.</summary>
        public void RunHandlerNow(Action action)
        {
            if (action == null || IsDisposed)
            {
                return;
            }
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        void ISkinControl.ApplySkin()
        {
            BackColor = backColorStyle == UserctrlBackColorEnums.TopWhite ? OSkinManager.TopBack : OSkinManager.Background;
            ForeColor = OSkinManager.Text;
        }
    }

    /// <summary>
    /// A menu screen: the host calls RefreshData to reload it, and OnFormClosing runs when the
    /// form holding it is closing.
    /// </summary>
    public class OMenuBase : OUserControl
    {
        private Form hostForm;

        public virtual void RefreshData()
        {
        }

        protected virtual void OnFormClosing(FormClosingEventArgs e)
        {
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            HookForm();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            HookForm();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && hostForm != null)
            {
                hostForm.FormClosing -= HostForm_FormClosing;
                hostForm = null;
            }
            base.Dispose(disposing);
        }

        private void HookForm()
        {
            Form form = FindForm();
            if (form == hostForm)
            {
                return;
            }
            if (hostForm != null)
            {
                hostForm.FormClosing -= HostForm_FormClosing;
            }
            hostForm = form;
            if (hostForm != null)
            {
                hostForm.FormClosing += HostForm_FormClosing;
            }
        }

        private void HostForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            OnFormClosing(e);
        }
    }
}
