/*
 * A plain holder of decode settings: each private field has a Get and Set method pair that reads
 * or overwrites it directly, with no validation or side effects.
 */
using System;

internal sealed class ImageDecodeSettings
{
	private edp decoder;

	/// <summary>
	/// The array is stored and returned as the same reference, so any change a caller makes to it
	/// after SetFilters, or through GetFilters, shows up here too.
	/// </summary>
	private Brush4[] filters;

	private bool isEnabled;

	private byte bitsPerComponent;

	/// <summary>
	/// Until SetTimeout is called this is TimeSpan.Zero, the default for the struct.
	/// </summary>
	private TimeSpan timeout;

	private FrameDisposalMethod transform;

	/// <summary>
	/// Width and height are ushort, so callers must fit values into 0..65535 before calling the
	/// setters.
	/// </summary>
	private ushort width;

	private ushort height;

	public edp GetDecoder()
	{
		return decoder;
	}

	public void SetDecoder(edp value)
	{
		decoder = value;
	}

	public Brush4[] GetFilters()
	{
		return filters;
	}

	public void SetFilters(Brush4[] value)
	{
		filters = value;
	}

	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}

	public byte GetBitsPerComponent()
	{
		return bitsPerComponent;
	}

	public void SetBitsPerComponent(byte value)
	{
		bitsPerComponent = value;
	}

	public TimeSpan GetTimeout()
	{
		return timeout;
	}

	public void SetTimeout(TimeSpan value)
	{
		timeout = value;
	}

	public FrameDisposalMethod GetTransform()
	{
		return transform;
	}

	public void SetTransform(FrameDisposalMethod value)
	{
		transform = value;
	}

	public ushort GetWidth()
	{
		return width;
	}

	public void SetWidth(ushort value)
	{
		width = value;
	}

	public ushort GetHeight()
	{
		return height;
	}

	public void SetHeight(ushort value)
	{
		height = value;
	}
}
