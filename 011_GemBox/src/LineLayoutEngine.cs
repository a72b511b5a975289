/*
 * Breaks a paragraph's inline content into lines and later draws those lines, in two passes chosen
 * by the mode field. The measure pass starts at LayoutPage, which calls BeginLayout and then
 * LayoutLines. LayoutLines sends each node through LayoutItem to a Layout* method, and most of
 * those end in Fit. Each finished line is recorded by CommitLine and the next one begun by
 * StartNewLine. The render pass starts at Render, which calls BeginRender and then RenderLine for
 * each recorded line, dispatching through RenderItem; lines flagged at commit are first rebuilt by
 * RemeasureLine. Both passes share the cursor state: current, currentX, lineTop, the line totals
 * and the break node with its since-break counters. Trial measurements bracket that state with
 * SaveState and RestoreState.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

// Breaks the inline content of a paragraph into lines and draws those lines.
internal sealed class LineLayoutEngine : ban<aok, atx, aln>
{
	/// <summary>
	/// Outcome of laying out one item, read mainly by LayoutLines. Skipped and Placed advance to
	/// the next node. LineBreak and Wrapped commit the line and start a new one. NoSpace ends
	/// layout in this frame. Deferred ends it and marks the lines so the paragraph continues later.
	/// </summary>
	private enum ItemResult
	{
		Skipped,
		Placed,
		LineBreak,
		Wrapped,
		NoSpace,
		Deferred
	}

	/// <summary>
	/// Measure is set by BeginLayout and Render by BeginRender. Field text, page index, line start,
	/// space width, bottom border and line-break handling all branch on it, so the same Layout*
	/// code behaves differently when RemeasureLine runs it during rendering.
	/// </summary>
	private enum LayoutMode
	{
		Measure,
		Render
	}

	/// <summary>
	/// Shared by every instance and created lazily by GetMeasureFormat. It asks the renderer to
	/// include trailing spaces in measurements.
	/// </summary>
	private static axd measureFormat;

	/// <summary>
	/// First node of the word being built on the current line, or null after a space, tab, break,
	/// soft hyphen or inline object. When a line ends mid-word, GetLineEnd and StartNewLine use it
	/// to move the whole word to the next line.
	/// </summary>
	private adr breakNode;
	/// <summary>
	/// Width of text placed since breakNode. GetLineEnd subtracts it from textWidth when the word
	/// is moved off the line.
	/// </summary>
	private po widthSinceBreak;
	/// <summary>
	/// Width, including absorbed pending spaces, placed since breakNode. GetLineEnd subtracts it
	/// from lineWidth.
	/// </summary>
	private po extentSinceBreak;
	private int spacesSinceBreak;
	/// <summary>
	/// Copied from atLineStart whenever SetBreakNode runs. Fit only splits an oversized run when
	/// its word began at the start of a line; otherwise the whole word wraps.
	/// </summary>
	private bool canSplitText;
	private LayoutMode mode;
	private bool showLineNumbers;
	private double lineNumberDistance;
	private int lineNumberInterval;
	private bool wrapAroundObjects;
	private bool isRetryingWrap;
	/// <summary>
	/// Sum of placed item widths with spaces excluded. Justification divides the leftover line
	/// width by spaceCount against this value.
	/// </summary>
	private po textWidth;
	/// <summary>
	/// Number of spaces between placed items. Trailing spaces are not counted because they stay in
	/// pendingSpace until another item fits.
	/// </summary>
	private int spaceCount;
	/// <summary>
	/// Width of placed content plus the spaces between items. Tab advances add to it and alignment
	/// uses it.
	/// </summary>
	private po lineWidth;
	private bool isFirstLine;
	private bool isLastLine;
	private py lineMetrics;
	private ajb area;
	private po lineTop;
	private po currentX;
	private double scaleFactor;
	private adr current;
	private adr lineStart;
	private adr lineEnd;
	/// <summary>
	/// Set by field and justified-tab layout and stored on the committed line. Render rebuilds such
	/// lines through RemeasureLine because their widths can change once render-time values are
	/// known.
	/// </summary>
	private bool requiresRemeasure;
	private bool isRemeasuring;
	private po maxItemWidth;
	/// <summary>
	/// Boxes for inline objects, created once by GetObjectBox. They are handed to the lines in
	/// FinishLayout and taken back in BeginRender, so rendering reuses the measured boxes.
	/// </summary>
	private Dictionary<aox, avk> objectBoxes;
	/// <summary>
	/// Floating boxes added to the obstacles while the current line was laid out. StartNewLine
	/// clears the list, and LayoutLines removes these boxes from the obstacles when the frame runs
	/// out of space.
	/// </summary>
	private List<avk> placedObjects;
	private List<awb> tabs;
	private ada lastTab;
	private bool pastLastTab;
	private po lastTabEnd;
	private bool clipLines;
	private bool unboundedWidth;
	private double numberingIndent;
	private double minContentWidth;
	private double maxContentWidth;
	private bool atLineStart;
	private bool isMeasuringNumbering;
	private bool skipLeadingSpace;
	private bool nextSkipLeadingSpace;
	private bool rightToLeft;
	private int tabIndex;
	private bdo currentLink;
	private gs linkBounds;
	/// <summary>
	/// Space width placed but not yet added to lineWidth. Fit adds it only when a following item
	/// fits, so trailing spaces never widen a line.
	/// </summary>
	private po pendingSpace;
	/// <summary>
	/// Width of the most recent space. Fit divides pendingSpace by it to turn the pending width
	/// into a count of spaces.
	/// </summary>
	private po lastSpaceWidth;
	private po lastItemWidth;
	private bda cachedFormat;
	private adj cachedFont;
	private adj defaultFont;
	private awl underlinePen;
	private double underlineOffset;
	private po underlineStartX;
	private po underlineY;

	public LineLayoutEngine()
	{
		// The cumulative widths start at zero and the scale factor at 1, so MeasureText leaves
		// widths unscaled until ScaleToFit changes the factor.
		this.widthSinceBreak = (po)0;
		this.scaleFactor = 1d;
		this.maxItemWidth = (po)0;
		this.placedObjects = new List<avk>();
		this.pendingSpace = (po)0;
		this.lastSpaceWidth = (po)0;
		this.lastItemWidth = (po)0;
	}

	private adr GetBreakNode()
	{
		return this.breakNode;
	}

	/// <summary>
	/// Changing the break node always restarts the since-break totals, so they describe only the
	/// word that begins at the new node.
	/// </summary>
	private void SetBreakNode(adr node)
	{
		this.breakNode = node;
		this.widthSinceBreak = (po)0;
		this.extentSinceBreak = (po)0;
		this.spacesSinceBreak = 0;
		// A word can be split mid-run only when it starts at a line start; see Fit.
		this.canSplitText = this.atLineStart;
	}

	/// <summary>
	/// Builds the frame from the paragraph's spacing, keep and page-break settings. FinishLayout
	/// later overrides several of these per part.
	/// </summary>
	public override aca CreateFrame()
	{
		aca frame = new aca();
		frame.hcy(lxw().jgn().cvn() ? abj.Page : abj.None);
		frame.hdc((po)lxw().jgr());
		frame.hde((po)lxw().jgu());
		frame.hdd((po)lxw().jgt());
		frame.hdf((po)lxw().jgs());
		frame.hcz(lxw().jgn().cvg());
		frame.hcy(lxw().jgn().cvi());
		return frame;
	}

	/// <summary>
	/// Resets the wrap flag for this segment and creates a fresh result. A flag copied from the
	/// format into itd is later read by FinishLayout to pick a minimum of three lines instead of
	/// one.
	/// </summary>
	protected override void BeginSegment()
	{
		this.wrapAroundObjects = atv.kmb(lxw());
		atx result = new atx(lxw());
		result.inn().itd = lxw().jgn().cvz();
		lxz(result);
	}

	/// <summary>
	/// Line-numbering settings are read only when text wraps around objects and the grandparent
	/// element is a pg. Otherwise showLineNumbers stays false and DrawLineNumber draws nothing.
	/// </summary>
	protected override void PrepareRender()
	{
		this.wrapAroundObjects = atv.kmb(lxw());
		if (this.wrapAroundObjects)
		{
			pg section = lxw().dpw().dpw() as pg;
			if (section != null)
			{
				yt settings = section.eml();
				this.showLineNumbers = (int)settings.giu() != 0;
				this.lineNumberDistance = settings.git();
				this.lineNumberInterval = settings.giw();
			}
		}
	}

	public override void Render()
	{
		aeu state = this.BeginRender();
		// Adds an outline entry for the paragraph only when its level is at least 1 and a target
		// page exists. The entry text comes from GetOutlineText.
		if ((int)lxw().jgn().cvm() >= 1 && kcc().jkm() && kca().hou() != null)
		{
			kcc().jkk((int)lxw().jgn().cvm(), this.GetOutlineText(), kca().hou());
		}

		// Shading is drawn before borders and text, so both appear on top of it.
		this.DrawShading();
		this.DrawBorders();

		aln lines = lxy().inn();
		for (int i = 0; i < lines.itj(); i++)
		{
			asb line = lines.ith(i);
			// The last-line flag feeds GetBottomBorder and CanJustifyLine. lastTabEnd is reset so
			// a tab end from the previous line does not shift this line's justification.
			this.isLastLine = i == lines.itj() - 1;
			this.lastTabEnd = (po)0;
			if (line.kcs)
			{
				// Lines committed with the remeasure flag are laid out again before drawing, so
				// field values and justified tab widths match what is actually rendered.
				line = this.RemeasureLine(line);
			}

			this.RenderLine(line);
		}

		// BeginRender always returns null, so this restore is not reached with the code shown.
		if (state != null)
		{
			kca().hod(state);
		}
	}

	private bool IsField(kx element)
	{
		return element is em;
	}

	private string GetFieldText(kx element)
	{
		// Elements that are not em yield an empty string, which measures as zero width.
		em field = element as em;
		if (field == null)
		{
			return string.Empty;
		}

		yt settings = element.dpy()?.eml();
		bool hasSeparator = settings?.gki() != null;
		string format = field.chd();
		string prefix = null;
		int number = -1;

		// For a reference, render mode first consults the lookup on kcc().jkq(). Measure mode, or
		// a failed lookup, falls back to kcd().jzh. When the entry has a separator setting, the
		// prefix is built from that entry's own element.
		amd reference = element as amd;
		if (reference != null)
		{
			ari.arj entry;
			if (this.mode == LayoutMode.Render && kcc().jkq().dkt(reference.ixy(), out entry))
			{
				settings = entry.jzi.dpy()?.eml();
				hasSeparator = settings?.gki() != null;
				format = settings?.gkj() ?? string.Empty;
				if (hasSeparator)
				{
					prefix = entry.jzi.dpw(settings?.gkh() ?? -1, reference.che());
				}

				number = entry.jzk;
			}
			else if (kcd().jzh(reference.ixy(), out entry))
			{
				if (hasSeparator)
				{
					prefix = entry.jzi.dpw(settings?.gkh() ?? -1, reference.che());
				}

				number = entry.jzk;
			}
			else
			{
				prefix = null;
				number = -1;
			}

			// A reference with no resolved number yields a message string during render, with the
			// reference's ixy() value substituted. During measurement it yields a fixed
			// placeholder, so the measured width can differ; the field's requiresRemeasure flag
			// covers that difference.
			if (number < 0)
			{
				if (this.mode != LayoutMode.Measure)
				{
					return string.Format(aye.lhn(-1421357742), reference.ixy());
				}

				return aye.lhn(-1421357803);
			}
		}
		else if (element is ael)
		{
			// Counters of zero or less yield a fixed placeholder instead of a formatted number.
			number = kcd().jzb;
			if (number <= 0)
			{
				return aye.lhn(-1421357803);
			}
		}
		else
		{
			vx sequence = element as vx;
			if (sequence != null)
			{
				if (hasSeparator)
				{
					// Sequence fields build their prefix from this element's own settings rather
					// than from a looked-up entry.
					prefix = element.dpw(settings?.gkh() ?? -1, sequence.che());
				}

				number = kcd().jyz;
				if (number <= 0)
				{
					return aye.lhn(-1421357803);
				}
			}
			else if (element is me)
			{
				number = kcd().jzd;
				if (number <= 0)
				{
					return aye.lhn(-1421357796);
				}
			}
			else if (element is auo)
			{
				number = kcd().jzc;
				if (number <= 0)
				{
					return aye.lhn(-1421357803);
				}
			}
		}

		// Joins the prefix, the separator from settings.gki() and the formatted number. Without a
		// prefix only the number is returned, formatted by bap.lyd with the field's format and
		// che() value.
		if (hasSeparator && !string.IsNullOrEmpty(prefix))
		{
			return string.Concat(prefix, settings.gki(), bap.lyd(number, format, field.che()));
		}

		return bap.lyd(number, format, field.che());
	}

	// Collects the start of the paragraph text for the document outline.
	private string GetOutlineText()
	{
		// afterSeparator starts as true, so leading spaces, tabs and breaks are dropped and each
		// later run of them collapses into one separator string. Only runs and fields add text.
		adr node = new adr(lxw().jgo()).hlu();
		bool afterSeparator = true;
		string text = string.Empty;
		for (; node != null; node = node.hlv())
		{
			kx element = node.hlq();
			if (!afterSeparator && (this.IsSpace(element) || this.IsTab(element) || this.IsLineBreak(element)))
			{
				text += aye.lhn(-1421505691);
				afterSeparator = true;
			}
			else if (element is oq)
			{
				text += ((oq)element).ejz();
				afterSeparator = false;
			}
			else if (this.IsField(element))
			{
				text += this.GetFieldText(element);
				afterSeparator = false;
			}

			// The check runs after each append, so the result can exceed 64 characters by up to
			// one item's text.
			if (text.Length > 64)
			{
				break;
			}
		}

		return text;
	}

	private ItemResult PlaceTab(ada tab)
	{
		// A tab in a justified paragraph marks the line for remeasurement at render time, because
		// GetSpaceWidth changes space widths after the last tab.
		if (lxw().jgn().cuw() == agt.Justify)
		{
			this.requiresRemeasure = true;
		}

		ame? stop;
		// FindNextTabStop returns true only when the default tab interval is zero. The tab is then
		// flagged through hik(true) and placed with no width.
		if (this.FindNextTabStop(out stop))
		{
			tab.hik(true);
			return ItemResult.Placed;
		}

		this.lastItemWidth = (po)0;
		// No stop could be found before the line's end. With padding enabled the tab ends the
		// line, or yields NoSpace when even the line height no longer fits.
		if (this.IsPaddingEnabled() && !stop.HasValue)
		{
			py metrics = this.GetLineMetrics(false);
			if (this.GetLineArea(metrics.erw() + (double)this.GetBottomBorder()) == null)
			{
				return ItemResult.NoSpace;
			}

			return ItemResult.LineBreak;
		}

		if (stop.HasValue)
		{
			ame tabStop = stop.Value;
			bool overflow = false;
			po start = this.currentX;
			po position;
			// Decimal stops use the decimal search; left, right and center stops use
			// GetTabPosition, which throws for any other alignment.
			if (tabStop.iyd() != mf.Decimal)
			{
				position = this.GetTabPosition((po)tabStop.iyc().lbt(), tabStop.iyd(), out overflow);
			}
			else
			{
				position = this.GetDecimalTabPosition((po)tabStop.iyc().lbt(), out overflow);
			}

			this.currentX = position;
			// The tab's content does not fit after the stop, so with padding enabled the line
			// breaks at the tab.
			if (overflow && this.IsPaddingEnabled())
			{
				py metrics = this.GetLineMetrics(false);
				if (this.GetLineArea(metrics.erw() + (double)this.GetBottomBorder()) == null)
				{
					return ItemResult.NoSpace;
				}

				return ItemResult.LineBreak;
			}

			// In a justified render before the last tab, lineWidth is frozen; see
			// IsJustifyBeforeLastTab.
			if (!this.IsJustifyBeforeLastTab())
			{
				this.lineWidth = (po)((double)this.lineWidth + ((double)this.currentX - (double)start));
			}

			// Records leader style and advance width. RenderTab consumes these entries in the same
			// order through NextTab, so one entry must be added for each tab that advances.
			this.tabs.Add(new awb(tabStop.iye(), (po)((double)this.currentX - (double)start)));
			if (this.current != null)
			{
				this.lastTab = (ada)this.current.hlq();
			}

			return ItemResult.Placed;
		}

		return ItemResult.Placed;
	}

	private bool IsLineBreak(kx element)
	{
		return element is ada && ((ada)element).hik() == en.LineBreak;
	}

	private bool IsSpace(kx element)
	{
		return element is oq && ((oq)element).ejz() == aye.lhn(-1421505691);
	}

	private bool IsTab(kx element)
	{
		return element is ada && ((ada)element).hik() == en.Tab;
	}

	private bool IsSoftHyphen(kx element)
	{
		oq run = element as oq;
		return run != null && run.ejz() == aye.lhn(-1421357818);
	}

	/// <summary>
	/// Finds where the current tab ends for a left, right or center stop by measuring the segment
	/// up to the next tab or break. The whole cursor state is saved first and restored last, so
	/// this is a side-effect-free trial. When the segment overflows or does not fit before the
	/// stop, the position stays at the current x, giving the tab zero width.
	/// </summary>
	private po GetTabPosition(po tabPosition, mf alignment, out bool overflow)
	{
		adr savedNode, savedBreak;
		int savedSpaces, savedSpacesSinceBreak;
		po savedWidthSinceBreak, savedTextWidth, savedX, savedExtent, savedLineWidth, savedPending, savedLastSpace;
		bool savedSkip;
		this.SaveState(out savedNode, out savedBreak, out savedSpaces, out savedSpacesSinceBreak, out savedWidthSinceBreak, out savedTextWidth, out savedX, out savedExtent, out savedLineWidth, out savedPending, out savedLastSpace, out savedSkip);

		po position = savedX;
		double left = (double)this.area.__nf561180484649f6ec1a3fabb();
		switch (alignment)
		{
			case mf.Left:
				// For a left stop the trial measurement starts at the stop itself, so overflow
				// reflects the content placed after it.
				this.currentX = (po)(left + tabPosition.eoj());
				overflow = this.MeasureUntilNextTab();
				if (!overflow)
				{
					position = (po)(left + (double)tabPosition);
				}
				break;
			case mf.Right:
				overflow = this.MeasureUntilNextTab();
				// Right stop example: left 72, stop 144, cursor at 100, segment width 30. Since
				// 130 <= 216, the tab ends at 72 + 144 - 30 = 186, so the segment ends exactly at
				// the stop.
				if (!overflow && (double)savedX + (double)this.lineWidth <= left + (double)tabPosition)
				{
					position = (po)(left + (double)tabPosition - (double)this.lineWidth);
				}
				break;
			case mf.Center:
				overflow = this.MeasureUntilNextTab();
				if (!overflow && (double)savedX + (double)this.lineWidth / 2d <= left + (double)tabPosition)
				{
					mg lineArea = this.GetLineArea(this.lineMetrics.erw());
					// Right edge of the line. A centered segment that would cross it is pushed
					// left so that it ends at that edge.
					double right = (double)lineArea.__nf561180484649f6ec1a3fabb() + (double)lineArea.__n17a7aae4a8410de661772f2f() - (double)this.GetEndIndent();
					if (left + (double)tabPosition + (double)this.lineWidth / 2d > right)
					{
						position = (po)(right - (double)this.lineWidth);
					}
					else
					{
						position = (po)(left + (double)tabPosition - (double)this.lineWidth / 2d);
					}
				}
				break;
			default:
				throw new InvalidOperationException();
		}

		this.RestoreState(savedNode, savedBreak, savedSpaces, savedSpacesSinceBreak, savedWidthSinceBreak, savedTextWidth, savedX, savedExtent, savedLineWidth, savedPending, savedLastSpace, savedSkip);
		return position;
	}

	private bdo FindLink()
	{
		// Starts two kma steps above the current element and climbs two steps at a time. It
		// returns the first bdo found, or null once an aok is reached.
		for (kx node = atv.kma(atv.kma(this.current.hlq())); !(node is aok); node = atv.kma(atv.kma(node)))
		{
			bdo link = node as bdo;
			if (link != null)
			{
				return link;
			}
		}

		return null;
	}

	/// <summary>
	/// Aligns the text before the last separator, taken from dto(), of the run after the tab to the
	/// stop. For a run such as 12.50 only the width of 12 is measured, and the tab ends at left +
	/// stop - width. Runs without a separator past index 0, and non-text items, fall back to right
	/// alignment.
	/// </summary>
	private po GetDecimalTabPosition(po tabPosition, out bool overflow)
	{
		overflow = false;
		adr saved = this.current;
		// current still points at the tab during PlaceTab, so the node after it is examined.
		if (this.IsTab(this.current.hlq()))
		{
			this.current = this.current.hlv();
		}

		if (this.current == null)
		{
			// Nothing follows the tab: the stop offset is added to the cursor, and current is
			// restored before returning.
			this.current = saved;
			return (po)((double)this.currentX + (double)tabPosition);
		}

		py metrics = this.GetLineMetrics(false);
		if (this.GetLineArea(metrics.erw()) == null)
		{
			overflow = true;
			this.current = saved;
			return this.currentX;
		}

		if (this.IsText(this.current.hlq()))
		{
			oq run = (oq)this.current.hlq();
			string text = run.ejz();
			int separator = run.ejz().LastIndexOf(lxw().dpx().dto());
			if (separator > 0)
			{
				text = text.Substring(0, separator);
				po width = this.MeasureText(text);
				// The separator prefix overflows when it would reach past the area's right edge
				// plus the ary.kbu tolerance.
				overflow = (double)this.currentX + (double)width >= (double)this.area.__nf561180484649f6ec1a3fabb() + (double)this.area.__n17a7aae4a8410de661772f2f() + (double)ary.kbu;
				this.current = saved;
				if (!overflow)
				{
					return (po)((double)this.area.__nf561180484649f6ec1a3fabb() + (double)tabPosition - (double)width);
				}

				return this.currentX;
			}
		}

		this.current = saved;
		return this.GetTabPosition(tabPosition, mf.Right, out overflow);
	}

	/// <summary>
	/// Captures the cursor, break node and all line counters that trial layout changes. Callers
	/// pass these values unchanged to RestoreState.
	/// </summary>
	private void SaveState(out adr node, out adr breakAt, out int spaces, out int spacesAfterBreak, out po widthAfterBreak, out po text, out po x, out po extentAfterBreak, out po width, out po pending, out po lastSpace, out bool skipSpace)
	{
		node = this.current;
		breakAt = this.GetBreakNode();
		spaces = this.spaceCount;
		spacesAfterBreak = this.spacesSinceBreak;
		widthAfterBreak = this.widthSinceBreak;
		x = this.currentX;
		extentAfterBreak = this.extentSinceBreak;
		width = this.lineWidth;
		text = this.textWidth;
		pending = this.pendingSpace;
		lastSpace = this.lastSpaceWidth;
		skipSpace = this.nextSkipLeadingSpace;
	}

	private void RestoreState(adr node, adr breakAt, int spaces, int spacesAfterBreak, po widthAfterBreak, po text, po x, po extentAfterBreak, po width, po pending, po lastSpace, bool skipSpace)
	{
		this.current = node;
		// SetBreakNode zeroes the since-break counters and recomputes canSplitText from
		// atLineStart. The counters are therefore reassigned after it, and canSplitText follows
		// the current atLineStart rather than the saved moment.
		this.SetBreakNode(breakAt);
		this.spaceCount = spaces;
		this.spacesSinceBreak = spacesAfterBreak;
		this.widthSinceBreak = widthAfterBreak;
		this.currentX = x;
		this.extentSinceBreak = extentAfterBreak;
		this.lineWidth = width;
		this.textWidth = text;
		this.pendingSpace = pending;
		this.lastSpaceWidth = lastSpace;
		this.nextSkipLeadingSpace = skipSpace;
	}

	// Measures the content up to the next tab or line break; returns true when it does not fit.
	private bool MeasureUntilNextTab()
	{
		// The counters are zeroed so that, after the loop, lineWidth holds the width of just this
		// segment for GetTabPosition.
		this.lineWidth = (po)0;
		this.spaceCount = 0;
		this.pendingSpace = (po)0;
		if (this.current != null && this.IsTab(this.current.hlq()))
		{
			this.current = this.current.hlv();
		}

		bool hasWords = false;
		bool savedAtLineStart = this.atLineStart;
		while (this.current != null && !this.IsLineBreak(this.current.hlq()) && !this.IsTab(this.current.hlq()))
		{
			// The segment is measured through the normal layout path. It stops at the first item
			// that wraps, breaks, defers or finds no space.
			ItemResult result = this.LayoutItem(this.current.hlq(), true);
			if (result != ItemResult.Placed && result != ItemResult.Skipped)
			{
				break;
			}

			hasWords = hasWords || this.IsWordPart(this.current.hlq());
			this.current = this.current.hlv();
			if (result == ItemResult.Placed)
			{
				this.atLineStart = false;
			}
		}

		// Placed items clear atLineStart during the loop so that Fit behaves as it would mid-line;
		// the caller's value is put back here.
		this.atLineStart = savedAtLineStart;
		// Overflow means the loop stopped early on an ordinary item before any word text or field
		// was placed. A segment that stops after placing words still counts as fitting.
		return this.current != null && !this.IsLineBreak(this.current.hlq()) && !this.IsTab(this.current.hlq()) && !hasWords;
	}

	/// <summary>
	/// Finds the stop for the tab at currentX and returns it through stop; the return value is true
	/// only when the default interval is zero. The order is: the first defined stop right of the
	/// cursor (clamped to the line's end); then, on the first line, an implicit stop at the hanging
	/// indent; then the nearest default stop. stop is null when nothing fits.
	/// </summary>
	private bool FindNextTabStop(out ame? stop)
	{
		gy format = lxw().jgn();
		ame? found = null;
		po previousStop = (po)0;
		foreach (ame tabStop in format.cvw())
		{
			awt position = tabStop.iyc();
			// A stop counts only when it lies more than the ary.kbu tolerance to the right of the
			// cursor. A stop past the end indent is replaced by one at the end indent with the
			// same alignment and leader.
			if (position.lbt() + (double)this.area.__nf561180484649f6ec1a3fabb() > (double)this.currentX + (double)ary.kbu)
			{
				position = tabStop.iyc();
				found = position.lbt() > (double)this.area.__n17a7aae4a8410de661772f2f() - (double)this.GetEndIndent() + (double)ary.kbu
					? new ame((awt)((double)this.area.__n17a7aae4a8410de661772f2f() - (double)this.GetEndIndent()), tabStop.iyd(), tabStop.iye())
					: tabStop;
				break;
			}

			position = tabStop.iyc();
			// Remembers the last defined stop passed, so default stops are generated only after
			// it.
			previousStop = (po)position.lbt();
		}

		// Hanging amount, positive when the first-line indent is negative.
		double hanging = -format.cut().lbt();
		// While the cursor is still inside the hanging region of the first line, the tab jumps to
		// indent plus hanging. For the first tab of the line, cvx() is subtracted from that
		// position.
		if (this.UsesHangingIndentStop(hanging, found) && this.isFirstLine && (double)this.currentX - (double)this.GetLineStartX() < hanging)
		{
			awt indent = format.cuv(kcd().jyz);
			stop = new ame((awt)(indent.lbt() + hanging - (this.tabs.Count == 0 ? format.cvx() : 0d)));
			return false;
		}

		if (found.HasValue)
		{
			stop = found;
			return false;
		}

		// Default stops are spaced po.eol(1.25) apart unless the document supplies its own
		// interval through dtm().
		po interval = po.eol(1.25);
		if (lxw().dpx().dtn())
		{
			interval = (po)lxw().dpx().dtm().lbt();
		}

		po candidate = interval;
		while ((double)candidate <= (double)this.area.__n17a7aae4a8410de661772f2f() - (double)this.GetEndIndent())
		{
			if ((double)candidate > (double)previousStop && (double)candidate + (double)this.area.__nf561180484649f6ec1a3fabb() > (double)this.currentX + (double)ary.kbu)
			{
				stop = new ame((awt)candidate.eoj());
				return false;
			}

			// A zero interval would never advance the candidate, so the search stops and reports
			// true.
			if (interval == (po)0)
			{
				stop = null;
				return true;
			}

			candidate = (po)((double)candidate + (double)interval);
		}

		stop = null;
		return false;
	}

	/// <summary>
	/// True when not measuring numbering and a hanging indent exists, provided no defined stop
	/// exists or the next one lies beyond the hanging amount.
	/// </summary>
	private bool UsesHangingIndentStop(double hanging, ame? nextStop)
	{
		if (!this.isMeasuringNumbering && hanging > 0d)
		{
			if (!nextStop.HasValue || (double)nextStop.Value.iyc() - hanging > 0d)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Render uses the page being drawn; measurement uses the page index that jkf currently holds.
	/// </summary>
	private int GetPageIndex()
	{
		if (this.mode != LayoutMode.Measure)
		{
			return kcc().jkk();
		}

		return kcc().jkf.dkt();
	}

	private kl GetObstacles()
	{
		return kcc().jkf.dlf(this.GetPageIndex());
	}

	/// <summary>
	/// In measure mode a line starts at the line area's left plus the start indent. In render mode
	/// the start depends on alignment and direction, using the final lineWidth set by RenderLine.
	/// </summary>
	private po GetLineStartX()
	{
		if (this.mode == LayoutMode.Measure)
		{
			return (po)((double)this.GetLineArea(this.lineMetrics.erw()).__nf561180484649f6ec1a3fabb() + (double)this.GetStartIndent());
		}

		ajb frame = lxy().fhu().hdg();
		mg lineArea = frame.__nf561180484649f6ec1a3fabb(this.lineTop, (po)this.lineMetrics.erw());
		if (lineArea != null)
		{
			frame = lineArea;
		}

		if (lxw().jgn().cwa())
		{
			return this.GetLineStartRightToLeft(frame);
		}

		return this.GetLineStartLeftToRight(frame);
	}

	/// <summary>
	/// Returns the x where left-to-right drawing begins. On the first line the numbering width is
	/// added to the width being aligned: in full for left-aligned numbering and in half for
	/// centered numbering.
	/// </summary>
	private po GetLineStartLeftToRight(ajb frame)
	{
		po left = frame.__nf561180484649f6ec1a3fabb();
		po width = this.lineWidth;
		if (this.isFirstLine)
		{
			anv numbering = lxw().jgp();
			if (numbering != null)
			{
				double numberingWidth = lxy().inn().ith();
				agt numberingAlignment = numbering.jek();
				if (numberingAlignment == agt.Left)
				{
					width = (po)((double)width + numberingWidth);
				}
				else if (numberingAlignment == agt.Center)
				{
					width = (po)((double)width + numberingWidth / 2d);
				}
			}
		}

		switch (lxw().jgn().cuw())
		{
			case agt.Left:
			case agt.Justify:
				return (po)((double)left + (double)this.GetStartIndent());
			case agt.Right:
				{
					Rect available = this.GetAvailableRect(frame, (double)this.lineWidth);
					width = (po)((double)width + (double)this.GetEndIndent());
					return (po)(available.Width > (double)width ? available.Right - (double)width - 0.001 : left.eoj());
				}
			case agt.Center:
				{
					Rect available = this.GetAvailableRect(frame, (double)this.lineWidth);
					if ((double)this.GetStartIndent() + (double)width + (double)this.GetEndIndent() >= available.Width)
					{
						return (po)((double)left + (double)this.GetStartIndent());
					}

					// Center example: available X 0, width 400, start indent 20, end indent 0,
					// line width 100. The line starts at 0 + (400 + 20 - 0 - 100) / 2 = 160.
					return (po)(available.X + (available.Width + (double)this.GetStartIndent() - (double)this.GetEndIndent() - (double)width) / 2d);
				}
			default:
				throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Returns the x where right-to-left drawing begins, which is the line's right end; the render
	/// methods then move currentX leftwards.
	/// </summary>
	private po GetLineStartRightToLeft(ajb frame)
	{
		po left = frame.__nf561180484649f6ec1a3fabb();
		po width = this.lineWidth;
		if (this.isFirstLine)
		{
			anv numbering = lxw().jgp();
			if (numbering != null)
			{
				double numberingWidth = lxy().inn().ith();
				agt numberingAlignment = numbering.jek();
				if (numberingAlignment == agt.Left)
				{
					width = (po)((double)width + numberingWidth);
				}
				else if (numberingAlignment == agt.Center)
				{
					width = (po)((double)width + numberingWidth / 2d);
				}
			}
		}

		switch (lxw().jgn().cuw())
		{
			case agt.Right:
			case agt.Justify:
				// Right and justified lines start at the frame's right edge, or at its left plus
				// the line width when that is wider, minus the start indent.
				return (po)((double)frame.__nf561180484649f6ec1a3fabb() + Math.Max((double)frame.__n17a7aae4a8410de661772f2f(), (double)width) - (double)this.GetStartIndent());
			case agt.Left:
				// When obstacles narrow the available width, the line starts from the frame's
				// right edge minus the start indent; otherwise it starts at left plus end indent
				// plus line width.
				return (po)((po)this.GetAvailableRect(frame, (double)this.lineWidth).Width != frame.__n17a7aae4a8410de661772f2f()
					? (double)frame.__nf561180484649f6ec1a3fabb() + (double)frame.__n17a7aae4a8410de661772f2f() - (double)this.GetStartIndent()
					: (double)left + (double)this.GetEndIndent() + (double)width);
			case agt.Center:
				{
					Rect available = this.GetAvailableRect(frame, (double)this.lineWidth);
					if ((po)available.Width != frame.__n17a7aae4a8410de661772f2f())
					{
						return (po)((double)frame.__nf561180484649f6ec1a3fabb() + (double)frame.__n17a7aae4a8410de661772f2f() - (double)this.GetStartIndent());
					}

					return (po)(available.X + (available.Width + (double)this.GetEndIndent() - (double)this.GetStartIndent() - (double)width) / 2d + (double)width);
				}
			default:
				throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// The frame as a rectangle, narrowed by the obstacles' dnl when text wraps around objects.
	/// </summary>
	private Rect GetAvailableRect(ajb frame, double width)
	{
		Rect bounds = new Rect((double)frame.__nf561180484649f6ec1a3fabb(), (double)frame.__n948135a64f721d842763c6e3(), (double)frame.__n17a7aae4a8410de661772f2f(), (double)frame.__n9689e179820e67b55cde7315());
		if (!this.wrapAroundObjects)
		{
			return bounds;
		}

		return this.GetObstacles().dnl(ref bounds, width);
	}

	private void DrawLineNumber()
	{
		if (this.showLineNumbers)
		{
			// The counter advances for every rendered line, but a number is drawn only on
			// multiples of the interval.
			if (kcd().jzf % this.lineNumberInterval == 0)
			{
				string number = kcd().jzf.ToString(CultureInfo.InvariantCulture);
				adj font = kcc().jko();
				// A distance of zero falls back to 20.
				double distance = this.lineNumberDistance == 0d ? 20d : this.lineNumberDistance;
				ajb frame = lxy().fhu().hdg();
				// The number goes left of the frame by the distance plus its own measured width,
				// or to the right of the frame when kcd().jzg is set.
				double x = !kcd().jzg
					? frame.__nf561180484649f6ec1a3fabb().eoi() - distance - kca().hod(number, font, GetMeasureFormat()).eln()
					: frame.__nf561180484649f6ec1a3fabb().eoi() + (double)frame.__n17a7aae4a8410de661772f2f() + distance;
				kca().hod(number, font, bl.bvh(kcc().jkg.dti()), x, (double)this.GetBaselineY());
			}

			kcd().jzf++;
		}
	}

	private void RenderLine(asb line)
	{
		aeu clip = null;
		// Clips to the line's rectangle when exact or reduced spacing is in force, or when the
		// line's erx() exceeds its erw(), so glyphs cannot paint outside their line.
		if (this.clipLines || line.kcq.erx() > line.kcq.erw())
		{
			clip = kca().hon();
			ajb frame = lxy().fhu().hdg();
			kca().hol(new gs((double)frame.__nf561180484649f6ec1a3fabb(), (double)this.lineTop, (double)frame.__n17a7aae4a8410de661772f2f(), line.kcq.erw()));
		}

		this.lineMetrics = line.kcq;
		this.current = line.kcl;
		this.lineStart = line.kcl;
		this.lineEnd = line.kcm;
		this.spaceCount = line.kcp;
		// ScaleToFit sets scaleFactor before GetLineStartX runs, and AdjustFont and ScaleWidth
		// apply that factor to every item drawn on this line.
		this.lineWidth = (po)this.ScaleToFit((double)line.kco, out this.scaleFactor);
		this.textWidth = line.kcn;
		this.currentX = this.GetLineStartX();
		// Tab widths recorded during measurement are replayed by NextTab from index 0.
		this.tabs = line.kcr;
		// A line without a last tab is already past it, so justified spaces widen from the first
		// item.
		this.pastLastTab = line.kcu == null;
		this.lastTab = line.kcu;
		this.skipLeadingSpace = line.kct;
		this.tabIndex = 0;

		this.DrawLineNumber();
		if (this.isFirstLine)
		{
			this.RenderNumbering();
		}

		// Right-to-left paragraphs, and paragraphs whose jgw() is true, go through direction
		// grouping; all others draw in node order.
		if (lxw().jgn().cwa() || lxw().jgw())
		{
			this.RenderBidirectional(line);
		}
		else
		{
			this.RenderLeftToRight(line);
		}

		// lineTop moves down by the stored line height only after drawing, because every draw on
		// the line reads it.
		this.lineTop = (po)((double)this.lineTop + line.kcq.erw());
		this.isFirstLine = false;
		if (clip != null)
		{
			kca().hok();
		}
	}

	private void RenderLeftToRight(asb line)
	{
		// Draws nodes through the line's end node, which is included. Nodes are matched by their
		// elements rather than by node identity.
		bool done = this.current == null;
		while (!done)
		{
			if (this.current.hlq() == line.kcm.hlq())
			{
				done = true;
			}

			// Reaching the last tab switches GetSpaceWidth to justified widths for the rest of the
			// line.
			if (this.current.hlq() == line.kcu)
			{
				this.pastLastTab = true;
			}

			this.RenderItem(this.current.hlq());
			this.current = this.current.hlv();
		}
	}

	private void RenderBidirectional(asb line)
	{
		// In a right-to-left paragraph the cursor moves leftwards. A left-to-right group is drawn
		// by jumping left by its width, drawing rightwards, then jumping left again. Example: at
		// 500 with a group of width 80, drawing runs from 420 to 500 and the cursor ends at 420.
		// Right-to-left groups in a left-to-right paragraph mirror this.
		foreach (LineGroup group in this.GetDirectionGroups(line))
		{
			if (lxw().jgn().cwa())
			{
				if (group.IsRightToLeft)
				{
					this.rightToLeft = true;
					this.RenderItems(line, group.Count);
				}
				else
				{
					// Open underline and link spans assume a continuous x, so they are closed
					// before each jump.
					this.FlushDecorations();
					this.rightToLeft = false;
					this.currentX = (po)((double)this.currentX - (double)group.Width);
					this.RenderItems(line, group.Count);
					this.FlushDecorations();
					this.currentX = (po)((double)this.currentX - (double)group.Width);
				}
			}
			else if (group.IsRightToLeft)
			{
				this.FlushDecorations();
				this.rightToLeft = true;
				this.currentX = (po)((double)this.currentX + (double)group.Width);
				this.RenderItems(line, group.Count);
				this.FlushDecorations();
				this.currentX = (po)((double)this.currentX + (double)group.Width);
			}
			else
			{
				this.rightToLeft = false;
				this.RenderItems(line, group.Count);
			}
		}
	}

	private void FlushDecorations()
	{
		// Closes any open underline and link span at the current x.
		if (this.underlinePen != null)
		{
			this.DrawUnderline(this.currentX);
		}

		if (this.currentLink != null)
		{
			this.EndLink(this.currentLink, this.currentX, (po)((double)this.lineTop + this.lineMetrics.erw()));
			this.currentLink = null;
		}
	}

	private void RenderItems(asb line, int count)
	{
		for (int i = 0; i < count; i++)
		{
			// Draws the next count nodes, which is the size of one direction group.
			if (this.current.hlq() == line.kcu)
			{
				this.pastLastTab = true;
			}

			this.RenderItem(this.current.hlq());
			this.current = this.current.hlv();
		}
	}

	/// <summary>
	/// Measures each item of the line with its direction, using the same widths the render methods
	/// will advance by. State is saved and restored because GetItemWidth reads current and the
	/// cursor.
	/// </summary>
	private List<LineGroup> GetDirectionGroups(asb line)
	{
		adr savedNode, savedBreak;
		int savedSpaces, savedSpacesSinceBreak;
		po savedWidthSinceBreak, savedTextWidth, savedX, savedExtent, savedLineWidth, savedPending, savedLastSpace;
		bool savedSkip;
		this.SaveState(out savedNode, out savedBreak, out savedSpaces, out savedSpacesSinceBreak, out savedWidthSinceBreak, out savedTextWidth, out savedX, out savedExtent, out savedLineWidth, out savedPending, out savedLastSpace, out savedSkip);

		this.current = line.kcl;
		this.lineEnd = line.kcm;
		this.area = lxy().fhu().hdg();
		List<LineItem> items = new List<LineItem>();
		while (this.current != null)
		{
			items.Add(new LineItem(this.GetDirection(this.current.hlq()), this.GetItemWidth(this.current.hlq()), this.current.hlq()));
			// Stops after the line's end element.
			this.current = this.current.hlq() == line.kcm.hlq() ? null : this.current.hlv();
		}

		this.RestoreState(savedNode, savedBreak, savedSpaces, savedSpacesSinceBreak, savedWidthSinceBreak, savedTextWidth, savedX, savedExtent, savedLineWidth, savedPending, savedLastSpace, savedSkip);
		return this.GroupByDirection(items);
	}

	/// <summary>
	/// Splits a line into runs of one direction using a simplified bidirectional rule. The first
	/// strong character, or else the paragraph direction, sets the first run. Strong characters of
	/// the other direction open a new run. Numbers stay left-to-right. Neutral items join the run
	/// whose direction the next strong character continues, or else the paragraph direction.
	/// </summary>
	private List<LineGroup> GroupByDirection(List<LineItem> items)
	{
		List<LineGroup> groups = new List<LineGroup>();
		if (items.Count == 0)
		{
			return groups;
		}

		bool paragraphRightToLeft = lxw().jgn().cwa();
		bdc? firstStrong = this.FindDirection(items, -1, true, new bdc[] { bdc.LeftToRight, bdc.RightToLeft, bdc.ArabicLetter });
		bool startsRightToLeft;
		if (!firstStrong.HasValue)
		{
			startsRightToLeft = paragraphRightToLeft;
		}
		else
		{
			startsRightToLeft = firstStrong != bdc.LeftToRight;
		}

		LineGroup group = new LineGroup(startsRightToLeft);
		groups.Add(group);
		for (int i = 0; i < items.Count; i++)
		{
			LineItem item = items[i];
			bdc direction = item.Direction;
			bool isRightToLeft = direction == bdc.ArabicLetter || direction == bdc.RightToLeft;
			if (group.IsRightToLeft && isRightToLeft || !group.IsRightToLeft && direction == bdc.LeftToRight)
			{
				group.Add(item);
			}
			else if (group.IsRightToLeft && direction == bdc.LeftToRight || !group.IsRightToLeft && isRightToLeft)
			{
				group = new LineGroup(isRightToLeft);
				group.Add(item);
				groups.Add(group);
			}
			else if (direction == bdc.EuropeanNumber || direction == bdc.ArabicNumber)
			{
				if (!group.IsRightToLeft)
				{
					group.Add(item);
				}
				else
				{
					group = new LineGroup(false);
					group.Add(item);
					groups.Add(group);
				}
			}
			else
			{
				// A separator between two numbers stays in the run holding those numbers, so
				// values such as 1,5 remain in one piece.
				if (direction == bdc.CommonSeparator && i > 0
					&& (items[i - 1].Direction == bdc.EuropeanNumber || items[i - 1].Direction == bdc.ArabicNumber)
					&& i + 1 < items.Count
					&& (items[i + 1].Direction == bdc.EuropeanNumber || items[i + 1].Direction == bdc.ArabicNumber))
				{
					group.Add(item);
					continue;
				}

				// A terminator next to a European number joins a left-to-right run when
				// right-to-left text is found on either side.
				if (direction == bdc.EuropeanTerminator
					&& (i > 0 && items[i - 1].Direction == bdc.EuropeanNumber || i + 1 < items.Count && items[i + 1].Direction == bdc.EuropeanNumber))
				{
					if (this.FindDirection(items, i, false, new bdc[] { bdc.RightToLeft, bdc.ArabicLetter }) == bdc.RightToLeft
						|| this.FindDirection(items, i, true, new bdc[] { bdc.RightToLeft, bdc.ArabicLetter }) == bdc.RightToLeft)
					{
						if (group.IsRightToLeft)
						{
							group = new LineGroup(false);
							group.Add(item);
							groups.Add(group);
							continue;
						}

						group.Add(item);
						continue;
					}
				}

				ada tab = item.Element as ada;
				// Tabs always belong to the paragraph direction, so a tab inside an opposite run
				// starts a new run.
				if (tab != null && tab.hik() == en.Tab)
				{
					if (paragraphRightToLeft && !group.IsRightToLeft || !paragraphRightToLeft && group.IsRightToLeft)
					{
						group = new LineGroup(paragraphRightToLeft);
						group.Add(item);
						groups.Add(group);
						continue;
					}
				}

				bdc? nextStrong = this.FindDirection(items, i, true, new bdc[] { bdc.LeftToRight, bdc.ArabicLetter, bdc.RightToLeft });
				if (group.IsRightToLeft && (nextStrong == bdc.ArabicLetter || nextStrong == bdc.RightToLeft)
					|| !group.IsRightToLeft && nextStrong == bdc.LeftToRight)
				{
					group.Add(item);
					continue;
				}

				if (group.IsRightToLeft == paragraphRightToLeft)
				{
					group.Add(item);
				}
				else
				{
					group = new LineGroup(paragraphRightToLeft);
					group.Add(item);
					groups.Add(group);
				}
			}
		}

		return groups;
	}

	/// <summary>
	/// Returns the first direction from the list found before or after index, or null. Passing -1
	/// with forward true scans from the start.
	/// </summary>
	private bdc? FindDirection(List<LineItem> items, int index, bool forward, bdc[] directions)
	{
		for (int i = forward ? index + 1 : index - 1; forward ? i < items.Count : i >= 0; i = forward ? i + 1 : i - 1)
		{
			if (Array.IndexOf(directions, items[i].Direction) > -1)
			{
				return items[i].Direction;
			}
		}

		return null;
	}

	private bdc GetDirection(kx element)
	{
		oq run = element as oq;
		if (run != null)
		{
			return run.ekc();
		}

		return bdc.OtherNeutral;
	}

	private po GetItemWidth(kx element)
	{
		oq run = element as oq;
		if (run != null)
		{
			if (this.IsSpace(element))
			{
				// A leading space that RenderSpace will skip counts as zero width, keeping the
				// group widths equal to what is drawn.
				if (this.currentX == this.GetLineStartX() && !this.isFirstLine && this.skipLeadingSpace)
				{
					return (po)0;
				}

				// When the font's hkk() is set, a space is measured as text, matching RenderSpace;
				// otherwise the possibly justified width is used.
				if (this.GetFont().hkk())
				{
					return this.MeasureText(aye.lhn(-1421505691));
				}

				return this.GetSpaceWidth();
			}

			if (this.IsSoftHyphen(element))
			{
				return this.MeasureText(aye.lhn(-1421602118));
			}

			return this.MeasureText(run.ejz());
		}

		// Breaks and tabs count as zero width here.
		if (element is ada)
		{
			return (po)0;
		}

		if (element is me || element is vx || element is ael || element is auo || element is amd)
		{
			return this.MeasureText(this.GetFieldText(element));
		}

		aox obj = element as aox;
		if (obj != null)
		{
			// Floating objects take no width in the line.
			if (obj.jjz())
			{
				return (po)0;
			}

			return (po)this.GetObjectBox().ktx().Width;
		}

		return (po)0;
	}

	/// <summary>
	/// With scaling enabled and a line area present, a line wider than the space between the
	/// indents is squeezed. Example: width 600 with 500 available gives factor 500 / 600 ≈ 0.833
	/// and returns 500. Otherwise the factor is 1 and the width is returned unchanged.
	/// </summary>
	private double ScaleToFit(double width, out double factor)
	{
		factor = 1d;
		mg lineArea = lxy().fhu().hdg().__nf561180484649f6ec1a3fabb(this.lineTop, (po)0);
		if (this.IsScaleEnabled() && lineArea != null)
		{
			double available = lineArea.__n17a7aae4a8410de661772f2f().eoj() - this.GetStartIndent().eoj() - this.GetEndIndent().eoj();
			if (width > available)
			{
				factor = available / width;
				return available;
			}
		}

		return width;
	}

	/// <summary>
	/// Lays out the items of one committed line again, from its start node to its end element,
	/// while mode is Render. Fields then resolve render-time values and tabs use the final
	/// positions. Returns a new line with fresh widths, space count and tabs and with the remeasure
	/// flag cleared, or the original line when no line area or numbering space is found.
	/// </summary>
	private asb RemeasureLine(asb line)
	{
		this.isRemeasuring = true;
		adr savedNode, savedBreak;
		int savedSpaces, savedSpacesSinceBreak;
		po savedWidthSinceBreak, savedTextWidth, savedX, savedExtent, savedLineWidth, savedPending, savedLastSpace;
		bool savedSkip;
		this.SaveState(out savedNode, out savedBreak, out savedSpaces, out savedSpacesSinceBreak, out savedWidthSinceBreak, out savedTextWidth, out savedX, out savedExtent, out savedLineWidth, out savedPending, out savedLastSpace, out savedSkip);

		bool savedPastLastTab = this.pastLastTab;
		this.current = line.kcl;
		this.lineEnd = line.kcm;
		this.area = lxy().fhu().hdg();
		this.tabs = new List<awb>();
		this.lineWidth = (po)0;
		this.textWidth = (po)0;
		mg lineArea = this.GetLineArea(this.lineMetrics.erw());
		if (lineArea != null)
		{
			this.currentX = (po)((double)lineArea.__nf561180484649f6ec1a3fabb() + (double)this.GetStartIndent());
			bool proceed = true;
			if (this.isFirstLine)
			{
				proceed = this.MeasureNumbering();
			}

			if (proceed)
			{
				while (proceed && this.current != null)
				{
					// Tracks the last tab while relaying the line, so justification inside
					// LayoutItem follows the same rule as rendering.
					if (this.current.hlq() == line.kcu)
					{
						this.pastLastTab = true;
					}

					this.LayoutItem(this.current.hlq(), false);
					proceed = this.current != null && this.current.hlq() != this.lineEnd.hlq();
					if (proceed)
					{
						this.current = this.current.hlv();
					}
				}

				line = new asb(line.kcl, line.kcm, this.textWidth, this.lineWidth, this.spaceCount, line.kcq, this.tabs, false, line.kcu, this.skipLeadingSpace);
				// pastLastTab is restored because RenderLine sets it again from the returned line.
				this.pastLastTab = savedPastLastTab;
			}
		}

		this.RestoreState(savedNode, savedBreak, savedSpaces, savedSpacesSinceBreak, savedWidthSinceBreak, savedTextWidth, savedX, savedExtent, savedLineWidth, savedPending, savedLastSpace, savedSkip);
		this.isRemeasuring = false;
		return line;
	}

	// Width of a space, widened for justified lines.
	private po GetSpaceWidth()
	{
		// Justified widening applies only while rendering, after the last tab, outside numbering,
		// with at least one space and when CanJustifyLine allows it.
		if (this.mode == LayoutMode.Render && lxw().jgn().cuw() == agt.Justify && this.pastLastTab && !this.isMeasuringNumbering && this.spaceCount >= 1 && this.CanJustifyLine())
		{
			ajb frame = lxy().fhu().hdg();
			mg lineArea = frame.__nf561180484649f6ec1a3fabb(this.lineTop, (po)this.lineMetrics.erw());
			if (lineArea != null)
			{
				frame = lineArea;
			}

			double available = this.GetAvailableRect(frame, (double)frame.__n17a7aae4a8410de661772f2f()).Width;
			// The space left after the last tab's end, or after the start indent when no tab
			// ended, is shared among the spaces.
			available -= (double)this.lastTabEnd > 0d ? this.lastTabEnd.eoj() - frame.__nf561180484649f6ec1a3fabb().eoj() : this.GetStartIndent().eoj();
			available -= (double)this.GetEndIndent();
			// Example: 400 available after indents, text width 340, 6 spaces gives (400 - 340) / 6
			// - 0.001 = 9.999. The natural space width is the minimum, so a crowded line never
			// tightens.
			return (po)Math.Max((double)this.MeasureText(aye.lhn(-1421505691)), (available - (double)this.textWidth) / this.spaceCount - 0.001);
		}

		return this.MeasureText(aye.lhn(-1421505691));
	}

	private bool CanJustifyLine()
	{
		// A line ending in a hard line break is justified only when cux() is set.
		if (this.lineEnd != null && IsHardBreak(this.lineEnd.hlq() as ada))
		{
			return lxw().jgn().cux();
		}

		// Other lines are justified unless this is the paragraph's final line and the lines'
		// final-part check is true; cuy() can enable justification even then.
		return !this.isLastLine || !lxy().inn().__n50272b9bcdd54f1a73130bd0() || lxw().jgn().cuy();
	}

	private static bool IsHardBreak(ada element)
	{
		return element != null && element.hik() == en.LineBreak;
	}

	/// <summary>
	/// Render-side counterpart of LayoutItem with the same type order. Types not listed draw
	/// nothing.
	/// </summary>
	private void RenderItem(kx element)
	{
		if (element is oq)
		{
			if (this.IsSpace(element))
			{
				this.RenderSpace();
				return;
			}

			if (this.IsSoftHyphen(element))
			{
				this.RenderSoftHyphen();
				return;
			}

			this.RenderText((oq)element);
			return;
		}

		if (element is ada)
		{
			this.RenderBreak((ada)element);
			return;
		}

		if (element is me)
		{
			this.RenderField((me)element);
			return;
		}

		if (element is vx)
		{
			this.RenderField((vx)element);
			return;
		}

		if (element is ael)
		{
			this.RenderField((ael)element);
			return;
		}

		if (element is auo)
		{
			this.RenderField((auo)element);
			return;
		}

		if (element is bcg)
		{
			this.RenderMarker((bcg)element);
			return;
		}

		if (element is amd)
		{
			this.RenderField((amd)element);
			return;
		}

		if (element is aox)
		{
			this.RenderObject((aox)element);
		}
	}

	private void RenderObject(aox obj)
	{
		// Floating objects are positioned as obstacles during layout and are not drawn inline.
		if (obj.jjz())
		{
			return;
		}

		avk box = this.GetObjectBox();
		double width = box.ktx().Width;
		this.AvoidObstacle(width);
		// The box is anchored at the baseline. In right-to-left drawing its left edge sits one box
		// width left of the cursor.
		box.kth(new Point(!this.rightToLeft ? this.currentX.eoi() : (double)this.currentX - width, (double)this.GetBaselineY()));
		box.ktg(kca(), kcc(), kcd());
		if (!this.isMeasuringNumbering)
		{
			// Inside numbering the object is neither registered with kcc() nor included in
			// underline or link spans.
			kcc().jkk(box, kca().hou());
			this.UpdateUnderline((po)width, true);
			this.TrackLink((po)width);
		}

		if (this.rightToLeft)
		{
			this.currentX = (po)((double)this.currentX - width);
			return;
		}

		this.currentX = (po)((double)this.currentX + width);
	}

	private void RenderField(em field)
	{
		string text = this.GetFieldText((kx)field);
		// The callback from chf() receives the final field text before it is drawn.
		if (field.chf() != null)
		{
			field.chf().Invoke(text);
		}

		this.RenderText(text);
	}

	private void RenderField(me field)
	{
		this.RenderField((em)field);
	}

	private void RenderField(vx field)
	{
		this.RenderField((em)field);
	}

	private void RenderField(ael field)
	{
		this.RenderField((em)field);
	}

	private void RenderField(auo field)
	{
		this.RenderField((em)field);
	}

	private void RenderMarker(bcg marker)
	{
		// A zero-width underline update lets a pen change at the marker close the previous span.
		// An outline entry is added when kcc().jkn() allows it and a page exists.
		this.UpdateUnderline((po)0, false);
		this.DrawHighlight(this.GetFormat().mtl(), (po)0);
		if (kcc().jkn() && kca().hou() != null)
		{
			kcc().jkk(1, marker.mkx(), kca().hou());
		}
	}

	private void RenderField(amd field)
	{
		this.RenderField((em)field);
	}

	private void RenderBreak(ada element)
	{
		en kind = element.hik();
		if (kind == en.Tab)
		{
			// Tabs whose hil() is set are neither drawn nor advanced.
			if (!element.hil())
			{
				this.RenderTab();
			}

			return;
		}

		if (kind == en.LineBreak)
		{
			this.RenderLineBreak();
			return;
		}

		// Only tabs and line breaks are expected here.
		throw new InvalidOperationException();
	}

	private void RenderLineBreak()
	{
		// A line break takes no width but still closes underline and link spans that end at it.
		this.UpdateUnderline((po)0, false);
		this.TrackLink((po)0);
		this.DrawHighlight(this.GetFormat().mtl(), (po)0);
	}

	private void RenderTab()
	{
		// The first tab of the first line belongs to the numbering when the numbering's jel() is
		// set; it gets no underline, link area or highlight.
		bool isNumberingTab = this.isFirstLine && this.tabIndex == 0 && lxw().jgp() != null && lxw().jgp().jel();
		awb tab = this.NextTab();
		if (!isNumberingTab)
		{
			this.UpdateUnderline(tab.kwt, false);
		}

		this.DrawTabLeader(tab);
		if (!isNumberingTab)
		{
			this.TrackLink(tab.kwt);
			this.DrawHighlight(this.GetFormat().mtl(), tab.kwt);
		}

		if (this.rightToLeft)
		{
			this.currentX = (po)((double)this.currentX - (double)tab.kwt);
		}
		else
		{
			this.currentX = (po)((double)this.currentX + (double)tab.kwt);
		}

		// The end of the last tab is stored for GetSpaceWidth's justification.
		if (this.current.hlq() == this.lastTab)
		{
			this.lastTabEnd = this.currentX;
		}
	}

	/// <summary>
	/// Fills the tab's width with whole copies of the leader string, drawn in one call. Example:
	/// leader width 3 and tab width 20 gives six copies covering 18. In right-to-left drawing the
	/// text ends at the cursor.
	/// </summary>
	private void DrawTabLeader(awb tab)
	{
		string leader = vz.fvk(tab.kws);
		if (string.IsNullOrEmpty(leader))
		{
			return;
		}

		po leaderWidth = this.MeasureText(leader);
		po x = this.currentX;
		string text = string.Empty;
		for (; (double)x + (double)leaderWidth <= (double)this.currentX + (double)tab.kwt; x = (po)((double)x + (double)leaderWidth))
		{
			text += leader;
		}

		adj font = this.AdjustFont(this.GetFormat(), this.GetFont());
		double startX = !this.rightToLeft ? (double)this.currentX : (double)this.currentX - ((double)x - (double)this.currentX);
		kca().hod(text, font, this.GetBrush(), startX, (double)this.GetBaselineY());
	}

	private adj AdjustFont(bda format, adj font)
	{
		// Subscript and superscript formats get a font adjusted by bl.bvg, and a scaled line also
		// scales the font size by scaleFactor.
		if (format.mtc() || format.mtb())
		{
			font = bl.bvg(font, kcc().jkr(), kcc().jks());
		}

		if (this.IsScaleEnabled() && this.scaleFactor != 1d)
		{
			font = new adj(format.mtj(), font.hkd() * this.scaleFactor, font.hke(), font.hkf(), kcc().jkr(), kcc().jks());
		}

		return font;
	}

	private awb NextTab()
	{
		// If more tabs are drawn than were recorded, the extra ones get a zero-width entry with no
		// leader.
		awb tab = this.tabs.Count > this.tabIndex ? this.tabs[this.tabIndex] : new awb(vy.None, (po)0);
		this.tabIndex++;
		return tab;
	}

	/// <summary>
	/// True when the space under current is at the start or end of the line, is followed only by
	/// spaces and markers up to the end, comes before a tab, or follows a space, tab or nothing
	/// (markers are skipped in both directions).
	/// </summary>
	private bool IsSpaceAtEdge()
	{
		if (this.current == this.lineStart)
		{
			return true;
		}

		if (this.lineEnd != null && this.current.hlq() == this.lineEnd.hlq())
		{
			return true;
		}

		adr next = this.current.hlv();
		while (next != null && (this.IsSpace(next.hlq()) || next.hlq() is bcg))
		{
			next = next.hlv();
		}

		if (next == null)
		{
			return true;
		}

		if (this.IsTab(next.hlq()))
		{
			return true;
		}

		adr previous = this.current.hlw();
		kx element = previous != null ? previous.hlq() : null;
		while (element != null && element is bcg)
		{
			previous = previous.hlw();
			element = previous == null ? null : previous.hlq();
		}

		if (element == null)
		{
			return true;
		}

		return this.IsSpace(element) || this.IsTab(element);
	}

	private void RenderSpace()
	{
		// Same skip test as LayoutSpace, so a leading space dropped during measurement is also not
		// drawn.
		if (this.currentX == this.GetLineStartX() && !this.isFirstLine && this.skipLeadingSpace)
		{
			return;
		}

		if (this.GetFont().hkk())
		{
			this.RenderText(aye.lhn(-1421505691));
			return;
		}

		po width = this.GetSpaceWidth();
		if (!this.isMeasuringNumbering)
		{
			this.UpdateUnderline(width, false);
			this.TrackLink(width);
			dv highlight = this.GetFormat().mtl();
			// Highlight is drawn under a space only when visible content follows it, so trailing
			// spaces stay unhighlighted.
			if (!highlight.cec() && this.HasContentAfter())
			{
				this.DrawHighlight(highlight, width);
			}
		}

		if (this.rightToLeft)
		{
			this.currentX = (po)((double)this.currentX - (double)width);
			return;
		}

		this.currentX = (po)((double)this.currentX + (double)width);
	}

	private void RenderSoftHyphen()
	{
		// A soft hyphen is drawn only when it is the last element of the line; LayoutSoftHyphen
		// ends lines there when it breaks.
		if (this.current.hlq() == this.lineEnd.hlq())
		{
			this.RenderText(aye.lhn(-1421602118));
		}
	}

	private void RenderText(oq run)
	{
		this.RenderText(run.ejz());
	}

	private void RenderText(string text)
	{
		bda format = this.GetFormat();
		adj font = this.AdjustFont(format, this.GetFont());
		po width = this.MeasureText(text);
		// The return value is ignored; AvoidObstacle moves currentX past an obstacle before the
		// text is drawn.
		this.AvoidObstacle(width.eoj());
		if (!this.isMeasuringNumbering)
		{
			this.DrawHighlight(format.mtl(), width);
		}

		// Without character spacing the string is drawn in one call; with spacing each character
		// is placed separately.
		if (format.mtp() == 0d)
		{
			double x = !this.rightToLeft ? (double)this.currentX : (double)this.currentX - (double)width;
			kca().hod(text, font, this.GetBrush(), x, (double)this.GetBaselineY());
		}
		else
		{
			this.RenderSpacedText(text, format, font, width);
		}

		if (!this.isMeasuringNumbering)
		{
			this.UpdateUnderline(width, true);
			this.TrackLink(width);
		}

		if (this.rightToLeft)
		{
			this.currentX = (po)((double)this.currentX - (double)width);
			return;
		}

		this.currentX = (po)((double)this.currentX + (double)width);
	}

	// Draws the text one character at a time when character spacing is set.
	private void RenderSpacedText(string text, bda format, adj font, po width)
	{
		// In right-to-left drawing the text is reversed and drawn from its left edge, shifted by
		// one spacing unit. Each step advances by MeasureText of one character, which already
		// includes one spacing unit.
		po x = !this.rightToLeft ? this.currentX : (po)((double)this.currentX - (double)width);
		if (this.rightToLeft)
		{
			x = (po)((double)x + format.mtp());
			text = new string(text.Reverse().ToArray());
		}

		foreach (char character in text)
		{
			kca().hod(character.ToString(), font, this.GetBrush(), (double)x, (double)this.GetBaselineY());
			x = (po)((double)x + (double)this.MeasureText(character.ToString()));
		}
	}

	/// <summary>
	/// Moves currentX to the free x that the obstacles report when an item of this width would hit
	/// one. Returns false when wrapping is off or the item fits. A blocked result returns true
	/// without moving. Right-to-left paragraphs use the obstacles' dnm variant.
	/// </summary>
	private bool AvoidObstacle(double width)
	{
		if (!this.wrapAroundObjects)
		{
			return false;
		}

		kl obstacles = this.GetObstacles();
		double x = this.rightToLeft ? (double)this.currentX - width : this.currentX.eoi();
		bool blocked;
		Rect bounds = new Rect(x, (double)this.lineTop, width, this.lineMetrics.erw());
		double? freeX;
		if (lxw().jgn().cwa() ? obstacles.dnm(ref bounds, out freeX, out blocked) : obstacles.dnl(ref bounds, out freeX, out blocked))
		{
			return false;
		}

		if (blocked)
		{
			return true;
		}

		this.currentX = (po)freeX.Value;
		// In a right-to-left paragraph a left-to-right item's start is moved left by its width
		// from the free x.
		if (lxw().jgn().cwa() && !this.rightToLeft)
		{
			this.currentX = (po)((double)this.currentX - width);
		}

		return true;
	}

	private void DrawHighlight(dv color, po width)
	{
		// Nothing is drawn for the dv.cdy color.
		if (color != dv.cdy)
		{
			afc.hsk(kca(), color, !this.rightToLeft ? this.currentX : (po)((double)this.currentX - (double)width), this.lineTop, width, (po)this.lineMetrics.erw());
		}
	}

	private void StartLink(po x, po y)
	{
		// A link span starts with zero size and is completed by EndLink.
		this.linkBounds = new gs((double)x, (double)y, 0d, 0d);
	}

	private void EndLink(bdo link, po x, po bottom)
	{
		// In right-to-left drawing the span grows leftwards, so its x moves to the end position.
		if (this.rightToLeft)
		{
			this.linkBounds.crl(this.linkBounds.cro() - (double)x);
			this.linkBounds.crj((double)x);
		}
		else
		{
			this.linkBounds.crl((double)x - this.linkBounds.cro());
		}

		this.linkBounds.crm((double)bottom - this.linkBounds.crp());
		// The bounds are cleared only when an annotation call was made, which happens whenever a
		// page exists.
		if (AddLinkAnnotation(link, this.linkBounds, kca(), kcd()))
		{
			this.linkBounds = default(gs);
		}
	}

	/// <summary>
	/// Adds a page annotation for a bookmark, web or file link over the given bounds, converted to
	/// page coordinates. Returns false only when there is no page. A bookmark whose page number is
	/// not positive adds nothing but still returns true.
	/// </summary>
	public static bool AddLinkAnnotation(bdo link, gs bounds, aeb renderer, ari context)
	{
		External.Pdf.PdfPage page = renderer.hou();
		if (page == null)
		{
			return false;
		}

		gs pageBounds = renderer.hot().how(bounds);
		amt annotation = null;
		switch (link.muq())
		{
			case fq.Bookmark:
				int pageNumber = context.jzh(link.mup());
				if (pageNumber > 0)
				{
					annotation = page.AddDocumentLink(new apw(pageBounds), pageNumber);
				}
				break;
			case fq.Url:
				annotation = page.AddWebLink(new apw(pageBounds), link.mup());
				break;
			case fq.File:
				annotation = page.AddFileLink(new apw(pageBounds), link.mup());
				break;
		}

		// A non-empty tooltip from mur() is attached as text under a fixed key.
		if (!string.IsNullOrEmpty(link.mur()) && annotation != null)
		{
			annotation.hpz()[aye.lhn(-1421590298)] = new aht(link.mur(), ayj.Text);
		}

		return true;
	}

	private void TrackLink(po width)
	{
		po top = this.lineTop;
		po x = this.currentX;
		po bottom = (po)((double)top + this.lineMetrics.erw());
		po end = (po)(this.rightToLeft ? (double)x - (double)width : (double)x + (double)width);
		bdo link = this.FindLink();
		// When the enclosing link changes, the previous span ends at the current x and a new one
		// starts there.
		if (this.currentLink != link)
		{
			if (this.currentLink != null)
			{
				this.EndLink(this.currentLink, x, bottom);
			}

			if (link != null)
			{
				this.StartLink(x, top);
			}

			this.currentLink = link;
		}

		// At the line's end element the span is closed after this item's width, so links never
		// continue across lines.
		if (this.current.hlq() == this.lineEnd.hlq())
		{
			if (this.currentLink != null)
			{
				this.EndLink(this.currentLink, end, bottom);
			}

			this.currentLink = null;
		}
	}

	private po GetBaselineY()
	{
		bda format = this.GetFormat();
		double top = (double)this.lineTop;
		double baseline = this.lineMetrics.erx();
		bool? isSubscript;
		if (format.mtc())
		{
			isSubscript = true;
		}
		else if (format.mtb())
		{
			isSubscript = false;
		}
		else
		{
			isSubscript = null;
		}

		// Example: a subscript with baseline 10, hkv() 0.5 and hks() 2 gives an offset of 10 + 0.5
		// × 2 = 11 below lineTop. A superscript offset is hkv() × hkr() and does not add the
		// baseline.
		return (po)(top + GetVerticalOffset(baseline, isSubscript, this.GetFont()));
	}

	private static double GetVerticalOffset(double baseline, bool? isSubscript, adj font)
	{
		if (isSubscript.HasValue)
		{
			if (isSubscript.GetValueOrDefault())
			{
				return baseline + font.hkv() * font.hks();
			}

			return font.hkv() * font.hkr();
		}

		return baseline;
	}

	private akn GetBrush()
	{
		if (this.current != null)
		{
			// Without a current node there is no format, so null is returned.
			return bl.bvh(this.GetFormat());
		}

		return null;
	}

	private aeu BeginRender()
	{
		this.mode = LayoutMode.Render;
		aln lines = lxy().inn();
		if (lines.itj() == 0)
		{
			return null;
		}

		// Restores the first-line flag stored on the lines; the first visible line of a continued
		// part is not a first line.
		this.isFirstLine = lines.__n8bd58c3587cdee247df0fb1f();
		asb firstLine = lines.itk();
		ajb frame = lxy().fhu().hdg();
		this.lineTop = (po)((double)frame.__n948135a64f721d842763c6e3() + (double)this.GetTopBorder());
		mg lineArea = frame.__nf561180484649f6ec1a3fabb(this.lineTop, (po)firstLine.kcq.erw());
		if (lineArea != null)
		{
			this.currentX = lineArea.__nf561180484649f6ec1a3fabb();
		}

		this.lineWidth = (po)0;
		this.InitObstacles(frame);
		this.objectBoxes = lines.iti();
		gy format = lxw().jgn();
		// Clipping is enabled for exact spacing, or for a spacing multiple below 1, unless the
		// grandparent element is a bdp.
		this.clipLines = !(lxw()?.dpw()?.dpw() is bdp) && (format.cvk() == ye.Exactly || format.cvk() == ye.Multiple && (double)format.cvb() < 1d);
		// Always null, so Render never restores state.
		return null;
	}

	private void InitObstacles(ajb frame)
	{
		// Sets the obstacles' left and width from the frame before drawing, when wrapping is on.
		if (this.wrapAroundObjects)
		{
			kl obstacles = this.GetObstacles();
			obstacles.dnl(frame.__nf561180484649f6ec1a3fabb().eoj());
			obstacles.dnm(frame.__n17a7aae4a8410de661772f2f().eoj());
		}
	}

	/// <summary>
	/// Chooses where this part's layout resumes. With no previous lines, or a last line without an
	/// end node, it starts at the paragraph's first node as a first line. Otherwise it starts after
	/// the last line's end node. Returns false when the area has no height and kbw is false. On the
	/// first line it also measures the numbering, which can fail.
	/// </summary>
	private bool BeginLayout(ajb frame, aln previousLines)
	{
		this.mode = LayoutMode.Measure;
		// A frame width of double.MaxValue means content sizing; Fit and FinishLayout then track
		// minimum and maximum content widths.
		this.unboundedWidth = frame.__n17a7aae4a8410de661772f2f() == (po)double.MaxValue;
		this.tabs = new List<awb>();
		if (previousLines == null || previousLines.itj() == 0)
		{
			lxy().inn().itb = true;
			this.current = new adr(lxw().jgo()).hlu();
			this.isFirstLine = true;
		}
		else if (previousLines.ith(true).kcm != null)
		{
			this.current = previousLines.ith(true).kcm.hlv();
			this.isFirstLine = false;
			lxy().inn().itb = false;
		}
		else
		{
			lxy().inn().itb = true;
			this.current = new adr(lxw().jgo()).hlu();
			this.isFirstLine = true;
		}

		this.lineStart = this.current;
		this.lineTop = (po)((double)frame.__n948135a64f721d842763c6e3() + (double)this.GetTopBorder());
		this.area = frame;
		if ((double)this.area.__n9689e179820e67b55cde7315() <= 0d && !kbw)
		{
			return false;
		}

		this.lineMetrics = default(py);
		this.currentX = (po)((double)this.area.__nf561180484649f6ec1a3fabb() + (double)this.GetStartIndent());
		return !this.isFirstLine || this.MeasureNumbering();
	}

	/// <summary>
	/// Example with left indent 36: a first-line indent of 18 gives 54 on the first line and 36 on
	/// the rest, while a first-line indent of -18 gives 36 on the first line and 54 on the rest.
	/// </summary>
	private po GetStartIndent()
	{
		gy format = lxw().jgn();
		double indent = format.cuv(kcd().jyz).lbt();
		double firstLineIndent = format.cut().lbt();
		if (this.isFirstLine)
		{
			if (firstLineIndent > 0d)
			{
				indent += firstLineIndent;
			}
		}
		else if (firstLineIndent < 0d)
		{
			indent += -firstLineIndent;
		}

		return (po)indent;
	}

	private po GetEndIndent()
	{
		return (po)lxw().jgn().cuu(kcd().jyz).lbt();
	}

	/// <summary>
	/// Measures as many lines as fit in the frame and records them on the lines result. After the
	/// main loop it may retry an empty line past obstacles, applies empty-paragraph metrics,
	/// commits the last line and finishes frame settings.
	/// </summary>
	public override void LayoutPage(ajb frame, aln previousLines)
	{
		this.EnsureFitsContainer(previousLines == null, frame);
		aln lines = lxy().inn();
		if (!this.BeginLayout(frame, previousLines))
		{
			// If layout cannot begin, the object boxes are still handed over so rendering and
			// later parts reuse them.
			lines.itb = false;
			lines.ith(this.objectBoxes);
			return;
		}

		lines.itc = true;
		this.atLineStart = true;

		kx lastElement;
		bool isEmpty;
		bool canCommit;
		ItemResult result = this.LayoutLines(lines, out lastElement, out isEmpty, out canCommit);
		bool keepEmpty = lxw().jgn().cvr();
		// An empty line blocked by floating objects is retried with empty text while
		// isRetryingWrap is set. Each Wrapped result commits an empty line and moves down, until
		// the text fits or space runs out.
		if ((!keepEmpty && this.wrapAroundObjects) & isEmpty && this.GetObstacles().dno().Count > 0)
		{
			ItemResult retry = ItemResult.Placed;
			do
			{
				this.isRetryingWrap = true;
				retry = this.LayoutText(string.Empty);
				this.isRetryingWrap = false;
				if (retry == ItemResult.Wrapped)
				{
					if (this.lineMetrics.erv() && lxw().jgn().cve() != null)
					{
						this.lineMetrics = this.ComputeLineMetrics(this.CreateFont(lxw().jgn().cve()), false);
						if (this.GetLineArea(this.lineMetrics.erw() + (double)this.GetBottomBorder()) == null)
						{
							retry = ItemResult.NoSpace;
						}
					}
					else if (lxw().jgo().fpk() == 0)
					{
						retry = ItemResult.NoSpace;
					}

					result = retry;
					if (canCommit)
					{
						this.CommitLine(true);
					}

					if (!this.StartNewLine())
					{
						retry = ItemResult.NoSpace;
						lines.itc = false;
					}
				}
			}
			while (retry == ItemResult.Wrapped);
		}

		// Lines that still have metrics for which erv() holds use the format from cvf(). If that
		// height no longer fits, the lines are marked as not complete.
		if (this.lineMetrics.erv() && lxw().jgn().cvf() != null)
		{
			this.lineMetrics = this.ComputeLineMetrics(this.CreateFont(lxw().jgn().cvf()), false);
			if (this.GetLineArea(this.lineMetrics.erw() + (double)this.GetBottomBorder()) == null)
			{
				lines.itc = false;
			}
		}

		if (canCommit && lines.__n50272b9bcdd54f1a73130bd0())
		{
			// The last line is committed unless the last result was a line break caused by
			// something other than a hard break element; such a line was already committed in the
			// loop.
			if (result != ItemResult.LineBreak || EndsWithBreak(lastElement))
			{
				if (!keepEmpty)
				{
					this.CommitLine(false);
				}
			}
		}

		this.FinishLayout(keepEmpty);
	}

	private void EnsureFitsContainer(bool isFirstPart, ajb frame)
	{
		pg container = lxw().dpw().dpw() as pg;
		if (isFirstPart && container != null && kbw && container.emk() > 0
			&& container.__n6e3b07fb77ec8f1408ca1a98().fpk() - container.__n6e3b07fb77ec8f1408ca1a98().fpo(lxw()) <= container.emk())
		{
			vz.fvk(lxw().jgo(), 0, (double)frame.__n17a7aae4a8410de661772f2f());
		}
	}

	/// <summary>
	/// Drives the measure loop from current to the end of the content. isEmpty stays true only if
	/// nothing was placed or broken. canCommit turns false when the notes tied to a node do not
	/// fit, which stops the loop without committing. lastElement is the last element attempted.
	/// </summary>
	private ItemResult LayoutLines(aln lines, out kx lastElement, out bool isEmpty, out bool canCommit)
	{
		ItemResult result = ItemResult.Placed;
		lastElement = null;
		isEmpty = true;
		canCommit = true;
		while (this.current != null)
		{
			lastElement = this.current.hlq();
			// The node's note source is read before layout, because LayoutItem can move current.
			nb noteSource = this.current.hls();
			ItemResult itemResult = this.LayoutItem(lastElement, false);
			bool outOfSpace = false;
			switch (itemResult)
			{
				case ItemResult.Skipped:
					this.current = this.current.hlv();
					break;
				case ItemResult.Placed:
					this.atLineStart = false;
					isEmpty = false;
					result = itemResult;
					this.current = this.current.hlv();
					break;
				case ItemResult.LineBreak:
				case ItemResult.Wrapped:
					// An empty line ending here takes its height from the format in cve(), and
					// stops when that height no longer fits.
					if (this.lineMetrics.erv() && lxw().jgn().cve() != null)
					{
						this.lineMetrics = this.ComputeLineMetrics(this.CreateFont(lxw().jgn().cve()), false);
						if (this.GetLineArea(this.lineMetrics.erw() + (double)this.GetBottomBorder()) == null)
						{
							outOfSpace = true;
							break;
						}
					}

					if (this.lineMetrics.erv() && this.current != null)
					{
						// A line that is still empty takes the current font's height, including a
						// box for a wrapped df item whose jjv() is null.
						this.lineMetrics = this.GetLineMetrics(itemResult == ItemResult.Wrapped && this.current.hlq() is df && ((df)this.current.hlq()).jjv() == null);
						if (this.GetLineArea(this.lineMetrics.erw() + (double)this.GetBottomBorder()) == null)
						{
							outOfSpace = true;
							break;
						}
					}

					this.atLineStart = true;
					isEmpty = false;
					result = itemResult;
					if (canCommit)
					{
						// Wrapped tells CommitLine not to force a break and to record an empty
						// line when nothing was placed.
						this.CommitLine(itemResult == ItemResult.Wrapped);
					}

					if (!this.StartNewLine())
					{
						itemResult = ItemResult.NoSpace;
						outOfSpace = true;
					}
					break;
				case ItemResult.Deferred:
					isEmpty = false;
					lines.ite = true;
					return itemResult;
				case ItemResult.NoSpace:
					outOfSpace = true;
					break;
			}

			if (outOfSpace)
			{
				lines.itc = false;
				// Floating boxes added for the unfinished line are removed from the obstacles,
				// because the line will be laid out again in the next frame.
				if (this.wrapAroundObjects)
				{
					this.GetObstacles().dno().RemoveAll(this.IsPlacedObject);
				}

				pg container = lxw().dpw().dpw() as pg;
				// Near the end of a pg container, the current element's parent is processed from
				// the element's index by vz.fvk with the area width, and current moves to the node
				// after its predecessor.
				if (container != null && container.emk() > 0
					&& container.__n6e3b07fb77ec8f1408ca1a98().fpk() - container.__n6e3b07fb77ec8f1408ca1a98().fpo(lxw()) <= container.emk())
				{
					adr previous = this.current.hlw();
					if (previous != null)
					{
						kx element = this.current.hlq();
						bfl parent = (bfl)element.dpw();
						vz.fvk(parent, parent.fpo(element), (double)this.area.__n17a7aae4a8410de661772f2f());
						this.current = previous.hlv();
					}
				}

				return itemResult;
			}

			// After the last node of a note source has been laid out, its notes are laid out at
			// the column width and their height reserved at the bottom of the area. If they do not
			// fit, the loop stops with NoSpace, except on the first line when kbw is set.
			if (noteSource != null && (this.current == null || noteSource != this.current.hls()) && !this.unboundedWidth)
			{
				if (this.GetObstacles().dnp().Count == 0)
				{
					vz.fvk(noteSource.__n6e3b07fb77ec8f1408ca1a98(), 0);
					this.GetObstacles().dnl(noteSource.ebi());
				}

				yt settings = lxw().dpy().eml();
				double columnWidth = settings.gja().lbt() - settings.gjh().lbt() - settings.gji().lbt();
				ti[] notes = new ua(kcd(), kcc(), kca()).fkb(noteSource.__n6e3b07fb77ec8f1408ca1a98(), columnWidth);
				po notesHeight = ti.fhx(notes);
				// Remaining height is the area height minus the distance from the area's top to
				// the bottom of the current line.
				po remaining = (po)((double)this.area.__n9689e179820e67b55cde7315() - ((double)this.lineTop + this.lineMetrics.erw() - (double)this.area.__n948135a64f721d842763c6e3()));
				if ((double)notesHeight > (double)remaining && (!kbw || !this.isFirstLine))
				{
					canCommit = false;
					result = ItemResult.NoSpace;
					lines.itc = false;
					break;
				}

				notesHeight = (po)Math.Min((double)notesHeight, (double)remaining);
				ajb notesArea = this.area;
				notesArea.__n9689e179820e67b55cde7315((po)((double)notesArea.__n9689e179820e67b55cde7315() - (double)notesHeight));
				ti[] previousNotes;
				// Notes already reserved for the same source are subtracted first, so a source's
				// notes are never counted twice.
				if (this.GetObstacles().dnp().TryGetValue(noteSource, out previousNotes))
				{
					kl obstacles = this.GetObstacles();
					obstacles.dno(obstacles.dnm() - (double)ti.fhx(previousNotes));
				}

				this.GetObstacles().dnp()[noteSource] = notes;
				kl updated = this.GetObstacles();
				updated.dno(updated.dnm() + (double)notesHeight);
			}
		}

		return result;
	}

	private static bool EndsWithBreak(kx element)
	{
		ada lineBreak = element as ada;
		return lineBreak != null && lineBreak.hik() == en.LineBreak;
	}

	/// <summary>
	/// Copies the measured results onto the frame. The keep flag is forced when the part has at
	/// most one line, or three when itd is set. Spacing and breaks apply only to the part that
	/// holds the first or last line. The first and last heights grow by a neighbouring line when
	/// cvz() is set and there are two or more lines.
	/// </summary>
	private void FinishLayout(bool keepEmpty)
	{
		aca frame = lxy().fhu();
		gy format = lxw().jgn();
		aln lines = lxy().inn();
		frame.hdi(this.maxItemWidth);
		frame.hcz(format.cvg());
		if (lines.__n33fd23f7e93e5e1c897fdd65())
		{
			int minimumLines = 1;
			if (lines.itd)
			{
				minimumLines = 3;
			}

			if (lines.itj() <= minimumLines)
			{
				frame.hcz(true);
			}
		}

		if (lines.__n8bd58c3587cdee247df0fb1f())
		{
			frame.hdc((po)lxw().jgr());
			frame.hde((po)lxw().jgu());
			frame.hcy(format.cvn() ? abj.Page : abj.None);
		}
		else
		{
			frame.hdc((po)0);
			frame.hcy(abj.None);
		}

		if (lines.__n50272b9bcdd54f1a73130bd0())
		{
			frame.hdd((po)lxw().jgt());
			frame.hdf((po)lxw().jgs());
			frame.hcy(lxw().jgn().cvi());
		}
		else
		{
			frame.hdd((po)0);
			frame.hcy(false);
		}

		if (lines.itj() > 0)
		{
			po firstHeight = (po)lines.itk().kcq.erw();
			if (lines.__n8bd58c3587cdee247df0fb1f() && lxw().jgn().cvz() && lines.itj() >= 2)
			{
				firstHeight = (po)((double)firstHeight + lines.ith(1).kcq.erw());
			}

			frame.hcy(firstHeight);

			po lastHeight = (po)lines.ith(false).kcq.erw();
			if (lines.__n50272b9bcdd54f1a73130bd0() && lxw().jgn().cvz() && lines.itj() >= 2)
			{
				lastHeight = (po)((double)lastHeight + lines.ith(lines.itj() - 2).kcq.erw());
			}

			frame.hcz(lastHeight);
		}

		if (this.unboundedWidth)
		{
			lines.ith(this.minContentWidth, this.maxContentWidth);
		}

		if (keepEmpty)
		{
			// A part that keeps an empty line gets a zero-size frame at the area's origin.
			frame.hcy((ajb)new mg(this.area.__nf561180484649f6ec1a3fabb(), this.area.__n948135a64f721d842763c6e3(), (po)0, (po)0));
		}

		lines.ith(this.objectBoxes);
	}

	/// <summary>
	/// Hands back the pending space width and clears it, so each pending width is added to at most
	/// one item or line.
	/// </summary>
	private po TakePendingSpace()
	{
		po space = this.pendingSpace;
		this.pendingSpace = (po)0;
		this.lastSpaceWidth = (po)0;
		return space;
	}

	private void AddPendingSpace(po width)
	{
		// Spaces inside numbering are never pending, so they do not count toward justification.
		if (!this.isMeasuringNumbering)
		{
			this.pendingSpace = (po)((double)this.pendingSpace + (double)width);
			this.lastSpaceWidth = width;
		}
	}

	/// <summary>
	/// Dispatches one element to its layout method. measureOnly is passed only to objects, so
	/// floating objects are not positioned during trial measurement. Unknown element types are
	/// treated as placed with no width.
	/// </summary>
	private ItemResult LayoutItem(kx element, bool measureOnly)
	{
		if (element is oq)
		{
			if (this.IsSpace(element))
			{
				return this.LayoutSpace();
			}

			if (this.IsSoftHyphen(element))
			{
				return this.LayoutSoftHyphen();
			}

			return this.LayoutText((oq)element);
		}

		if (element is ada)
		{
			return this.LayoutBreak((ada)element);
		}

		if (element is me)
		{
			return this.LayoutField((me)element);
		}

		if (element is vx)
		{
			return this.LayoutField((vx)element);
		}

		if (element is ael)
		{
			return this.LayoutField((ael)element);
		}

		if (element is auo)
		{
			return this.LayoutField((auo)element);
		}

		if (element is bcg)
		{
			return this.LayoutMarker((bcg)element);
		}

		if (element is amd)
		{
			return this.LayoutField((amd)element);
		}

		if (element is aox)
		{
			return this.LayoutObject((aox)element, measureOnly);
		}

		return ItemResult.Placed;
	}

	private ItemResult LayoutObject(aox obj, bool measureOnly)
	{
		if (!obj.jjz())
		{
			return this.LayoutInlineObject();
		}

		return this.LayoutFloatingObject(obj, measureOnly);
	}

	private ItemResult LayoutFloatingObject(aox obj, bool measureOnly)
	{
		// While a line is being remeasured, floating objects are already positioned and are
		// skipped.
		if (this.isRemeasuring)
		{
			return ItemResult.Skipped;
		}

		if (measureOnly || !this.wrapAroundObjects)
		{
			return ItemResult.Placed;
		}

		kl obstacles = this.GetObstacles();
		foreach (avk placed in obstacles.dno())
		{
			// A floating object already in the obstacles is only flagged again, never added twice.
			if (placed.ktk() == obj)
			{
				placed.kth(true);
				return ItemResult.Skipped;
			}
		}

		oz size = obj.jjw();
		// An object without a width takes the area width as its width.
		if (double.IsNaN(size.eln()))
		{
			double width = (double)this.area.__n17a7aae4a8410de661772f2f();
			size = obj.jjw();
			obj.jjv(new oz(width, size.elo()));
		}

		// The box is first built without size limits so the placement logic receives its natural
		// size.
		avk box = avk.ktg(obj, kca(), kcc(), kcd(), new Rect(0d, 0d, double.MaxValue, double.MaxValue), false);
		fs placement = new fs(obj, box.ktr().Size, obstacles, this.GetPageIndex(), new Point((double)this.currentX, (double)this.lineTop), new Point((double)this.area.__nf561180484649f6ec1a3fabb(), (double)this.area.__n948135a64f721d842763c6e3() - lxw().jgq()));
		box.ktg(new Point(placement.cnd(), placement.cne()));
		obstacles.dno().Add(box);
		this.placedObjects.Add(box);
		// When the object's ktq() holds and it lies below the current line's top, or starts to the
		// right within the line while more nodes follow, the object is deferred to a later pass.
		if (box.ktq())
		{
			if ((double)this.lineTop > placement.cne()
				|| (double)this.lineTop + this.lineMetrics.erw() > placement.cne() && (double)this.currentX < placement.cnd() && !this.IsLastNode())
			{
				box.ktg(true);
				return ItemResult.Deferred;
			}
		}

		return ItemResult.Skipped;
	}

	private ItemResult LayoutInlineObject()
	{
		// Inline objects are fitted as objects, which resets the break node so they are never
		// split.
		po width = (po)this.GetObjectBox().ktx().Width;
		return this.Fit(width, true);
	}

	private bool IsText(kx element)
	{
		return element is oq && !this.IsSoftHyphen(element) && !this.IsSpace(element);
	}

	private bool IsWordPart(kx element)
	{
		return this.IsText(element) || this.IsField(element);
	}

	private ItemResult LayoutMarker(bcg marker)
	{
		// Markers take no space; they are only recorded through kcd().jzh.
		kcd().jzh(marker);
		return ItemResult.Skipped;
	}

	private ItemResult LayoutField(amd field)
	{
		// Field text can change by render time, so the line is flagged for remeasurement.
		this.requiresRemeasure = true;
		string text = this.GetFieldText((kx)field);
		return this.LayoutText(text);
	}

	private ItemResult LayoutField(me field)
	{
		this.requiresRemeasure = true;
		string text = this.GetFieldText((kx)field);
		return this.LayoutText(text);
	}

	private ItemResult LayoutField(vx field)
	{
		this.requiresRemeasure = true;
		string text = this.GetFieldText((kx)field);
		return this.LayoutText(text);
	}

	private ItemResult LayoutField(ael field)
	{
		this.requiresRemeasure = true;
		string text = this.GetFieldText((kx)field);
		return this.LayoutText(text);
	}

	private ItemResult LayoutField(auo field)
	{
		this.requiresRemeasure = true;
		string text = this.GetFieldText((kx)field);
		return this.LayoutText(text);
	}

	private ItemResult LayoutText(string text)
	{
		po width = this.MeasureText(text);
		return this.Fit(width, false);
	}

	private bool IsJustifyBeforeLastTab()
	{
		// While a justified line is rendered up to its last tab, widths are not accumulated;
		// GetSpaceWidth and RemeasureLine rely on the totals covering only what follows that tab.
		return this.mode == LayoutMode.Render && lxw().jgn().cuw() == agt.Justify && !this.pastLastTab;
	}

	public bool IsPaddingEnabled()
	{
		return lxw().jgn().cuz();
	}

	public bool IsScaleEnabled()
	{
		return lxw().jgn().cva();
	}

	// Places an item of the given width on the current line.
	private ItemResult Fit(po width, bool isObject)
	{
		if (isObject)
		{
			// An object begins no word. Text starts a new word only when none is in progress.
			this.SetBreakNode(null);
		}
		else if (this.GetBreakNode() == null)
		{
			this.SetBreakNode(this.current);
		}

		mg lineArea;
		py metrics = this.GetLineMetrics(isObject);
		while (true)
		{
			// Loops until the item fits beside the obstacles. Each pass checks that the line's
			// height, plus any bottom border, still fits in the area.
			lineArea = this.GetLineArea(metrics.erw() + (double)this.GetBottomBorder());
			if (lineArea == null)
			{
				return ItemResult.NoSpace;
			}

			if (!this.wrapAroundObjects)
			{
				break;
			}

			kl obstacles = this.GetObstacles();
			bool blocked;
			Rect bounds = new Rect((double)this.currentX, (double)this.lineTop, width.eoj(), metrics.erw());
			double? freeX;
			if (obstacles.dnl(ref bounds, out freeX, out blocked))
			{
				break;
			}

			// No free spot on this line: the text width grows to the obstacle's far edge and the
			// item is retried on the next line.
			if (blocked)
			{
				if (!this.isMeasuringNumbering)
				{
					this.textWidth = (po)((double)this.textWidth + (obstacles.__n9dcfa2c6c2e9164604a7184e() + obstacles.__n0c73533d3da01caf16300919() - (double)this.currentX));
					this.lastItemWidth = width;
				}

				return ItemResult.Wrapped;
			}

			this.currentX = (po)freeX.Value;
			double limit = (double)lineArea.__nf561180484649f6ec1a3fabb() + (double)lineArea.__n17a7aae4a8410de661772f2f() - (double)this.GetEndIndent() + (double)ary.kbu;
			// After jumping past an obstacle, an item that now overflows wraps, unless it is the
			// line's first item and no retry is running.
			if (this.IsPaddingEnabled() && (double)this.currentX + (double)width > limit && !(this.atLineStart && !this.isRetryingWrap))
			{
				return ItemResult.Wrapped;
			}
		}

		double right = (double)lineArea.__nf561180484649f6ec1a3fabb() + (double)lineArea.__n17a7aae4a8410de661772f2f() - (double)this.GetEndIndent() + (double)ary.kbu;
		// The item is placed when it begins a line and is not text, when padding is disabled, or
		// when it ends within the right edge plus the ary.kbu tolerance.
		if (this.atLineStart && (this.current == null || !(this.current.hlq() is oq)) || !this.IsPaddingEnabled() || (double)this.currentX + (double)width <= right)
		{
			if (!this.isMeasuringNumbering)
			{
				this.lastItemWidth = width;
			}

			this.currentX = (po)((double)this.currentX + (double)width);
			if (!this.IsJustifyBeforeLastTab() && !this.isMeasuringNumbering)
			{
				this.textWidth = (po)((double)this.textWidth + (double)width);
				this.widthSinceBreak = (po)((double)this.widthSinceBreak + (double)width);
			}

			if ((double)this.pendingSpace > 0d && !this.IsJustifyBeforeLastTab() && !this.isMeasuringNumbering)
			{
				// Pending space becomes a space count. Example: 12 pending with a last space width
				// of 4 adds 3.
				int spaces = (int)Math.Round(this.pendingSpace.eoj() / this.lastSpaceWidth.eoj());
				this.spaceCount += spaces;
				this.spacesSinceBreak += spaces;
			}

			if (!this.IsJustifyBeforeLastTab() && !this.isMeasuringNumbering)
			{
				// The pending spaces before this item are absorbed into lineWidth together with
				// its width.
				double advance = (double)width + (double)this.TakePendingSpace();
				this.lineWidth = (po)((double)this.lineWidth + advance);
				this.extentSinceBreak = (po)((double)this.extentSinceBreak + advance);
			}

			this.lineMetrics = metrics;
			if (!this.isMeasuringNumbering)
			{
				this.maxItemWidth = (po)Math.Max((double)this.maxItemWidth, (double)width);
			}

			if (this.unboundedWidth && !this.isMeasuringNumbering)
			{
				// With unbounded width the minimum content width is the widest single item plus
				// indent padding.
				double contentWidth = (double)width + this.GetMinWidthPadding();
				if (contentWidth > this.minContentWidth)
				{
					this.minContentWidth = contentWidth;
				}
			}

			return ItemResult.Placed;
		}

		oq run = this.current.hlq() as oq;
		// Non-text items, words that began mid-line, and text directly after a break character
		// wrap whole.
		if (run == null || !this.canSplitText || FollowsBreakCharacter(this.current))
		{
			if (!this.isMeasuringNumbering)
			{
				this.lastItemWidth = width;
			}

			return ItemResult.LineBreak;
		}

		// After a successful split the run holds only the prefix that fits, which is placed by
		// laying it out again.
		if (this.SplitText(run, lineArea))
		{
			return this.LayoutText(run.ejz());
		}

		return ItemResult.LineBreak;
	}

	/// <summary>
	/// True when the previous element is a run whose text equals a fixed break string and whose
	/// ejy() is false.
	/// </summary>
	private static bool FollowsBreakCharacter(adr node)
	{
		adr previous = node.hlw();
		if (previous != null)
		{
			oq run = previous.hlq() as oq;
			if (run != null && run.ejz() == aye.lhn(-1421357810) && !run.ejy())
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Rectangle for borders and shading. Left and right indents swap for right-to-left paragraphs.
	/// Top and bottom border widths are inset only on the parts that hold the first or last line.
	/// Inside afa or pg containers the box is widened by the left and right border values.
	/// </summary>
	private ajb GetBorderArea()
	{
		ajb frame = lxy().fhu().hdg();
		gy format = lxw().jgn();
		po left = (po)((double)frame.__nf561180484649f6ec1a3fabb() + (double)(lxw().jgn().cwa() ? format.cuu(kcd().jyz) : format.cuv(kcd().jyz)));
		po top = frame.__n948135a64f721d842763c6e3();
		po bottom = (po)((double)frame.__n948135a64f721d842763c6e3() + (double)frame.__n9689e179820e67b55cde7315());
		po right = (po)((double)frame.__nf561180484649f6ec1a3fabb() + (double)frame.__n17a7aae4a8410de661772f2f() - (double)(lxw().jgn().cwa() ? format.cuv(kcd().jyz) : format.cuu(kcd().jyz)));
		if (lxw().jgn().cvd())
		{
			arf borders = new arf(format.cvc(), kca());
			if (lxy().inn().__n8bd58c3587cdee247df0fb1f())
			{
				top = (po)((double)top + (double)borders.jyi(bbb.Top));
			}

			if (lxy().inn().__n50272b9bcdd54f1a73130bd0())
			{
				bottom = (po)((double)bottom - (double)borders.jyi(bbb.Bottom));
			}

			if (lxw().dpw().dpw() is afa || lxw().dpw().dpw() is pg)
			{
				left = (po)((double)left - lxw().jgn().cvc().cbs().het());
				right = (po)((double)right + lxw().jgn().cvc().cbt().het());
			}
		}

		return new mg(left, top, (po)((double)right - (double)left), (po)((double)bottom - (double)top));
	}

	private void DrawShading()
	{
		if (!lxw().jgn().cvt())
		{
			return;
		}

		ajb bounds = this.GetBorderArea();
		po x = bounds.__nf561180484649f6ec1a3fabb();
		po y = bounds.__n948135a64f721d842763c6e3();
		po width = bounds.__n17a7aae4a8410de661772f2f();
		po height = bounds.__n9689e179820e67b55cde7315();
		// Shading is extended above and below the border area by the values from cvh() and cvj().
		y = (po)((double)y - (double)lxw().jgn().cvh());
		height = (po)((double)height + ((double)lxw().jgn().cvh() + (double)lxw().jgn().cvj()));
		afc.hsk(kca(), lxw().jgn().cvs(), x, y, width, height);
	}

	private void DrawBorders()
	{
		if (!lxw().jgn().cvd())
		{
			return;
		}

		ajb bounds = this.GetBorderArea();
		po left = bounds.__nf561180484649f6ec1a3fabb();
		po top = bounds.__n948135a64f721d842763c6e3();
		po bottom = (po)((double)bounds.__n948135a64f721d842763c6e3() + (double)bounds.__n9689e179820e67b55cde7315());
		po right = (po)((double)bounds.__nf561180484649f6ec1a3fabb() + (double)bounds.__n17a7aae4a8410de661772f2f());
		aws settings = lxw().jgn().cvc();
		arf borders = new arf(settings, kca());
		po leftWidth = borders.jyi(bbb.Left);
		po rightWidth = borders.jyi(bbb.Right);
		po topWidth = borders.jyi(bbb.Top);
		po bottomWidth = borders.jyi(bbb.Bottom);
		// A missing bottom or top border lets the box extend by the settings' lbm() or lbl() value
		// instead.
		if (bottomWidth == (po)0)
		{
			bottom = (po)((double)bottom + (double)settings.lbm());
		}

		if (topWidth == (po)0)
		{
			top = (po)((double)top - (double)settings.lbl());
		}

		if ((double)leftWidth > 0d)
		{
			left = (po)((double)left - (double)leftWidth);
			// Side borders span the full height, including the top and bottom border widths.
			borders.jyi(bbb.Left, left, (po)((double)top - (double)topWidth), (po)((double)bottom - (double)top + (double)topWidth + (double)bottomWidth));
		}

		if ((double)rightWidth > 0d)
		{
			borders.jyi(bbb.Right, right, (po)((double)top - (double)topWidth), (po)((double)bottom - (double)top + (double)topWidth + (double)bottomWidth));
			right = (po)((double)right + (double)rightWidth);
		}

		// The top and bottom borders are drawn only on the parts that hold the paragraph's first
		// or last line.
		if (lxy().inn().__n8bd58c3587cdee247df0fb1f() && (double)topWidth > 0d)
		{
			top = (po)((double)top - (double)topWidth);
			borders.jyj(bbb.Top, left, top, (po)((double)right - (double)left));
		}

		if (lxy().inn().__n50272b9bcdd54f1a73130bd0() && (double)bottomWidth > 0d)
		{
			borders.jyj(bbb.Bottom, left, bottom, (po)((double)right - (double)left));
		}
	}

	private po MeasureText(string text)
	{
		adj font = this.GetFont();
		// Example: a measured width of 50 with spacing 0.5 and 4 characters gives 52, before
		// subscript and scale factors.
		po width = (po)kca().hod(text, font, GetMeasureFormat()).eln();
		bda format = this.GetFormat();
		width = (po)((double)width + format.mtp() * text.Length);
		width = this.ScaleWidth(font, width, format);
		return width;
	}

	private po ScaleWidth(adj font, po width, bda format)
	{
		// Subscript and superscript widths are multiplied by the font's hkv(); scaled lines by
		// scaleFactor.
		if (format.mtc() || format.mtb())
		{
			width = (po)((double)width * font.hkv());
		}

		if (this.IsScaleEnabled() && this.scaleFactor != 1d)
		{
			width = (po)((double)width * this.scaleFactor);
		}

		return width;
	}

	// Measures the list numbering placed in front of the first line.
	private bool MeasureNumbering()
	{
		anv numbering = lxw().jgp();
		if (numbering != null)
		{
			this.isMeasuringNumbering = true;
			adr saved = this.current;
			// The numbering's content is laid out with isMeasuringNumbering set, which keeps its
			// widths out of the line totals. current is swapped to the numbering nodes and
			// restored afterwards.
			this.current = new adr(numbering.jej()).hlu();
			po start = this.currentX;
			while (this.current != null)
			{
				ItemResult result = this.LayoutItem(this.current.hlq(), false);
				if (result == ItemResult.Wrapped)
				{
					if (this.lineMetrics.erv() && lxw().jgn().cve() != null)
					{
						this.lineMetrics = this.ComputeLineMetrics(this.CreateFont(lxw().jgn().cve()), false);
						if (this.GetLineArea(this.lineMetrics.erw() + (double)this.GetBottomBorder()) == null)
						{
							return false;
						}
					}

					// A wrapped numbering item pushes lineTop down one line and is retried.
					this.lineTop = (po)((double)this.lineTop + this.lineMetrics.erw());
					continue;
				}

				if (result == ItemResult.NoSpace || result == ItemResult.Deferred)
				{
					return false;
				}

				this.current = this.current.hlv();
			}

			double width = (double)this.currentX - (double)start;
			switch (numbering.jek())
			{
				// Centered numbering leaves half its width as indent; right-aligned numbering puts
				// the cursor back at its start; all others keep the full width.
				case agt.Center:
					this.numberingIndent = width / 2d;
					this.currentX = (po)((double)this.currentX - this.numberingIndent);
					break;
				case agt.Right:
					this.numberingIndent = 0d;
					this.currentX = start;
					break;
				default:
					this.numberingIndent = width;
					break;
			}

			// The numbering width is stored on the lines for GetLineStartX and RenderNumbering.
			lxy().inn().ith(width);
			this.current = saved;
			this.isMeasuringNumbering = false;
		}

		return true;
	}

	private void RenderNumbering()
	{
		anv numbering = lxw().jgp();
		if (numbering != null)
		{
			this.isMeasuringNumbering = true;
			adr saved = this.current;
			this.current = new adr(numbering.jej()).hlu();
			// Moves the cursor back by the stored numbering width, in half for centered and in
			// full for right-aligned numbering, so the numbering ends where measurement expected.
			// The direction is reversed in right-to-left paragraphs.
			double width = lxy().inn().ith();
			switch (numbering.jek())
			{
				case agt.Center:
					if (lxw().jgn().cwa())
					{
						this.currentX = (po)((double)this.currentX + width / 2d);
					}
					else
					{
						this.currentX = (po)((double)this.currentX - width / 2d);
					}
					break;
				case agt.Right:
					if (lxw().jgn().cwa())
					{
						this.currentX = (po)((double)this.currentX + width);
					}
					else
					{
						this.currentX = (po)((double)this.currentX - width);
					}
					break;
			}

			if (lxw().jgn().cwa())
			{
				this.rightToLeft = true;
			}

			while (this.current != null)
			{
				this.RenderItem(this.current.hlq());
				this.current = this.current.hlv();
			}

			this.rightToLeft = false;
			this.current = saved;
			this.isMeasuringNumbering = false;
		}
	}

	private ItemResult LayoutBreak(ada element)
	{
		// A tab or line break always ends the current word.
		this.SetBreakNode(null);
		en kind = element.hik();
		if (kind == en.Tab)
		{
			return this.PlaceTab(element);
		}

		if (kind == en.LineBreak)
		{
			return this.LayoutLineBreak();
		}

		throw new InvalidOperationException();
	}

	private ItemResult LayoutSpace()
	{
		// A space ends the current word. lastItemWidth is cleared so LayoutSoftHyphen never
		// subtracts a space.
		this.SetBreakNode(null);
		this.lastItemWidth = (po)0;
		po width = this.MeasureText(aye.lhn(-1421505691));
		py metrics = this.GetLineMetrics(false);
		mg lineArea = this.GetLineArea(metrics.erw() + (double)this.GetBottomBorder());
		if (lineArea == null)
		{
			return ItemResult.NoSpace;
		}

		// After a wrap caused by a space, the first space on the new line is skipped.
		if (this.currentX == this.GetLineStartX() && !this.isFirstLine && this.skipLeadingSpace)
		{
			return ItemResult.Skipped;
		}

		if (!this.IsPaddingEnabled() || (double)width + (double)this.currentX <= (double)lineArea.__nf561180484649f6ec1a3fabb() + (double)lineArea.__n17a7aae4a8410de661772f2f() + (double)ary.kbu)
		{
			this.currentX = (po)((double)this.currentX + (double)width);
			// The line takes the space's metrics only when the font's hkk() or kcc().jkg.dtu() is
			// set.
			if (this.GetFont().hkk() || kcc().jkg.dtu())
			{
				this.lineMetrics = metrics;
			}

			this.AddPendingSpace(width);
			if (this.unboundedWidth && !this.isMeasuringNumbering)
			{
				double contentWidth = (double)width + this.GetMinWidthPadding();
				if (contentWidth > this.minContentWidth)
				{
					this.minContentWidth = contentWidth;
				}
			}

			return ItemResult.Placed;
		}

		// A space that does not fit ends the line, and the next line's leading space is skipped.
		this.nextSkipLeadingSpace = true;
		return ItemResult.LineBreak;
	}

	private ItemResult LayoutLineBreak()
	{
		// During measurement with padding on, a line break moves past itself, so the next line
		// starts after the break. During render the caller advances past the break.
		if (this.mode != LayoutMode.Render && this.IsPaddingEnabled())
		{
			this.current = this.current.hlv();
		}

		if (!this.IsPaddingEnabled())
		{
			return ItemResult.Placed;
		}

		this.lastItemWidth = (po)0;
		return ItemResult.LineBreak;
	}

	private ItemResult LayoutText(oq run)
	{
		if (run.ejy())
		{
			// Split remainders created by SplitText report ejy() true, so they start a word of
			// their own.
			this.SetBreakNode(null);
		}

		return this.LayoutText(run.ejz());
	}

	private ItemResult LayoutSoftHyphen()
	{
		this.SetBreakNode(null);
		// A soft hyphen at the start of a line is ignored.
		if (this.current.hlq() == this.lineStart.hlq())
		{
			return ItemResult.Placed;
		}

		adr next = this.current.hlv();
		adr previous = this.current.hlw();
		// A break point exists only between two word parts.
		if (next == null || !this.IsWordPart(previous.hlq()) || !this.IsWordPart(next.hlq()))
		{
			return ItemResult.Placed;
		}

		adr savedNode, savedBreak;
		int savedSpaces, savedSpacesSinceBreak;
		po savedWidthSinceBreak, savedTextWidth, savedX, savedExtent, savedLineWidth, savedPending, savedLastSpace;
		bool savedSkip;
		this.SaveState(out savedNode, out savedBreak, out savedSpaces, out savedSpacesSinceBreak, out savedWidthSinceBreak, out savedTextWidth, out savedX, out savedExtent, out savedLineWidth, out savedPending, out savedLastSpace, out savedSkip);

		this.current = next;
		po savedItemWidth = this.lastItemWidth;
		// Trial-places the next item to see whether the word continues on this line. The state and
		// lastItemWidth are restored afterwards either way.
		ItemResult nextResult = this.LayoutItem(next.hlq(), false);
		this.RestoreState(savedNode, savedBreak, savedSpaces, savedSpacesSinceBreak, savedWidthSinceBreak, savedTextWidth, savedX, savedExtent, savedLineWidth, savedPending, savedLastSpace, savedSkip);
		this.lastItemWidth = savedItemWidth;
		if (nextResult == ItemResult.Placed)
		{
			return ItemResult.Placed;
		}

		this.RestoreState(savedNode, savedBreak, savedSpaces, savedSpacesSinceBreak, savedWidthSinceBreak, savedTextWidth, savedX, savedExtent, savedLineWidth, savedPending, savedLastSpace, savedSkip);
		mg lineArea = this.GetLineArea(this.lineMetrics.erw());
		po hyphenWidth = this.MeasureText(aye.lhn(-1421602118));
		// If a visible hyphen still fits, or the previous item began the line, the line ends after
		// the hyphen and the hyphen width is added to the totals.
		if ((double)savedX + (double)hyphenWidth <= (double)lineArea.__nf561180484649f6ec1a3fabb() + (double)lineArea.__n17a7aae4a8410de661772f2f() + (double)ary.kbu
			|| previous.hlq() == this.lineStart.hlq())
		{
			if (!this.IsJustifyBeforeLastTab())
			{
				this.textWidth = (po)((double)this.textWidth + (double)hyphenWidth);
				this.lineWidth = (po)((double)this.lineWidth + (double)hyphenWidth);
			}

			this.current = next;
			return ItemResult.LineBreak;
		}

		// Otherwise the line ends before the previous word part: its width and the space before it
		// are taken back out of the totals, and current moves back to it.
		this.textWidth = (po)((double)this.textWidth - (double)this.lastItemWidth);
		this.lineWidth = (po)((double)this.lineWidth - (double)this.lastItemWidth);
		this.lineWidth = (po)((double)this.lineWidth - (double)this.GetPrecedingSpaceWidth(previous));
		this.current = previous;
		return ItemResult.LineBreak;
	}

	/// <summary>
	/// Width of the space just before the given node, skipping markers. It is zero when that
	/// element is not a space or the space sits at an edge.
	/// </summary>
	private po GetPrecedingSpaceWidth(adr node)
	{
		po width = (po)0;
		adr saved = this.current;
		this.current = node.hlw();
		while (this.current != null)
		{
			if (this.current.hlq() is bcg)
			{
				this.current = this.current.hlw();
				continue;
			}

			if (this.IsSpace(this.current.hlq()) && !this.IsSpaceAtEdge())
			{
				width = this.GetSpaceWidth();
			}

			break;
		}

		this.current = saved;
		return width;
	}

	// Splits a text run at the last character that still fits on the line.
	private bool SplitText(oq run, mg lineArea)
	{
		string text = run.ejz();
		// Example: with 100 left and prefixes measuring 40, 80 and 120, the loop stops at length 3
		// and keeps 2 characters. The remainder is inserted as a new run right after this one.
		double available = (double)lineArea.__nf561180484649f6ec1a3fabb() + (double)lineArea.__n17a7aae4a8410de661772f2f() - (double)this.GetEndIndent() - (double)this.currentX;
		int length = 1;
		for (; length <= text.Length; length++)
		{
			if (this.MeasureText(text.Substring(0, length)).eoi() > available)
			{
				break;
			}
		}

		length--;
		if (length > 0)
		{
			bfl parent = run.dpw() as bfl;
			run.ejy(text.Substring(0, length));
			parent.fpn(parent.fpo(run) + 1, new oq(text.Substring(length), true));
			return true;
		}

		return false;
	}

	/// <summary>
	/// Used when a line would otherwise hold nothing. Text is cut to the longest prefix fitting the
	/// full line width, and an inline object keeps its own width. The cursor then moves past the
	/// item and lineTop down one line.
	/// </summary>
	private void ForceBreak()
	{
		oq run = this.current.hlq() as oq;
		if (run != null)
		{
			string text = run.ejz();
			po available = this.GetLineArea(this.lineMetrics.erw()).__n17a7aae4a8410de661772f2f();
			po fitted = (po)0;
			int length = 1;
			for (; length <= text.Length; length++)
			{
				po width = this.MeasureText(text.Substring(0, length));
				if (width.eoi() > available.eoi())
				{
					this.lineWidth = fitted;
					this.textWidth = fitted;
					break;
				}

				fitted = width;
			}

			length--;
			if (length != 0)
			{
				bfl parent = run.dpw() as bfl;
				run.ejy(text.Substring(0, length));
				parent.fpn(parent.fpo(run) + 1, new oq(text.Substring(length), true));
			}
		}
		else
		{
			avk box = this.GetObjectBox();
			if (box != null)
			{
				this.lineWidth = (po)box.ktx().Width;
				this.textWidth = this.lineWidth;
			}
		}

		this.current = this.current.hlv();
		this.SetBreakNode(null);
		this.lineTop = (po)((double)this.lineTop + this.lineMetrics.erw());
		this.lineMetrics = default(py);
	}

	private bool StartNewLine()
	{
		// Clears the per-line tab and object records before checking space; returns false, leaving
		// lineTop unchanged, when the current line height no longer fits.
		this.placedObjects.Clear();
		this.tabs = new List<awb>();
		this.lastTab = null;
		this.lastTabEnd = (po)0;
		if (this.GetLineArea(this.lineMetrics.erw() + (double)this.GetBottomBorder()) == null)
		{
			return false;
		}

		this.isFirstLine = false;
		this.currentX = this.GetLineStartX();
		this.lineTop = (po)((double)this.lineTop + this.lineMetrics.erw());
		// Metrics are cleared for the next line unless content has ended and cvf() is unset, in
		// which case the finished line's metrics carry forward.
		if (this.current != null || lxw().jgn().cvf() != null)
		{
			this.lineMetrics = default(py);
		}

		// A word split by the wrap restarts the new line at its break node.
		if (this.GetBreakNode() != null && this.GetBreakNode() != this.lineStart)
		{
			this.current = this.GetBreakNode();
		}

		this.lineStart = this.current;
		this.SetBreakNode(null);
		this.spaceCount = 0;
		this.textWidth = (po)0;
		this.lineWidth = (po)0;
		// The skip decided by a wrapping space applies to the new line, then is cleared.
		this.skipLeadingSpace = this.nextSkipLeadingSpace;
		this.nextSkipLeadingSpace = false;
		return true;
	}

	private void CommitLine(bool wrapped)
	{
		po trailingSpace = this.TakePendingSpace();
		po topBorder = this.GetTopBorder();
		// The frame's bounds are grown by the top border area on the first line, by this line's
		// area and by any bottom border.
		ajb bounds = (double)topBorder > 0d
			? this.area.__nf561180484649f6ec1a3fabb(this.area.__n948135a64f721d842763c6e3(), topBorder)
			: lxy().fhu().hdg();
		bounds = bounds == null
			? this.GetLineArea(this.lineMetrics.erw())
			: bounds.__nf561180484649f6ec1a3fabb((ajb)this.GetLineArea(this.lineMetrics.erw()));
		po bottomBorder = this.GetBottomBorder();
		if ((double)bottomBorder > 0d)
		{
			bounds = bounds.__nf561180484649f6ec1a3fabb((ajb)this.area.__nf561180484649f6ec1a3fabb((po)((double)this.lineTop + this.lineMetrics.erw()), bottomBorder));
		}

		py metrics = this.lineMetrics;
		// A line that placed nothing and was not wrapped is forced to take part of the item, so
		// layout always progresses.
		if (this.lineStart != null && this.lineStart == this.current && !wrapped)
		{
			this.ForceBreak();
		}

		lxy().fhu().hcy(bounds);
		// A wrapped line that placed nothing is recorded with no start or end nodes.
		bool isEmptyLine = wrapped && this.lineStart == this.current;
		asb line = new asb(isEmptyLine ? null : this.lineStart, isEmptyLine ? null : this.GetLineEnd(), this.textWidth, this.lineWidth, this.spaceCount, metrics, this.tabs, this.requiresRemeasure, this.lastTab, this.skipLeadingSpace);
		lxy().inn().ith(line);
		this.lastItemWidth = (po)0;
		this.requiresRemeasure = false;
		// The maximum content width uses the line width, or for a blank line its trailing space,
		// plus the indent padding.
		double width = (double)((double)line.kco > 0d ? line.kco : trailingSpace) + this.GetMaxWidthPadding();
		if (width > this.maxContentWidth)
		{
			this.maxContentWidth = width;
		}

		// kbw is cleared after the first committed line.
		kbw = false;
	}

	/// <summary>
	/// End node for the committed line. With no current node it is the paragraph's last node. When
	/// a word is cut by the wrap it ends before the break node, and that word's widths and spaces
	/// are removed from the totals, unless current is the break element itself.
	/// </summary>
	private adr GetLineEnd()
	{
		if (this.current == null)
		{
			return new adr(lxw().jgo()).hlt();
		}

		if (this.GetBreakNode() != null && this.GetBreakNode() != this.lineStart)
		{
			if (this.current.hlq() != this.GetBreakNode().hlq())
			{
				this.textWidth = (po)((double)this.textWidth - (double)this.widthSinceBreak);
				this.lineWidth = (po)((double)this.lineWidth - (double)this.extentSinceBreak);
				this.spaceCount -= this.spacesSinceBreak;
			}

			return this.GetBreakNode().hlw();
		}

		return this.current.hlw();
	}

	private po GetTopBorder()
	{
		// Only the first line carries the top border.
		if (!this.isFirstLine || !lxw().jgn().cvd())
		{
			return (po)0;
		}

		return new arf(lxw().jgn().cvc(), kca()).jyj(bbb.Top);
	}

	private bool IsLastNode()
	{
		return this.current.hlp();
	}

	private po GetBottomBorder()
	{
		// The bottom border counts while measuring the last node, or when rendering the last line.
		if (this.mode == LayoutMode.Measure && (this.current == null || this.IsLastNode()) || this.mode == LayoutMode.Render && this.isLastLine)
		{
			if (lxw().jgn().cvd())
			{
				return new arf(lxw().jgn().cvc(), kca()).jyj(bbb.Bottom);
			}
		}

		return (po)0;
	}

	private py GetLineMetrics(bool includeObject)
	{
		py metrics = this.ComputeLineMetrics(this.GetFont(), includeObject);
		// With kbw set, a line taller than the remaining area is shrunk to fit it, keeping its
		// erx().
		if (kbw && this.area.__nf561180484649f6ec1a3fabb(this.lineTop, (po)(metrics.erw() + (double)this.GetBottomBorder())) == null)
		{
			metrics = new py((double)this.area.__n948135a64f721d842763c6e3() - (double)this.lineTop + (double)this.area.__n9689e179820e67b55cde7315() - (double)this.GetBottomBorder(), metrics.erx());
		}

		return metrics;
	}

	private py ComputeLineMetrics(adj font, bool includeObject)
	{
		// Exact spacing keeps the first computed metrics for the whole line.
		if (lxw().jgn().cvk() == ye.Exactly && this.lineMetrics.erw() != 0d)
		{
			return this.lineMetrics;
		}

		return py.erv(ApplyLineSpacing(lxw().jgn(), font, includeObject ? this.GetObjectBox() : null), this.lineMetrics);
	}

	private static py ApplyLineSpacing(gy format, adj font, avk box)
	{
		ye rule = format.cvk();
		// At-least spacing takes a floor from cvb(); exact spacing builds metrics from cvb(); any
		// other rule multiplies the font metrics by cvl().
		if (rule == ye.AtLeast)
		{
			return py.erx(ScaleLineMetrics(font, box, 1d), (double)format.cvb());
		}

		if (rule == ye.Exactly)
		{
			return py.erw(new py(1d, 0.78), (double)format.cvb());
		}

		return ScaleLineMetrics(font, box, format.cvl());
	}

	private static py ScaleLineMetrics(adj font, avk box, double multiplier)
	{
		py metrics;
		if (box == null)
		{
			metrics = py.erv(new py(font.hkt(), font.hkr()), multiplier);
		}
		else if (multiplier > 1d)
		{
			double boxHeight = box.ktx().Height;
			metrics = py.erv(new py(font.hkt(), font.hkr()), multiplier);
			metrics = py.erv(metrics, new py(boxHeight, boxHeight));
		}
		else
		{
			double fontHeight = font.hkt();
			metrics = py.erv(new py(fontHeight, fontHeight), multiplier);
			double extra = box.ktx().Height - fontHeight;
			if (extra > 0d)
			{
				metrics = new py(metrics.erw() + extra, metrics.erx() + extra);
			}
		}

		return metrics;
	}

	private mg GetLineArea(double height)
	{
		mg lineArea = this.area.__nf561180484649f6ec1a3fabb(this.lineTop, (po)height);
		// With kbw set and no room left, the line gets whatever height remains in the area instead
		// of none.
		if (lineArea == null && kbw)
		{
			lineArea = new mg(this.area.__nf561180484649f6ec1a3fabb(), this.lineTop, this.area.__n17a7aae4a8410de661772f2f(), (po)((double)this.area.__n948135a64f721d842763c6e3() + (double)this.area.__n9689e179820e67b55cde7315() - (double)this.lineTop));
		}

		return lineArea;
	}

	private bda GetParagraphFormat()
	{
		return lxw().jgn().cve() ?? kcc().jkg.dti();
	}

	private adj GetDefaultFont()
	{
		if (this.defaultFont == null)
		{
			this.defaultFont = this.CreateFont(this.GetParagraphFormat());
		}

		return this.defaultFont;
	}

	private bda GetFormat()
	{
		bda format = this.FindFormat();
		// Changing the format invalidates the cached font.
		if (format != this.cachedFormat)
		{
			this.cachedFont = null;
			this.cachedFormat = format;
		}

		return this.cachedFormat;
	}

	private adj GetFont()
	{
		if (this.cachedFont == null || this.FindFormat() != this.cachedFormat)
		{
			this.cachedFont = this.CreateCurrentFont();
		}

		return this.cachedFont;
	}

	private bda FindFormat()
	{
		if (this.current != null)
		{
			kx element = this.current.hlq();
			// A run two kma levels up supplies the format. Otherwise the nearest xn sibling before
			// the element is used, then after it (except for line breaks), then the paragraph's or
			// the document's default.
			xn run = atv.kma(atv.kma(element)) as xn;
			if (run != null)
			{
				return run.gbo();
			}

			if (!(element is aox))
			{
				bfl parent = atv.kma(element) as bfl;
				if (parent != null)
				{
					int index = parent.fpo(element);
					for (int i = index - 1; i >= 0; i--)
					{
						xn sibling = parent[i] as xn;
						if (sibling != null)
						{
							return sibling.gbo();
						}
					}

					ada lineBreak = element as ada;
					if (lineBreak == null || lineBreak.hik() != en.LineBreak)
					{
						for (int i = index + 1; i < parent.fpk(); i++)
						{
							xn sibling = parent[i] as xn;
							if (sibling != null)
							{
								return sibling.gbo();
							}
						}
					}
				}
			}
		}

		return lxw().jgn().cve() ?? kcc().jkg.dti();
	}

	private adj CreateCurrentFont()
	{
		return this.CreateFont(this.GetFormat());
	}

	private adj CreateFont(bda format)
	{
		return bl.bvg(format, kcc().jkr(), kca().hoe(), kca().hof(), kcc().jks());
	}

	private bool HasContentAfter()
	{
		adr node = this.current;
		// Scans the following nodes for non-blank text, a tab or an object.
		while ((node = node.hlv()) != null)
		{
			if (IsContent(node.hlq()))
			{
				return true;
			}
		}

		return false;
	}

	private static bool IsContent(kx element)
	{
		oq run = element as oq;
		if (run != null)
		{
			return !avu.kvx(run.ejz());
		}

		ada tab = element as ada;
		if (tab != null)
		{
			return tab.hik() == en.Tab;
		}

		return element is aox;
	}

	private bool IsTrailingWhitespace(ref bool? cached, bool isText)
	{
		// Computed once per UpdateUnderline call through the ref argument; text is never trailing.
		if (!cached.HasValue)
		{
			cached = !isText && !this.HasContentAfter();
		}

		return cached.Value;
	}

	private void UpdateUnderline(po width, bool isText)
	{
		bool? trailing = null;
		double offset;
		awl pen = this.CreateUnderlinePen(isText, out offset);
		// Pens count as the same when color, style and thickness match, so the span continues.
		bool samePen = this.underlinePen == pen
			|| this.underlinePen != null && pen != null && this.underlinePen.kzj() == pen.kzj() && this.underlinePen.kzo() == pen.kzo() && this.underlinePen.kzk() == pen.kzk();
		if (!samePen)
		{
			if (this.underlinePen != null)
			{
				this.DrawUnderline(this.currentX);
			}

			if (pen != null)
			{
				// A new span starts on text and content, or on whitespace followed by content, so
				// trailing spaces are never underlined.
				if (isText || IsContent(this.current.hlq()) || !this.IsTrailingWhitespace(ref trailing, isText))
				{
					this.StartUnderline();
					this.underlinePen = pen;
					this.underlineOffset = offset;
				}
			}
		}

		if (this.underlinePen != null)
		{
			// A span is drawn when it reaches the line end or trailing whitespace.
			if (this.current.hlq() == this.lineEnd.hlq() || this.IsTrailingWhitespace(ref trailing, isText))
			{
				this.DrawUnderline((po)(this.rightToLeft ? (double)this.currentX - (double)width : (double)this.currentX + (double)width));
			}
		}
	}

	private awl CreateUnderlinePen(bool isText, out double offset)
	{
		offset = 0d;
		bda format = this.GetFormat();
		agu style = format.mtn();
		if (style == agu.None)
		{
			return null;
		}

		// Words-only underline skips spaces and other non-text items.
		if (style == agu.Words && !isText)
		{
			return null;
		}

		adj font = this.GetDefaultFont();
		// The offset is 0.55 of a descent scaled by the line's erx() relative to the default font.
		double descent = font.hkm() * this.lineMetrics.erx() / font.hkl();
		offset = 0.55 * descent;
		// Thickness is mti() divided by 8 for thick underline and by 16 otherwise.
		awl pen = new awl(kj.dmx(format.mtm()), format.mti() / (format.mtn() == agu.Thick ? 8 : 16));
		pen.kzh(vz.fvk(format.mtn()));
		return pen;
	}

	private void StartUnderline()
	{
		this.underlineStartX = this.currentX;
		this.underlineY = this.GetBaselineY();
	}

	private void DrawUnderline(po endX)
	{
		po y = this.underlineY;
		y = (po)((double)y + this.underlineOffset);
		// Double underlines draw two strokes, one pen width above and one below the offset.
		if (this.underlinePen.kzo() == uy.Double)
		{
			kca().hod(this.underlinePen, (double)this.underlineStartX, (double)y - this.underlinePen.kzk(), (double)endX, (double)y - this.underlinePen.kzk());
			kca().hod(this.underlinePen, (double)this.underlineStartX, (double)y + this.underlinePen.kzk(), (double)endX, (double)y + this.underlinePen.kzk());
		}
		else
		{
			kca().hod(this.underlinePen, (double)this.underlineStartX, (double)y, (double)endX, (double)y);
		}

		this.underlinePen = null;
		this.underlineOffset = 0d;
	}

	private avk GetObjectBox()
	{
		aox obj = this.current != null ? this.current.hlq() as aox : null;
		// Only inline objects get a box here; floating ones return null.
		if (obj == null || obj.jjz())
		{
			return null;
		}

		avk box = null;
		if (this.objectBoxes == null)
		{
			this.objectBoxes = new Dictionary<aox, avk>();
		}
		else
		{
			this.objectBoxes.TryGetValue(obj, out box);
		}

		if (box == null)
		{
			// Boxes are built once per object with the area's size as limit and cached for later
			// calls and rendering.
			box = avk.ktg(obj, kca(), kcc(), kcd(), new Rect(0d, 0d, (double)this.area.__n17a7aae4a8410de661772f2f(), (double)this.area.__n9689e179820e67b55cde7315()), this.unboundedWidth);
			this.objectBoxes.Add(obj, box);
		}

		return box;
	}

	private static axd GetMeasureFormat()
	{
		if (measureFormat == null)
		{
			measureFormat = hg.cwm();
			// Trailing spaces are included so that a lone space measures to a nonzero width.
			measureFormat.ldk(measureFormat.ldr() | bfs.MeasureTrailingSpaces);
		}

		return measureFormat;
	}

	private double GetMinWidthPadding()
	{
		// The first content on the first line includes both indents and the numbering indent;
		// later items use only the plain paragraph indents.
		if (this.isFirstLine && this.minContentWidth == 0d)
		{
			return (double)this.GetStartIndent() + (double)this.GetEndIndent() + this.numberingIndent;
		}

		return lxw().jgn().cuv(kcd().jyz).lbt() + lxw().jgn().cuu(kcd().jyz).lbt();
	}

	private double GetMaxWidthPadding()
	{
		// Padding for maximum content width: both indents, plus the numbering indent on the first
		// line.
		return (double)this.GetStartIndent() + (double)this.GetEndIndent() + (this.isFirstLine ? this.numberingIndent : 0d);
	}

	private bool IsPlacedObject(avk box)
	{
		// Used as the predicate that removes this line's floating boxes from the obstacles.
		return this.placedObjects.Contains(box);
	}

	// One measured item of a line and its text direction.
	private sealed class LineItem
	{
		/// <summary>
		/// Bidirectional class from GetDirection; non-text items are neutral.
		/// </summary>
		private readonly bdc direction;
		/// <summary>
		/// Width as GetItemWidth measured it, summed by LineGroup.
		/// </summary>
		private readonly po width;
		private readonly kx element;

		public LineItem(bdc direction, po width, kx element)
		{
			this.direction = direction;
			this.width = width;
			this.element = element;
		}

		public bdc Direction
		{
			get { return this.direction; }
		}

		public po Width
		{
			get { return this.width; }
		}

		public kx Element
		{
			get { return this.element; }
		}
	}

	// A run of consecutive line items that share one direction.
	private sealed class LineGroup
	{
		/// <summary>
		/// Fixed when the group opens; GroupByDirection opens a new group to change direction.
		/// </summary>
		private readonly bool isRightToLeft;
		/// <summary>
		/// Number of nodes RenderItems draws for this group.
		/// </summary>
		private int count;
		/// <summary>
		/// Total item width, used by RenderBidirectional to jump across the group.
		/// </summary>
		private po width;

		public LineGroup(bool isRightToLeft)
		{
			this.isRightToLeft = isRightToLeft;
		}

		public bool IsRightToLeft
		{
			get { return this.isRightToLeft; }
		}

		public int Count
		{
			get { return this.count; }
		}

		public po Width
		{
			get { return this.width; }
		}

		public void Add(LineItem item)
		{
			this.count++;
			this.width = (po)((double)this.width + (double)item.Width);
		}
	}
}
