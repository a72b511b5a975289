/*
 * Generic stage over unmanaged T whose only state shown here is a flag fixed by the constructor.
 */
using System;
using System.Drawing.Drawing2D;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed partial class FlaggedStage<T> : ikl<T> where T : unmanaged, lsw<T>, IEquatable<T>
{
	public FlaggedStage(bool m)
	{
		bbzd = m;
	}
}
