/*
 * Describes a resource by name and content type only, and reports itself as not read-only.
 * Loading, format checks, evaluation and transformation all throw NotSupportedException. An
 * instance is therefore usable only for its Name, ContentType and IsReadOnly answers.
 */
using System;
using System.IO;

namespace GemBox.Spreadsheet
{
	internal sealed class ResourceDescriptor : IResourceDescriptor
	{
		private readonly string name;
		private readonly string contentType;

		public ResourceDescriptor(string name, string contentType) {
			this.name = name;
			this.contentType = contentType;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override string Name() {
			return name;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override string ContentType() {
			return contentType;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override bool IsReadOnly() {
			return false;
		}

		public override ChartModel Load(Stream stream) {
			throw new NotSupportedException();
		}

		public override bool CanHandle(ImageFormat format) {
			throw new NotSupportedException();
		}

		public override ContentResult Evaluate(ReadOptions options) {
			throw new NotSupportedException();
		}

		public override Stream Transform(Stream stream, double width, double height, double resolution) {
			throw new NotSupportedException();
		}
	}
}
