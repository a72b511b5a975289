using System;
using System.Diagnostics;

internal interface CompiledNode : System.Collections.Generic.IEnumerable<object> {
    object GetCurrentObject();
    Grid Clone();
}
