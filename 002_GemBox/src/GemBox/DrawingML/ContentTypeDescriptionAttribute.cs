/*
 * Attribute for a single field that pairs a content type string with an optional file name
 * extension. The one-argument constructor leaves the extension null. ShouldCompress and
 * AlternativeContentType are optional named settings.
 */
using System;

namespace GemBox.DrawingML
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	internal sealed class ContentTypeDescriptionAttribute : Attribute
	{
		public ContentTypeDescriptionAttribute(string contentType, string? fileNameExtension) : base()
		{
			ContentType = contentType;
			FileNameExtension = fileNameExtension;
		}

		public ContentTypeDescriptionAttribute(string contentType) : this(contentType, null)
		{
		}

		public string ContentType { get; }

		public string? FileNameExtension { get; }

		public bool ShouldCompress { get; set; }

		public string? AlternativeContentType { get; set; }
	}
}
