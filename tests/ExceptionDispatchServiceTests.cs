/*
 * Uses a recording message box to check which captured exceptions ExceptionDispatchService shows
 * and what text it builds for them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace ActiveReports_Common.Tests;

public class ExceptionDispatchServiceTests
{
    private class RecordingMessageBoxService : IMessageBoxService
    {
        public List<string> Shown { get; } = new List<string>();

        public void Show(string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon)
        {
            Shown.Add($"{caption}: {messageBoxText}");
        }
    }

    [Fact]
    public void DisplayExceptionsAreShownOnce()
    {
        var messageBox = new RecordingMessageBoxService();
        IExceptionDispatchService service = new ExceptionDispatchService(messageBox);
        // The shown text is the inner messages, innermost first and joined by a newline, without
        // the outer message.
        service.Capture(new Exception("outer", new Exception("inner", new Exception("innermost"))), Severity.Display);
        // Captures with the default severity or with Severity.None are never shown.
        service.Capture(new Exception("skipped"));
        service.Capture(new Exception("plain"), Severity.Display);
        service.Capture(new Exception("none"), Severity.None);

        Assert.True(service.Show("Found: ", "Warning"));
        Assert.Equal(new[] { "Warning: Found: innermost\ninner", "Warning: Found: plain" }, messageBox.Shown);

        // A second Show finds nothing left to show and returns false.
        Assert.False(service.Show("Found: ", "Warning"));
        Assert.Equal(2, messageBox.Shown.Count);
    }
}
