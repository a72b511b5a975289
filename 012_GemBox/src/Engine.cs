using System;
using System.Buffers;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

#region FinalizerCallback

/// <summary>
/// Calls a function on every finalization until it returns false.
/// </summary>
internal sealed class FinalizerCallback: CriticalFinalizerObject
{
	// Keep a reference to a parameterless function.
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Func<bool> parameterlessFunc;

	// Keep a reference to a function with an argument.
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Func<object, bool> actionFunc;

	// Keep a weak reference to an object.
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	GCHandle objectReference;

	FinalizerCallback(Func<bool> func)
	{
		parameterlessFunc = func;
	}

	FinalizerCallback(Func<object, bool> func, object obj)
	{
		actionFunc = func;
		objectReference = GCHandle.Alloc(obj, GCHandleType.Weak);
	}

	/// <summary>
	/// Each finalization calls the function and then re-registers itself, so the callback repeats
	/// on every collection until it returns false or throws nothing but false.
	/// </summary>
	~FinalizerCallback()
	{
		if (objectReference.IsAllocated)
		{
			// Keep a reference to the tracked object.
			var obj = objectReference.Target;

			// The tracked object is held weakly, so once it has been collected the handle is freed
			// and the callback stops.
			if (obj == null)
			{
				// Free the handle if the tracked object does not exist.
				objectReference.Free();
				return;
			}

			// Exceptions are swallowed because throwing from a finalizer would end the process; a
			// failing call still counts as continue.
			try
			{
				// If the function returns false, free the handle.
				if (actionFunc(obj) == false)
				{
					objectReference.Free();
					return;
				}
			}
			catch
			{

			}
		}
		else
		{
			try
			{
				// If the function returns false, end the processing.
				if (parameterlessFunc() == false)
					return;
			}
			catch
			{

			}
		}

		// Re-register the object for the finalizer.
		GC.ReRegisterForFinalize(this);
	}

	public static void Register(Func<bool> func)
	{
		// The instance is deliberately left unreferenced so that the garbage collector finalizes
		// it and starts the cycle.
		new FinalizerCallback(func);
	}

	public static void Register(Func<object, bool> func, object obj)
	{
		new FinalizerCallback(func, obj);
	}
}
#endregion

#region SparseValueMap

/// <summary>
/// Each cell keeps a state byte. State 0 means the map's default width and height, and state 1
/// means the per-cell values from SetCell. The per-cell arrays are allocated only on the first
/// SetCell.
/// </summary>
internal sealed class SparseValueMap
{
	byte[] data;
	int widthInBytes;
	int height;
	int[] byteIncrementor;
	int[] scanIncrementor;

	public SparseValueMap(int lenInBytes, int widthInBytes, int height)
	{
		this.widthInBytes = widthInBytes;
		this.height = height;
		this.data = new byte[lenInBytes];
	}

	public int GetWidthInBytes() { return widthInBytes; }

	public int DefaultY() { return height; }

	public void SetCell(int n, int byteIncrementor, int scanIncrementor)
	{
		// At least one of the two increments must be non-negative.
		if (byteIncrementor < 0 && scanIncrementor < 0)
		{
			throw new ArgumentException();
		}

		this.data[n] = 1;

		if (this.byteIncrementor == null)
		{
			int lenInBytes = data.Length;
			this.byteIncrementor = new int[lenInBytes];
			this.scanIncrementor = new int[lenInBytes];
		}

		// A negative argument falls back to the map's full width or height, which is the same
		// value that state 0 reports.
		this.byteIncrementor[n] = byteIncrementor >= 0 ? byteIncrementor : widthInBytes;
		this.scanIncrementor[n] = scanIncrementor >= 0 ? scanIncrementor : height;

		throw new NotImplementedException(StringResources.GetString(1104391351));
	}

	public byte GetState(int n) { return data[n]; }

	public int GetX(int n)
	{
		switch (data[n])
		{
			case 0: return widthInBytes;
			case 1: return byteIncrementor[n];
			case 2: throw new NotImplementedException();
			case 3: throw new NotImplementedException();
			default: throw new InvalidOperationException(StringResources.GetString(1104295482));
		}
	}

	public int GetY(int n)
	{
		switch (data[n])
		{
			case 0: return height;
			case 1: return scanIncrementor[n];
			case 2: throw new NotImplementedException();
			case 3: throw new NotImplementedException();
			default: throw new InvalidOperationException(StringResources.GetString(1104295482));
		}
	}
}
#endregion
