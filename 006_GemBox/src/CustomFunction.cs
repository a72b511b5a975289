using System;
using System.Diagnostics;

internal delegate object CustomFunction(System.Collections.Generic.IList<DataValue> arguments, EvaluationContext2 context);
