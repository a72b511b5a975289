using System;
using System.Reflection;
using System.Threading;

internal static class
ExceptionExtensions
{
    internal static bool
    IsFatal(this Exception a)
    {
        // Reflection-wrapped exceptions are unwrapped first, so a fatal cause inside
        // TargetInvocationException still counts.
        a = ExceptionExtensions.Unwrap(a);
        return a is ThreadAbortException || a is StackOverflowException || a is OutOfMemoryException || a is NullReferenceException || a is IndexOutOfRangeException || a is AccessViolationException;
    }

    private static Exception
    Unwrap(this Exception a)
    {
        // Stops at the first inner exception that is not TargetInvocationException, or when
        // nothing is nested.
        while (a.InnerException != null && a is TargetInvocationException) {
            a = a.InnerException;
        }
        return a;
    }
}
