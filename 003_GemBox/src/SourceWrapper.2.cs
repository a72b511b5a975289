/*
 * Keeps a strongly typed source alongside the base jit, and hands that same object to the base
 * through GetBaseSource.
 */
using System.Drawing.Drawing2D;
using System.Numerics;
using System.Runtime.CompilerServices;

internal abstract partial class SourceWrapper<T> : jit where T : lso
{
	protected SourceWrapper(T m, fsy n) : base(m, n)
	{
		SetSource(m);
	}

	public T GetSource() => bdmp;
	private void SetSource(T m)
	{
		bdmp = m;
	}

	protected override lso GetBaseSource() => GetSource();
}
