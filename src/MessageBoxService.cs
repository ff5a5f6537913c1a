/*
 * Thin wrapper showing a Windows Forms message box, so callers can depend on IMessageBoxService
 * instead.
 */
using System.Windows.Forms;

namespace ActiveReports_Common
{
    public class MessageBoxService: IMessageBoxService
    {
        public void Show(string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon)
        {
            MessageBox.Show(messageBoxText, caption, button, icon);
        }
    }
}
