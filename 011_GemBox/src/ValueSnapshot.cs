using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class ValueSnapshot : ICopyable {
    private int firstValue;

    private int secondValue;

    private FrameDisposalMethod thirdValue;

    public ValueSnapshot() {
    }

    /// <summary>
    /// Copy constructor used by Clone; all three fields are value types, so the copy shares nothing
    /// with the source.
    /// </summary>
    private ValueSnapshot(ValueSnapshot other) {
        this.SetFirstValue(other.GetFirstValue());
        this.SetSecondValue(other.GetSecondValue());
        this.SetThirdValue(other.GetThirdValue());
    }

    public int GetFirstValue() {
        return this.firstValue;
    }

    public void SetFirstValue(int value) {
        this.firstValue = value;
    }

    public int GetSecondValue() {
        return this.secondValue;
    }

    public void SetSecondValue(int value) {
        this.secondValue = value;
    }

    public FrameDisposalMethod GetThirdValue() {
        return this.thirdValue;
    }

    public void SetThirdValue(FrameDisposalMethod value) {
        this.thirdValue = value;
    }

    public ICopyable Clone() {
        return new ValueSnapshot(this);
    }
}
