/// \ingroup csharp
abstract class StreamSourceBase : System.IDisposable
{
	readonly EncodeJob job;
	/// <summary>
	/// Starts true, and only SetOpen changes it.
	/// </summary>
	bool isOpen = true;

	private protected StreamSourceBase(EncodeJob job) { this.job = job; }

	public EncodeJob GetSource() => job;
	/// <summary>
	/// OpenStream and OpenReader call through to the job each time; nothing is kept here.
	/// </summary>
	public System.IO.Stream OpenStream() => GetSource().aqcm();
	public ImageFormat3 OpenReader() => GetSource().aqco();

	internal bool IsOpen() => isOpen;
	internal void SetOpen(bool value) => isOpen = value;

	public abstract void Process(RasterImageFrame frame, System.Action<System.ArraySegment<byte>> write, PixelFormat3 pixelFormat, PixelConverter2 converter, System.Buffers.ArrayPool<byte> pool);
	/// <summary>
	/// The default Dispose does nothing, so subclasses that hold resources must override it.
	/// </summary>
	public virtual void Dispose() { }
}
