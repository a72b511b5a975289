/*
 * Sealed exception that only holds a message; its constructor is internal, so only this assembly
 * can create it.
 */
namespace GemBox.Spreadsheet
{
    using System;

    public sealed class LicenseException : Exception
    {
        internal LicenseException(string message) : base(message) { }
    }
}
