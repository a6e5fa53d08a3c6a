// Stand-in for the client framework's common helpers (AMF.Common): design-mode check and the
// framework's exception type.
using System;
using System.ComponentModel;

namespace AMF.Common
{
    public static class FormHelper
    {
        /// <summary>True when the code runs inside a forms designer rather than in the program.</summary>
        public static bool IsDesignMode()
        {
            return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        }
    }

    /// <summary>
    /// An error to show to the user: a leading text followed by the underlying reason. The flag
    /// (show to the user) is taken but not needed here: every such error is shown.
    /// </summary>
    public class OException : Exception
    {
        public OException(string message, Exception innerException, bool isShow)
            : base(message + (innerException == null ? string.Empty : innerException.Message), innerException)
        {
        }

        public OException(string message, string detail, bool isShow)
            : base(message + detail)
        {
        }
    }
}
