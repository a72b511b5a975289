/*
 * Holds more nested readers for the package reader. They fill a NoteGroup's properties, build a
 * CustomXmlPart from its item-properties XML, hand the streams of pending custom parts to their
 * CustomPart, and load the footnote and endnote parts. Each reader works on fields that the outer
 * reader sets before it starts a parse. CustomXmlLoader creates a fresh CustomXmlPartReader bound
 * to its part for each stream, so the Id and schema list go to the part being loaded at that
 * moment.
 */
using System;
using System.IO;
using GemBox.Document;

internal sealed partial class DocxPackageReader
{
	private sealed partial class ColorSchemeReader
	{
		public ColorSchemeReader() { }
	}

	private sealed partial class CustomPropertyReader
	{
		public CustomPropertyReader() { }

		/// <summary>
		/// Only children with one fixed element name are used; each passes one attribute value to
		/// bwvo on the NoteGroup in awgd. Other children are ignored.
		/// </summary>
		internal void ReadPropertyNodes(XmlNode node)
		{
			using (XmlNodeEnumerator children = node.agil().bozd())
			{
				while (children.MoveNext())
				{
					XmlNode child = children.Current;

					if (child.agii() == StringTable.bhao(-1629678758))
						this.awgd.bwvo(child[StringTable.bhao(-1629539353)]);
				}
			}
		}
	}

	private sealed partial class CustomXmlPartReader
	{
		public CustomXmlPartReader() { }

		internal void ReadCustomXmlPartNodes(XmlNode node)
		{
			// The root element must have the expected name; any other root throws
			// InvalidOperationException, and the message includes the expected name and the actual
			// name.
			if (node.agii() != StringTable.bhao(-1629943742))
				throw new InvalidOperationException(StringFormatter.xka(StringTable.bhao(-1629943742), node.agii()));

			awgf.Id = node[StringTable.bhao(-1629943690)];

			// When the id attribute is missing or empty, a new GUID formatted with a fixed format
			// string is used instead, so the part always ends up with a non-empty Id.
			if (String.IsNullOrEmpty(awgf.Id))
				awgf.Id = Guid.NewGuid().ToString(StringTable.bhao(-1629650642));

			using (XmlNodeEnumerator children = node.agil().bozd())
			{
				while (children.MoveNext())
				{
					XmlNode child = children.Current;

					// Schema references are collected only from the first child with the matching
					// name, and the return that follows ends the scan. A second such child would
					// be ignored.
					if (child.agii() == StringTable.bhao(-1629943709))
					{
						using (XmlNodeEnumerator schemas = child.agil().bozd())
						{
							while (schemas.MoveNext())
							{
								XmlNode child2 = schemas.Current;

								if (child2.agii() == StringTable.bhao(-1629943404))
									awgf.Schemas.Add(child2[StringTable.bhao(-1629526934)]);
							}
						}

						return;
					}
				}
			}
		}
	}

	private sealed partial class EmbeddedPackageReader
	{
		public EmbeddedPackageReader() { }
	}

	private sealed partial class PendingPartReader
	{
		public PendingPartReader() { }

		internal void AddPendingPart(Stream stream)
		{
			// Gives the stream of the package part to the CustomPart paired with it in awgk.
			// CollectUnsupportedParts uses this only for cached parts whose ndk() is still null.
			this.awgk.Value.ndh(stream);
		}
	}

	private sealed partial class RelationshipMapReader
	{
		public RelationshipMapReader() { }
	}

	private sealed partial class NoteReader
	{
		public NoteReader() { }

		internal void LoadNoteStream(Stream stream)
		{
			// The callback awgu is bound once and kept in awgt, the same caching pattern the
			// comment readers use.
			XmlNode.agii(stream, awgt ?? (awgt = new Action<XmlNode>(this.awgu)));
		}
	}

	private sealed partial class CustomXmlLoader
	{
		public CustomXmlLoader() { }

		internal void LoadPartStream(Stream stream)
		{
			// Used when the custom XML part has a relationship to its properties part.
			XmlNode.agii(stream, DocxPackageReader.CreateCustomXmlPartReader(awgv));
		}

		internal void LoadFallbackStream(Stream stream)
		{
			// Used when the part has no relationships and its properties part name is derived from
			// its file name instead. The work is the same as in LoadPartStream.
			XmlNode.agii(stream, DocxPackageReader.CreateCustomXmlPartReader(awgv));
		}
	}
}
