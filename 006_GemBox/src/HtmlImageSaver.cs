/// <summary>
/// Writes the document body when an element begins, and writes image files when the element ends.
/// Files are skipped when there are no images, or when images are embedded and the output is not
/// MHTML. Otherwise the files folder is created if needed, and each image with a non-zero format is
/// written under its file name. Resource URLs join the source path, a resource string and the file
/// name when a source path is set.
/// </summary>
internal sealed class HtmlImageSaver : HtmlExportBase {
	public HtmlImageSaver(GemBox.Document.DocumentModel document, GemBox.Document.HtmlSaveOptions options, XmlContentWriter contentWriter, string path) : base(document, options, contentWriter, path) {
	}
	public override void EndElement() {
	    if (streamResources.Values.Count == 0 || GetOptions().EmbedImages && GetOptions().HtmlType != GemBox.Document.HtmlType.Mhtml) {
		return;
	    }
	    if (!string.IsNullOrEmpty(filesDirectoryPath) && !System.IO.Directory.Exists(filesDirectoryPath)) {
		System.IO.Directory.CreateDirectory(filesDirectoryPath);
	    }
	    foreach (ImageDescriptor image in streamResources.Values) {
		if ((int)image.GetFormat() != 0) {
		    // A null folder path leaves just the file name, which is then relative to the current
		    // directory.
		    using (System.IO.FileStream stream = new System.IO.FileStream(System.IO.Path.Combine(filesDirectoryPath ?? string.Empty, image.GetFileName()), System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
			BigEndianReader2.Write(stream, image.GetData());
		    }
		}
	    }
	}
	public override string GetResourceUrl(ImageDescriptor image) {
	    if (!string.IsNullOrEmpty(filesDirectorySrcPath)) {
		return string.Concat(filesDirectorySrcPath, ResourceStrings.GetString(-1865223420), image.GetFileName());
	    }
	    return image.GetFileName();
	}
	public override void BeginDocument() {
	}
	public override void EndDocument() {
	}
	public override void BeginElement() {
	    WriteBody(writer);
	}
}
