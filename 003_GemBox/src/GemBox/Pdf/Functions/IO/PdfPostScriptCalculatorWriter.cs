/*
 * Writes a calculator operation tree as text into a MemoryStream, then copies the result into the
 * function's PdfStream on dispose. WriteObject dispatches on object type. afterOperator records
 * whether the last token was an operator or a brace, so BeforeOperation can request a line break
 * when NewLineOnOperation is set. Executable arrays are written between braces with their items
 * recursively.
 */
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;
using GemBox.IO;
using GemBox.Binary;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace GemBox.Pdf.Functions.IO
{
	sealed internal class PdfPostScriptCalculatorWriter : PdfWriter
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfPostScriptCalculatorWriterSettings settings;

		/// <summary>
		/// True after an operator or '{', and false after a number. Consecutive numbers and the
		/// operator that follows them therefore stay on one line.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool afterOperator;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfStream postScriptFunctionStream;

		public PdfPostScriptCalculatorWriter(PdfStream postScriptFunctionStream, MemoryStream baseStream, PdfPostScriptCalculatorWriterSettings settings) : base(new NonSeekableByteStreamWriter(baseStream, false), settings)
		{
			this.postScriptFunctionStream = postScriptFunctionStream;
			this.settings = settings;
		}

		public void Write(PdfPostScriptCalculatorOperation operation)
		{
			WriteObject(operation.obj);
		}

		/// <summary>
		/// Object types other than number, name and array emit nothing.
		/// </summary>
		private void WriteObject(PdfBasicObject obj)
		{
			BeforeOperation();
			switch (obj.ObjectType)
			{
			case PdfBasicObjectType.Number:
				WriteNumber((PdfNumber)obj);
				afterOperator = false;
				break;
			case PdfBasicObjectType.Name:
				WriteOperator((PdfName)obj);
				afterOperator = true;
				break;
			case PdfBasicObjectType.Array:
				WriteExecutableArray((PdfArray)obj);
				break;
			}
		}

		private void BeforeOperation()
		{
			if (settings.NewLineOnOperation && afterOperator)
			{
				WriteEndOfLineIfNeeded();
			}
		}

		/// <summary>
		/// Writes the name's raw bytes without a '/' prefix, preceded by a space only when the base
		/// writer needs one.
		/// </summary>
		private void WriteOperator(PdfName value)
		{
			WriteSpaceIfNeeded();
			ByteArraySegment value2 = value.Value;
			for (int i = value2.Offset; i < value2.NextOffset; i++)
			{
				WriteByte(value2.Array[i]);
			}
		}

		/// <summary>
		/// afterOperator is set after '{' so the first item may start a new line. It is set again
		/// before '}' so the closing brace may start a new line too.
		/// </summary>
		private void WriteExecutableArray(PdfArray value)
		{
			OnContainerObjectWriting(value);
			WriteByte(123);
			afterOperator = true;
			for (int i = 0; i < value.Count; i++)
			{
				WriteObject(value[i]);
			}
			afterOperator = true;
			BeforeOperation();
			WriteByte(125);
		}

		/// <summary>
		/// The copy must happen before the MemoryStream is disposed. The IsDisposed check keeps a
		/// second Dispose from copying again.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				CopyDataToStream(BaseStream, postScriptFunctionStream, settings.MinCompressionSize);
				BaseStream.Dispose();
			}

			base.Dispose(disposing: disposing);
		}

		protected override void WriteIndirectObjectReference(PdfIndirectObjectIdentifier value)
		{
			throw new NotSupportedException();
		}

		protected override void WriteStream(PdfStream value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Empty, so the base hook does nothing for executable arrays.
		/// </summary>
		protected override void OnContainerObjectWriting(PdfBasicContainer obj)
		{
		}

		/// <summary>
		/// FlateDecode is added only when the data is longer than minCompressionSize and the stream
		/// has no filters yet. For example, 300 bytes against the default 256 gets compressed,
		/// while exactly 256 bytes does not. Any existing filters are kept as they are.
		/// </summary>
		internal static void CopyDataToStream(Stream dataStream, PdfStream postScriptFunctionStream, int minCompressionSize)
		{
			if (dataStream.Length > minCompressionSize && postScriptFunctionStream.Filters.Count == 0)
			{
				postScriptFunctionStream.Filters.AddFilter(PdfFilterType.FlateDecode);
			}

			// The writer leaves the position at the end, so it is rewound before copying.
			dataStream.Position = 0L;

			// Data is written in decoded form, so the stream's filters apply to it.
			using (Stream stream = postScriptFunctionStream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
			{
				dataStream.CopyTo(stream);
			}

			postScriptFunctionStream.DecodedLength = null;
		}
	}
}
