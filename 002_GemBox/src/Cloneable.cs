using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GemBox;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using System.Collections;
using SkiaSharp;
using System.Text.Json;

internal interface Cloneable : CloneableBase2<Cloneable>
{
    TiffFieldType2 GetOwner();
    object GetValue();
    EnumType GetEnumType();
    bool Matches(object obj);
    bool IsActive();
}
