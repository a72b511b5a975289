using System;

namespace GemBox.DrawingML
{
	/// <summary>
	/// Provides description of a content type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	internal sealed class ContentTypeDescriptionAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ContentTypeDescriptionAttribute" /> class.
		/// </summary>
		/// <param name="contentType">The MIME content type.</param>
		/// <param name="fileNameExtension">The file extension.</param>
		public ContentTypeDescriptionAttribute(string contentType, string fileNameExtension)
		{
			// FileNameExtension may be null, as the single-argument constructor passes; readers
			// must handle a content type that has no extension.
			this.ContentType = contentType;
			this.FileNameExtension = fileNameExtension;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ContentTypeDescriptionAttribute" /> class.
		/// </summary>
		/// <param name="contentType">The MIME content type.</param>
		public ContentTypeDescriptionAttribute(string contentType)
			: this(contentType, null)
		{
		}

		/// <summary>
		/// Gets the MIME content type.
		/// </summary>
		public string ContentType { get; }

		/// <summary>
		/// Gets the file extension.
		/// </summary>
		public string? FileNameExtension { get; }

		/// <summary>
		/// Gets or sets a value indicating whether the part(s) of this content type should be compressed before adding to an OOXML package.
		/// </summary>
		public bool ShouldCompress { get; set; }

		/// <summary>
		/// Gets or sets an alternative MIME content type beside the default released by Microsoft.
		/// </summary>
		public string? AlternativeContentType { get; set; }
	}
}
