/*
 * Logger that discards everything: each write overload has an empty body and IsEnabled answers
 * false for every level. Arguments and exceptions passed in are never read, so no ToString or
 * formatting work happens inside these methods.
 */
using System;

internal sealed class NullLogger : LoggerBase {
    public NullLogger(){
    }
    
    /// <summary>
    /// The text is dropped; null or empty text is accepted the same way.
    /// </summary>
    public override void WriteText(string text) {
    }

    /// <summary>
    /// The level is ignored as well, so every level behaves alike.
    /// </summary>
    public override void Write(int level, object arg1) {
    }

    /// <summary>
    /// Returning false for all levels means a caller that checks IsEnabled first can skip building
    /// its arguments at all.
    /// </summary>
    public override bool IsEnabled(int level) {
        return false;
    }

    public override void Write(int level, object arg1, object arg2) {
    }

    public override void Write(int level, object arg1, object arg2, object arg3) {
    }

    public override void Write(int level, object arg1, object arg2, object arg3, object arg4) {
    }

    public override void Write(int level, object arg1, object arg2, object arg3, object arg4, object arg5) {
    }

    public override void Write(int level, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6) {
    }

    public override void Write(int level, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7) {
    }

    public override void Write(int level, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8) {
    }

    /// <summary>
    /// The exception overloads neither record nor rethrow the exception, so the call returns
    /// normally.
    /// </summary>
    public override void Write(int level, object arg1, Exception exception) {
    }

    public override void Write(int level, object arg1, object arg2, Exception exception) {
    }

    public override void Write(int level, object arg1, object arg2, object arg3, Exception exception) {
    }

    public override void Write(int level, object arg1, object arg2, object arg3, object arg4, Exception exception) {
    }

    public override void Write(int level, object arg1, object arg2, object arg3, object arg4, object arg5, Exception exception) {
    }

    public override void Write(int level, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, Exception exception) {
    }

    public override void Write(int level, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, Exception exception) {
    }

    public override void Write(int level, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, Exception exception) {
    }

    /// <summary>
    /// The format string is never applied, so a malformed format or a mismatch between placeholders
    /// and arguments raises no error here.
    /// </summary>
    public override void WriteFormat(int level, string format, object arg1) {
    }

    public override void WriteFormat(int level, string format, object arg1, object arg2) {
    }

    public override void WriteFormat(int level, string format, object arg1, object arg2, object arg3) {
    }

    public override void WriteFormat(int level, string format, object arg1, object arg2, object arg3, object arg4) {
    }
}
