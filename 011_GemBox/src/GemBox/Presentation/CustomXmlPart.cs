using System;
using System.Collections.Generic;

namespace GemBox.Presentation
{
	/// <summary>
	/// Represents a part of a document which is a top-level element that contains the data that will
	/// populate the custom XML data store. A store element contains data that will be serialized to
	/// a custom data store in the document. Also, XML binding information can be added to specified
	/// locations in the document's main document content layer that are bound to specific locations
	/// in the document's XML file stores.
	/// </summary>
	public sealed class CustomXmlPart : PresentationPart
	{
		/// <summary>
		/// One shared empty array is the default. Data is never null, because its setter rejects
		/// null.
		/// </summary>
		private static readonly byte[] dataDefault = Array.Empty<byte>();

		/// <summary>
		/// This is null while the part is detached. GetDocument dereferences it, so it needs the
		/// part to be in a collection.
		/// </summary>
		private CustomXmlPartCollection ownerCollection;
		private byte[] data;
		private CustomXmlData content = new CustomXmlData();

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomXmlPart"/> class.
		/// </summary>
		internal CustomXmlPart() : base()
		{
			this.data = dataDefault;
		}

		internal CustomXmlPartCollection GetOwnerCollection() => this.ownerCollection;

		internal void SetOwnerCollection(CustomXmlPartCollection ownerCollection)
		{
			this.ownerCollection = ownerCollection;
		}

		internal CustomXmlData GetContent() => this.content;

		internal void SetContent(CustomXmlData content)
		{
			this.content = content;
		}

		internal IList<string> GetKeys() => this.GetContent().GetKeys();

		private void SetKeys(IList<string> keys)
		{
			this.GetContent().SetKeys(keys);
		}

		internal string XmlText
		{
			get => this.GetContent().GetXmlText();
			set => this.GetContent().SetXmlText(value);
		}

		/// <summary>
		/// Gets or sets the string representation of the contained XML content.
		/// </summary>
		/// <remarks>
		/// The content is a custom XML part that typically contains application-specific data. An empty array is the default value.
		/// </remarks>
		/// <exception cref="ArgumentNullException">If is being set to <b>null</b>.</exception>
		public byte[] Data
		{
			get => this.data;
			set => this.data = value ?? throw new ArgumentNullException();
		}

		internal CustomXmlPart Clone()
		{
			// The clone gets its own key list and its own byte array, so later edits to either
			// part do not reach the other. The clone starts without an owner.
			var result = new CustomXmlPart() { XmlText = this.XmlText };

			result.SetKeys(new List<string>(this.GetKeys()));
			result.Data = (byte[])this.Data.Clone();

			return result;
		}


		#region PresentationPart implementation

		PresentationDocument PresentationPart.GetDocument() => this.GetOwnerCollection().GetDocument();

		/// <summary>
		/// This creates only a blank part with no owner. The contents are copied by CopyTo.
		/// </summary>
		PresentationPart PresentationPart.DeepClone(object cloneContext) => new CustomXmlPart();

		void PresentationPart.CopyTo(PresentationPart copyFrom, CloneContext cloneContext)
		{
			var copyFromCustomXMLPart = (CustomXmlPart)copyFrom;

			this.XmlText = copyFromCustomXMLPart.XmlText;
			this.SetKeys(new List<string>(copyFromCustomXMLPart.GetKeys()));
			// The data array is cloned, so the two parts never share a buffer.
			this.Data = (byte[])copyFromCustomXMLPart.Data.Clone();
		}
		#endregion
	}
}
