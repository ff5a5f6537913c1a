/*
 * Interface for showing a Windows Forms message box with text, caption, buttons and icon.
 */
using System.Windows.Forms;

namespace ActiveReports_Common;

public interface IMessageBoxService
{
    void Show(string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon);
}
