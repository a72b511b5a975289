/*
 * Base for font files whose subclasses supply the source, format and stream output; it derives the
 * source URI, the text form and the saved file's extension from those. Saving to a path replaces
 * the path's extension with one chosen by format.
 */
using System;
using System.IO;

internal abstract class FontFile
{
	protected abstract ResourceSource CreateSource();

	public abstract FontFormat GetFormat();

	public abstract void SaveTo(Stream stream);

	protected FontFile()
	{
	}

	/// <summary>
	/// Calls CreateSource on every call; nothing is cached here.
	/// </summary>
	public ResourceSource GetSource()
	{
		return CreateSource();
	}

	public virtual bool IsCollection()
	{
		return false;
	}

	public virtual bool IsSubset()
	{
		return false;
	}

	public virtual Uri GetSourceUri()
	{
		return GetSource()?.GetUri();
	}

	public void SaveTo(string path)
	{
		// Formats without a mapped extension keep the path's own extension, so "a.dat" stays
		// "a.dat"; otherwise the extension is swapped before the file is created.
		using (FileStream stream = File.Create(Path.ChangeExtension(path, GetExtension(GetFormat()) ?? Path.GetExtension(path))))
		{
			SaveTo((Stream)stream);
		}
	}

	public sealed override string ToString()
	{
		// Falls back to the default type-name text when there is no source or URI.
		return GetSourceUri()?.ToString() ?? base.ToString();
	}

	private static string GetExtension(FontFormat format)
	{
		// TrueType and both bitmap formats share one extension; unlisted formats give null.
		switch (format)
		{
			case FontFormat.CompositeFamily:
				return ResourceStrings.GetString(-1865145153);
			case FontFormat.TrueTypeOpenCollection:
				return ResourceStrings.GetString(-1865260581);
			case FontFormat.TrueType:
			case FontFormat.Bitmap:
			case FontFormat.BitmapApple:
				return ResourceStrings.GetString(-1865260586);
			case FontFormat.OpenType:
				return ResourceStrings.GetString(-1865260608);
			default:
				return null;
		}
	}
}
