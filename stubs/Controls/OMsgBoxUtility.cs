// Stand-in for the client framework's message boxes (AMF.BaseControlWF.OMsgBoxUtility): real
// Windows Forms message boxes for tips, errors and yes/no confirmations.
using System;
using System.Windows.Forms;

namespace AMF.BaseControlWF
{
    /// <summary>Which answer of a yes/no confirmation has the focus when it opens.</summary>
    public enum FocusedMessageBoxButton
    {
        /// <summary>Yes is focused.</summary>
        Default = 0,
        /// <summary>No is focused, so Enter alone does not confirm.</summary>
        YesNo = 1
    }

    public static class OMsgBoxUtility
    {
        private const string TipsCaption = "提示";
        private const string ErrorCaption = "错误";

        public static void ShowTips(IWin32Window owner, string text)
        {
            ShowTips(owner, text, false);
        }

        /// <summary>Shows a tip; isWarning shows it with the warning icon.</summary>
        public static void ShowTips(IWin32Window owner, string text, bool isWarning)
        {
            Show(owner, text, TipsCaption, MessageBoxButtons.OK,
                isWarning ? MessageBoxIcon.Warning : MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        public static void ShowException(IWin32Window owner, Exception exception)
        {
            ShowException(owner, exception, false);
        }

        /// <summary>Shows an error's message; showInner adds the messages of its inner errors
        /// that the message does not already hold.</summary>
        public static void ShowException(IWin32Window owner, Exception exception, bool showInner)
        {
            if (exception == null)
            {
                return;
            }
            string text = exception.Message;
            for (Exception inner = exception.InnerException; showInner && inner != null; inner = inner.InnerException)
            {
                if (!text.Contains(inner.Message))
                {
                    text = text + Environment.NewLine + inner.Message;
                }
            }
            Show(owner, text, ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        /// <summary>Asks a yes/no question; true when the user answers Yes. showIcon adds the
        /// question icon.</summary>
        public static bool ShowConfirmYesNo(IWin32Window owner, string caption, FocusedMessageBoxButton focused, bool showIcon, string text)
        {
            MessageBoxDefaultButton defaultButton = focused == FocusedMessageBoxButton.YesNo
                ? MessageBoxDefaultButton.Button2
                : MessageBoxDefaultButton.Button1;
            return Show(owner, text, caption, MessageBoxButtons.YesNo,
                showIcon ? MessageBoxIcon.Question : MessageBoxIcon.None, defaultButton) == DialogResult.Yes;
        }

        private static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            if (owner == null)
            {
                return MessageBox.Show(text, caption, buttons, icon, defaultButton);
            }
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }
    }
}
