using System;
using static FileSystemHelper;

internal sealed class ExceptionThrower
{
	/// <summary>
	/// Reports a specified exception and throws a replacement.
	/// </summary>
	/// <param name="innerException">The exception that occurred.</param>
	/// <exception cref="InvalidOperationException">A new exception to replace the inner one.</exception>
	public static void ReportAndThrow(Exception innerException)
	{
		jrp(innerException);

		Diagnostics2.fit().__n480d3374b2c53087ae4ffca6(StringResources.GetString(1104291311), 0, 0);

		throw new InvalidOperationException();
	}
}
