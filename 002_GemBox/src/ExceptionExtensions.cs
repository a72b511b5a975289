/*
 * Classifies an exception as fatal when, after reflection wrappers are removed, it is a thread
 * abort, stack overflow, out-of-memory, null reference, index-out-of-range or access violation.
 */
using System;
using System.Reflection;
using System.Threading;

internal static class ExceptionExtensions
{
	internal static bool IsFatal(this Exception exception)
	{
		exception = Unwrap(exception);
		return exception is ThreadAbortException || exception is StackOverflowException ||
		       exception is OutOfMemoryException || exception is NullReferenceException ||
		       exception is IndexOutOfRangeException || exception is AccessViolationException;
	}

	private static Exception Unwrap(this Exception exception)
	{
		// Peels nested TargetInvocationException layers, stopping at the first non-wrapper or at a
		// wrapper with no inner exception.
		while (exception.InnerException != null && exception is TargetInvocationException)
			exception = exception.InnerException;

		return exception;
	}
}
