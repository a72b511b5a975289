/*
 * IsFatal strips any TargetInvocationException wrappers that carry an inner exception. It then
 * reports whether the innermost exception is one of six runtime failure types or a subclass of
 * one, such as OutOfMemoryException.
 */
using System;
using System.Reflection;
using System.Threading;

internal static class ExceptionExtensions
{
	internal static bool IsFatal(this Exception exception)
	{
		exception = Unwrap(exception);
		return exception is ThreadAbortException
			|| exception is StackOverflowException
			|| exception is OutOfMemoryException
			|| exception is NullReferenceException
			|| exception is IndexOutOfRangeException
			|| exception is AccessViolationException;
	}

	private static Exception Unwrap(this Exception exception)
	{
		while (exception.InnerException != null && exception is TargetInvocationException)
			exception = exception.InnerException;
		return exception;
	}
}
