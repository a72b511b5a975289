/*
 * Writes a span of unmanaged values starting at an offset.
 */
using System;

internal interface ISpanWriter<T>
where T : unmanaged
{
	void WriteSpan(int offset, Span<T> values);
}
