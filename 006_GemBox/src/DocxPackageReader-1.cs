/*
 * Reads the comments part, the comment-reply part and a group's style markup into the document
 * model, using small nested reader objects whose fields the outer DocxPackageReader sets before
 * each parse. Each stream loader hands its stream to XmlNode.agii with a node callback, and that
 * callback walks the root's children. CommentsReader and CommentReplyReader share one
 * id-to-comment dictionary, so the comments part has to be read first; otherwise no reply can find
 * its comment. ChartPartReader only forwards its stream to the outer reader's custom XML handling
 * under the part name stored in awfo.
 */
using System;
using System.Globalization;
using System.IO;
using GemBox.Document;

internal sealed partial class DocxPackageReader
{
	private sealed partial class CommentsReader
	{
		public CommentsReader() { }

		internal void LoadCommentsStream(Stream stream)
		{
			// The delegate is created once and kept in awfd, so repeated loads reuse the same
			// callback instead of allocating a new one.
			XmlNode.agii(stream, awfd ?? (awfd = new Action<XmlNode>(this.ReadCommentNodes)));
		}

		internal void ReadCommentNodes(XmlNode node)
		{
			// One CommentReader is built per comments part and reused for every child element
			// below.
			var reader = new CommentReader(this.awfb.awdx, StringTable.bhao(-1629942144));

			using (XmlNodeEnumerator children = node.agil().bozd())
			{
				while (children.MoveNext())
				{
					Comment comment = reader.bntb(children.Current);

					// Every paragraph of the comment is indexed by its bzul() value, the number
					// that CommentReplyReader later matches against reply ids. Blocks that are not
					// paragraphs get no entry, and a repeated key is overwritten by the later
					// comment.
					foreach (Block block in comment.Blocks)
					{
						Paragraph paragraph = block as Paragraph;

						if (paragraph != null)
							this.awfc[paragraph.bzul()] = comment;
					}

					// The comment is added to the document even if it contains no paragraphs, so
					// it is kept but cannot be found by the reply pass.
					this.awfb.GetDocument().Comments.bxxx(comment);
				}
			}
		}
	}

	private sealed partial class ObjectsReader
	{
		public ObjectsReader() { }
	}

	private sealed partial class CommentReplyReader
	{
		public CommentReplyReader() { }

		internal void LoadReplyStream(Stream stream)
		{
			XmlNode.agii(stream, awfi ?? (awfi = new Action<XmlNode>(this.ReadReplyNodes)));
		}

		internal void ReadReplyNodes(XmlNode node)
		{
			using (XmlNodeEnumerator children = node.agil().bozd())
			{
				while (children.MoveNext())
				{
					XmlNode item = children.Current;

					// The id is parsed as hexadecimal with the invariant culture, so "1A2B"
					// becomes 6699. If the attribute is missing or is not hex, int.Parse throws
					// and the rest of the reply part is not read.
					int id = int.Parse(item[StringTable.bhao(-1629881617)],
						NumberStyles.HexNumber,
						CultureInfo.InvariantCulture);

					Comment comment;

					// Reply entries whose id matches no paragraph from the comments pass, or
					// matches a null entry, are skipped and leave the document unchanged.
					if (this.awfh.TryGetValue(id, out comment) && null != comment)
					{
						comment.Resolved = item.agii(StringTable.bhao(-1629943772), false);

						Comment parent;
						// ReplyTo is set only when the parent attribute is present and its hex id
						// is in the dictionary. An unknown parent leaves ReplyTo as it was.
						if (item[StringTable.bhao(-1629943761)] != null
							&& this.awfh.TryGetValue(int.Parse(item[StringTable.bhao(-1629943761)],
								NumberStyles.HexNumber,
								CultureInfo.InvariantCulture), out parent))
							comment.ReplyTo = parent;
					}
				}
			}
		}
	}

	private sealed partial class TemplateReader
	{
		public TemplateReader() { }
	}

	private sealed partial class ChartPartReader
	{
		public ChartPartReader() { }

		internal void LoadChartStream(Stream stream)
		{
			// Passes the stream to ReadCustomXmlPart on the outer reader, which stores the data
			// under the part name held in awfo.
			this.awfp.ReadCustomXmlPart(this.awfo, stream);
		}
	}

	private sealed partial class RelationshipsReader
	{
		public RelationshipsReader() { }
	}

	private sealed partial class StyleReader
	{
		public StyleReader() { }

		/// <summary>
		/// Walks three levels of elements and matches each one by name. Only the first matching
		/// second-level element is processed, and the return that follows it ends the whole walk.
		/// Its children go to bwvr with their markup or to bwvs with their text, according to their
		/// name, and the target is the NoteGroup held in awfx.
		/// </summary>
		internal void ReadStyleNodes(XmlNode node)
		{
			using (XmlNodeEnumerator relationships = node.agil().bozd())
			{
				while (relationships.MoveNext())
				{
					XmlNode relationship = relationships.Current;

					if (relationship.agii() == StringTable.bhao(-1629645786))
					{
						using (XmlNodeEnumerator rels = relationship.agil().bozd())
						{
							while (rels.MoveNext())
							{
								XmlNode rel = rels.Current;

								if (rel.agii() == StringTable.bhao(-1629645716))
								{
									using (XmlNodeEnumerator items = rel.agil().bozd())
									{
										while (items.MoveNext())
										{
											XmlNode item = items.Current;
											string name = item.agii();

											if (name == StringTable.bhao(-1629539417))
												this.awfx.bwvr(item.agim());
											else if (name == StringTable.bhao(-1629645358))
												this.awfx.bwvs(item.agio());
										}
									}

									return;
								}
							}
						}
					}
				}
			}
		}
	}
}
