#pragma warning disable 108
#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 406
#pragma warning disable 414
#pragma warning disable 618
#pragma warning disable 649
#pragma warning disable 693
#pragma warning disable 1570
#pragma warning disable 1591
#pragma warning disable 1712

using GemBox.Presentation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Class, Inherited=false)]
[ExcludeFromCodeCoverage()]
[DebuggerNonUserCode()]
internal sealed class CssSelectorAttribute : Attribute {
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string cssSelector;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string patternId;
    
    public CssSelectorAttribute(string cssSelector) {
        this.cssSelector = cssSelector;
    }
    
    public string GetValue() {
        return this.cssSelector;
    }
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Description {
        get {
            return this.patternId;
        }
        set {
            this.patternId = value;
        }
    }
}
