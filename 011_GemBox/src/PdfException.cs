using System;
using System.Numerics;

internal sealed class PdfException : Exception {
internal PdfException(string message) : base(message) { }
internal PdfException() { }
}
