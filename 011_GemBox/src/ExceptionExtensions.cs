using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

internal static class ExceptionExtensions
{
    internal static bool IsFatal(this Exception a)
    {
        a = Unwrap(a);
        return a is ThreadAbortException || a is StackOverflowException || a is OutOfMemoryException || a is NullReferenceException || a is IndexOutOfRangeException || a is AccessViolationException;
    }

    private static Exception Unwrap(this Exception a)
    {
        while (a.InnerException != null && a is TargetInvocationException)
            a = a.InnerException;
        return a;
    }
}
