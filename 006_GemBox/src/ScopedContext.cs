/*
 * Holds a context, a surface, a pixel format and options together behind IDisposable.
 */
using System;

internal sealed class ScopedContext<TSourcePixel> : IDisposable where TSourcePixel : unmanaged, IItemKey<TSourcePixel>
{
	private readonly jej context;
	private readonly sr<TSourcePixel> surface;
	private readonly fex format;
	private readonly bur options;

	/// <summary>
	/// All four arguments are kept as given, null included, with no checks.
	/// </summary>
	public ScopedContext(jej context, sr<TSourcePixel> surface, fex format, bur options)
	{
		this.context = context;
		this.surface = surface;
		this.format = format;
		this.options = options;
	}

	public void Dispose()
	{
	}
}
