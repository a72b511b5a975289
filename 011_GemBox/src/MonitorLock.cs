using System;
using System.Drawing;
using System.Numerics;
using System.Linq;
using System.Globalization;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.IO.Packaging;
using System.Buffers;
using System.Drawing.Text;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using GemBox.DrawingML;
using GemBox.Presentation;
using Math = System.Math;
using AttributeTargets = System.AttributeTargets;
using DrawingColor = System.Drawing.Color;
using ListDictionary = System.Collections.Specialized.ListDictionary;
using RectangleF = System.Drawing.RectangleF;

/// <summary>
/// Wraps Monitor on this instance, so the same thread may re-enter, and every Lock or successful
/// TryLock needs its own matching Unlock.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCode]
internal sealed class MonitorLock
{
	public MonitorLock()
	{
	}
	public bool IsLockHeld()
	{
		return Monitor.IsEntered(this);
	}
	public void Lock()
	{
		Monitor.Enter(this);
	}
	public bool TryLock()
	{
		return Monitor.TryEnter(this);
	}
	public bool TryLock(TimeSpan timeout)
	{
		return Monitor.TryEnter(this, timeout);
	}
	public bool TryLock(int millisecondsTimeout)
	{
		return TryLock(TimeSpan.FromMilliseconds(millisecondsTimeout));
	}
	/// <summary>
	/// Monitor.Exit throws SynchronizationLockException if the calling thread does not hold the
	/// lock.
	/// </summary>
	public void Unlock()
	{
		Monitor.Exit(this);
	}
	/// <summary>
	/// The lock is taken before the scope is built, so a scope always stands for a held lock.
	/// </summary>
	public LockScope AcquireScope()
	{
		Lock();
		return new LockScope(this);
	}
	/// <summary>
	/// As a ref struct this scope has no Dispose and cannot be used with a using statement, so
	/// Release must be called explicitly, on every path, by the thread that acquired it.
	/// </summary>
	public readonly ref struct LockScope
	{
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly MonitorLock owner;
		public LockScope(MonitorLock owner)
		{
			this.owner = owner;
		}
		public void Release()
		{
			owner.Unlock();
		}
	}
}
