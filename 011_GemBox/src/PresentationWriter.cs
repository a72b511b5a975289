/*
 * Loads a packaged presentation source into a GemBox PresentationDocument. Load walks the source's
 * relationship entries in a fixed order: first the document-level property parts, then the main
 * presentation node with its table styles, custom XML and theme, then every master, notes master,
 * layout and slide registered through the GetOrAdd methods, then comment authors, per-slide
 * comments and notes, view properties and macros. Parts that several owners share are read only
 * once: themes and layouts are cached on the node's tag, and binary contents are cached in a
 * dictionary keyed by element or by target string. Charts for the collected graphic frames are
 * built near the end, after pending work is finished and content data is filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PresentationWriter : ResourceLoader
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly global::GemBox.Presentation.PresentationDocument document;

	/// <summary>
	/// Created only when this writer owns the source, so it is null otherwise; Load checks
	/// GetOwnsSource before touching it.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly global::PresentationPart extraProperties;

	/// <summary>
	/// Changed only by GetOrAddSlide on the ContinueAsTrial branch; otherwise it keeps its default
	/// value.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private global::Scale scaling;

	/// <summary>
	/// Supplied from outside through SetGraphicFrames; Load builds a chart for each frame near its
	/// end, and null means there are no frames to process.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private global::System.Collections.Generic.IList<global::GemBox.Presentation.GraphicFrame> graphicFrames;

	/// <summary>
	/// Keyed by the source node, so each node maps to one document object; entries are added only
	/// through GetOrAddMasterSlide, and the same holds for the three dictionaries below with their
	/// own GetOrAdd methods.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Dictionary<NodeItem, global::GemBox.Presentation.MasterSlide> masterSlides = new Dictionary<NodeItem, global::GemBox.Presentation.MasterSlide>();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Dictionary<NodeItem, global::GemBox.Presentation.MasterNotesSlide> masterNotesSlides = new Dictionary<NodeItem, global::GemBox.Presentation.MasterNotesSlide>();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Dictionary<NodeItem, global::GemBox.Presentation.LayoutSlide> layoutSlides = new Dictionary<NodeItem, global::GemBox.Presentation.LayoutSlide>();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Dictionary<NodeItem, global::GemBox.Presentation.Slide> slides = new Dictionary<NodeItem, global::GemBox.Presentation.Slide>();

	/// <summary>
	/// Keys are either an ElementGroup2 (package parts) or a string target (external links); each
	/// value pairs the Content with a blip fill object that is created only when first requested.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Dictionary<object, (global::GemBox.Presentation.Content, object)> contents = new Dictionary<object, (global::GemBox.Presentation.Content, object)>();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Dictionary<uint, global::GemBox.Presentation.CustomSlideShow> customSlideShows = new Dictionary<uint, global::GemBox.Presentation.CustomSlideShow>();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Dictionary<uint, global::GemBox.Presentation.CommentAuthor> commentAuthors = new Dictionary<uint, global::GemBox.Presentation.CommentAuthor>();

	/// <summary>
	/// Not readonly, unlike the other dictionaries, because SetCustomXmlParts can replace the whole
	/// map.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Dictionary<NodeItem, global::GemBox.Presentation.CustomXmlPart> customXmlParts = new Dictionary<NodeItem, global::GemBox.Presentation.CustomXmlPart>();

	public PresentationWriter(SourceNode source, global::GemBox.Presentation.PresentationDocument document, bool ownsSource)
		: base(source, ownsSource)
	{
		this.document = document;
		// GetOwnsSource comes from the base constructor, which has already run with the ownsSource
		// flag.
		if (GetOwnsSource())
		{
			extraProperties = new global::PresentationPart();
		}
	}

	public global::GemBox.Presentation.PresentationDocument GetDocument()
	{
		return document;
	}

	public global::PresentationPart GetExtraProperties()
	{
		return extraProperties;
	}

	public Dictionary<uint, global::GemBox.Presentation.CustomSlideShow> GetCustomSlideShows()
	{
		return customSlideShows;
	}

	public Dictionary<uint, global::GemBox.Presentation.CommentAuthor> GetCommentAuthors()
	{
		return commentAuthors;
	}

	public Dictionary<NodeItem, global::GemBox.Presentation.CustomXmlPart> GetCustomXmlParts()
	{
		return customXmlParts;
	}

	public void SetCustomXmlParts(Dictionary<NodeItem, global::GemBox.Presentation.CustomXmlPart> parts)
	{
		customXmlParts = parts;
	}

	public global::Scale GetScaling()
	{
		return scaling;
	}

	private void SetScaling(global::Scale value)
	{
		scaling = value;
	}

	public global::System.Collections.Generic.IList<global::GemBox.Presentation.GraphicFrame> GetGraphicFrames()
	{
		return graphicFrames;
	}

	public void SetGraphicFrames(global::System.Collections.Generic.IList<global::GemBox.Presentation.GraphicFrame> frames)
	{
		graphicFrames = frames;
	}

	public override void Load()
	{
		// Each optional part is read only when FindFirst returns a PartReference; the type pattern
		// also skips a null result.
		if (GetSource().GetEntries().FindFirst(ImageRelationshipTypes.Thumbnail.GetValue()) is PartReference thumbnailReference)
		{
			GetDocument().Thumbnail = new global::GemBox.Presentation.PictureContent(GetContent(thumbnailReference.GetTarget()));
		}
		if (GetSource().GetEntries().FindFirst(ImageRelationshipTypes.ExtendedProperties.GetValue()) is PartReference extendedPropertiesReference)
		{
			new ExtendedPropertiesReader(this, extendedPropertiesReference.GetTarget()).Read();
		}
		if (GetSource().GetEntries().FindFirst(TextStyles.Heading.GetValue()) is PartReference documentPropertiesReference)
		{
			new DocumentPropertiesPart(this, documentPropertiesReference.GetTarget()).Read();
		}
		if (GetSource().GetEntries().FindFirst(TextStyles.CustomProperties.GetValue()) is PartReference customPropertiesReference)
		{
			new CustomPropertiesLoader(this, customPropertiesReference.GetTarget()).Read();
		}
		// Unlike the optional parts above, this lookup is dereferenced directly, so the source
		// must contain this entry.
		NodeItem presentationNode = GetSource().GetEntries().FindFirst(PresetStyleCatalog.PresetStyle3.GetValue()).GetTarget();
		if (presentationNode.GetEntries().FindFirst(PresetStyleCatalog.PresetStyle13.GetValue()) is PartReference tableStylesReference)
		{
			new TableStylesReader(this, tableStylesReference.GetTarget()).Read();
		}
		// Every matching custom XML reference is read, not just the first.
		foreach (PartReference customXmlReference in presentationNode.GetEntries().FindAll(ImageRelationshipTypes.CustomXml.GetValue()))
		{
			new CustomXmlPartReader(this, customXmlReference.GetTarget()).Read();
		}
		new PresentationReader(this, presentationNode).Read();
		// Only the first theme reference is used; the break ends the loop after one assignment.
		foreach (PartReference themeReference in presentationNode.GetEntries().FindAll(PresetStyleCatalog.PresetStyle1.GetValue()))
		{
			GetDocument().ThemeData = GetTheme(themeReference);
			break;
		}
		// These loops see the entries registered through the GetOrAdd methods before they start;
		// masters come before layouts, and layouts before slides.
		foreach (KeyValuePair<NodeItem, global::GemBox.Presentation.MasterSlide> masterSlide in masterSlides)
		{
			new MasterSlideReader(this, masterSlide.Key, masterSlide.Value).Read();
			// GetTheme returns null for a missing reference, so a master without a theme
			// relationship gets null ThemeData.
			masterSlide.Value.ThemeData = GetTheme(masterSlide.Key.GetEntries().FindFirst(PresetStyleCatalog.PresetStyle1.GetValue()));
		}
		foreach (KeyValuePair<NodeItem, global::GemBox.Presentation.MasterNotesSlide> masterNotesSlide in masterNotesSlides)
		{
			new MasterNotesSlideReader(this, masterNotesSlide.Key, masterNotesSlide.Value).Read();
			masterNotesSlide.Value.ThemeData = GetTheme(masterNotesSlide.Key.GetEntries().FindFirst(PresetStyleCatalog.PresetStyle1.GetValue()));
		}
		foreach (KeyValuePair<NodeItem, global::GemBox.Presentation.LayoutSlide> layoutSlide in layoutSlides)
		{
			new LayoutSlideReader(this, layoutSlide.Key, layoutSlide.Value).Read();
			layoutSlide.Value.LayoutData = GetLayout(layoutSlide.Key.GetEntries().FindFirst(PresetStyleCatalog.PresetStyle2.GetValue()));
		}
		foreach (KeyValuePair<NodeItem, global::GemBox.Presentation.Slide> slide in slides)
		{
			new SlideReader(this, slide.Key, slide.Value).Read();
			slide.Value.LayoutData = GetLayout(slide.Key.GetEntries().FindFirst(PresetStyleCatalog.PresetStyle2.GetValue()));
		}
		// Comment authors are read before the per-slide loop that reads each slide's comments.
		if (presentationNode.GetEntries().FindFirst(PresetStyleCatalog.PresetStyle4.GetValue()) is PartReference commentAuthorsReference)
		{
			new CommentAuthorsReader(this, commentAuthorsReference.GetTarget()).Read();
		}
		if (presentationNode.GetEntries().FindFirst(PresetStyleCatalog.PresetStyle10.GetValue()) is PartReference presentationPropertiesReference)
		{
			new PresentationPropertiesReader(this, presentationPropertiesReference.GetTarget()).Read();
		}
		foreach (KeyValuePair<NodeItem, global::GemBox.Presentation.Slide> slide in slides)
		{
			if (slide.Key.GetEntries().FindFirst(PresetStyleCatalog.PresetStyle11.GetValue()) is PartReference commentsReference)
			{
				new CommentsReader(this, commentsReference.GetTarget(), slide.Value).Read();
			}
			if (slide.Key.GetEntries().FindFirst(PresetStyleCatalog.PresetStyle9.GetValue()) is PartReference notesReference)
			{
				// Any existing notes collection is replaced by a new one that holds exactly this
				// notes slide, which the reader then fills and gives a layout.
				global::GemBox.Presentation.NotesSlide notesSlide = new global::GemBox.Presentation.NotesSlide(GetDocument());
				slide.Value.NotesSlides = new NotesSlideCollection(slide.Value);
				slide.Value.NotesSlides.Add(notesSlide);
				new NotesSlideReader(this, notesReference.GetTarget(), notesSlide).Read();
				notesSlide.LayoutData = GetLayout(notesReference.GetTarget().GetEntries().FindFirst(PresetStyleCatalog.PresetStyle2.GetValue()));
			}
		}
		if (presentationNode.GetEntries().FindFirst(PresetStyleCatalog.PresetStyle12.GetValue()) is PartReference viewPropertiesReference)
		{
			new ViewPropertiesReader(this, viewPropertiesReference.GetTarget(), GetDocument().ViewProperties).Read();
		}
		if (presentationNode.GetEntries().FindFirst(PresetStyleCatalog.PresetStyle22.GetValue()) is PartReference macrosReference)
		{
			LoadMacros(macrosReference);
		}
		// Runs before the content pass and before chart building below.
		FinishPending();
		// Only contents keyed by an ElementGroup2 get their bytes here; contents keyed by a string
		// target stay without data.
		foreach (KeyValuePair<object, (global::GemBox.Presentation.Content, object)> content in contents)
		{
			if (content.Key is ElementGroup2 )
			{
				content.Value.Item1.SetData((content.Key as ElementGroup2).GetRawBytes());
			}
		}
		// Charts are built after the theme and content passes, because the color callbacks in
		// LoadChart read the document's ThemeData.
		if (GetGraphicFrames() != null)
		{
			foreach (global::GemBox.Presentation.GraphicFrame frame in GetGraphicFrames())
			{
				LoadChart(frame);
			}
		}
		// Extra properties are applied only when this writer owns the source and the collected
		// part has data.
		if (GetOwnsSource() && GetExtraProperties().HasData())
		{
			GetDocument().ApplyExtraProperties(GetExtraProperties());
		}
	}

	public global::GemBox.Presentation.MasterSlide GetOrAddMasterSlide(NodeItem node, bool create)
	{
		// When the node is missing and create is false, the default (null) is returned and nothing
		// is added; the other GetOrAdd methods behave the same way.
		if (!masterSlides.TryGetValue(node, out var value) && create)
		{
			masterSlides.Add(node, value = new global::GemBox.Presentation.MasterSlide(GetDocument()));
		}
		return value;
	}

	public global::GemBox.Presentation.MasterNotesSlide GetOrAddMasterNotesSlide(NodeItem node, bool create)
	{
		if (!masterNotesSlides.TryGetValue(node, out var value) && create)
		{
			masterNotesSlides.Add(node, value = new global::GemBox.Presentation.MasterNotesSlide(GetDocument()));
		}
		return value;
	}

	public global::GemBox.Presentation.LayoutSlide GetOrAddLayoutSlide(NodeItem node, bool create)
	{
		if (!layoutSlides.TryGetValue(node, out var value) && create)
		{
			layoutSlides.Add(node, value = new global::GemBox.Presentation.LayoutSlide(GetDocument()));
		}
		return value;
	}

	public global::GemBox.Presentation.Slide GetOrAddSlide(NodeItem node, bool create)
	{
		if (!slides.TryGetValue(node, out var value) && create)
		{
			// The limit check runs only when a new slide is about to be added and the count equals
			// this computed value exactly.
			if (slides.Count == GetDocument().SlideLimitBase - GetDocument().SlideLimitOffset - 145)
			{
				// Stop returns null without adding the slide; ContinueAsTrial sets the scaling to
				// (0.5, 2) and goes on adding; any other action throws.
				switch (global::GemBox.Presentation.ComponentInfo.GetFreeLimitReachedAction(GetDocument()))
				{
				case global::GemBox.Presentation.FreeLimitReachedAction.Stop:
					return null;
				case global::GemBox.Presentation.FreeLimitReachedAction.ContinueAsTrial:
					SetScaling(new global::Scale(0.5, 2));
					break;
				default:
					throw new global::GemBox.Presentation.FreeLimitReachedException("Cannot load more than 5 slides.");
				}
			}
			slides.Add(node, value = new global::GemBox.Presentation.Slide(GetDocument()));
		}
		return value;
	}

	/// <summary>
	/// A null node gives null; otherwise the cached Content is returned without creating a blip
	/// fill.
	/// </summary>
	public global::GemBox.Presentation.Content GetContent(NodeItem node)
	{
		if (node != null)
		{
			return GetContent(GetNode(node), shouldCreateBlipFill: false).Item1;
		}
		return null;
	}

	public global::GemBox.Presentation.Content GetContent(string target, string contentType)
	{
		return GetContent(target, contentType, shouldCreateBlipFill: false).Item1;
	}

	/// <summary>
	/// Resolves a relationship id to its blip fill object, creating the fill if the cached content
	/// has none yet; a null or empty id, or an id no part carries, gives null.
	/// </summary>
	private object FindRelatedObject(string id, global::System.Collections.Generic.IEnumerable<EmbeddedPart> parts)
	{
		if (string.IsNullOrEmpty(id))
		{
			return null;
		}
		EmbeddedPart part = parts.FirstOrDefault((EmbeddedPart candidate) => candidate.GetId() == id);
		if (part == null)
		{
			return null;
		}
		// External parts are cached by their target path with no content type; internal parts are
		// cached by their element.
		return (part.IsExternal() ? GetContent(part.GetTargetPath(), null, shouldCreateBlipFill: true).Item2 : GetContent(part.GetElement(), shouldCreateBlipFill: true).Item2);
	}

	private (global::GemBox.Presentation.Content, object) GetContent(ElementGroup2 element, bool shouldCreateBlipFill)
	{
		if (!contents.TryGetValue(element, out var value))
		{
			// A newly seen element gets a Content that takes its prefix and no link, with the
			// element as its source.
			global::GemBox.Presentation.Content content = (value.Item1 = new global::GemBox.Presentation.Content(element.GetPrefix(), null));
			content.SetSource(element);
			if (shouldCreateBlipFill)
			{
				content.SetData(element.GetRawBytes());
				// Data is set first so the blip fill can use it; for external content null is
				// passed instead of the bytes.
				value.Item2 = ChartEngine.GetInstance().GetProvider().CreateBlipFill(content.IsExternal ? null : content.GetData(), content.ContentType, content.Link);
			}
			contents.Add(element, value);
		}
		else if (shouldCreateBlipFill && value.Item2 == null)
		{
			global::GemBox.Presentation.Content existingContent = value.Item1;
			value.Item2 = ChartEngine.GetInstance().GetProvider().CreateBlipFill(existingContent.IsExternal ? null : existingContent.GetData(), existingContent.ContentType, existingContent.Link);
			// The tuple is a value type, so the updated copy must be stored back or the new fill
			// would be lost.
			contents[element] = value;
		}
		return value;
	}

	private (global::GemBox.Presentation.Content, object) GetContent(string target, string contentType, bool shouldCreateBlipFill)
	{
		if (!contents.TryGetValue(target, out var value))
		{
			// A target equal to "External", in any letter case, gives a null link; any other
			// target becomes the link.
			global::GemBox.Presentation.Content content = (value.Item1 = new global::GemBox.Presentation.Content(contentType, string.Equals(target, "External", System.StringComparison.OrdinalIgnoreCase) ? null : target));
			if (shouldCreateBlipFill)
			{
				// No bytes are passed, because content cached by a string target has no data.
				value.Item2 = ChartEngine.GetInstance().GetProvider().CreateBlipFill(null, content.ContentType, content.Link);
			}
			contents.Add(target, value);
		}
		else if (shouldCreateBlipFill && value.Item2 == null)
		{
			global::GemBox.Presentation.Content existingContent = value.Item1;
			value.Item2 = ChartEngine.GetInstance().GetProvider().CreateBlipFill(null, existingContent.ContentType, existingContent.Link);
			contents[target] = value;
		}
		return value;
	}

	private global::ChartKey GetTheme(PartReference reference)
	{
		if (reference != null)
		{
			return GetTheme(reference.GetTarget());
		}
		return null;
	}

	private global::ChartKey GetTheme(NodeItem node)
	{
		// A null tag means the node has not been read yet; the result is taken from the tag, so a
		// node that was read before is returned without reading it again, and null is returned if
		// reading leaves the tag empty.
		if (node.GetTag() == null)
		{
			new ThemeReader(this, node).Read();
		}
		return (global::ChartKey)node.GetTag();
	}

	private global::CloneableState GetLayout(PartReference reference)
	{
		if (reference != null)
		{
			return GetLayout(reference.GetTarget());
		}
		return null;
	}

	/// <summary>
	/// Same caching-by-tag scheme as GetTheme, using LayoutPartReader and CloneableState.
	/// </summary>
	private global::CloneableState GetLayout(NodeItem node)
	{
		if (node.GetTag() == null)
		{
			new LayoutPartReader(this, node).Read();
		}
		return (global::CloneableState)node.GetTag();
	}

	private void LoadChart(global::GemBox.Presentation.GraphicFrame frame)
	{
		GraphicFrameData frameData = (GraphicFrameData)frame.GetData();
		// A frame with no part of the PresetStyle18 relationship type has no chart and is left
		// unchanged.
		ElementGroup2 chartPart = global::System.Linq.Enumerable.FirstOrDefault(frameData.GetParts(), (EmbeddedPart part) => part.GetRelationshipType() == PresetStyleCatalog.PresetStyle18.GetValue())?.GetElement();
		if (chartPart == null)
		{
			return;
		}
		ElementGroup2 workbookPart = chartPart.GetItems().FirstOrDefault((EmbeddedPart part) => part.GetRelationshipType() == PresetStyleCatalog.PresetStyle19.GetValue())?.GetElement();
		bool createWorkbook = false;
		// A new workbook is requested when there is no workbook part or its name does not end in
		// ".xlsx" in any case; for example, a part named "data.xls" gives ".xls", so
		// createWorkbook becomes true.
		if (workbookPart == null || !System.IO.Path.GetExtension(workbookPart.GetName()).Equals(".xlsx", System.StringComparison.OrdinalIgnoreCase))
		{
			createWorkbook = true;
		}
		object chartModel = null;
		object embeddedWorkbook = null;
		object workbookSource = null;
		using System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(chartPart.GetRawBytes());
		// The provider resolves related ids through FindRelatedObject over the chart's items and
		// maps a theme color index to its ARGB value through the document theme; it may also
		// return an embedded workbook and a workbook source.
		chartModel = ChartEngine.GetInstance().GetProvider().LoadChart(memoryStream, GetOwnsSource(), new System.Collections.Generic.List<string>(), (string id) => FindRelatedObject(id, chartPart.GetItems()), createWorkbook, (int index) => GetDocument().ThemeData.GetColors()[index].Resolve(null).ToArgb(), out embeddedWorkbook, out workbookSource);
		// A chart that fails to load leaves the frame without a chart.
		if (chartModel == null)
		{
			return;
		}
		object loadedWorkbook = null;
		// Any exception while reading the workbook part is swallowed, leaving loadedWorkbook null
		// so the fallback below can run.
		try
		{
			if (workbookPart != null)
			{
				using System.IO.MemoryStream workbookStream = new System.IO.MemoryStream(workbookPart.GetRawBytes());
				loadedWorkbook = ChartEngine.GetInstance().GetProvider().LoadWorkbook(workbookStream, (int index) => GetDocument().ThemeData.GetColors()[index].Resolve(null).ToArgb());
			}
		}
		catch
		{
		}
		// Only when neither a loaded nor an embedded workbook exists is a new one created from the
		// workbook source.
		if (loadedWorkbook == null && embeddedWorkbook == null)
		{
			embeddedWorkbook = ChartEngine.GetInstance().GetProvider().CreateWorkbook(workbookSource, loadedWorkbook, isStrictOoxml: false, (int index) => GetDocument().ThemeData.GetColors()[index].Resolve(null).ToArgb());
		}
		// The embedded workbook is preferred; the loaded one is used only when no embedded
		// workbook exists.
		ChartEngine.GetInstance().GetProvider().SetWorkbook(chartModel, (embeddedWorkbook == null) ? loadedWorkbook : embeddedWorkbook);
		global::GemBox.Presentation.Chart chart = new global::GemBox.Presentation.Chart(chartModel);
		if (GetOwnsSource())
		{
			// When the source is owned, every chart item except those with the PresetStyle19 and
			// PresetStyle17 relationship types is kept as an extra part on the chart.
			chart.SetExtraParts(global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Where(chartPart.GetItems(), (EmbeddedPart part) => part.GetRelationshipType() != PresetStyleCatalog.PresetStyle19.GetValue() && part.GetRelationshipType() != PresetStyleCatalog.PresetStyle17.GetValue())));
		}
		((ChartMutator)chart).AttachFrame(frame);
		// The chart and frame are linked both ways: the chart is attached to the frame, then set
		// on it.
		frame.SetChart(chart);
	}

	private void LoadMacros(PartReference reference)
	{
		// The macro project is read from the part's stream, which is disposed right after.
		using (System.IO.Stream stream = reference.GetTarget().OpenStream())
		{
			ProjectReader.Load(GetDocument(), stream);
		}
		foreach (PartReference item in GetSource().Wrap(reference.GetTarget()))
		{
			// Each wrapped reference is stored by its id, so a later reference with the same id
			// replaces an earlier one.
			GetDocument().MacroStore.GetParts()[item.GetId()] = item;
		}
	}
}
