/*
 * Turns the XML shape tree of a presentation part into drawing objects, recursing from a group
 * through ReadDrawing into shapes, connectors, pictures, graphic frames, media and text bodies.
 * Each reader walks its element's children once and dispatches on prefix and local name, ignoring
 * anything it does not match. The instance carries shared state through a read: visualDrawings
 * resolves connector targets, bwzm queues connections whose target is not yet known, currentPart
 * is set only while an embedded group part is parsed, and pendingChanges collects entries for the
 * owner slide object. When abli() returns true, several readers keep unrecognized XML by passing
 * it to ablj.
 */
namespace GemBox.Presentation;

internal abstract partial class ShapeTreeReader : ReaderBase
{
	/// <summary>
	/// Created only when abli() is true at construction, so it stays null otherwise;
	/// FlushPendingChanges checks for that.
	/// </summary>
	protected readonly EntryIndex pendingChanges;

	/// <summary>
	/// Non-null only while ReadEmbeddedGroup parses an embedded slide part; GetPart exposes it
	/// during that window and null at all other times.
	/// </summary>
	private NodeItem currentPart;

	/// <summary>
	/// Map from shape id to drawing, used by TryConnect to find connector targets; it is only
	/// assigned through SetVisualDrawings.
	/// </summary>
	private System.Collections.Generic.IDictionary<uint, VisualDrawing> visualDrawings;

	#region Constructor

	/// <summary>
	/// The base receives writer and part; the only extra work is creating pendingChanges when
	/// abli() holds.
	/// </summary>
	protected ShapeTreeReader(PresentationWriter writer, NodeItem part)
		: base(writer, part)
	{
		if (abli())
		{
			this.pendingChanges = new EntryIndex();
		}
	}

	#endregion

	/// <summary>
	/// Shared lookup from each lock attribute name to its DrawingLocks value, one entry per lock
	/// kind, fourteen in all; it is static, so every reader instance uses the same dictionary.
	/// </summary>
	internal static readonly System.Collections.Generic.IDictionary<string, DrawingLocks> LockNames = new System.Collections.Generic.Dictionary<string, DrawingLocks>()
	{
		{ StringTable.bvwc(-1060858128), DrawingLocks.Grouping },
		{ StringTable.bvwc(-1060935472), DrawingLocks.Ungrouping },
		{ StringTable.bvwc(-1060935642), DrawingLocks.Selection },
		{ StringTable.bvwc(-1060935627), DrawingLocks.Rotation },
		{ StringTable.bvwc(-1060869590), DrawingLocks.AspectRatio },
		{ StringTable.bvwc(-1060935671), DrawingLocks.Position },
		{ StringTable.bvwc(-1060935650), DrawingLocks.Size },
		{ StringTable.bvwc(-1060935571), DrawingLocks.ShapePoints },
		{ StringTable.bvwc(-1060935560), DrawingLocks.AdjustHandles },
		{ StringTable.bvwc(-1060869366), DrawingLocks.Arrowheads },
		{ StringTable.bvwc(-1060935610), DrawingLocks.ShapeType },
		{ StringTable.bvwc(-1060935250), DrawingLocks.Text },
		{ StringTable.bvwc(-1060935233), DrawingLocks.DescendantSelection },
		{ StringTable.bvwc(-1060935287), DrawingLocks.Cropping }
	};

	/// <summary>
	/// Returns whatever SetVisualDrawings last stored; TryConnect dereferences it without a null
	/// check, so the map must be set before any connector is read.
	/// </summary>
	protected System.Collections.Generic.IDictionary<uint, VisualDrawing> GetVisualDrawings()
	{
		return this.visualDrawings;
	}

	private void SetVisualDrawings(System.Collections.Generic.IDictionary<uint, VisualDrawing> drawings)
	{
		this.visualDrawings = drawings;
	}

	/// <summary>
	/// Overrides the base part accessor so code reached from ReadEmbeddedGroup sees the embedded
	/// part rather than null.
	/// </summary>
	public override NodeItem GetPart()
	{
		return this.currentPart;
	}

	/// <summary>
	/// Every drawing, run, field and line break built here is constructed with this object as its
	/// owner, so subclasses must return it before reading starts.
	/// </summary>
	protected abstract SlideObject GetSlideObject();

	protected SlideObject GetOwnerSlideObject() => GetSlideObject();

	/// <summary>
	/// Hands the collected entries to the owner slide object's cdsx, but only when abli() created
	/// the index and something was added; an empty or absent index is a no-op.
	/// </summary>
	protected void FlushPendingChanges()
	{
		if (this.pendingChanges != null && this.pendingChanges.HasEntries())
		{
			GetOwnerSlideObject().cdsx(this.pendingChanges);
		}
	}

	/// <summary>
	/// Entry point for reading a group element; subclasses may override it, and
	/// GroupContext.ReadChildShape calls it for embedded groups.
	/// </summary>
	protected virtual GroupShape ReadGroup(XmlElementNode element) => ReadGroupShape(element);

	/// <summary>
	/// Builds a group from one element: non-visual properties and one header element configure the
	/// group itself, while every other recognized child becomes a drawing appended in document
	/// order. Nested groups come back through ReadDrawing, so the recursion depth follows the XML
	/// nesting.
	/// </summary>
	private GroupShape ReadGroupShape(XmlElementNode element)
	{
		GroupShape group;
		XmlElementNode child;
		Drawing drawing;
		string prefix, name;
		NameRecord nameRecord = element.bvwu();
		// Compares the element's own local name, not a child's, so the flag tells bpnb whether
		// this group is the top-level tree.
		bool isShapeTree = nameRecord.GetName() == StringTable.bvwc(-1060858951);

		group = new GroupShape(GetOwnerSlideObject());

		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				child = children.Current;
				drawing = null;
				nameRecord = child.bvwu();
				prefix = nameRecord.GetPrefix();
				// Children under two prefixes are handled by name; a child under a third prefix
				// goes to bxaw; any other prefix is ignored.
				if (prefix == StringTable.bvwc(-1060680484) || prefix == StringTable.bvwc(-1060936967))
				{
					nameRecord = child.bvwu();
					name = nameRecord.GetName();
					if (name == StringTable.bvwc(-1060858564))
					{
						ReadGroupNonVisualProperties(child, group);
					}
					else if (name == StringTable.bvwc(-1060858608))
					{
						// One further local name is skipped on purpose, leaving drawing null so
						// nothing is added for it.
						HeaderFooterReader.bpnb(child, group, isShapeTree, this);
					}
					else if (name != StringTable.bvwc(-1060935485))
					{
						drawing = ReadDrawing(child);
					}
				}
				else if (prefix == StringTable.bvwc(-1060937127))
				{
					drawing = bxaw(child);
				}

				// Readers may return null (for example bxaw), and such children are silently
				// dropped instead of adding an empty slot.
				if (drawing != null)
				{
					group.Drawings.Add(drawing);
				}
			}
		}

		return group;
	}

	/// <summary>
	/// Dispatches on the local name alone, with no prefix check; a name that matches none of the
	/// six known kinds still produces an UnknownDrawing, so this method never returns null itself.
	/// </summary>
	private Drawing ReadDrawing(XmlElementNode element)
	{
		string name = element.bvwu().GetName();

		if (name == StringTable.bvwc(-1060869815))
			return bwzx(element);
		if (name == StringTable.bvwc(-1060858584))
			return ReadGroupShape(element);
		if (name == StringTable.bvwc(-1060858194))
			return bwzy(element);
		if (name == StringTable.bvwc(-1060869837))
			return ReadConnector(element);
		if (name == StringTable.bvwc(-1060869132))
			return ReadPicture(element);
		if (name == StringTable.bvwc(-1061158882))
			return bxau(element);

		return ReadUnknownDrawing(element);
	}

	/// <summary>
	/// Finds the first child with the matching prefix and name and delegates to ReadGraphicData; if
	/// none exists the frame has no content and no fallback is requested.
	/// </summary>
	private object ReadGraphicFrameContent(XmlElementNode element, out bool useFallback)
	{
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1060680867))
				{
					if (child.bvwu().GetName() == StringTable.bvwc(-1060858335))
					{
						return ReadGraphicData(child, out useFallback);
					}
				}
			}
		}

		useFallback = false;
		return null;
	}

	/// <summary>
	/// Chooses the content reader from the uri attribute. For the table and OLE branches only the
	/// first child is read, because the loop returns on its first pass; with no children they
	/// return null.
	/// </summary>
	private object ReadGraphicData(XmlElementNode element, out bool useFallback)
	{
		string uri = element[StringTable.bvwc(-1060858317)];

		if (uri == StringTable.bvwc(-1060858363))
		{
			useFallback = false;
			using (XmlNodeEnumerator children = element.bvxe())
			{
				while (children.MoveNext())
				{
					return ReadTable(children.Current);
				}
			}
			return null;
		}

		if (uri == StringTable.bvwc(-1060869577))
		{
			useFallback = false;
			using (XmlNodeEnumerator children = element.bvxe())
			{
				while (children.MoveNext())
				{
					return ReadOleObject(children.Current);
				}
			}
			return null;
		}

		if (uri == StringTable.bvwc(-1060937045))
		{
			// Charts ask for the fallback drawing exactly when ChartEngine.bwbc() is false, so the
			// caller can use the alternate representation.
			useFallback = !ChartEngine.bwbc();
			return ReadChartData(element);
		}

		// This branch and the final one keep content only when abli() is true; otherwise the frame
		// ends up with null content.
		if (uri == StringTable.bvwc(-1061158792))
		{
			useFallback = false;
			if (!abli())
			{
				return null;
			}
			return ReadEmbeddedGroup(element);
		}

		useFallback = false;
		if (!abli())
		{
			return null;
		}
		return ablj(element, true);
	}

	/// <summary>
	/// Reads an embedded group by locating its slide part, parsing that part's XML with
	/// GroupContext as the callback, and returning the gfr holding both the raw data and the parsed
	/// shape.
	/// </summary>
	private gfr ReadEmbeddedGroup(XmlElementNode element)
	{
		ShapeTreeReader.GroupContext context = new ShapeTreeReader.GroupContext();
		context.owner = this;
		context.group = new gfr();

		context.group.SetDocument(ablj(element, true));
		// When no matching part is found the slide is null, and the group keeps only the raw data
		// from ablj.
		context.group.SetSlide(FindEmbeddedPart(context.group.GetDocument()));

		if (context.group.GetSlide() != null)
		{
			// Looks the part up by the slide's identifier and stores it in currentPart before
			// parsing, so GetPart reports it while child shapes are read.
			this.currentPart = bkwz().GetSource().bjdq()[context.group.GetSlide().arwt().arsp()];

			byte[] data = this.currentPart.__n5fe0d31754b911e17f20992c();

			// The same byte array is given to the part's node and then parsed, so both see
			// identical content.
			bkwz().GetNode(this.currentPart).arsx(data);

			using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data))
			{
				XmlElementNode.bvwr(stream, context.ReadChildShape, null, null);
			}

			// Cleared after parsing so later reads of GetPart return null again.
			this.currentPart = null;
		}

		return context.group;
	}

	/// <summary>
	/// Each candidate's identifier is parsed as an integer from its fourth character on, and the
	/// relationship ids built from index + 1 and index + 2 are tried in that order; only a
	/// reference with the expected type is accepted. For a tail of 4, suffixes 5 then 6 are looked
	/// up.
	/// </summary>
	private EmbeddedPart FindEmbeddedPart(GraphicFrameData data)
	{
		foreach (EmbeddedPart part in data.bkno())
		{
			int index;
			// A tail that is not an integer ends the whole search with null, without trying later
			// candidates.
			if (!int.TryParse(part.arwo().Substring(3), out index))
			{
				return null;
			}

			PartReference reference;

			if (abab().aprs().arzq(StringTable.bvwc(-1060852043) + (index + 1).ToString(), out reference)
				&& reference.nau() == StringTable.bvwc(-1061158465))
			{
				return ablm(reference);
			}

			if (abab().aprs().arzq(StringTable.bvwc(-1060852043) + (index + 2).ToString(), out reference)
				&& reference.nau() == StringTable.bvwc(-1061158465))
			{
				return ablm(reference);
			}
		}

		return null;
	}

	/// <summary>
	/// Reads table properties, the column grid and rows in document order, sharing one
	/// TableSpanTracker with the row reader so merged cells can be resolved.
	/// </summary>
	private GemBox.Presentation.Tables.Table ReadTable(XmlElementNode element)
	{
		GemBox.Presentation.Tables.Table table = new GemBox.Presentation.Tables.Table(false, null);
		ShapeTreeReader.TableSpanTracker tracker = new ShapeTreeReader.TableSpanTracker(table);

		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;
				NameRecord nameRecord = child.bvwu();
				if (nameRecord.GetPrefix() == StringTable.bvwc(-1060680867))
				{
					nameRecord = child.bvwu();
					string name = nameRecord.GetName();

					if (name == StringTable.bvwc(-1060858276))
					{
						bxae(child, table);
					}
					else if (name == StringTable.bvwc(-1060858288))
					{
						// The tracker is reset right after the grid is read because its per-column
						// counters are sized from table.Columns.Count; a row met before the grid
						// would find no counters.
						ReadTableGrid(child, table);
						tracker.Reset();
					}
					else if (name == StringTable.bvwc(-1060857932))
					{
						// bxah receives the tracker so each row is read against the spans of the
						// rows above it.
						table.Rows.Add(bxah(child, tracker));
					}
				}
			}
		}

		return table;
	}

	/// <summary>
	/// Adds one column per matching grid child, in document order, so column indexes follow the
	/// XML.
	/// </summary>
	private static void ReadTableGrid(XmlElementNode element, GemBox.Presentation.Tables.Table table)
	{
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1060680867))
				{
					if (child.bvwu().GetName() == StringTable.bvwc(-1060857946))
					{
						table.Columns.Add(bxag(child));
					}
				}
			}
		}
	}

	/// <summary>
	/// Dispatches on the element's prefix; for any other prefix the raw XML is kept through ablj
	/// only when abli() is true, otherwise null is returned.
	/// </summary>
	private OleObject ReadOleObject(XmlElementNode element)
	{
		string prefix = element.bvwu().GetPrefix();

		if (prefix == StringTable.bvwc(-1060937127))
			return bxal(element);
		if (prefix == StringTable.bvwc(-1060680484))
			return bxan(element);

		if (!abli())
		{
			return null;
		}

		return new OleObject
		{
			cfzt = ablj(element, true)
		};
	}

	/// <summary>
	/// Picks an OLE object from alternate content: each accepted choice branch reads its first
	/// child with bxan, and a fallback branch is used only if no choice produced an object.
	/// </summary>
	private OleObject ReadAlternateOleObject(XmlElementNode element)
	{
		OleObject ole = null;

		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;
				NameRecord nameRecord = child.bvwu();
				if (nameRecord.GetPrefix() == StringTable.bvwc(-1060937127))
				{
					nameRecord = child.bvwu();
					string name = nameRecord.GetName();

					if (name == StringTable.bvwc(-1060936709))
					{
						// A choice whose required attribute resolves through bvxd to the rejected
						// value is skipped entirely.
						if (child.bvxd(child[StringTable.bvwc(-1060936760)]) == StringTable.bvwc(-1060866992))
						{
							continue;
						}

						using (XmlNodeEnumerator choiceChildren = child.bvxe())
						{
							while (choiceChildren.MoveNext())
							{
								ole = bxan(choiceChildren.Current);
								break;
							}
						}
					}
					else if (name == StringTable.bvwc(-1060936737))
					{
						if (ole == null)
						{
							using (XmlNodeEnumerator fallbackChildren = child.bvxe())
							{
								while (fallbackChildren.MoveNext())
								{
									ole = bxan(fallbackChildren.Current);
									break;
								}
							}
						}
					}
				}
			}
		}

		return ole;
	}

	/// <summary>
	/// Leaves value null when no unprefixed attribute has the wanted name; if several match, the
	/// last one read wins.
	/// </summary>
	private static void ReadUnprefixedAttribute(XmlElementNode element, out string value)
	{
		value = null;

		using (ItemEnumerator attributes = element.bvww().kzy())
		{
			while (attributes.MoveNext())
			{
				daz attribute = attributes.Current;

				if (attribute.akvk().GetPrefix() == null && attribute.akvk().GetName() == StringTable.bvwc(-1060869246))
				{
					value = attribute.akvl();
				}
			}
		}
	}

	/// <summary>
	/// Keeps raw chart XML via ablj unless ChartEngine.bwbc() is true and abli() is false, in which
	/// case null is returned.
	/// </summary>
	private GraphicFrameData ReadChartData(XmlElementNode element)
	{
		if (ChartEngine.bwbc() && !abli())
		{
			return null;
		}

		return ablj(element, true);
	}

	/// <summary>
	/// Fills a connector from its non-visual properties, a shape-properties child handed to bpna
	/// and a style read by bpns, looking at children under two prefixes only.
	/// </summary>
	private Connector ReadConnector(XmlElementNode element)
	{
		Connector connector = new Connector(GetOwnerSlideObject());
		EntryIndex entries = abli() ? new EntryIndex() : null;

		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;
				NameRecord nameRecord = child.bvwu();
				// Children whose prefix is neither of the two accepted ones are skipped.
				if (!(nameRecord.GetPrefix() == StringTable.bvwc(-1060680484)))
				{
					nameRecord = child.bvwu();
					if (!(nameRecord.GetPrefix() == StringTable.bvwc(-1060936967)))
					{
						continue;
					}
				}

				nameRecord = child.bvwu();
				string name = nameRecord.GetName();

				if (name == StringTable.bvwc(-1060869881))
				{
					ReadConnectorNonVisualProperties(child, connector);
				}
				else if (name == StringTable.bvwc(-1060869467))
				{
					HeaderFooterReader.bpna(child, connector, this);
				}
				else if (name == StringTable.bvwc(-1060866757))
				{
					connector.ccsb(HeaderFooterReader.bpns(child));
				}
			}
		}

		// entries is created when abli() holds but nothing in this loop adds to it, so cckn runs
		// only if something else did.
		if (abli() && entries.HasEntries())
		{
			connector.cckn(entries);
		}

		return connector;
	}

	/// <summary>
	/// Same pattern as ReadConnector, with an extra child whose result from bpnp is stored in
	/// picture.cdfp.
	/// </summary>
	private Picture ReadPicture(XmlElementNode element)
	{
		Picture picture = new Picture(GetOwnerSlideObject());
		EntryIndex entries = abli() ? new EntryIndex() : null;

		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;
				NameRecord nameRecord = child.bvwu();
				if (!(nameRecord.GetPrefix() == StringTable.bvwc(-1060680484)))
				{
					nameRecord = child.bvwu();
					if (!(nameRecord.GetPrefix() == StringTable.bvwc(-1060936967)))
					{
						continue;
					}
				}

				nameRecord = child.bvwu();
				string name = nameRecord.GetName();

				if (name == StringTable.bvwc(-1060869170))
				{
					ReadPictureNonVisualProperties(child, picture);
				}
				else if (name == StringTable.bvwc(-1060859469))
				{
					picture.cdfp = HeaderFooterReader.bpnp(child, this);
				}
				else if (name == StringTable.bvwc(-1060869467))
				{
					HeaderFooterReader.bpna(child, picture, this);
				}
				else if (name == StringTable.bvwc(-1060866757))
				{
					picture.ccsb(HeaderFooterReader.bpns(child));
				}
			}
		}

		if (abli() && entries.HasEntries())
		{
			picture.cckn(entries);
		}

		return picture;
	}

	/// <summary>
	/// Wraps the element's raw XML from ablj so a drawing of an unrecognized kind is kept rather
	/// than dropped.
	/// </summary>
	private UnknownDrawing ReadUnknownDrawing(XmlElementNode element)
	{
		return new UnknownDrawing(GetOwnerSlideObject())
		{
			Data = ablj(element, true)
		};
	}

	/// <summary>
	/// Resolves alternate content to one visual drawing: accepted choice branches are read first,
	/// and the fallback is consulted if no visual drawing was found. When the choice produced a
	/// GraphicFrame whose content is GraphicFrameData, the fallback drawing is instead stored in
	/// frame.cfzq, so a chart frame keeps its alternate picture.
	/// </summary>
	private Drawing ReadAlternateContent(XmlElementNode element)
	{
		Drawing drawing = null;

		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;
				NameRecord nameRecord = child.bvwu();
				if (nameRecord.GetPrefix() == StringTable.bvwc(-1060937127))
				{
					nameRecord = child.bvwu();
					string name = nameRecord.GetName();

					if (name == StringTable.bvwc(-1060936709))
					{
						if (child.bvxd(child[StringTable.bvwc(-1060936760)]) == StringTable.bvwc(-1060866992))
						{
							continue;
						}

						using (XmlNodeEnumerator choiceChildren = child.bvxe())
						{
							while (choiceChildren.MoveNext())
							{
								// Only the first child of each accepted choice is read; a later
								// accepted choice overwrites an earlier result.
								drawing = ReadDrawing(choiceChildren.Current);
								break;
							}
						}
					}
					else if (name == StringTable.bvwc(-1060936737))
					{
						if (drawing == null || !(drawing is VisualDrawing))
						{
							using (XmlNodeEnumerator fallbackChildren = child.bvxe())
							{
								while (fallbackChildren.MoveNext())
								{
									Drawing fallback = ReadDrawing(fallbackChildren.Current);
									// A non-visual fallback does not replace an existing drawing;
									// with nothing read yet, it is taken even if not visual, and
									// the final check below then discards it.
									if (!(fallback is VisualDrawing) && drawing != null)
									{
										break;
									}

									drawing = fallback;
									break;
								}
							}
						}
						else
						{
							GraphicFrame frame = drawing as GraphicFrame;

							if (frame != null && frame.Content is GraphicFrameData)
							{
								using (XmlNodeEnumerator fallbackChildren = child.bvxe())
								{
									while (fallbackChildren.MoveNext())
									{
										// Example: a choice yields a chart frame and the fallback
										// yields a picture; the picture lands in cfzq and the
										// frame is returned.
										frame.cfzq = ReadDrawing(fallbackChildren.Current);
										break;
									}
								}
							}
						}
					}
				}
			}
		}

		// Anything that is not a VisualDrawing, including null, is reported as null, so callers
		// add nothing.
		if (!(drawing is VisualDrawing))
		{
			return null;
		}

		return drawing;
	}

	/// <summary>
	/// This and the next four readers share one shape: bxbe and bxbo handle the two common
	/// children, and one type-specific child is read in between; any other child is ignored.
	/// </summary>
	private void ReadGroupNonVisualProperties(XmlElementNode element, GroupShape group)
	{
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1060680484))
				{
					string name = child.bvwu().GetName();
					if (name == StringTable.bvwc(-1060869156))
					{
						bxbe(child, group);
					}
					else if (name == StringTable.bvwc(-1060858612))
					{
						ReadGroupLocks(child, group);
					}
					else if (name == StringTable.bvwc(-1060858595))
					{
						bxbo(child, group);
					}
				}
			}
		}
	}

	/// <summary>
	/// The type-specific child for shapes is passed to bxbg.
	/// </summary>
	private void ReadShapeNonVisualProperties(XmlElementNode element, Shape shape)
	{
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1060680484))
				{
					string name = child.bvwu().GetName();
					if (name == StringTable.bvwc(-1060869156))
					{
						bxbe(child, shape);
					}
					else if (name == StringTable.bvwc(-1060869801))
					{
						bxbg(child, shape);
					}
					else if (name == StringTable.bvwc(-1060858595))
					{
						bxbo(child, shape);
					}
				}
			}
		}
	}

	/// <summary>
	/// The type-specific child for graphic frames carries their locks.
	/// </summary>
	private void ReadGraphicFrameNonVisualProperties(XmlElementNode element, GraphicFrame frame)
	{
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1060680484))
				{
					string name = child.bvwu().GetName();
					if (name == StringTable.bvwc(-1060869156))
					{
						bxbe(child, frame);
					}
					else if (name == StringTable.bvwc(-1060858240))
					{
						ReadGraphicFrameLocks(child, frame);
					}
					else if (name == StringTable.bvwc(-1060858595))
					{
						bxbo(child, frame);
					}
				}
			}
		}
	}

	/// <summary>
	/// The type-specific child for connectors carries locks and connection endpoints.
	/// </summary>
	private void ReadConnectorNonVisualProperties(XmlElementNode element, Connector connector)
	{
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1060680484))
				{
					string name = child.bvwu().GetName();
					if (name == StringTable.bvwc(-1060869156))
					{
						bxbe(child, connector);
					}
					else if (name == StringTable.bvwc(-1060869865))
					{
						ReadConnectorLocks(child, connector);
					}
					else if (name == StringTable.bvwc(-1060858595))
					{
						bxbo(child, connector);
					}
				}
			}
		}
	}

	/// <summary>
	/// The type-specific child for pictures is passed to bxbl.
	/// </summary>
	private void ReadPictureNonVisualProperties(XmlElementNode element, Picture picture)
	{
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1060680484))
				{
					string name = child.bvwu().GetName();
					if (name == StringTable.bvwc(-1060869156))
					{
						bxbe(child, picture);
					}
					else if (name == StringTable.bvwc(-1060869340))
					{
						bxbl(child, picture);
					}
					else if (name == StringTable.bvwc(-1060858595))
					{
						bxbo(child, picture);
					}
				}
			}
		}
	}

	/// <summary>
	/// Same dispatch as the other readers but under a different prefix, with bxbm handling the
	/// type-specific child.
	/// </summary>
	private void ReadExtendedNonVisualProperties(XmlElementNode element, GraphicFrame frame)
	{
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1061145939))
				{
					string name = child.bvwu().GetName();
					if (name == StringTable.bvwc(-1060869156))
					{
						bxbe(child, frame);
					}
					else if (name == StringTable.bvwc(-1061158608))
					{
						bxbm(child, frame);
					}
					else if (name == StringTable.bvwc(-1060858595))
					{
						bxbo(child, frame);
					}
				}
			}
		}
	}

	/// <summary>
	/// Assigns Locks from the matching child; if several match, the last one wins, and with none
	/// the existing value is left unchanged.
	/// </summary>
	private static void ReadGroupLocks(XmlElementNode element, GroupShape group)
	{
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1060680867))
				{
					string name = child.bvwu().GetName();
					if (name == StringTable.bvwc(-1060935533))
					{
						group.Locks = bxbn(child);
					}
				}
			}
		}
	}

	/// <summary>
	/// Same rule as ReadGroupLocks, for a graphic frame.
	/// </summary>
	private static void ReadGraphicFrameLocks(XmlElementNode element, GraphicFrame frame)
	{
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1060680867))
				{
					string name = child.bvwu().GetName();
					if (name == StringTable.bvwc(-1060858136))
					{
						frame.Locks = bxbn(child);
					}
				}
			}
		}
	}

	/// <summary>
	/// Besides locks, reads the two connection children: the first sets the begin connection, the
	/// second the end, each only when bxbj yields both a shape id and a site index.
	/// </summary>
	private void ReadConnectorLocks(XmlElementNode element, Connector connector)
	{
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;
				NameRecord nameRecord = child.bvwu();
				if (nameRecord.GetPrefix() == StringTable.bvwc(-1060680867))
				{
					nameRecord = child.bvwu();
					string name = nameRecord.GetName();

					if (name == StringTable.bvwc(-1060935438))
					{
						connector.Locks = bxbn(child);
					}
					else if (name == StringTable.bvwc(-1060869792))
					{
						uint? shapeId, siteIndex;
						bxbj(child, out shapeId, out siteIndex);
						if (shapeId.HasValue && siteIndex.HasValue)
						{
							// The last argument is true, so a connection to a shape not yet in the
							// map is queued rather than lost.
							TryConnect(shapeId.Value, siteIndex.Value, false, connector, true);
						}
					}
					else if (name == StringTable.bvwc(-1060869772))
					{
						uint? shapeId, siteIndex;
						bxbj(child, out shapeId, out siteIndex);
						if (shapeId.HasValue && siteIndex.HasValue)
						{
							TryConnect(shapeId.Value, siteIndex.Value, true, connector, true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Connects immediately when the target id is known, otherwise optionally queues the request in
	/// bwzm as (shapeId, siteIndex, isEnd, connector) and returns false.
	/// </summary>
	private bool TryConnect(uint shapeId, uint siteIndex, bool isEnd, Connector connector, bool deferIfMissing)
	{
		VisualDrawing target;

		// Site indexes above int.MaxValue are refused so the cast below cannot overflow; 3 becomes
		// Set(target, 3), while 2147483648 falls through to the deferral path.
		if (siteIndex <= 2147483647 && GetVisualDrawings().TryGetValue(shapeId, out target))
		{
			(isEnd ? connector.EndConnection : connector.BeginConnection).Set(target, (int)siteIndex);
			return true;
		}

		if (deferIfMissing)
		{
			// The queue is created lazily, so bwzm stays null when every connection resolves at
			// once.
			if (bwzm == null)
			{
				bwzm = new System.Collections.Generic.List<System.Tuple<uint, uint, bool, Connector>>();
			}

			bwzm.Add(System.Tuple.Create(shapeId, siteIndex, isEnd, connector));
		}

		return false;
	}

	/// <summary>
	/// Start and End are set from matching children via bxbu; missing children leave the defaults.
	/// </summary>
	private static GemBox.Presentation.Media.AudioCD ReadAudioCD(XmlElementNode element)
	{
		GemBox.Presentation.Media.AudioCD audioCD = new GemBox.Presentation.Media.AudioCD();

		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;
				NameRecord nameRecord = child.bvwu();
				if (nameRecord.GetPrefix() == StringTable.bvwc(-1060680867))
				{
					nameRecord = child.bvwu();
					string name = nameRecord.GetName();

					if (name == StringTable.bvwc(-1060782127))
					{
						audioCD.Start = bxbu(child);
					}
					else if (name == StringTable.bvwc(-1060862470))
					{
						audioCD.End = bxbu(child);
					}
				}
			}
		}

		return audioCD;
	}

	/// <summary>
	/// Resolves the audio content from a relationship attribute and an optional unprefixed
	/// content-type attribute; without a relationship attribute the AudioContent is returned with
	/// no content set.
	/// </summary>
	private GemBox.Presentation.Media.AudioContent ReadAudioFile(XmlElementNode element)
	{
		GemBox.Presentation.Media.AudioContent audio = new GemBox.Presentation.Media.AudioContent(ads.AudioFile);
		PartReference reference = null;
		string contentType = null;

		using (ItemEnumerator attributes = element.bvww().kzy())
		{
			while (attributes.MoveNext())
			{
				daz attribute = attributes.Current;

				if (attribute.akvk().GetPrefix() == StringTable.bvwc(-1060855845)
					&& attribute.akvk().GetName() == StringTable.bvwc(-1060886235))
				{
					// The relationship id is looked up through the indexer of abab().aprs(); the
					// last matching attribute wins.
					reference = abab().aprs()[attribute.akvl()];
				}
				else if (attribute.akvk().GetPrefix() == null
					&& attribute.akvk().GetName() == StringTable.bvwc(-1060681376))
				{
					contentType = attribute.akvl();
				}
			}
		}

		if (reference != null)
		{
			// When reference.nax() is true the content comes from nav() together with the declared
			// content type; otherwise it is taken from the target nbb() and contentType is not
			// used.
			audio.Content = reference.nax()
				? bkwz().GetContent(reference.nav(), contentType)
				: bkwz().GetContent(reference.nbb());
		}

		return audio;
	}

	/// <summary>
	/// Same procedure as ReadAudioFile, producing video content.
	/// </summary>
	private GemBox.Presentation.Media.VideoContent ReadVideoFile(XmlElementNode element)
	{
		GemBox.Presentation.Media.VideoContent video = new GemBox.Presentation.Media.VideoContent(ads.VideoFile);
		PartReference reference = null;
		string contentType = null;

		using (ItemEnumerator attributes = element.bvww().kzy())
		{
			while (attributes.MoveNext())
			{
				daz attribute = attributes.Current;

				if (attribute.akvk().GetPrefix() == StringTable.bvwc(-1060855845)
					&& attribute.akvk().GetName() == StringTable.bvwc(-1060886235))
				{
					reference = abab().aprs()[attribute.akvl()];
				}
				else if (attribute.akvk().GetPrefix() == null
					&& attribute.akvk().GetName() == StringTable.bvwc(-1060681376))
				{
					contentType = attribute.akvl();
				}
			}
		}

		if (reference != null)
		{
			video.Content = reference.nax()
				? bkwz().GetContent(reference.nav(), contentType)
				: bkwz().GetContent(reference.nbb());
		}

		return video;
	}

	/// <summary>
	/// Like ReadVideoFile, but the content type is fixed instead of read from the element.
	/// </summary>
	private GemBox.Presentation.Media.VideoContent ReadQuickTimeFile(XmlElementNode element)
	{
		GemBox.Presentation.Media.VideoContent video = new GemBox.Presentation.Media.VideoContent(ads.QuickTimeFile);
		PartReference reference = null;
		string contentType = ContentTypeHelper.GetTypeName(GemBox.Presentation.Media.VideoContentType.QuickTime);

		using (ItemEnumerator attributes = element.bvww().kzy())
		{
			while (attributes.MoveNext())
			{
				daz attribute = attributes.Current;

				if (attribute.akvk().GetPrefix() == StringTable.bvwc(-1060855845)
					&& attribute.akvk().GetName() == StringTable.bvwc(-1060886235))
				{
					reference = abab().aprs()[attribute.akvl()];
				}
			}
		}

		if (reference != null)
		{
			video.Content = reference.nax()
				? bkwz().GetContent(reference.nav(), contentType)
				: bkwz().GetContent(reference.nbb());
		}

		return video;
	}

	/// <summary>
	/// Reads only extension children whose uri attribute matches the media extension value; a
	/// drawing with no cewq passes null media, which ReadMediaExtension ignores.
	/// </summary>
	private void ReadMediaExtensions(XmlElementNode element, VisualDrawing drawing)
	{
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1060680484))
				{
					if (child.bvwu().GetName() == StringTable.bvwc(-1060858503)
						&& child[StringTable.bvwc(-1060858317)] == StringTable.bvwc(-1061158581))
					{
						ReadMediaExtension(child, drawing.cewq?.Media);
					}
				}
			}
		}
	}

	private void ReadMediaExtension(XmlElementNode element, GemBox.Presentation.Media.MediaObject media)
	{
		if (media == null)
		{
			return;
		}

		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1061145939))
				{
					if (child.bvwu().GetName() == StringTable.bvwc(-1060852987))
					{
						ReadMedia(child, media);
					}
				}
			}
		}
	}

	/// <summary>
	/// First resolves linked or embedded content from relationship attributes, then reads trim,
	/// fade and bookmarks into the media object.
	/// </summary>
	private void ReadMedia(XmlElementNode element, GemBox.Presentation.Media.MediaObject media)
	{
		string name;
		GemBox.Presentation.Media.MediaContent content;
		NameRecord nameRecord;
		PartReference reference;
		XmlElementNode child;

		using (ItemEnumerator attributes = element.bvww().kzy())
		{
			while (attributes.MoveNext())
			{
				daz attribute = attributes.Current;

				if (attribute.akvk().GetPrefix() == StringTable.bvwc(-1060855845))
				{
					nameRecord = attribute.akvk();
					name = nameRecord.GetName();

					if (name == StringTable.bvwc(-1060859398) || name == StringTable.bvwc(-1060886235))
					{
						reference = abab().aprs()[attribute.akvl()];
						content = media as GemBox.Presentation.Media.MediaContent;

						// Existing content is replaced only when it is absent or has no link, and
						// the current content type, if any, is passed along.
						if (content.Content == null || content.Content.Link == null)
						{
							content.Content = reference.nax()
								? bkwz().GetContent(reference.nav(), content.Content?.ContentType)
								: bkwz().GetContent(reference.nbb());
						}
					}
				}
			}
		}

		// Child readers write into the objects that media already owns, so each is read in place
		// rather than assigned.
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				child = children.Current;
				nameRecord = child.bvwu();
				if (nameRecord.GetPrefix() == StringTable.bvwc(-1061145939))
				{
					nameRecord = child.bvwu();
					name = nameRecord.GetName();

					if (name == StringTable.bvwc(-1061158216))
					{
						ReadTrim(child, media.Trim);
					}
					else if (name == StringTable.bvwc(-1060857536))
					{
						ReadFade(child, media.Fade);
					}
					else if (name == StringTable.bvwc(-1061158221))
					{
						ReadBookmarks(child, media.Bookmarks);
					}
				}
			}
		}
	}

	/// <summary>
	/// Values that TimeOffset.cdbu cannot parse are skipped, leaving that end of the segment
	/// unchanged; later valid attributes still apply.
	/// </summary>
	private static void ReadTrim(XmlElementNode element, GemBox.Presentation.Media.MediaSegment segment)
	{
		string name;
		GemBox.Presentation.Media.TimeOffset offset;
		NameRecord nameRecord;

		using (ItemEnumerator attributes = element.bvww().kzy())
		{
			while (attributes.MoveNext())
			{
				daz attribute = attributes.Current;
				nameRecord = attribute.akvk();
				if (nameRecord.GetPrefix() == null)
				{
					nameRecord = attribute.akvk();
					name = nameRecord.GetName();

					if (name == StringTable.bvwc(-1060782127))
					{
						if (!GemBox.Presentation.Media.TimeOffset.cdbu(attribute.akvl(), out offset))
						{
							continue;
						}

						segment.Start = offset;
					}
					else if (name == StringTable.bvwc(-1060862470))
					{
						if (GemBox.Presentation.Media.TimeOffset.cdbu(attribute.akvl(), out offset))
						{
							segment.End = offset;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Same rule as ReadTrim, using the two fade attribute names.
	/// </summary>
	private static void ReadFade(XmlElementNode element, GemBox.Presentation.Media.MediaSegment segment)
	{
		string name;
		GemBox.Presentation.Media.TimeOffset offset;
		NameRecord nameRecord;

		using (ItemEnumerator attributes = element.bvww().kzy())
		{
			while (attributes.MoveNext())
			{
				daz attribute = attributes.Current;
				nameRecord = attribute.akvk();
				if (nameRecord.GetPrefix() == null)
				{
					nameRecord = attribute.akvk();
					name = nameRecord.GetName();

					if (name == StringTable.bvwc(-1060862145))
					{
						if (!GemBox.Presentation.Media.TimeOffset.cdbu(attribute.akvl(), out offset))
						{
							continue;
						}

						segment.Start = offset;
					}
					else if (name == StringTable.bvwc(-1061145446))
					{
						if (GemBox.Presentation.Media.TimeOffset.cdbu(attribute.akvl(), out offset))
						{
							segment.End = offset;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A bookmark is added only when its position parses; its name is read from a separate
	/// attribute and passed as found.
	/// </summary>
	private static void ReadBookmarks(XmlElementNode element, GemBox.Presentation.Media.MediaBookmarkCollection bookmarks)
	{
		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1061145939))
				{
					GemBox.Presentation.Media.TimeOffset position;
					if (child.bvwu().GetName() == StringTable.bvwc(-1060934175)
						&& GemBox.Presentation.Media.TimeOffset.cdbu(child[StringTable.bvwc(-1060934925)], out position))
					{
						bookmarks.Add(child[StringTable.bvwc(-1060723753)], position);
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads body properties, list styles and paragraphs of a text box in document order.
	/// </summary>
	private void ReadTextBody(XmlElementNode element, TextBox textBox)
	{
		TextBoxFormatData format;
		XmlElementNode child;
		string name;
		TextParagraph paragraph;
		NameRecord nameRecord;
		bool isNewFormat;

		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				child = children.Current;
				nameRecord = child.bvwu();
				if (nameRecord.GetPrefix() == StringTable.bvwc(-1060680867))
				{
					nameRecord = child.bvwu();
					name = nameRecord.GetName();

					if (name == StringTable.bvwc(-1060858040))
					{
						format = textBox.celv().__n16e127326d8f907bbdb685ba().__n25d9056f8d07ad546e7c77d1();
						// Remembers whether the box had no format before, because bpnt may return
						// a new object that then has to be stored.
						isNewFormat = format == null;
						// The third argument is false when the text box belongs to a table cell,
						// so cell text bodies are read differently.
						format = HeaderFooterReader.bpnt(child, format, !(textBox.celv() is GemBox.Presentation.Tables.TableCell), abli());

						if (format != null & isNewFormat)
						{
							FormatCacheHelper.aoht<TextBoxFormatData>(textBox.celv().__n16e127326d8f907bbdb685ba(), format);
						}
					}
					else if (name == StringTable.bvwc(-1060858019))
					{
						FormatCacheHelper.aoht<FreezableList2<TextParagraphFormatData>>(textBox.celv().__n628ef41a15a36383999c0a7d(), HeaderFooterReader.bpnx(child, this));
					}
					else if (name == StringTable.bvwc(-1060729618))
					{
						// The paragraph is added to the box before its content is read, so it
						// already belongs to the box while runs are built.
						paragraph = new TextParagraph(textBox.celv().__n1cb538d6d30a9b9ca56eb64f());
						textBox.Paragraphs.Add(paragraph);
						ReadParagraph(child, paragraph, textBox);
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads one paragraph's children under two prefixes; when abli() holds, one child kind is
	/// preserved into entries and attached through cerh at the end.
	/// </summary>
	private void ReadParagraph(XmlElementNode element, TextParagraph paragraph, TextBox textBox)
	{
		XmlElementNode child;
		string name;
		EntryIndex entries = abli() ? new EntryIndex() : null;
		NameRecord nameRecord;
		FormatCache renderer;

		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				child = children.Current;
				nameRecord = child.bvwu();
				if (!(nameRecord.GetPrefix() == StringTable.bvwc(-1060680867)))
				{
					nameRecord = child.bvwu();
					if (!(nameRecord.GetPrefix() == StringTable.bvwc(-1060937324)))
					{
						continue;
					}
				}

				nameRecord = child.bvwu();
				name = nameRecord.GetName();

				if (name == StringTable.bvwc(-1060869478))
				{
					FormatCacheHelper.aoht<TextParagraphFormatData>(paragraph, HeaderFooterReader.bpnv(child, this));
				}
				else if (name == StringTable.bvwc(-1060724552))
				{
					// celx returns a paragraph, and fields, breaks and properties read after this
					// point go to that returned paragraph.
					paragraph = ReadTextRun(child, textBox);
				}
				else if (name == StringTable.bvwc(-1060872094))
				{
					paragraph.Elements.Add(ReadTextField(child));
				}
				else if (name == StringTable.bvwc(-1060856373))
				{
					paragraph.Elements.Add(ReadLineBreak(child));
				}
				else if (name == StringTable.bvwc(-1060729722))
				{
					if (!abli())
					{
						continue;
					}

					ablj(child, entries, StringTable.bvwc(-1060729722), false);
				}
				else if (name == StringTable.bvwc(-1060869426))
				{
					// End-of-paragraph character properties are passed through the renderer's
					// Process before cerf stores them.
					renderer = ((IRenderableSource)bkxa()).GetRenderer();
					paragraph.cerf(renderer.Process(HeaderFooterReader.bpnw(child, null, this)));
				}
			}
		}

		if (abli() && entries.HasEntries())
		{
			paragraph.cerh(entries);
		}
	}

	/// <summary>
	/// Collects character properties and text for one run and lets the text box build the result
	/// with celx; a run with no text child gets an empty string rather than null.
	/// </summary>
	private TextParagraph ReadTextRun(XmlElementNode element, TextBox textBox)
	{
		TextRun run = new TextRun((IFontSource)GetOwnerSlideObject());
		TextCharacterFormatData format = null;
		string text = null;
		XmlElementNode child;
		string name;
		NameRecord nameRecord;

		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				child = children.Current;
				nameRecord = child.bvwu();

				if (nameRecord.GetPrefix() == StringTable.bvwc(-1060680867))
				{
					nameRecord = child.bvwu();
					name = nameRecord.GetName();

					if (name == StringTable.bvwc(-1060869405))
					{
						format = HeaderFooterReader.bpnw(child, run, this);
					}
					else if (name == StringTable.bvwc(-1060729602))
					{
						text = __n06c3a0d9f1f6f8e5dfb3c865(child);
					}
				}
			}
		}

		return textBox.celx(text ?? string.Empty, format, run);
	}

	/// <summary>
	/// Reads the id and type attributes first because TextField needs them at construction;
	/// children then set paragraph format, character format and text.
	/// </summary>
	private TextField ReadTextField(XmlElementNode element)
	{
		string fieldId = null;
		string fieldType = null;
		TextField field;
		NameRecord nameRecord;
		string name;
		XmlElementNode child;
		FormatCache renderer;

		using (ItemEnumerator attributes = element.bvww().kzy())
		{
			while (attributes.MoveNext())
			{
				daz attribute = attributes.Current;
				nameRecord = attribute.akvk();
				if (nameRecord.GetPrefix() == null)
				{
					nameRecord = attribute.akvk();
					name = nameRecord.GetName();

					if (name == StringTable.bvwc(-1060862773))
					{
						fieldId = attribute.akvl();
					}
					else if (name == StringTable.bvwc(-1060680897))
					{
						fieldType = attribute.akvl();
					}
				}
			}
		}

		field = new TextField((IFontSource)GetOwnerSlideObject(), fieldId, fieldType);

		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				child = children.Current;
				nameRecord = child.bvwu();

				if (nameRecord.GetPrefix() == StringTable.bvwc(-1060680867))
				{
					nameRecord = child.bvwu();
					name = nameRecord.GetName();

					if (name == StringTable.bvwc(-1060869478))
					{
						// Paragraph properties go through the renderer's Process before cepm
						// stores them, as in ReadParagraph.
						renderer = ((IRenderableSource)bkxa()).GetRenderer();
						field.cepm(renderer.Process(HeaderFooterReader.bpnv(child, this)));
					}
					else if (name == StringTable.bvwc(-1060869405))
					{
						FormatCacheHelper.aoht<TextCharacterFormatData>(field, HeaderFooterReader.bpnw(child, field, this));
					}
					else if (name == StringTable.bvwc(-1060729602))
					{
						field.Text = __n06c3a0d9f1f6f8e5dfb3c865(child);
					}
				}
			}
		}

		return field;
	}

	/// <summary>
	/// Only the first matching character-properties child is used; the loop stops after it.
	/// </summary>
	private TextLineBreak ReadLineBreak(XmlElementNode element)
	{
		TextLineBreak lineBreak = new TextLineBreak(GetOwnerSlideObject());

		using (XmlNodeEnumerator children = element.bvxe())
		{
			while (children.MoveNext())
			{
				XmlElementNode child = children.Current;

				if (child.bvwu().GetPrefix() == StringTable.bvwc(-1060680867))
				{
					if (child.bvwu().GetName() == StringTable.bvwc(-1060869405))
					{
						FormatCacheHelper.aoht<TextCharacterFormatData>(lineBreak, HeaderFooterReader.bpnw(child, lineBreak, this));
						break;
					}
				}
			}
		}

		return lineBreak;
	}

	/// <summary>
	/// Mutable box for an OleObject, used by OleDataContext.WriteData.
	/// </summary>
	private sealed class OleHolder
	{
		public OleObject ole;
	}

	/// <summary>
	/// Carries the owner reader and the gfr being filled into the parse callback passed to bvwr.
	/// </summary>
	private sealed class GroupContext
	{
		public gfr group;
		public ShapeTreeReader owner;

		public GroupContext()
		{
		}

		/// <summary>
		/// Only the first child of the parsed root is read as the group; the method returns after
		/// it, so further children are ignored.
		/// </summary>
		internal void ReadChildShape(XmlElementNode element)
		{
			using (XmlNodeEnumerator children = element.bvxe())
			{
				while (children.MoveNext())
				{
					XmlElementNode child = children.Current;

					this.group.Shape = this.owner.ReadGroup(child);

					return;
				}
			}
		}
	}

	/// <summary>
	/// Pairs a relationship with an OleHolder so a stream callback can write OLE data; holder.ole
	/// must be set before WriteData runs.
	/// </summary>
	private sealed class OleDataContext
	{
		public PartReference relation;
		public ShapeTreeReader.OleHolder holder;

		/// <summary>
		/// Forwards the stream and two values taken from the relationship's nbb() target to
		/// SetData.
		/// </summary>
		internal void WriteData(System.IO.Stream stream)
		{
			this.holder.ole.SetData(stream, this.relation.nbb().__n6f32276defb12aad013cbbe5(), this.relation.nbb().acsv());
		}
	}

	/// <summary>
	/// Tracks which grid positions are covered by a cell started in an earlier row or column, so
	/// only the cell that opens a merged block is kept.
	/// </summary>
	private sealed class TableSpanTracker
	{
		private readonly GemBox.Presentation.Tables.Table table;

		/// <summary>
		/// Per column, how many more rows that column position stays covered; a value that drops to
		/// 0 means a new cell starts there.
		/// </summary>
		private int[] remainingRows;

		private int columnIndex;

		#region Constructor

		public TableSpanTracker(GemBox.Presentation.Tables.Table table)
		{
			this.table = table;
		}

		#endregion

		/// <summary>
		/// Sizes the counters from the current column count, all set to 1, so the first row starts
		/// a cell at every position.
		/// </summary>
		public void Reset()
		{
			this.remainingRows = new int[this.table.Columns.Count];

			// Points past the end until StartRow sets it to 0, so Advance belongs after StartRow.
			this.columnIndex = this.remainingRows.Length;

			for (int i = 0; i < this.remainingRows.Length; i++)
			{
				this.remainingRows[i] = 1;
			}
		}

		public void StartRow()
		{
			this.columnIndex = 0;
		}

		/// <summary>
		/// Example with three columns after Reset, counters [1,1,1]: a cell with ColumnSpan 2 and
		/// RowSpan 1 at column 0 drops that counter to 0, adds 1 to columns 0 and 1 giving [1,2,1],
		/// and is returned; at column 1 the counter falls to 1, so null is returned for the covered
		/// position.
		/// </summary>
		public GemBox.Presentation.Tables.TableCell Advance(GemBox.Presentation.Tables.TableCell cell)
		{
			GemBox.Presentation.Tables.TableCell result = null;

			this.remainingRows[this.columnIndex]--;

			if (this.remainingRows[this.columnIndex] == 0)
			{
				// columnIndex + ColumnSpan must stay within the width set by Reset, or the array
				// index is out of range.
				for (int i = 0; i < cell.ColumnSpan; i++)
				{
					this.remainingRows[this.columnIndex + i] += cell.RowSpan;
				}

				result = cell;
			}

			this.columnIndex++;

			return result;
		}
	}
}
