using System;
using System.Diagnostics;

internal interface IStyleApplier : DrawingContext2 {
    void ApplyStyle(ColorEntry entry);
}
