using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;


internal readonly struct TaggedValue3<T> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T value;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string tag;

    /// <summary>
    /// The tag is optional and defaults to null.
    /// </summary>
    public TaggedValue3(T value, string tag = null) {
        this.value = value;
        this.tag = tag;
    }

    public T GetValue() {
        return value;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string Tag {
        get { return tag; }
    }
}
