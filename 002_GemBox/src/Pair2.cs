using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

internal sealed class Pair2<T0, T1>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 second;

	[DebuggerHidden]
	public Pair2(T0 first, T1 second)
	{
		this.first = first;
		this.second = second;
	}

	public T0 GetFirst()
		=> this.first;

	public T1 GetSecond()
		=> this.second;

	[DebuggerHidden]
	public override bool Equals(object obj)
	{
		var other = obj as Pair2<T0, T1>;
		return this == other || other != null
			&& EqualityComparer<T0>.Default.Equals(this.first, other.first)
			&& EqualityComparer<T1>.Default.Equals(this.second, other.second);
	}

	[DebuggerHidden]
	public override int GetHashCode()
		=> (39445865 + EqualityComparer<T0>.Default.GetHashCode(this.first))
			* -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.second);

	[DebuggerHidden]
	public override string ToString()
		=> string.Format(
			null,
			ResourceStrings.ResolveString(1898437179),
			new object[]
			{
				this.first != null
					? this.first.ToString()
					: null,
				this.second != null
					? this.second.ToString()
					: null
			});
}
