using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using floatP = System.Single;

internal abstract class ObjectKey : IEquatable<ObjectKey>
{

    protected ObjectKey(KeyType value)
    {
        this.value = value;
    }

    public KeyType GetValue()
    {
        return this.value;
    }

    public virtual bool Equals(ObjectKey other)
    {
        if (other == null)
        {
            return false;
        }
        // Reference equality is a shortcut. Otherwise two keys are equal when their stored values
        // compare equal with ==.
        if (this == other)
        {
            return true;
        }
        return this.GetValue() == other.GetValue();
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly KeyType value;
}
