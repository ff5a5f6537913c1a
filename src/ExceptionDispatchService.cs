/*
 * Collects exceptions with a severity and later reports them to the user through an injected
 * message box service. Capture only queues. Show walks the queue and shows one box per entry
 * marked Display. It then empties the queue whether or not anything was shown, and returns whether
 * any box appeared.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace ActiveReports_Common
{
    public class ExceptionDispatchService: IExceptionDispatchService
    {
        public ExceptionDispatchService(IMessageBoxService messageBoxService)
        {
            this.messageBoxService = messageBoxService;
            exceptionList = new List<(ExceptionDispatchInfo, Severity)>();
        }

        public void Capture(Exception ex, Severity severity)
        {
            exceptionList.Add((ExceptionDispatchInfo.Capture(ex), severity));
        }

        public bool Show(string message, string caption)
        {
            var showMessage = false;
            foreach (var (info, severity) in exceptionList)
            {
                if (info != null && severity == Severity.Display)
                {
                    var ex = info.SourceException;
                    // Text comes from the innermost two levels: for an exception with inner B
                    // whose inner is C, the box reads message + "C\n" + "B"; with no inner
                    // exception it reads message + the exception's own message.
                    var innerExMessage1 = !string.IsNullOrEmpty(ex.InnerException?.InnerException?.Message) ?
                        ex.InnerException.InnerException.Message : string.Empty;
                    if (innerExMessage1 != string.Empty)
                        innerExMessage1 += "\n";
                    var innerExMessage2 = !string.IsNullOrEmpty(ex.InnerException?.Message) ?
                        ex.InnerException.Message : ex.Message;

                    messageBoxService.Show(message + innerExMessage1 + innerExMessage2, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    showMessage = true;
                }
            }
            // Entries of other severities are discarded here too, so each capture is reported at
            // most once.
            exceptionList.Clear();
            return showMessage;
        }

        private readonly IList<(ExceptionDispatchInfo, Severity)> exceptionList;
        private readonly IMessageBoxService messageBoxService;
    }
}
