/*
 * Wraps a text reader, serves VML markup from an in-memory copy, and uses a small state machine in
 * Read to turn each "<br>" into "<br/>".
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using GemBox.Spreadsheet.OpenXml.Reading;
using GemBox.Spreadsheet.OpenXml.Writing;


namespace GemBox.Spreadsheet.OpenXml
{
	internal sealed class VmlDrawingReader : TextReader
	{
		private readonly TextReader reader;

		public VmlDrawingReader(TextReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			// The whole source is consumed here, and all later reads come from the StringReader
			// built below.
			var vmlDrawing = reader.ReadToEnd();

			var closeTagRequired = false;

			// Each v:shape, v:group or v:background start tag is rebuilt from its name and
			// attributes, and ends in "/>" only when the match did.
			vmlDrawing = Regex.Replace(vmlDrawing, @"<v:(shape|group|background)([^>]*?)/?>", m =>
			{
				closeTagRequired = !m.Value.EndsWith("/>");
				return String.Concat("<v:", m.Groups[1].Value, m.Groups[2].Value, closeTagRequired ? "" : "/", ">");
			});

			this.reader = new StringReader(vmlDrawing);
		}

		private string exclusiveString;

		public override int Peek()
		{
			// read exclusive parse mode
			int c = reader.Peek();
			if (exclusiveString == "fo" && c == '>')
				return '/';
			return c;
		}
		public override int Read()
		{
			// read exclusive parse mode
			int c = reader.Peek();
			// After "<br", a '/' is returned without consuming the next '>', so "<br>" reads as
			// '<','b','r','/','>'.
			if (exclusiveString == "fo" && c == '>')
			{
				exclusiveString = null;
				return '/';
			}
			// exclusive parse mode
			if (exclusiveString == null && c == '<')
				exclusiveString = "<";
			else if (exclusiveString == "<" && c == 'b')
				exclusiveString = "ba";
			else if (exclusiveString == "ba" && c == 'r')
				exclusiveString = "fo";
			else
				exclusiveString = null;
			return reader.Read();
		}
	}
}
