/*
 * Declares how FormattedText2 content is loaded from a file path or a Stream: Load returns one
 * result and LoadAll returns a sequence. Each form comes with and without a CultureInfo, and with
 * and without an out parameter that also passes back FontDescriptor data. The interface also
 * inherits the members of IResourceLookup.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// Provides an interface for loading content from a path or a stream.
/// </summary>
internal interface IDocumentLoader : IResourceLookup {

	FormattedText2 Load(string path);

	FormattedText2 Load(string path, out FontDescriptor descriptor);

	FormattedText2 Load(Stream stream);

	FormattedText2 Load(Stream stream, out FontDescriptor descriptor);

	IEnumerable<FormattedText2> LoadAll(string path);

	/// <summary>
	/// Here the descriptors come back as their own sequence, separate from the returned results.
	/// </summary>
	IEnumerable<FormattedText2> LoadAll(string path, out IEnumerable<FontDescriptor> descriptors);

	IEnumerable<FormattedText2> LoadAll(Stream stream);

	IEnumerable<FormattedText2> LoadAll(Stream stream, out IEnumerable<FontDescriptor> descriptors);

	FormattedText2 Load(string path, CultureInfo culture);

	FormattedText2 Load(string path, CultureInfo culture, out FontDescriptor descriptor);

	FormattedText2 Load(Stream stream, CultureInfo culture);

	FormattedText2 Load(Stream stream, CultureInfo culture, out FontDescriptor descriptor);

	IEnumerable<FormattedText2> LoadAll(string path, CultureInfo culture);

	IEnumerable<FormattedText2> LoadAll(string path, CultureInfo culture, out IEnumerable<FontDescriptor> descriptors);

	IEnumerable<FormattedText2> LoadAll(Stream stream, CultureInfo culture);

	IEnumerable<FormattedText2> LoadAll(Stream stream, CultureInfo culture, out IEnumerable<FontDescriptor> descriptors);
}
