namespace ActiveReports_Common;

/// <summary>
/// Tells a handler how far processing may continue after an error.
/// </summary>
public enum Severity
{
    None,     // All exception handling is up to the user
    Display,    // Continuing to process result will cause unintended problems - Display error message and exit
    Ignore    // Message is not fatal to continue
}
