using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using GemBox.Pdf;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

internal struct ScopeGuard<T> : IDisposable
{
	private readonly Action<T> action;
	private readonly T state;

	public ScopeGuard(Action<T> action, T state)
	{
		this.action = action;
		this.state = state;
	}

	/// <summary>
	/// Every Dispose call runs the action again with the same state. A default instance has no
	/// action to run.
	/// </summary>
	public void Dispose()
	{
		action(state);
	}
}
