/*
 * Contract for recording an exception at a severity and for showing a captioned message.
 */
using System;

namespace ActiveReports_Common;

public interface IExceptionDispatchService
{
    /// <summary>
    /// Omitting severity gives Ignore, which the Severity enum marks as non-fatal.
    /// </summary>
    void Capture(Exception ex, Severity severity = Severity.Ignore);
    bool Show(string message, string caption);
}
