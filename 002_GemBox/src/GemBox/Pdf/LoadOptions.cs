/*
 * Opens a path or takes a caller's stream, works out whether the data is a PDF or an image, and
 * passes it to the matching concrete loader. All three static entry points go through
 * GetLoadOptions, which opens the file when no stream is given, makes the stream seekable and
 * chooses between PdfLoadOptions and ImageLoadOptions. LoadForm then wraps a loaded image in a
 * form whenever the loader returns no form.
 */
using GemBox.Pdf.Content;
using System;
using System.IO;

namespace GemBox.Pdf
{
	/// <summary>
	/// Represents the options that control how to load a PDF document.
	/// </summary>
	/// <seealso cref="PdfLoadOptions" />
	/// <seealso cref="ImageLoadOptions" />
	public abstract class LoadOptions
	{
		private protected LoadOptions()
		{
		}

		internal static PdfDocument LoadDocument(string path, Stream? stream)
		{
			return GetLoadOptions(path, ref stream, out var uri, out var isOwningStream).LoadDocument(path, stream, uri, isOwningStream);
		}

		internal static PdfExternalObject LoadExternalObject(PdfDocument document, string path, Stream? stream)
		{
			return GetLoadOptions(path, ref stream, out var uri, out var isOwningStream).LoadExternalObject(document, path, stream, uri, isOwningStream);
		}

		internal static PdfForm LoadForm(PdfDocument document, string path, Stream? stream)
		{
			return GetLoadOptions(path, ref stream, out var uri, out var isOwningStream).LoadForm(document, path, stream, uri, isOwningStream);
		}

		/// <summary>
		/// With no stream given, the file is opened here and isOwningStream is true. A caller's
		/// stream is used as given, with a null uri and isOwningStream false.
		/// </summary>
		private static LoadOptions GetLoadOptions(string path, ref Stream? stream, out Uri? uri, out bool isOwningStream)
		{
			var options = PdfLoadOptions.Default;

			if (stream == null)
			{
				if (!options.ReadOnly)
				{
					// First try with read-write access.
					try
					{
						stream = FileLoader.OpenFile(path, false, true, out uri);
					}
					catch (IOException)
					{
						// Then with read access only.
						stream = FileLoader.OpenFile(path, false, false, out uri);
					}
				}
				else
				{
					stream = FileLoader.OpenFile(path, false, false, out uri);
				}

				// FileLoader can return null without throwing, and that case is reported as an
				// unsupported platform.
				if (stream == null)
				{
					throw new PlatformNotSupportedException(PdfResourceStrings.ResolveString(1898122345));
				}

				isOwningStream = true;
			}
			else
			{
				uri = null;
				isOwningStream = false;
			}

			stream = SeekableStream.EnsureSeekable(uri, stream);

			if (options.IsPdfFile(stream))
			{
				// Only a PDF stream that this method opened itself is reopened, and only when the
				// read-write attempt fell back to read-only.
				if (isOwningStream && !options.ReadOnly && !stream.CanWrite)
				{
					// Reload document with read-write access.
					stream.Dispose();
					stream = FileLoader.OpenFile(path, false, true, out uri);
				}
				return options.CopyOptions();
			}
			else
			{
				return ImageLoadOptions.Default;
			}
		}

		internal PdfForm LoadForm(PdfDocument document, string path, Stream? stream, Uri? uri, bool isOwningStream)
		{
			var content = LoadExternalObject(document, path, stream, uri, isOwningStream);

			if (content == null)
			{
				return null!;
			}

			if (content is not PdfForm form)
			{
				// Any result that is not a form is cast to PdfImage and drawn at the origin of a
				// form sized to the image.
				var image = (PdfImage)content;
				form = new PdfForm(document, image.Size);
				form.Content.BeginEdit();
				form.Content.DrawImage(image, default(PdfPoint));
				form.Content.EndEdit(false, false);
			}

			return form;
		}

		internal abstract PdfDocument LoadDocument(string path, Stream? stream, Uri? uri, bool isOwningStream);

		internal abstract PdfExternalObject LoadExternalObject(PdfDocument document, string path, Stream? stream, Uri? uri, bool isOwningStream);
	}
}
