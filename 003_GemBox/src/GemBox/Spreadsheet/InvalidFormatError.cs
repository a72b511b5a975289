/*
 * Exception type with only a parameterless constructor and no members of its own.
 */
using System;

namespace GemBox.Spreadsheet
{
    internal sealed class InvalidFormatError : System.Exception
    {
        public InvalidFormatError() {
        }
    }
}
