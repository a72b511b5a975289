/*
 * IsFatal first strips TargetInvocationException layers through Unwrap. It then tests the
 * innermost exception against a fixed set of runtime failure types, such as thread abort, stack
 * overflow and out-of-memory.
 */
using System;
using System.Reflection;
using System.Threading;

internal static class
ExceptionExtensions
{
    internal static bool
    IsFatal(this Exception exception)
    {
        exception = ExceptionExtensions.Unwrap(exception);
        return exception is ThreadAbortException || exception is StackOverflowException || exception is OutOfMemoryException || exception is NullReferenceException || exception is IndexOutOfRangeException || exception is AccessViolationException;
    }

    private static Exception
    Unwrap(this Exception exception)
    {
        // Only TargetInvocationException layers are peeled, so any other wrapper stops the loop
        // and is tested as is.
        while (exception.InnerException != null && exception is TargetInvocationException) {
            exception = exception.InnerException;
        }
        return exception;
    }
}
