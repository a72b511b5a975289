/*
 * An abstract base for an object that has a width and a height and can be disposed. GetSize
 * combines the two abstract measurements. Dispose runs DisposeCore(true) only while the disposed
 * flag is still false.
 */
using System;
using System.Diagnostics;

internal abstract class DisposableMeasure : IDisposable
{
	#region PublicAbstractMethods

    public abstract Double GetWidth();

    public abstract Double GetHeight();
	#endregion
	#region Constructors

    protected DisposableMeasure() { }
    #endregion
	#region ProtectedMethods

    protected Boolean IsDisposed() { return this.disposed; }

    private void SetDisposed(Boolean value)
    {
	    this.disposed = value;
    }
	#endregion
	#region PublicMethods

	public SizeD GetSize() { return new SizeD(this.GetWidth(), this.GetHeight()); }
	#endregion
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Boolean disposed;
    #endregion
	#region PublicMethods

    /// <summary>
    /// The flag is set only after DisposeCore returns. If DisposeCore throws, the object stays
    /// undisposed and a later Dispose runs it again.
    /// </summary>
    public void Dispose()
    {
	    if (!this.IsDisposed())
	    {
		    this.DisposeCore(true);
		    this.SetDisposed(true);
	    }
    }
	#endregion

	#region ProtectedVirtualMethods

    /// <summary>
    /// Does nothing by default; subclasses override it to release what they hold.
    /// </summary>
    protected virtual void DisposeCore(Boolean disposing) { }
	#endregion
}
