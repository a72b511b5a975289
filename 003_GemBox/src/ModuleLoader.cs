/*
 * Chooses a concrete loader for a file path or a caller-supplied stream and hands it the prepared
 * stream. The three static entry points differ only in which loader method they call afterwards.
 */
using System;
using System.IO;

internal abstract class ModuleLoader
{
	internal abstract DocumentContainer LoadFromStream(string filePath, Stream source, Uri relative, bool isOwner);

	internal abstract TextStyle LoadCompiled(DocumentContainer owner, string entryPath, Stream source, Uri relative, bool isOwner);

	private protected ModuleLoader()
	{
	}

	internal static DocumentContainer Load(string filePath, Stream source)
	{
		return ResolveLoader(filePath, ref source, out var relative, out var isOwner).LoadFromStream(filePath, source, relative, isOwner);
	}

	internal static TextStyle Compile(DocumentContainer owner, string filePath, Stream source)
	{
		return ResolveLoader(filePath, ref source, out var relative, out var isOwner).LoadCompiled(owner, filePath, source, relative, isOwner);
	}

	internal static PdfPage Open(DocumentContainer owner, string filePath, Stream source)
	{
		return ResolveLoader(filePath, ref source, out var relative, out var isOwner).Create(owner, filePath, source, relative, isOwner);
	}

	/// <summary>
	/// With no stream given, the file is opened here and marked as owned. If the current context is
	/// not read-only, OpenFile is first tried with its third argument true and retried with false
	/// on IOException. A supplied stream stays caller-owned and has no relative Uri.
	/// </summary>
	private static ModuleLoader ResolveLoader(string filePath, ref Stream source, out Uri relative, out bool isOwner)
	{
		var evaluation = LoaderContext.GetCurrent();

		if (source == null)
		{
			if (!evaluation.IsReadOnly())
			{
				try
				{
					source = StreamCopier.OpenFile(filePath, false, true, out relative);
				}
				catch (IOException)
				{
					source = StreamCopier.OpenFile(filePath, false, false, out relative);
				}
			}
			else
			{
				source = StreamCopier.OpenFile(filePath, false, false, out relative);
			}

			if (source == null)
			{
				throw new PlatformNotSupportedException(StringTable.GetLabel(-535558666));
			}

			isOwner = true;
		}
		else
		{
			relative = null;
			isOwner = false;
		}

		source = StreamWrapper.Wrap(relative, source);

		// When the context accepts the wrapped stream, an owned stream that cannot write while the
		// context is not read-only is disposed and reopened with the third argument true.
		// Otherwise FallbackLoader handles the stream.
		if (evaluation.CanLoad(source))
		{
			if (isOwner && !evaluation.IsReadOnly() && !source.CanWrite)
			{
				source.Dispose();
				source = StreamCopier.OpenFile(filePath, false, true, out relative);
			}

			return evaluation.GetLoader();
		}

		return FallbackLoader.GetInstance();
	}

	internal PdfPage Create(DocumentContainer owner, string filePath, Stream source, Uri relative, bool isOwner)
	{
		var result = this.LoadCompiled(owner, filePath, source, relative, isOwner);

		if (result == null)
		{
			return null;
		}

		// The casts go through object because TextStyle and PdfPage are not statically related. A
		// result that is not a page is cast to ColorKeyName, which throws if it is not one, and is
		// wrapped in a new page.
		var group = (object)result as PdfPage;

		if (group == null)
		{
			var shape = (ColorKeyName)(object)result;
			group = new PdfPage(owner, shape.GetNonVisual());
			group.Annotations.BeginInit();
			group.Annotations.InitTransform(shape, default(ColorValue));
			group.Annotations.EndInit(false, false);
		}

		return group;
	}
}
