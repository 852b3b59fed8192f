/*
 * Exception that carries the control whose input was rejected, so DlgUtil handlers can focus it
 * and select its tab page.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.Contracts;

namespace BELLERO
{
    public class ControlException : Exception
    {
        public Control Control;
        public ControlException(Control control, string message)
            : base(message)
        {
            Control = control;
        }

        public ControlException(Control control, string message, Exception innerException)
            : base(message, innerException)
        {
            Control = control;
        }

        public static void Throw(Control control, string message)
        {
            // With no control, a plain Exception is thrown, so ControlException handlers that use
            // Control never get a null control from this helper.
            if (control != null)
                throw new ControlException(control, message);
            else
                throw new Exception(message);
        }

        public static void Throw(Control control, string message, Exception innerException)
        {
            if (control != null)
                throw new ControlException(control, message, innerException);
            else
                throw new Exception(message, innerException);
        }
    }
}
