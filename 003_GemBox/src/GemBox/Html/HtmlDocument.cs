/*
 * A whole document: a doctype node parented at construction and an html element built on first
 * use, with head and body found among its children or created on demand and then cached. Parse and
 * Load hand a string or stream to a format reader that builds the document with the given resolver
 * and media type. Save writes the tree to a file through the inherited stream Save. The style
 * context is created lazily from the document.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using GemBox.Html.Internal;
using GemBox.Html.Style;

namespace GemBox.Html
{
	internal sealed class HtmlDocument : HtmlNode
	{
		/// <summary>
		/// Cached children; each stays null until first needed, and head and body are searched for
		/// in Html's children before any new element is created.
		/// </summary>
		HtmlElement html;
		HtmlElement head;
		HtmlElement body;
		StyleContext context;
		
		#region Public methods and properties
		
		public HtmlDocument()
			: this(new BasicResourceResolver(null), null)
		{
		}
		
		public HtmlDocument(IResourceResolver resourceResolver, string styleMediaType)
		{
			// The doctype defaults to a plain html declaration, and SetParent accepts only a
			// document as its parent.
			this.DocumentType = new HtmlDocumentType("html");
			this.DocumentType.SetParent(this);
			
			this.ResourceResolver = resourceResolver;
			this.StyleMediaType = styleMediaType;
		}
		
		public override HtmlNodeType NodeType
		{
			get { return HtmlNodeType.Document; }
		}
		
		internal StyleContext Context
		{
			get
			{
				if(this.context == null)
					this.context = new StyleContext(this);
				
				return this.context;
			}
		}
		
		public HtmlDocumentType DocumentType
		{
			get;
		}
		
		public IResourceResolver ResourceResolver
		{
			get;
		}
		
		public string StyleMediaType
		{
			get;
		}
		
		#region html
		
		internal HtmlElement Html
		{
			get
			{
				// Created on first access with this document as parent; it is not added to any
				// node collection, and Nodes yields it directly.
				if(this.html == null)
				{
					this.html = new HtmlElement("html");
					this.html.SetParent(this);
				}
				
				return this.html;
			}
		}
		
		internal bool HasHead
		{
			get
			{
				// Unlike Head, this only searches Html's children and caches a head it finds; it
				// never creates one.
				if(this.head != null)
					return true;
				
				this.head = this.Html.Nodes.GetElementByTag("head");
				
				return this.head != null;
			}
		}
		
		internal bool HasBody
		{
			get
			{
				if(this.body != null)
					return true;
				
				this.body = this.Html.Nodes.GetElementByTag("body");
				
				return this.body != null;
			}
		}
		
		public HtmlElement Head
		{
			get
			{
				if(this.head == null)
				{
					this.head = this.Html.Nodes.GetElementByTag("head");
					
					if(this.head == null)
					{
						this.head = new HtmlElement("head");
						// Inserted at index 0, so a created head comes before any existing
						// children such as body, whereas Body appends at the end.
						this.Html.Nodes.Insert(0, head);
					}
				}
				
				return this.head;
			}
		}
		
		public HtmlElement Body
		{
			get
			{
				if(this.body == null)
				{
					this.body = this.Html.Nodes.GetElementByTag("body");
					
					if(this.body == null)
					{
						this.body = new HtmlElement("body");
						this.Html.Nodes.Add(body);
					}
				}
				
				return this.body;
			}
		}
		
		#endregion
		
		#region Nodes
		
		public IEnumerable<HtmlNode> Nodes
		{
			get
			{
				// Only two children are exposed, the doctype and html, and enumerating them forces
				// Html to be created.
				yield return this.DocumentType;
				yield return this.Html;
			}
		}
		
		#endregion

		#region Save
		
		/// <summary>
		/// Without explicit options, the file is written unformatted in UTF-8, and FileMode.Create
		/// truncates an existing file.
		/// </summary>
		public void Save(string path)
		{
			this.Save(path, WriteOptions.DisableFormatting, Encoding.UTF8);
		}
		
		public void Save(string path, WriteOptions options)
		{
			this.Save(path, options, Encoding.UTF8);
		}
		
		public void Save(string path, WriteOptions options, Encoding encoding)
		{
			using(FileStream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
				this.Save(stream, options, encoding);
		}
		
		#endregion
		
		#region Load
		
		/// <summary>
		/// Hides HtmlNode.Parse, which returns a single node, so this overload returns a whole
		/// document whose resolver has no base address.
		/// </summary>
		public static new HtmlDocument Parse(string html)
		{
			return HtmlDocument.Parse(html, new BasicResourceResolver(null), null);
		}
		
		public static HtmlDocument Parse(string html, IResourceResolver resourceResolver, string mediaType)
		{
			using(StringCharReader charReader = new StringCharReader(html))
			{
				HtmlFormatReader reader = new HtmlFormatReader(charReader);
				
				return reader.ReadDocument(resourceResolver, mediaType);
			}
		}
		
		public static HtmlDocument Load(string path, Encoding encoding)
		{
			return HtmlDocument.Load(path, encoding, null);
		}


		/// <summary>
		/// The resolver gets a base address derived from the path, whereas the stream overloads
		/// pass null.
		/// </summary>
		public static HtmlDocument Load(string path, Encoding encoding, string mediaType)
		{
			// Using FileShare.ReadWrite due to a file lock issue when using a FileSystemWatcher.
			// Related to the note in: http://msdn.microsoft.com/en-us/library/system.io.filesystemwatcher(v=vs.80).aspx

			using(Stream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				return HtmlDocument.Load(stream, encoding, new BasicResourceResolver(HtmlUtility.GetBaseAddress(path)), mediaType);
		}


		public static HtmlDocument Load(Stream stream, Encoding encoding)
		{
			return HtmlDocument.Load(stream, encoding, new BasicResourceResolver(null), null);
		}
		
		public static HtmlDocument Load(Stream stream, Encoding encoding, IResourceResolver resourceResolver, string mediaType)
		{
			using(StreamCharReader charReader = new StreamCharReader(stream, encoding, true))
			{
				HtmlFormatReader reader = new HtmlFormatReader(charReader);

				return reader.ReadDocument(resourceResolver, mediaType);
			}
		}
		
		#endregion
		
		#endregion
	}
}
