using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Objects;

internal sealed class CustomDataException : Exception
{
    public CustomDataException(string message) : base(message)
    {
    }
    public CustomDataException()
    {
    }
}
