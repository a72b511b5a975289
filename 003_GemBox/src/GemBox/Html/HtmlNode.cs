/*
 * Abstract base for every HTML node: it tracks the parent link, checks which parent pairings are
 * allowed, and converts a node to and from text. ToString and Save delegate writing to the format
 * writer, and Parse and Load read one node through the format reader.
 */
using System;
using System.IO;
using System.Text;
using GemBox.Html.Internal;

namespace GemBox.Html
{
	internal abstract class HtmlNode
	{
		protected const WriteOptions DefaultOptions = WriteOptions.DisableFormatting;
		
		#region Public methods and properties
		
		public abstract HtmlNodeType NodeType
		{
			get;
		}
		
		public HtmlNode Parent
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Null always detaches. A document can never take a parent, a doctype accepts only a
		/// document, and attribute, CDATA and processing-instruction nodes can never be parents;
		/// any other pairing is accepted.
		/// </summary>
		internal void SetParent(HtmlNode node)
		{
			if(node != null)
			{
				switch(this.NodeType)
				{
					case HtmlNodeType.Document:
						throw new InvalidOperationException("Document cannot have a parent node.");
					case HtmlNodeType.DocumentType:
						if(node.NodeType != HtmlNodeType.Document)
							throw new InvalidOperationException("Document type node can only have a document parent.");
						break;
				}
				
				switch(node.NodeType)
				{
					case HtmlNodeType.Attribute:
					case HtmlNodeType.CData:
					case HtmlNodeType.ProcessingInstruction:
						throw new InvalidOperationException(node.NodeType.ToString() + " node cannot be set as parent.");
				}
			}
			
			this.Parent = node;
		}
		
		public override string ToString()
		{
			using(StringWriter textWriter = new StringWriter())
			{
				// Uses the unformatted option, the same value as DefaultOptions.
				HtmlFormatWriter htmlWriter = new HtmlFormatWriter(textWriter, WriteOptions.DisableFormatting);
				
				htmlWriter.WriteNode(this);
				
				return textWriter.ToString();
			}
		}
		
		#region Save/Load
		
		public void Save(Stream stream, WriteOptions options, Encoding encoding)
		{
			// Disposing the StreamWriter also closes the caller's stream, so the stream cannot be
			// used after Save.
			using(StreamWriter textWriter = new StreamWriter(stream, encoding))
			{
				HtmlFormatWriter htmlWriter = new HtmlFormatWriter(textWriter, options);
				
				htmlWriter.WriteNode(this);
			}
		}
		
		public static HtmlNode Parse(string html)
		{
			using(StringCharReader charReader = new StringCharReader(html))
			{
				HtmlFormatReader reader = new HtmlFormatReader(charReader);
				
				return reader.ReadNode(false);
			}
		}

		public static HtmlNode Load(Stream stream, Encoding encoding)
		{
			using(StreamCharReader charReader = new StreamCharReader(stream, encoding, false))
			{
				HtmlFormatReader reader = new HtmlFormatReader(charReader);

				return reader.ReadNode(false);
			}
		}
		
		#endregion
		
		#endregion
	}
}
