using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace GemBox.Pdf.Forms
{
	internal partial class PdfInteractiveForm
	{
		#region Methods

		/// <summary>
		/// Imports form data from FDF or XFDF file and uses those data to populate the fields of the current form instance.
		/// </summary>
		/// <param name="path">The path to a file to import form data from.</param>
		internal void ImportData(string path) => ImportData(null!, path);

		/// <summary>
		/// Imports form data from FDF or XFDF stream and uses those data to populate the fields of the current form instance.
		/// </summary>
		/// <param name="stream">The stream to import form data from.</param>
		/// <exception cref="ArgumentNullException">When <paramref name="stream"/> is <see langword="null"/>.</exception>
		internal void ImportData(Stream stream)
		{
			if (stream is null)
				throw new ArgumentNullException(nameof(stream));

			ImportData(stream, null!);
		}

		/// <summary>
		/// Exports form data to FDF or XFDF file.
		/// </summary>
		/// <param name="path">The path to a file to export form data to.</param>
		/// <remarks>
		/// File format is determined based on file extension (i.e. <see langword="*.fdf"/> for FDF and <see langword="*.xfdf"/> for XFDF).
		/// </remarks>
		public void ExportData(string path) => ExportData(null!, path, DetectFormat(path));

		/// <summary>
		/// Exports form data to FDF or XFDF file.
		/// </summary>
		/// <param name="path">The path to a file to export form data to.</param>
		/// <param name="format">The format to use when exporting form data.</param>
		internal void ExportData(string path, PdfFormDataFormat format) => ExportData(null!, path, format);

		/// <summary>
		/// Exports form data to FDF or XFDF stream.
		/// </summary>
		/// <param name="stream">The stream to export form data to.</param>
		/// <param name="format">The format to use when exporting form data.</param>
		/// <exception cref="ArgumentNullException">When <paramref name="stream"/> is <see langword="null"/>.</exception>
		public void ExportData(Stream stream, PdfFormDataFormat format)
		{
			if (stream is null)
				throw new ArgumentNullException(nameof(stream));

			ExportData(stream, null!, format);
		}

		/// <summary>
		/// Only one of stream and path is used: a null stream means the file at path is opened and
		/// closed inside this call.
		/// </summary>
		[SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "https://github.com/dotnet/roslyn-analyzers/issues/3985")]
		private void ImportData(Stream? stream, string path)
		{
			if (stream is null)
			{
				if (path is null)
					throw new ArgumentNullException(nameof(path));

				// The file stream is disposed when this branch ends, after the import has finished
				// reading it.
				using var fileStream = File.OpenRead(path);
				stream = fileStream;

				PdfFormDataImporter.Create(this, stream, DetectFormat(stream)).ImportData();
			}
			else
			{
				PdfFormDataImporter.Create(this, stream, DetectFormat(stream)).ImportData();
			}
		}

		/// <summary>
		/// The format is sniffed from the first five characters, then the position is restored so
		/// the importer reads from the start of the data. The stream must be seekable.
		/// </summary>
		private static PdfFormDataFormat DetectFormat(Stream stream)
		{
			var position = stream.Position;
			// The reader is not disposed, because disposing it would close the caller's stream.
			// Any characters it buffered past the signature are dropped when the position is
			// reset.
			var reader = new StreamReader(stream, detectEncodingFromByteOrderMarks: true);

			const int signatureLength = 5;
			var buffer = new char[signatureLength];
			// A stream shorter than five characters gives a shorter signature, which matches no
			// prefix and throws InvalidDataException.
			var signature = new string(buffer, 0, reader.Read(buffer, 0, buffer.Length));

			PdfFormDataFormat format;

			if (signature.StartsWith("%FDF-", StringComparison.Ordinal))
				format = PdfFormDataFormat.FDF;
			else if (signature.StartsWith("<?xml", StringComparison.Ordinal) || signature.StartsWith("<xfdf", StringComparison.Ordinal))
				format = PdfFormDataFormat.XFDF;
			else
				throw new InvalidDataException("Stream is not in FDF or XFDF format.");

			stream.Position = position;
			return format;
		}

		/// <summary>
		/// The extension is compared case-insensitively, so "data.XFDF" and "data.xfdf" both give
		/// XFDF. No extension, or any other extension, throws.
		/// </summary>
		private static PdfFormDataFormat DetectFormat(string path)
		{
			var extension = Path.GetExtension(path);
			if (string.IsNullOrEmpty(extension))
				throw new ArgumentException("File extension must be specified in PdfInteractiveForm.ExportData method overload that doesn't accept PdfFormDataFormat parameter. If you don't want to specify file extension use PdfInteractiveForm.ExportData method overload that accepts PdfFormDataFormat parameter.", nameof(path));

			switch (extension.ToUpperInvariant())
			{
				case ".FDF": return PdfFormDataFormat.FDF;
				case ".XFDF": return PdfFormDataFormat.XFDF;
				default: throw new ArgumentException("File extension is either not supported or not recognized. To specify file format explicitly, use PdfInteractiveForm.ExportData method overload that accepts PdfFormDataFormat parameter.", nameof(path));
			}
		}

		private void ExportData(Stream? stream, string path, PdfFormDataFormat format)
		{
			if (stream is null)
			{
				if (path is null)
					throw new ArgumentNullException(nameof(path));

				// File.Create truncates an existing file, and the stream is disposed when the
				// export finishes.
				using var fileStream = File.Create(path);
				stream = fileStream;

				PdfFormDataExporter.Create(this, stream, format).ExportData();
			}
			else
			{
				PdfFormDataExporter.Create(this, stream, format).ExportData();
			}
		}

		#endregion
	}
}
