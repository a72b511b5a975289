using System;
using System.Diagnostics;
using static System.FormattableString;
using static StringResources;

/// <summary>
/// Resize key identified by its options and the keep-aspect flag.
/// </summary>
internal sealed class ResizeKey : KeyBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool keepAspect;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ColorProfile options;

	public ResizeKey(ColorProfile nullablesize, bool forcezoomfactor100)
	{
		this.options = nullablesize;
		this.keepAspect = forcezoomfactor100;
	}

	/// <summary>
	/// Gets the image fill mode.
	/// </summary>
	public override ImageFillMode GetMode()
	{
		// Always Stretched, whatever the options.
		return ImageFillMode.Stretched;
	}

	public override bool GetKeepAspect()
	{
		return this.keepAspect;
	}

	public override bool IsDefined()
	{
		return this.GetOptions().ora();
	}

	public ColorProfile GetOptions() => this.options;

	/// <summary>
	/// Hashes the same two fields that IsEqualTo compares.
	/// </summary>
	internal override void AddToHash(ref HashCode hash)
	{
		this.GetOptions().orc(ref hash);
		hash.Add(this.keepAspect.GetHashCode());
	}

	/// <summary>
	/// A null key, or a key of another type, compares unequal.
	/// </summary>
	public override bool Equals(KeyBase imageOption)
	{
		return this.IsEqualTo(imageOption as ResizeKey);
	}

	/// <summary>
	/// Options are compared with ==, not Equals.
	/// </summary>
	public bool IsEqualTo(ResizeKey? imageOption)
	{
		return imageOption != null &&
			(this.keepAspect == imageOption.keepAspect) &&
			(this.GetOptions() == imageOption.GetOptions());
	}

	/// <summary>
	/// Returns a <see cref="String"/> that represents the current object.
	/// </summary>
	/// <param name="format">A format string.</param>
	/// <param name="formatProvider">An <see cref="IFormatProvider"/> provider that supplies culture-specific information.</param>
	/// <returns>Returns a <see cref="String"/> that represents the current object.</returns>
	public override string ToString2(string? format, IFormatProvider? formatProvider)
	{
		return string.Format(formatProvider, GetString(1104276150),
			this.GetOptions().ToString(format, formatProvider),
			this.keepAspect
		);
	}
}
