/*
 * Serializable workbook error. The Exception-only constructor wraps the given exception and reuses
 * its message.
 */
using System;

#pragma warning disable 1591

[Serializable]
internal class WorkbookException : ChainException
{
    public WorkbookException() : base() { }

    public WorkbookException(string message) : base(message) { }

    /// <summary>
    /// Reading ex.Message throws NullReferenceException when ex is null.
    /// </summary>
    public WorkbookException(Exception ex) : base(ex.Message, ex) { }

    public WorkbookException(string message, Exception innerException) : base(message, innerException) { }
}
