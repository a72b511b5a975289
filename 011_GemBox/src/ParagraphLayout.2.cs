/*
 * Lays out and draws one paragraph in two passes that share one set of cursor, position and width
 * fields. In measure mode, LayoutParagraph walks the paragraph's elements from a position cursor
 * and asks MeasureElement for a result code for each element. On break codes it calls CommitLine
 * and StartNewLine, which store line records holding the start and end positions, widths, space
 * count, height and tab segments of each line. In render mode, LayoutLines replays those records:
 * RenderLine reloads the cursor, x, y and widths from each one and draws text, tabs, bullets,
 * underlines, highlights and markers. Every trial measurement is bracketed by SaveState and
 * RestoreState so that look-ahead leaves the cursor and width counters as they were. Floating
 * objects are registered with the container during measuring, and later text is moved past them.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed partial class ParagraphLayout : wr<afk, brh, bgc>
{
	/// <summary>
	/// The font scale rjo starts at 1.0, so ScaleFont and ScaleWidth leave sizes unchanged until
	/// FitLineWidth lowers it during rendering. The list holds the floating layouts this paragraph
	/// registered, so AbortLines can remove them again. The builder is reused by MeasureTextRun to
	/// join split runs without allocating each time.
	/// </summary>
	public ParagraphLayout()
	{
		this.rjo = 1.0;
		this.rjw = new List<bhc>();
		this.rkl = new StringBuilder();
	}

	private aua GetPendingBreak()
	{
		return this.rir;
	}

	/// <summary>
	/// Marks where the current word began and zeroes the widths and space count gathered since
	/// then, so GetLineEnd can subtract exactly what was added after this point. The current rkg
	/// value (line still empty) is captured into riv; PlaceWidth reads it to allow SplitTextToFit
	/// for a word that began on an empty line.
	/// </summary>
	private void SetPendingBreak(aua rirValue)
	{
		this.rir = rirValue;
		this.ris = 0.0;
		this.rit = 0.0;
		this.riu = 0;
		this.riv = this.rkg;
	}

	/// <summary>
	/// Fills a new settings object from the paragraph's properties. StoreResults writes the same
	/// setters after measuring, but zeroes the first-line or last-line values when that end of the
	/// paragraph is not in the measured part.
	/// </summary>
	public override bqc SnapshotSettings()
	{
		bqc bqcObject = new bqc();
		bqcObject.owo(this.grt().icq().qpr() ? (kv)1 : (kv)0);
		bqcObject.ows(this.grt().icu());
		bqcObject.owu(this.grt().icx());
		bqcObject.owt(this.grt().icw());
		bqcObject.owv(this.grt().icv());
		bqcObject.owp(this.grt().icq().qpl());
		bqcObject.owo(this.grt().icq().qpn());
		return bqcObject;
	}

	/// <summary>
	/// Stores the container and creates a fresh brh whose mvg and mvi flags are copied from the
	/// properties. StoreResults later reads mvg to choose a threshold of 1 or 3 lines, and
	/// PlaceWidth reads mvi to turn hyphenation off.
	/// </summary>
	protected override void BeginLayout(ahs container)
	{
		this.rko = container;
		this.rjd = aby.hna(this.grt());
		brh brhObject = new brh(this.grt());
		brhObject.rih().mvg = this.grt().icq().qqd();
		brhObject.rih().mvi = this.grt().icq().qqf();
		this.grw(brhObject);
	}

	/// <summary>
	/// Unlike BeginLayout, this does not create a new brh. When rjd is set and the grandparent is
	/// an ia, it loads the settings DrawLineNumber uses: riz turns numbering on, rja picks the
	/// side, rjb is the distance and rjc is the label interval.
	/// </summary>
	protected override void InitializeFromContainer(ahs container)
	{
		this.rko = container;
		this.rjd = aby.hna(this.grt());
		if (this.rjd)
		{
			// When the cast fails, the four numbering fields keep whatever values they had before.
			ia iaValue = this.grt().pit().pit() as ia;
			if (iaValue != null)
			{
				sp ebuValue = iaValue.ebu();
				this.riz = (uint)ebuValue.gah() != 0U;
				this.rja = ebuValue.gam();
				this.rjb = ebuValue.gag();
				this.rjc = ebuValue.gaj();
			}
		}
	}

	/// <summary>
	/// Render pass. PrepareRender switches to render mode and sets the start y. Shading and borders
	/// are drawn before any text, so the text appears on top of them. The stored lines are then
	/// drawn in order.
	/// </summary>
	public override void LayoutLines()
	{
		this.PrepareRender();
		int contNumberOfPages = (int)this.grt().icq().qpq();
		// The collected text is passed on only when the property is at least 1 and the canvas call
		// reports true; CollectParagraphText cuts long text short.
		if (contNumberOfPages >= 1 && this.esa().__n417e5b6d9c345e6b2ff626b3())
		{
			this.esa().__nf1c1943a1215c31326c1aef9(contNumberOfPages, this.CollectParagraphText());
		}
		this.DrawShading();
		this.DrawBorders();
		bgc bgcValue = this.grv().rih();
		for (int i = 0; i < bgcValue.mvp(); i++)
		{
			cas casValue = bgcValue.mvm(i);
			// rjj marks the final stored line; GetBottomBorderSpace and ShouldJustifyLine treat
			// that line differently. rka is cleared so each line's justification starts without a
			// tab offset.
			this.rjj = i == bgcValue.mvp() - 1;
			this.rka = 0.0;
			// rft is set on records whose measuring met a field or a tab in a paragraph with nqk
			// alignment (through rjs). Such lines are measured again in render mode before
			// drawing, and the result replaces the width values used for this line.
			if (casValue.rft)
			{
				casValue = this.RemeasureLine(casValue);
			}
			this.RenderLine(casValue);
		}
		atz atzValue = this.esc().ihz();
		if (atzValue != null)
		{
			atzValue.__nbfc22fa65781a956dee5ed31(26L);
		}
	}

	/// <summary>
	/// The first argument is true only in render mode, so a field can give different text when
	/// measured than when drawn. This is why lines containing fields are flagged for RemeasureLine.
	/// </summary>
	private string GetFieldText(amj field)
	{
		return field.jej(this.riy == LayoutMode.rhi, this.esd(), this.esc().iid());
	}

	/// <summary>
	/// Builds a plain-text summary of the paragraph: the bullet content first when a bullet exists,
	/// then the body. The shared state carries the growing text and a flag that says the last thing
	/// appended was a separator. The flag starts true, so leading spaces and tabs are dropped.
	/// </summary>
	private string CollectParagraphText()
	{
		TextCollectState cblVar;
		cblVar.rng = this;
		cblVar.rnh = string.Empty;
		cblVar.rnf = true;
		if (this.grt().ics() != null)
		{
			this.AppendText(this.grt().ics().hyl(), ref cblVar);
		}
		this.AppendText(this.grt().icr(), ref cblVar);
		return cblVar.rnh;
	}

	/// <summary>
	/// Measures a tab mark. When FindNextTabStop reports a zero default step, the tab is marked
	/// through dct(true) and counts as placed, with no advance. With wrapping on and no stop left
	/// on the line, the tab ends the line, or gives out-of-space when even the current line height
	/// no longer fits. Otherwise x jumps to the aligned stop and the jump is recorded as a tab
	/// segment for rendering.
	/// </summary>
	private LayoutResult MeasureTab(dd tabMark)
	{
		// Sets rjs, which CommitLine stores as the record's rft flag, so LayoutLines remeasures
		// this line in render mode before drawing it.
		if (this.grt().icq().qoz() == bcd.nqk)
		{
			this.rjs = true;
		}

		System.Nullable<bap> posTab;
		if (this.FindNextTabStop(out posTab))
		{
			tabMark.dct(true);
			return LayoutResult.rhm;
		}
		// rku holds the width of the last placed item. Clearing it here stops MeasureSoftHyphen
		// from subtracting a width that lies before the tab.
		this.rku = 0.0;
		if (this.ShouldWrapText() && !posTab.HasValue)
		{
			adb sizeValue = this.GetLineHeight(false);
			var nullableValue = this.GetWorkArea(sizeValue.hsb() + this.GetBottomBorderSpace());
			if (nullableValue == null)
			{
				return LayoutResult.rho;
			}

			return LayoutResult.rhn;
		}
		else if (posTab.HasValue)
		{
			bap posTabValue = posTab.Value;
			bool clearRestOfParagraph = false;
			double oldLineWidth = this.rjn;
			// Decimal stops align on the separator inside the following word; every other kind
			// goes through AlignTabStop. The out flag reports that the text after the tab cannot
			// fit on this line, which ends the line below when wrapping is on.
			this.rjn = posTabValue.lvg() == fp.Decimal ? this.AlignDecimalTabStop(posTabValue.lvf(), out clearRestOfParagraph) : this.AlignTabStop(posTabValue.lvf(), posTabValue.lvg(), out clearRestOfParagraph);
			if (clearRestOfParagraph && this.ShouldWrapText())
			{
				adb sizeValue = this.GetLineHeight(false);
				var nullableValue = this.GetWorkArea(sizeValue.hsb() + this.GetBottomBorderSpace());
				if (nullableValue == null)
				{
					return LayoutResult.rho;
				}

				return LayoutResult.rhn;
			}

			// In the justified render pass, PlaceWidth does not add to the line width, so the tab
			// advance is skipped here as well to keep rjh consistent.
			if (!this.IsJustifiedPass())
			{
				this.rjh += this.rjn - oldLineWidth;
			}
			// Each segment holds the leader kind and the advance. RenderTab takes segments in
			// order through NextTabSegment, so Add calls must follow the left-to-right order of
			// tabs on the line.
			this.rjx.Add(new alq(posTabValue.lvh(), this.rjn - oldLineWidth));
			// rjp is back on the tab itself after the alignment helpers restore it, so rjy becomes
			// this tab. The line record stores it, and in rendering justification turns on only
			// once that element is reached.
			if (this.rjp != null)
			{
				this.rjy = (dd)this.rjp.kmc();
			}
			return LayoutResult.rhm;
		}
		return LayoutResult.rhm;
	}

	/// <summary>
	/// True for a dd of kind ngu; MeasureUntilNextTab, AppendText and IsAtWordBoundary stop or
	/// collapse at it.
	/// </summary>
	private bool IsLineBreak(bry element)
	{
		return element is dd ddValue && ddValue.dct() == bwk.ngu;
	}

	/// <summary>
	/// Compares a tr's text with a fixed string. MeasureSpace, GetElementWidth and RenderSpace
	/// measure or draw that same string.
	/// </summary>
	private bool IsSpace(bry element)
	{
		return element is tr trValue && trValue.ggw() == acy.hrq(-1914410001);
	}

	/// <summary>
	/// Both dd marks of kind ngt and every cc element count as tabs, so alignment tabs also end a
	/// MeasureUntilNextTab run and split word boundaries.
	/// </summary>
	private bool IsTabElement(bry element)
	{
		return element is dd ddVal && ddVal.dct() == bwk.ngt || element is cc;
	}

	/// <summary>
	/// Compares a tr's text with a fixed string. When the soft hyphen ends a line, RenderSoftHyphen
	/// draws a different string in its place.
	/// </summary>
	private bool IsSoftHyphen(bry element)
	{
		tr tabTextVal = element as tr;
		return tabTextVal != null && tabTextVal.ggw() == acy.hrq(-1914319747);
	}

	/// <summary>
	/// Finds the x where the text after a tab must start for the efq, egv and nlh alignments. It
	/// measures ahead with MeasureUntilNextTab, which overwrites the cursor and width fields, so
	/// the full state is saved first and restored at the end. rkn makes IsJustifiedPass false
	/// during the look-ahead, so widths still add up in the justified render pass. When measuring
	/// reports overflow, the saved x is returned and the tab adds no advance.
	/// </summary>
	private double AlignTabStop(double tabPosition, fp alignment, out bool overflow)
	{
		this.SaveState(out aua savedPosition, out aua savedBreak, out int savedGridCount, out int savedBreakGridCount, out double savedBreakWidth, out double savedContentWidth, out double savedX, out double savedBreakSpace, out double savedLineWidth, out double savedGridWidth, out double savedLastGridWidth, out bool savedTrailingSpace);
		this.rkn = true;
		double dRetVal = savedX;
		if (alignment == fp.efq)
		{
			// For efq, x is moved to the stop before measuring, so the overflow check sees the
			// text where it will actually be drawn.
			this.rjn = this.rjl.__n9a119e303d16240c6edc78c9() + tabPosition;
			overflow = this.MeasureUntilNextTab();
			if (!overflow)
			{
				dRetVal = this.rjl.__n9a119e303d16240c6edc78c9() + tabPosition;
			}
		}
		else if (alignment == fp.egv)
		{
			overflow = this.MeasureUntilNextTab();
			if (!overflow)
			{
				// For egv the text ends at the stop. Example: area left 50, stop 200, text width
				// 30 and current x 100; since 100 + 30 ≤ 250, the result is 250 − 30 = 220. When
				// the text would already pass the stop from the current x, the current x is kept.
				if (savedX + this.rjh <= this.rjl.__n9a119e303d16240c6edc78c9() + tabPosition)
				{
					dRetVal = this.rjl.__n9a119e303d16240c6edc78c9() + tabPosition - this.rjh;
				}
			}
		}
		else if (alignment == fp.nlh)
		{
			overflow = this.MeasureUntilNextTab();
			// For nlh half the text lies before the stop. Example: area left 0, stop 100, text
			// width 40 gives a start of 80. When 100 + 20 would pass the area's right edge minus
			// the right indent, the text is instead pushed left so that it ends exactly at that
			// edge.
			if (!overflow && savedX + this.rjh / 2f <= this.rjl.__n9a119e303d16240c6edc78c9() + tabPosition)
			{
				ah pageWorkRectVal = this.GetWorkArea(this.rjk.hsb());
				if (this.rjl.__n9a119e303d16240c6edc78c9() + tabPosition + this.rjh / 2f > pageWorkRectVal.__n9a119e303d16240c6edc78c9() + pageWorkRectVal.__n73715a1f6052d990567b00b6() - this.GetRightIndent())
				{
					dRetVal = pageWorkRectVal.__n9a119e303d16240c6edc78c9() + pageWorkRectVal.__n73715a1f6052d990567b00b6() - this.GetRightIndent() - this.rjh;
				}
				else
				{
					dRetVal = this.rjl.__n9a119e303d16240c6edc78c9() + tabPosition - this.rjh / 2f;
				}
			}
		}
		else
		{
			// Decimal stops never reach here from MeasureTab; AlignDecimalTabStop sends its
			// fallback case as egv.
			throw new InvalidOperationException();
		}

		this.RestoreState(savedPosition, savedBreak, savedGridCount, savedBreakGridCount, savedBreakWidth, savedContentWidth, savedX, savedBreakSpace, savedLineWidth, savedGridWidth, savedLastGridWidth, savedTrailingSpace);
		this.rkn = false;
		return dRetVal;
	}

	/// <summary>
	/// Climbs the ancestor chain two aby.hmz steps at a time from the current element and returns
	/// the first aom found. It returns null once an afk is reached. UpdateMarker uses the result to
	/// open and close marker rectangles.
	/// </summary>
	private aom FindEnclosingMarker()
	{
		bry bryValue = aby.hmz(aby.hmz(this.rjp.kmc()));
		while (!(bryValue is afk))
		{
			if (bryValue is aom markerObject)
			{
				return markerObject;
			}
			bryValue = aby.hmz(aby.hmz(bryValue));
		}

		return null;
	}

	/// <summary>
	/// Places the word after the tab so that its last decimal separator sits on the stop. The
	/// separator comes from the element's properties, or from the current culture when that is
	/// null. Only the next element is looked at; when it is not word text, or has no separator
	/// after its first character, the stop is treated as egv. Example: stop 120 from area left 0,
	/// '12.5' with '12' 14 wide and '.5' 8 wide gives a start of 120 − 14 = 106, or the current x
	/// if that is further right.
	/// </summary>
	private double AlignDecimalTabStop(double tabPosition, out bool overflow)
	{
		overflow = false;
		aua oldPosCompObj = this.rjp;
		// The cursor is still on the tab itself, so it is stepped onto the following element
		// before the check; every exit puts it back.
		if (this.IsTabElement(this.rjp.kmc()))
		{
			this.rjp = this.rjp.kmh();
		}
		// A tab at the very end of the paragraph has nothing to align; the current x plus the stop
		// offset is returned without measuring.
		if (this.rjp == null)
		{
			this.rjp = oldPosCompObj;
			return this.rjn + tabPosition;
		}
		adb lineHeight = this.GetLineHeight(false);
		// When the current line height no longer fits, overflow is reported and x stays where it
		// is.
		if (this.GetWorkArea(lineHeight.hsb()) == null)
		{
			overflow = true;
			this.rjp = oldPosCompObj;
			return this.rjn;
		}
		if (this.IsWordText(this.rjp.kmc()))
		{
			tr thisTabText = (tr)this.rjp.kmc();
			string strBefore = thisTabText.ggw();
			int indexOfDecimalSeparator = thisTabText.ggw().LastIndexOf(this.grt().piu().ixn() ?? System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			// A result of 0 or −1 skips decimal alignment. This also covers a separator in the
			// first character, which then falls through to egv.
			if (indexOfDecimalSeparator > 0)
			{
				strBefore = strBefore.Substring(0, indexOfDecimalSeparator);
				double widthBefore = this.MeasureString(strBefore);
				double widthAfter = this.MeasureString(thisTabText.ggw().Substring(indexOfDecimalSeparator));
				// Overflow means that the part before the separator would already reach the area's
				// right edge; 0.001 absorbs rounding.
				overflow = this.rjn + widthBefore >= this.rjl.__n9a119e303d16240c6edc78c9() + this.rjl.__n73715a1f6052d990567b00b6() + 0.001;
				this.rjp = oldPosCompObj;
				if (!overflow)
				{
					// The inner Max moves the text left when the part after the separator would
					// run past the area width; the outer Max keeps x from moving backwards.
					return Math.Max(this.rjl.__n9a119e303d16240c6edc78c9() + tabPosition - widthBefore - Math.Max(tabPosition + widthAfter - this.rjl.__n73715a1f6052d990567b00b6(), 0.0), this.rjn);
				}
				return this.rjn;
			}
		}

		this.rjp = oldPosCompObj;
		return this.AlignTabStop(tabPosition, fp.egv, out overflow);
	}

	/// <summary>
	/// Captures every field a trial measurement can change: cursor, pending break and its widths,
	/// x, line and content widths, space counters and the trailing-space flag. rkm is set, so
	/// PlaceWidth does not hyphenate during the trial; TryHyphenate edits the document. Each call
	/// is paired with RestoreState.
	/// </summary>
	private void SaveState(out aua savedPosition, out aua savedBreak, out int savedGridCount, out int savedBreakGridCount, out double savedBreakWidth, out double savedContentWidth, out double savedX, out double savedBreakSpace, out double savedLineWidth, out double savedGridWidth, out double savedLastGridWidth, out bool savedTrailingSpace)
	{
		savedPosition = this.rjp;
		savedBreak = this.GetPendingBreak();
		savedGridCount = this.rjg;
		savedBreakGridCount = this.riu;
		savedBreakWidth = this.ris;
		savedX = this.rjn;
		savedBreakSpace = this.rit;
		savedLineWidth = this.rjh;
		savedContentWidth = this.rjf;
		savedGridWidth = this.rks;
		savedLastGridWidth = this.rkt;
		savedTrailingSpace = this.rkj;
		this.rkm = true;
	}

	/// <summary>
	/// Puts back everything SaveState captured and clears rkm, so hyphenation is allowed again.
	/// </summary>
	private void RestoreState(aua savedPosition, aua savedBreak, int savedGridCount, int savedBreakGridCount, double savedBreakWidth, double savedContentWidth, double savedX, double savedBreakSpace, double savedLineWidth, double savedGridWidth, double savedLastGridWidth, bool savedTrailingSpace)
	{
		this.rjp = savedPosition;
		// SetPendingBreak zeroes the break widths and recaptures riv, so the saved break widths
		// are written again after it.
		this.SetPendingBreak(savedBreak);
		this.rjg = savedGridCount;
		this.riu = savedBreakGridCount;
		this.ris = savedBreakWidth;
		this.rjn = savedX;
		this.rit = savedBreakSpace;
		this.rjh = savedLineWidth;
		this.rjf = savedContentWidth;
		this.rks = savedGridWidth;
		this.rkt = savedLastGridWidth;
		this.rkj = savedTrailingSpace;
		this.rkm = false;
	}

	/// <summary>
	/// Measures the run after the current tab up to the next tab, line break or end of paragraph,
	/// and leaves its width in rjh for the caller. The caller restores the state afterwards.
	/// Returns true when the run stopped at an element that did not fit and no word content had
	/// been measured; callers read this as overflow.
	/// </summary>
	private bool MeasureUntilNextTab()
	{
		// Width and space counters are zeroed so that rjh holds only this run, not the line so
		// far.
		this.rjh = 0.0;
		this.rjg = 0;
		this.rks = 0.0;
		if (this.rjp != null && this.IsTabElement(this.rjp.kmc()))
		{
			this.rjp = this.rjp.kmh();
		}

		bool lineMightBeTooLong = false;
		bool savedWillClearRestOfParagraphFlag = this.rkg;
		// A result other than placed or skipped stops the run on the element that failed, which
		// the return value then reports.
		while (this.rjp != null && !this.IsLineBreak(this.rjp.kmc()) && !this.IsTabElement(this.rjp.kmc()))
		{
			LayoutResult setAfterProcessingRc = this.MeasureElement(this.rjp.kmc(), true);
			if (setAfterProcessingRc != LayoutResult.rhm && setAfterProcessingRc != LayoutResult.rhl)
			{
				break;
			}

			// Once any word text or field has been measured, true is never returned, even if a
			// later element fails.
			lineMightBeTooLong = lineMightBeTooLong || this.IsWordContent(this.rjp.kmc());

			this.rjp = this.rjp.kmh();
			// Once something has been placed, rkg is cleared as in MeasureLines, so later items
			// are not treated as first on the line. The saved value is put back after the loop.
			if (setAfterProcessingRc == LayoutResult.rhm)
			{
				this.rkg = false;
			}
		}
		this.rkg = savedWillClearRestOfParagraphFlag;
		return this.rjp != null && !this.IsLineBreak(this.rjp.kmc()) && !this.IsTabElement(this.rjp.kmc()) && !lineMightBeTooLong;
	}

	/// <summary>
	/// Picks the next tab stop to the right of x. Custom stops come first, and a stop past the
	/// right margin is moved back to the margin. A hanging first-line indent acts as an implicit
	/// stop on the first line. When no custom stop is left, default stops at multiples of a fixed
	/// or configured step are tried, starting after the last custom stop that was passed. Returns
	/// true when the step is zero; nextTab stays null when no stop fits before the right margin.
	/// </summary>
	private bool FindNextTabStop(out System.Nullable<bap> nextTab)
	{
		byi abttnlValue = this.grt().icq();
		System.Nullable<bap> bbVal2 = null;
		double dVal1 = 0.0;
		foreach (bap tabVal in abttnlValue.qqb())
		{
			// Stops are measured from the area's left edge. The 0.001 tolerance makes a stop at
			// exactly the current x count as already passed.
			if (tabVal.lvf() + this.rjl.__n9a119e303d16240c6edc78c9() > this.rjn + 0.001)
			{
				bbVal2 = tabVal.lvf() > this.rjl.__n73715a1f6052d990567b00b6() - this.GetRightIndent() + 0.001 ? new bap(this.rjl.__n73715a1f6052d990567b00b6() - this.GetRightIndent(), tabVal.lvg(), tabVal.lvh()) : tabVal;
				break;
			}
			dVal1 = tabVal.lvf();
		}
		double dVal2, dVal3;
		// dVal2 is the negated first-line indent, so a positive value means a hanging indent;
		// dVal3 is the left indent.
		dVal2 = -abttnlValue.qow();
		dVal3 = abttnlValue.qoy(this.esd().kct);
		if (this.HasHangingIndentStop(dVal2, dVal3, bbVal2))
		{
			// This applies only on the first line and only while x lies left of the hanging
			// position.
			if (this.rji && this.rjn - this.GetLineStartX() + 0.001 < dVal2)
			{
				// The stop is the left indent plus the hanging amount, minus qpw when this is the
				// first tab on the line.
				nextTab = new bap(dVal3 + dVal2 - (this.rjx.Count == 0 ? abttnlValue.qpw() : 0.0));
				return false;
			}
		}
		if (bbVal2.HasValue)
		{
			nextTab = bbVal2;
			return false;
		}

		// The fixed step is replaced when the properties supply one of their own.
		double step = 35.43307086614173;
		if (this.grt().piu().ixm())
		{
			step = this.grt().piu().ixl();
		}
		double tabPos = step;
		while (tabPos <= this.rjl.__n73715a1f6052d990567b00b6() - this.GetRightIndent())
		{
			// Default stops at or before the last passed custom stop are skipped. Example: step
			// 36, last custom stop 50, x at 60 from area left 0: 36 and 72 are tested, and 72 is
			// returned.
			if (tabPos > dVal1 && tabPos + this.rjl.__n9a119e303d16240c6edc78c9() > this.rjn + 0.001)
			{
				nextTab = new bap(tabPos);
				return false;
			}

			// A zero step would keep tabPos at zero forever, so the search gives up with true
			// instead.
			if (step == 0.0)
			{
				nextTab = null;
				return true;
			}
			tabPos += step;
		}

		nextTab = null;
		return false;
	}

	/// <summary>
	/// True when no bullet is being measured, there is a hanging indent, and the next custom stop
	/// is missing or lies beyond left indent plus hanging amount.
	/// </summary>
	private bool HasHangingIndentStop(double hangingIndent, double leftIndent, bap? nextTab)
	{
		if (!this.rkh && hangingIndent > 0.0)
		{
			if (nextTab == null || nextTab.Value.lvf() > hangingIndent + leftIndent)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// In measure mode the canvas is asked for the index; in render mode the index comes from the
	/// esc() context.
	/// </summary>
	private int GetPageIndex()
	{
		if (this.riy != LayoutMode.rhh)
		{
			return this.esa().__ne7dc85f6d273cde88ba6acdf();
		}
		return this.esc().iid().eju();
	}

	/// <summary>
	/// Page data is looked up by the index that GetPageIndex chooses for the current mode.
	/// </summary>
	private wa GetPageData()
	{
		return this.esc().iid().ekg(this.GetPageIndex());
	}

	/// <summary>
	/// Returns the x where the current line's content starts. In measure mode it is the work area's
	/// left plus the left indent. In render mode the area is first narrowed to the line's y range
	/// and the finished line width rjh is used, so right and centered alignments can be placed.
	/// </summary>
	private double GetLineStartX()
	{
		if (this.riy == LayoutMode.rhh)
		{
			return this.GetWorkArea(this.rjk.hsb()).__n9a119e303d16240c6edc78c9() + this.GetLeftIndent();
		}

		cal currentArea = this.grv().pew().oww();
		// The narrowed area is used only when one is found; otherwise the whole area is kept.
		ah topLeftCornerArea = currentArea.__n9a119e303d16240c6edc78c9(this.rjm, this.rjk.hsb());
		if (topLeftCornerArea != null)
		{
			currentArea = topLeftCornerArea;
		}
		if (this.grt().icq().qqe())
		{
			return this.GetLineStartXRightToLeft(currentArea);
		}
		return this.GetLineStartXLeftToRight(currentArea);
	}

	private double GetLineStartXLeftToRight(cal area)
	{
		double currXPos = area.__n9a119e303d16240c6edc78c9();
		double linesplaceholderWidth = this.rjh;
		if (this.rji)
		{
			aes paragraphMark = this.grt().ics();
			if (paragraphMark != null)
			{
				double listPadding = this.grv().rih().mvm();
				switch (paragraphMark.hym())
				{
					case bcd.nqs:
						linesplaceholderWidth += listPadding;
						break;
					case bcd.nqw:
						linesplaceholderWidth += listPadding / 2.0;
						break;
				}
			}
		}
		switch (this.grt().icq().qoz())
		{
			case bcd.nqs:
			case bcd.nqk:
				return currXPos + this.GetLeftIndent();
			case bcd.ntz:
				{
					// When the line plus right indent is as wide as the area or wider, the line
					// starts at the area's left instead of running off it.
					bgh indivColArea = this.GetAvailableArea(area, this.rjh);
					linesplaceholderWidth += this.GetRightIndent();
					if (indivColArea.mwy() <= linesplaceholderWidth)
						return currXPos;
					else
						return indivColArea.mxf() - linesplaceholderWidth - 0.001;
				}
			case bcd.nqw:
				bgh iconIndivColArea = this.GetAvailableArea(area, this.rjh);
				// When the indents plus the line do not fit, the centering falls back to the
				// left-indent start.
				if (this.GetLeftIndent() + linesplaceholderWidth + this.GetRightIndent() >= iconIndivColArea.mwy())
					return currXPos + this.GetLeftIndent();
				else
					return iconIndivColArea.mww() + (iconIndivColArea.mwy() + this.GetLeftIndent() - this.GetRightIndent() - linesplaceholderWidth) / 2.0;
			default:
				throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Returns the right end of the line, from which right-to-left rendering moves leftwards. The
	/// bullet width is added as in the left-to-right case. For ntz and nqk the start is the area's
	/// left plus the larger of the area and line widths, minus GetLeftIndent. nqs and nqw test
	/// whether GetAvailableArea changed the area width.
	/// </summary>
	private double GetLineStartXRightToLeft(cal area)
	{
		double currXPos = area.__n9a119e303d16240c6edc78c9();
		double linesplaceholderWidth = this.rjh;
		if (this.rji)
		{
			var paragraphMark = this.grt().ics();
			if (paragraphMark != null)
			{
				double listPadding = this.grv().rih().mvm();
				switch (paragraphMark.hym())
				{
					case bcd.nqs:
						linesplaceholderWidth += listPadding;
						break;
					case bcd.nqw:
						linesplaceholderWidth += listPadding / 2.0;
						break;
				}
			}
		}
		switch (this.grt().icq().qoz())
		{
			case bcd.ntz:
			case bcd.nqk:
				return area.__n9a119e303d16240c6edc78c9() + Math.Max(area.__n73715a1f6052d990567b00b6(), linesplaceholderWidth) - this.GetLeftIndent();
			case bcd.nqs:
				if (this.GetAvailableArea(area, this.rjh).mwy() == area.__n73715a1f6052d990567b00b6())
				{
					return currXPos + this.GetRightIndent() + linesplaceholderWidth;
				}
				else
				{
					return area.__n9a119e303d16240c6edc78c9() + area.__n73715a1f6052d990567b00b6() - this.GetLeftIndent();
				}
			case bcd.nqw:
				{
					bgh iconIndivColArea = this.GetAvailableArea(area, this.rjh);
					if (iconIndivColArea.mwy() != area.__n73715a1f6052d990567b00b6())
						return area.__n9a119e303d16240c6edc78c9() + area.__n73715a1f6052d990567b00b6() - this.GetLeftIndent();
					else
						return iconIndivColArea.mww() + (iconIndivColArea.mwy() + this.GetRightIndent() - this.GetLeftIndent() - linesplaceholderWidth) / 2.0 + linesplaceholderWidth;
				}
			default:
				throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Copies the area into a bgh. With a container, the container may adjust it for the given line
	/// width; without one, the copy is returned unchanged.
	/// </summary>
	private bgh GetAvailableArea(cal area, double lineWidth)
	{
		bgh areaForGridSnappingWithoutColumnLinesVal = new bgh(area.__n9a119e303d16240c6edc78c9(),
		                                                     area.__n407167ccfabaa318c17a2271(),
		                                                     area.__n73715a1f6052d990567b00b6(),
		                                                     area.__nd3f04d64761c07f980aeb3b4());
		return this.rko == null
			? areaForGridSnappingWithoutColumnLinesVal
			: this.rko.__nd1a229c1e9823fe9b583fbb6(ref areaForGridSnappingWithoutColumnLinesVal, lineWidth);
	}

	/// <summary>
	/// Draws a line number beside the line when numbering is on and qqg() is false. The counter is
	/// kept by the canvas: only counts divisible by rjc get a label, but every line advances the
	/// counter. Example: rjc 5 labels 5, 10 and 15. A distance of 0 falls back to 20. With rja
	/// false the number is placed left of the area, shifted by its measured width so it ends at the
	/// gap; with rja true it starts past the area's right edge.
	/// </summary>
	private void DrawLineNumber()
	{
		if (this.riz && !this.grt().icq().qqg())
		{
			string str;
			bqy subFontVal;
			double lineToRightOrLeftOfNum;
			if (this.esa().__necf6ceae8014fce9a3f860ce() % this.rjc == 0)
			{
				var pageNumber = this.esa().__necf6ceae8014fce9a3f860ce();
				str = pageNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
				subFontVal = this.esc().iic();
				lineToRightOrLeftOfNum = this.rjb == 0.0 ? 20.0 : this.rjb;

				double lineXPos = !this.rja ? this.grv().pew().oww().__n9a119e303d16240c6edc78c9() - lineToRightOrLeftOfNum - this.esa().reo(str, subFontVal).knj() : this.grv().pew().oww().__n9a119e303d16240c6edc78c9() + this.grv().pew().oww().__n73715a1f6052d990567b00b6() + lineToRightOrLeftOfNum;
				this.esa().__nf1c1943a1215c31326c1aef9(str, subFontVal, this.esc().iia().ixg().jkw(), new bgh(lineXPos, this.GetBaselineY(), 0.0, 0.0), bes.mpi);
			}
			this.esa().__nf1c1943a1215c31326c1aef9(this.esa().__necf6ceae8014fce9a3f860ce() + 1);
		}
	}

	/// <summary>
	/// Loads one stored line into the cursor fields and draws it. When rkb is set, or the line's
	/// hsc exceeds its hsb, the drawing is bracketed by a pair of canvas calls with a rectangle
	/// covering the line. FitLineWidth may shrink the width and set rjo, which ScaleFont and
	/// ScaleWidth then apply. Lines in right-to-left paragraphs, or when icz() is true, go through
	/// RenderBidiLine. Afterwards y moves down by the line height and rji is cleared, so only the
	/// first line draws a bullet.
	/// </summary>
	private void RenderLine(cas line)
	{
		bool issueFirstLineNumber;
		if (!this.rkb)
		{
			issueFirstLineNumber = line.rfr.hsc() > line.rfr.hsb();
		}
		else
		{
			issueFirstLineNumber = true;
		}
		if (issueFirstLineNumber)
		{
			this.esa().__nb996f0e11c3532ca252aae52();
			this.esa().__nf1c1943a1215c31326c1aef9(new bgh(Math.Min(this.GetLineStartX(), this.grv().pew().oww().__n9a119e303d16240c6edc78c9()), this.rjm, this.grv().pew().oww().__n73715a1f6052d990567b00b6(), line.rfr.hsb()));
		}
		// These assignments must come before GetLineStartX, which reads rjh and rjk, and before
		// anything that draws.
		this.rjk = line.rfr;
		this.rjp = line.rfm;
		this.rjq = line.rfm;
		this.rjr = line.rfn;
		this.rjg = line.rfq;
		this.rjh = this.FitLineWidth(line.rfp, out this.rjo);
		this.rjf = line.rfo;
		this.rjn = this.GetLineStartX();
		this.rjx = line.rfs;
		// A line without an rfv element justifies from its start; otherwise rjz turns on when
		// drawing reaches that tab.
		this.rjz = line.rfv == null;
		this.rjy = line.rfv;
		this.rki = line.rfu;
		this.rkp = 0;
		this.DrawLineNumber();
		if (this.rji)
		{
			this.RenderBullet();
		}
		if (this.grt().icq().qqe() || this.grt().icz())
		{
			this.RenderBidiLine(line);
		}
		else
		{
			this.RenderLineElements(line);
		}
		// y advances by the stored line height, so the next record starts directly below this one.
		this.rjm += line.rfr.hsb();
		this.rji = false;
		if (issueFirstLineNumber)
		{
			this.esa().__n6f13054f94e853a41e251c15();
		}
	}

	/// <summary>
	/// Draws from the cursor through the line's end element inclusive. The end test runs before
	/// drawing, so the end element is drawn once and then the loop stops.
	/// </summary>
	private void RenderLineElements(cas line)
	{
		bool enough = this.rjp == null;
		while (!enough)
		{
			if (this.rjp.kmc() == line.rfn.kmc())
			{
				enough = true;
			}
			// Once the last measured tab is reached, rjz lets GetSpaceWidth stretch the spaces
			// after it.
			if (this.rjp.kmc() == line.rfv)
			{
				this.rjz = true;
			}

			this.RenderElement(this.rjp.kmc());
			this.rjp = this.rjp.kmh();
		}
	}

	/// <summary>
	/// Draws the line as direction groups from BuildBreakGroups. In a right-to-left paragraph,
	/// groups with the flag set are drawn leftwards from x as they come. A group without the flag
	/// is placed by stepping x back by its width, drawing rightwards, then stepping back again, so
	/// x ends at the group's left edge. A left-to-right paragraph mirrors this for flagged groups.
	/// </summary>
	private void RenderBidiLine(cas line)
	{
		foreach (BreakGroup curGroup in this.BuildBreakGroups(line))
		{
			if (this.grt().icq().qqe())
			{
				if (curGroup.rnt())
				{
					this.rkk = true;
					this.RenderElements(line, curGroup.rnr());
				}
				else
				{
					// Open underline and marker spans are closed at each direction change, so they
					// are not drawn across the jump in x.
					this.FlushDecorations();

					this.rkk = false;
					this.rjn -= curGroup.rns();
					this.RenderElements(line, curGroup.rnr());

					this.FlushDecorations();

					this.rjn -= curGroup.rns();
				}
			}
			else
			{
				if (curGroup.rnt())
				{
					this.FlushDecorations();

					this.rkk = true;
					this.rjn += curGroup.rns();
					this.RenderElements(line, curGroup.rnr());

					this.FlushDecorations();

					this.rjn += curGroup.rns();
				}
				else
				{
					this.rkk = false;
					this.RenderElements(line, curGroup.rnr());
				}
			}
		}
	}

	/// <summary>
	/// Ends any open underline at the current x and closes an open marker rectangle at the line's
	/// bottom.
	/// </summary>
	private void FlushDecorations()
	{
		if (!this.rky.rhi())
		{
			this.DrawUnderline(this.rjn);
		}

		if (this.rkq != null)
		{
			this.EndMarker(this.rjn, this.rjm + this.rjk.hsb());
			this.rkq = null;
		}
	}

	/// <summary>
	/// Draws exactly count elements from the cursor. RenderBidiLine passes each group's element
	/// count, so the cursor walks the groups in line order.
	/// </summary>
	private void RenderElements(cas line, int count)
	{
		for (int i = 0; i < count; i++)
		{
			if (this.rjp.kmc() == line.rfv)
			{
				this.rjz = true;
			}

			this.RenderElement(this.rjp.kmc());
			this.rjp = this.rjp.kmh();
		}
	}

	/// <summary>
	/// Collects the direction and width of each element from the line's start through its end
	/// element, then groups them. GetElementWidth reads x and the cursor, so state is saved around
	/// the walk; rjl is refreshed to the current area.
	/// </summary>
	private List<BreakGroup> BuildBreakGroups(cas line)
	{
		this.SaveState(out aua savedPosition, out aua savedBreak, out int savedGridCount, out int savedBreakGridCount, out double savedBreakWidth, out double savedContentWidth, out double savedX, out double savedBreakSpace, out double savedLineWidth, out double savedGridWidth, out double savedLastGridWidth, out bool savedTrailingSpace);
		this.rjp = line.rfm;
		this.rjr = line.rfn;
		this.rjl = this.grv().pew().oww();
		List<BreakCandidate> tabsOnTheLine = new List<BreakCandidate>();
		while (this.rjp != null)
		{
			tabsOnTheLine.Add(new BreakCandidate(
				this.GetDirection(this.rjp.kmc()),
				this.GetElementWidth(this.rjp.kmc()),
				this.rjp.kmc()));
			// The walk stops after the end element, so content beyond the line is never grouped.
			this.rjp = this.rjp.kmc() == line.rfn.kmc() ? null : this.rjp.kmh();
		}
		this.RestoreState(savedPosition, savedBreak, savedGridCount, savedBreakGridCount, savedBreakWidth, savedContentWidth, savedX, savedBreakSpace, savedLineWidth, savedGridWidth, savedLastGridWidth, savedTrailingSpace);
		return this.GroupByDirection(tabsOnTheLine);
	}

	/// <summary>
	/// Splits the candidates into consecutive groups that share one direction flag. The first group
	/// follows the first of obdkna, obdknb or obdknc found: obdkna gives false, the other two give
	/// true, and none found gives the paragraph's qqe(). Matching values extend the current group
	/// and opposite ones open a new group. obdknd and obdknf always go into a false group. The
	/// remaining values are placed by the rules on their neighbours below.
	/// </summary>
	private List<BreakGroup> GroupByDirection(List<BreakCandidate> candidates)
	{
		List<BreakGroup> retVal = new List<BreakGroup>();
		if (candidates.Count == 0)
		{
			return retVal;
		}
		var first = this.FindDirection(candidates, -1, true, bol.obdkna, bol.obdknb, bol.obdknc);
		BreakGroup currentGroup = new BreakGroup(
			first == null
				? this.grt().icq().qqe()
				: first != bol.obdkna);
		retVal.Add(currentGroup);
		for (int i = 0; i < candidates.Count; i++)
		{
			BreakCandidate tabInLine = candidates[i];
			bol tabValue = tabInLine.rnl();
			// obdknc and obdknb stay in a true group, and obdkna stays in a false group.
			if (currentGroup.rnt() && (tabValue == bol.obdknc || tabValue == bol.obdknb) ||
				!currentGroup.rnt() && tabValue == bol.obdkna)
			{
				currentGroup.rnr(tabInLine);
			}
			else if (currentGroup.rnt() && tabValue == bol.obdkna || !currentGroup.rnt() && (tabValue == bol.obdknc || tabValue == bol.obdknb))
			{
				currentGroup = new BreakGroup(tabValue == bol.obdknc || tabValue == bol.obdknb);
				currentGroup.rnr(tabInLine);
				retVal.Add(currentGroup);
			}
			else if (tabValue == bol.obdknd || tabValue == bol.obdknf)
			{
				// obdknd and obdknf open a new false group when the current group is true.
				if (!currentGroup.rnt())
				{
					currentGroup.rnr(tabInLine);
				}
				else
				{
					currentGroup = new BreakGroup(false);
					currentGroup.rnr(tabInLine);
					retVal.Add(currentGroup);
				}
			}
			else
			{
				// An obdkng between two obdknd or obdknf values joins the current group, keeping
				// such sequences together.
				if (tabValue == bol.obdkng && i > 0 && (candidates[i - 1].rnl() == bol.obdknd || candidates[i - 1].rnl() == bol.obdknf) && i + 1 < candidates.Count && (candidates[i + 1].rnl() == bol.obdknd || candidates[i + 1].rnl() == bol.obdknf))
				{
					currentGroup.rnr(tabInLine);
				}
				else if (tabValue == bol.obdkne && (i > 0 && candidates[i - 1].rnl() == bol.obdknd || i + 1 < candidates.Count && candidates[i + 1].rnl() == bol.obdknd) && (this.FindDirection(candidates, i, false, bol.obdknb, bol.obdknc) == bol.obdknb || this.FindDirection(candidates, i, true, bol.obdknb, bol.obdknc) == bol.obdknb))
				{
					if (currentGroup.rnt())
					{
						currentGroup = new BreakGroup(false);
						currentGroup.rnr(tabInLine);
						retVal.Add(currentGroup);
					}
					else
					{
						currentGroup.rnr(tabInLine);
					}
				}
				else
				{
					// A tab mark of kind ngt starts a group in the paragraph's direction when the
					// current group has the other direction.
					dd anotherParagraph = tabInLine.rnn() as dd;
					if (anotherParagraph != null && anotherParagraph.dct() == bwk.ngt)
					{
						if (this.grt().icq().qqe() && !currentGroup.rnt() || !this.grt().icq().qqe() && currentGroup.rnt())
						{
							currentGroup = new BreakGroup(this.grt().icq().qqe());
							currentGroup.rnr(tabInLine);
							retVal.Add(currentGroup);
							continue;
						}
					}
					// Any other value follows the next obdkna, obdknc or obdknb ahead. When that
					// does not match the current group, the value goes into a group of the
					// paragraph's direction.
					bol? considerLeftVal = this.FindDirection(candidates, i, true, bol.obdkna, bol.obdknc, bol.obdknb);
					if (currentGroup.rnt() && (considerLeftVal == bol.obdknc || considerLeftVal == bol.obdknb) ||
						(!currentGroup.rnt() && considerLeftVal == bol.obdkna))
					{
						currentGroup.rnr(tabInLine);
					}
					else
					{
						if (currentGroup.rnt() == this.grt().icq().qqe())
						{
							currentGroup.rnr(tabInLine);
						}
						else
						{
							currentGroup = new BreakGroup(this.grt().icq().qqe());
							currentGroup.rnr(tabInLine);
							retVal.Add(currentGroup);
						}
					}
				}
			}
		}

		return retVal;
	}

	/// <summary>
	/// Scans from startIndex exclusive, forwards or backwards, and returns the first value that is
	/// in directions, or null when none is found. Passing −1 with forward true scans the whole
	/// list.
	/// </summary>
	private bol? FindDirection(List<BreakCandidate> candidates, int startIndex, bool forward, params bol[] directions)
	{
		var j = forward ? startIndex + 1 : startIndex - 1;
		while (forward ? j < candidates.Count : j >= 0)
		{
			if (Array.IndexOf(directions, candidates[j].rnl()) > -1)
			{
				return candidates[j].rnl();
			}
			j = forward ? j + 1 : j - 1;
		}

		return null;
	}

	/// <summary>
	/// Elements other than tr get obdkni, which matches none of the specific cases in
	/// GroupByDirection and so falls to the neighbour-based rule.
	/// </summary>
	private bol GetDirection(bry element)
	{
		if (element is tr tabText)
		{
			return tabText.ggz();
		}
		return bol.obdkni;
	}

	/// <summary>
	/// Gives the width each element takes on the line, used for the direction-group jumps. Breaks,
	/// floating objects and elements of other types, cc included, count 0.
	/// </summary>
	private double GetElementWidth(bry element)
	{
		if (element is tr trValue)
		{
			if (this.IsSpace(element))
			{
				// A space at the line start on a line that began after a wrap at a space counts 0,
				// as RenderSpace draws nothing there.
				if (this.rjn == this.GetLineStartX() && !this.rji && this.rki)
				{
					return 0.0;
				}
				if (this.GetFont().pdj())
				{
					return this.MeasureString(acy.hrq(-1914410001));
				}
				return this.GetSpaceWidth();
			}
			else if (this.IsSoftHyphen(element))
			{
				return this.MeasureString(acy.hrq(-1914419283));
			}
			else
			{
				return this.MeasureString(trValue.ggw());
			}
		}
		else if (element is dd)
		{
			return 0.0;
		}
		else if (element is amj amjValue)
		{
			return this.MeasureString(this.GetFieldText(amjValue));
		}
		else if (element is bdp bdpValue)
		{
			if (bdpValue.mio())
			{
				return 0.0;
			}
			else
			{
				return this.GetInlineObjectLayout().ndw().mwy();
			}
		}
		return 0.0;
	}

	/// <summary>
	/// When the fit-to-width property is on and the line is wider than the area minus the indents,
	/// the allowed width is returned and scale is set to their ratio. Example: a 250-wide line in
	/// 200 allowed gives scale 0.8. Otherwise scale stays 1.0.
	/// </summary>
	private double FitLineWidth(double lineWidth, out double scale)
	{
		scale = 1.0;
		ah allowedArea = this.grv().pew().oww().__n9a119e303d16240c6edc78c9(this.rjm, 0.0);
		if (this.UseScaledFont() && allowedArea != null)
		{
			double allowedWidth = allowedArea.__n73715a1f6052d990567b00b6() - this.GetLeftIndent() - this.GetRightIndent();
			if (lineWidth > allowedWidth)
			{
				scale = allowedWidth / lineWidth;
				return allowedWidth;
			}
		}

		return lineWidth;
	}

	/// <summary>
	/// Measures one stored line again in render mode and returns a new record with fresh widths,
	/// space count and tab segments, keeping the original start, end and height. The new record's
	/// rft flag is false. rjt makes floating objects skip, so they are not registered twice. State
	/// is restored afterwards. When the work area or the bullet no longer fits, the original record
	/// is returned.
	/// </summary>
	private cas RemeasureLine(cas line)
	{
		this.rjt = true;
		this.SaveState(out aua savedPosition, out aua savedBreak, out int savedGridCount, out int savedBreakGridCount, out double savedBreakWidth, out double savedContentWidth, out double savedX, out double savedBreakSpace, out double savedLineWidth, out double savedGridWidth, out double savedLastGridWidth, out bool savedTrailingSpace);
		bool savedJustifyFlag = this.rjz;
		this.rjp = line.rfm;
		this.rjr = line.rfn;
		this.rjl = this.grv().pew().oww();
		this.rjx = new List<alq>();
		this.rjh = 0.0;
		this.rjf = 0.0;
		// The work area uses the stored line height, as the line's vertical position is fixed by
		// now.
		ah workArea = this.GetWorkArea(this.rjk.hsb());
		if (workArea != null)
		{
			this.rjn = workArea.__n9a119e303d16240c6edc78c9() + this.GetLeftIndent();
			bool paraFits = true;
			if (this.rji)
			{
				paraFits = this.MeasureBullet();
			}
			if (paraFits)
			{
				while (paraFits && this.rjp != null)
				{
					if (this.rjp.kmc() == line.rfv)
					{
						this.rjz = true;
					}
					this.MeasureElement(this.rjp.kmc(), false);
					// Stops after measuring the line's end element; elements after it belong to
					// later records.
					paraFits = this.rjp != null && this.rjp.kmc() != this.rjr.kmc();
					if (paraFits)
					{
						this.rjp = this.rjp.kmh();
					}
				}

				line = new cas(line.rfm, line.rfn, this.rjf, this.rjh, this.rjg, line.rfr, this.rjx, false, line.rfv, this.rki);
				this.rjz = savedJustifyFlag;
			}
		}
		this.RestoreState(savedPosition, savedBreak, savedGridCount, savedBreakGridCount, savedBreakWidth, savedContentWidth, savedX, savedBreakSpace, savedLineWidth, savedGridWidth, savedLastGridWidth, savedTrailingSpace);
		this.rjt = false;
		return line;
	}

	/// <summary>
	/// In the justified render pass, the leftover width is shared among the rjg spaces: (available
	/// − content width) / rjg, and never less than the normal width. The pass requires render mode,
	/// nqk alignment, rjz set, no bullet measuring and at least one space. Example: available 300,
	/// content 260 and 4 spaces give each space 10 − 0.001. Otherwise the normal measured width is
	/// returned.
	/// </summary>
	private double GetSpaceWidth()
	{
		if (this.riy == LayoutMode.rhi && this.grt().icq().qoz() == bcd.nqk && this.rjz && !this.rkh && this.rjg >= 1.0)
		{
			if (this.ShouldJustifyLine())
			{
				cal currentArea = this.grv().pew().oww();
				double available = this.GetAvailableArea(currentArea, currentArea.__n73715a1f6052d990567b00b6()).mwy();
				// After the justification tab (rka > 0), only the span from that tab's x to the
				// right edge is shared out.
				if (this.rka > 0.0)
				{
					available -= this.rka - currentArea.__n9a119e303d16240c6edc78c9();
				}
				else
				{
					available -= this.GetLeftIndent();
					if (this.rji)
					{
						// On the first line, the bullet width is also taken off when hyp() is
						// true.
						if (this.grt().ics()?.hyp() ?? false)
						{
							available -= this.grv().rih().mvm();
						}
					}
				}
				available -= this.GetRightIndent();
				return Math.Max(this.MeasureString(acy.hrq(-1914410001)), (available - this.rjf) / this.rjg - 0.001);
			}
		}

		return this.MeasureString(acy.hrq(-1914410001));
	}

	/// <summary>
	/// A line ending in a line break is justified only when qpa() is set, and a line ending in a
	/// column break only when qpb() is set. Other lines are justified, except the last stored line
	/// when the info's __n5fbf5b776bffb6393012628e() flag is set; then qpb() decides.
	/// </summary>
	private bool ShouldJustifyLine()
	{
		if (this.rjr != null && IsLineBreakMark(this.rjr.kmc() as dd))
		{
			return this.grt().icq().qpa();
		}
		else if (this.rjr != null && IsColumnBreakMark(this.rjr.kmc() as dd))
		{
			return this.grt().icq().qpb();
		}
		else
		{
			return !this.rjj || !this.grv().rih().__n5fbf5b776bffb6393012628e() || this.grt().icq().qpb();
		}
	}

	private static bool IsLineBreakMark(dd breakMark)
	{
		return breakMark != null && breakMark.dct() == bwk.ngu;
	}

	private static bool IsColumnBreakMark(dd breakMark)
	{
		return breakMark != null && breakMark.dct() == bwk.ngw;
	}

	/// <summary>
	/// Chooses a drawing routine by element type. Each drawing branch moves rjn by what it drew,
	/// leftwards when rkk is set. cc elements are drawn as tabs unless cyg() is set.
	/// </summary>
	private void RenderElement(bry element)
	{
		if (element is tr tabText)
		{
			if (this.IsSpace(element))
			{
				this.RenderSpace();
			}
			else if (this.IsSoftHyphen(element))
			{
				this.RenderSoftHyphen();
			}
			else
			{
				this.RenderText(tabText);
			}
		}
		else if (element is dd breakMark)
		{
			this.RenderBreak(breakMark);
		}
		else if (element is amj amjValue)
		{
			this.RenderField(amjValue);
		}
		else if (element is ayv anchor)
		{
			this.RenderAnchor(anchor);
		}
		else if (element is bdp bdpValue)
		{
			this.RenderInlineObject(bdpValue);
		}
		else if (element is cc ccValue)
		{
			if (!ccValue.cyg())
			{
				this.RenderTab();
			}
		}
	}

	/// <summary>
	/// Floating objects draw nothing here; if one is the line's end element, it closes the open
	/// marker. Inline objects are placed at x, or at x minus their width when drawing leftwards, on
	/// the baseline; then x moves by the width.
	/// </summary>
	private void RenderInlineObject(bdp inlineObject)
	{
		if (inlineObject.mio())
		{
			if (this.rkq != null && inlineObject == this.rjr.kmc())
			{
				this.UpdateMarker(0.0);
			}
			return;
		}
		bhc currParaSrcMark = this.GetInlineObjectLayout();
		double srcMarkWidth = currParaSrcMark.ndw().mwy();
		// May move x past a floating object before the position is fixed.
		this.ApplyFloatingExclusion(srcMarkWidth);
		currParaSrcMark.ncz(new air(!this.rkk ? this.rjn : this.rjn - srcMarkWidth, this.GetBaselineY()));
		currParaSrcMark.ncy(this.esa(), this.esc(), this.esd());

		if (!this.rkh)
		{
			this.UpdateUnderline(srcMarkWidth, true);

			this.UpdateMarker(srcMarkWidth);
		}
		if (this.rkk)
		{
			this.rjn -= srcMarkWidth;
		}
		else
		{
			this.rjn += srcMarkWidth;
		}
	}

	private void RenderField(amj field)
	{
		this.RenderText(this.GetFieldText(field));
	}

	/// <summary>
	/// Anchors have no width. They still update underline and highlight state, and they are passed
	/// to the canvas when it reports it wants them.
	/// </summary>
	private void RenderAnchor(ayv anchor)
	{
		this.UpdateUnderline(0.0, false);
		this.DrawHighlight(this.GetFontInfo().jkx(), 0.0);
		if (this.esa().__n268eb915b9dffee71bb2aa88())
		{
			this.esa().__nf1c1943a1215c31326c1aef9(1, anchor.ljl());
		}
	}

	/// <summary>
	/// Sends line breaks, tabs and column breaks to their routines. Tab marks with dcu() set are
	/// skipped, and any other kind throws.
	/// </summary>
	private void RenderBreak(dd breakMark)
	{
		switch (breakMark.dct())
		{
			case bwk.ngu:
				this.RenderLineBreak();
				break;
			case bwk.ngt:
				if (!breakMark.dcu())
				{
					this.RenderTab();
				}
				break;
			case bwk.ngw:
				this.RenderColumnBreak();
				break;
			default:
			{
				throw new InvalidOperationException();
			}
		}
	}

	/// <summary>
	/// A line break has no width; these calls only close an underline or marker span that ends
	/// here.
	/// </summary>
	private void RenderLineBreak()
	{
		this.UpdateUnderline(0.0, false);
		this.UpdateMarker(0.0);
		this.DrawHighlight(this.GetFontInfo().jkx(), 0.0);
	}

	/// <summary>
	/// A column break has no width; like a line break, it only closes open spans.
	/// </summary>
	private void RenderColumnBreak()
	{
		this.UpdateUnderline(0.0, false);
		this.UpdateMarker(0.0);
		this.DrawHighlight(this.GetFontInfo().jkx(), 0.0);
	}

	/// <summary>
	/// Draws the next recorded tab segment and moves x by its advance. For the first tab of a
	/// bullet line whose bullet has hyn() set, underline, marker and highlight are skipped, so they
	/// stay off the gap between bullet and text. The leader is drawn in every case.
	/// </summary>
	private void RenderTab()
	{
		bool fullParaSrcMark = this.rji && this.rkp == 0 && this.grt().ics() != null && this.grt().ics().hyn();

		alq currParaLine = this.NextTabSegment();

		if (!fullParaSrcMark)
		{
			this.UpdateUnderline(currParaLine.iyf, false);
		}
		this.DrawTabLeader(currParaLine);
		if (!fullParaSrcMark)
		{
			this.UpdateMarker(currParaLine.iyf);

			this.DrawHighlight(this.GetFontInfo().jkx(), currParaLine.iyf);
		}
		if (this.rkk)
		{
			this.rjn -= currParaLine.iyf;
		}
		else
		{
			this.rjn += currParaLine.iyf;
		}
		// When this is the justification tab, rka records x after it, so GetSpaceWidth stretches
		// only the spaces to the right of this tab.
		if (this.rjp.kmc() == this.rjy)
		{
			this.rka = this.rjn;
		}
	}

	/// <summary>
	/// Fills the tab's advance with as many whole copies of the leader string as fit. Example: an
	/// advance of 50 with a 6-wide leader gives 8 copies, 48 wide. Nothing is drawn when ly.etj
	/// gives an empty string for the leader kind.
	/// </summary>
	private void DrawTabLeader(alq tabSegment)
	{
		string strFromCh = ly.etj(tabSegment.iye);
		if (string.IsNullOrEmpty(strFromCh))
		{
			return;
		}
		double singleCharWidth = this.MeasureString(strFromCh);
		double absPos = this.rjn;
		string paraCharsStr = string.Empty;
		while (absPos + singleCharWidth <= this.rjn + tabSegment.iyf)
		{
			paraCharsStr += strFromCh;
			absPos += singleCharWidth;
		}

		bqy fontVal = this.ScaleFont(this.GetFontInfo(), this.GetFont());
		// When drawing leftwards, the leader's left end is x minus the width actually filled.
		this.esa().__nf1c1943a1215c31326c1aef9(paraCharsStr, fontVal, this.GetTextColor(), new bgh(!this.rkk ? this.rjn : this.rjn - (absPos - this.rjn), this.GetBaselineY(), 0.0, 0.0), bes.mpi);
	}

	/// <summary>
	/// Applies the pdu size factor for jko or jkn text, then the fit-to-width scale rjo, matching
	/// ScaleWidth so drawn glyphs have the width MeasureString reported. When the font's face
	/// differs from fontInfo.jkv(), a new font is built instead of resizing.
	/// </summary>
	private bqy ScaleFont(ann fontInfo, bqy font)
	{
		if (fontInfo.jko() || fontInfo.jkn())
		{
			font = font.pdb(font.pdd() * font.pdu());
		}

		if (this.UseScaledFont() && this.rjo != 1.0)
		{
			if (font.pdb() == fontInfo.jkv())
			{
				font = font.pdb(font.pdd() * this.rjo);
			}
			else
			{
				font = new bqy(fontInfo.jkv(), font.pdc(), font.pdd() * this.rjo, font.pde(), this.esc().iib());
			}
		}

		return font;
	}

	/// <summary>
	/// Hands out segments in the order they were recorded. When more tabs are drawn than were
	/// recorded, a zero-width segment is used, so drawing goes on without an advance. rkp is reset
	/// for each line by RenderLine.
	/// </summary>
	private alq NextTabSegment()
	{
		alq alqValue = this.rjx.Count > this.rkp ? this.rjx[this.rkp] : new alq(0, 0.0);
		this.rkp += 1;
		return alqValue;
	}

	/// <summary>
	/// True when the current element starts or ends the line, when nothing but spaces and anchors
	/// follows it or a tab follows them, when nothing but anchors precedes it, or when the nearest
	/// element before it (skipping anchors) is a space or tab.
	/// </summary>
	private bool IsAtWordBoundary()
	{
		if (this.rjp == this.rjq)
		{
			return true;
		}
		if (this.rjr != null && this.rjp.kmc() == this.rjr.kmc())
		{
			return true;
		}

		aua nextPosCompObj = this.rjp.kmh();
		while (nextPosCompObj != null && (this.IsSpace(nextPosCompObj.kmc()) || nextPosCompObj.kmc() is ayv))
		{
			nextPosCompObj = nextPosCompObj.kmh();
		}
		if (nextPosCompObj == null)
		{
			return true;
		}
		if (this.IsTabElement(nextPosCompObj.kmc()))
		{
			return true;
		}

		aua tmpPosCompObj = this.rjp.kmi();
		bry previousPosCompObjVal = tmpPosCompObj != null ? tmpPosCompObj.kmc() : null;
		while (previousPosCompObjVal != null && previousPosCompObjVal is ayv)
		{
			tmpPosCompObj = tmpPosCompObj.kmi();
			previousPosCompObjVal = tmpPosCompObj == null ? null : tmpPosCompObj.kmc();
		}
		if (previousPosCompObjVal == null)
		{
			return true;
		}

		return this.IsSpace(previousPosCompObjVal) || this.IsTabElement(previousPosCompObjVal);
	}

	/// <summary>
	/// A space at the start of a line that began after a wrap at a space draws nothing. Fonts with
	/// pdj() draw the space as text. Otherwise the width comes from GetSpaceWidth, so justification
	/// widens it, and strike, underline and marker are extended over it. Highlight is drawn only
	/// when visible content follows, so trailing spaces are not highlighted.
	/// </summary>
	private void RenderSpace()
	{
		if (this.rjn == this.GetLineStartX() && !this.rji && this.rki)
		{
			return;
		}

		if (this.GetFont().pdj())
		{
			this.RenderText(acy.hrq(-1914410001));
			return;
		}

		double tabLen = this.GetSpaceWidth();

		if (!this.rkh)
		{
			this.DrawStrikethrough(tabLen);
			this.UpdateUnderline(tabLen, false);

			this.UpdateMarker(tabLen);

			ann fontInfoVal = this.GetFontInfo();
			bat highlightVal = fontInfoVal.jkx();
			if (!highlightVal.lvt())
			{
				if (this.HasVisibleContentAhead())
				{
					this.DrawHighlight(highlightVal, tabLen);
				}
			}
		}
		if (this.rkk)
		{
			this.rjn -= tabLen;
		}
		else
		{
			this.rjn += tabLen;
		}
	}

	/// <summary>
	/// Only a soft hyphen that ends the line draws a string; elsewhere it has neither width nor
	/// glyph.
	/// </summary>
	private void RenderSoftHyphen()
	{
		if (this.rjp.kmc() == this.rjr.kmc())
		{
			this.RenderText(acy.hrq(-1914419283));
		}
	}

	private void RenderText(tr textRun)
	{
		this.RenderText(textRun.ggw());
	}

	/// <summary>
	/// Draws text at x, or at x minus its width when drawing leftwards, on the current font's
	/// baseline. ApplyFloatingExclusion may first move x past a floating object. Text with
	/// character spacing jlb is drawn glyph by glyph, so each gap can be added.
	/// </summary>
	private void RenderText(string text)
	{
		ann fontInfoVal = this.GetFontInfo();
		bqy fontVal = this.ScaleFont(fontInfoVal, this.GetFont());
		double strWidth = this.MeasureString(text);
		this.ApplyFloatingExclusion(strWidth);
		if (!this.rkh)
		{
			this.DrawHighlight(fontInfoVal.jkx(), strWidth);
		}
		if (fontInfoVal.jlb() == 0.0)
		{
			this.esa().__nf1c1943a1215c31326c1aef9(text, fontVal, this.GetTextColor(), new bgh(!this.rkk ? this.rjn : this.rjn - strWidth, this.GetBaselineY(), 0.0, 0.0), bes.mpi);
		}
		else
		{
			this.RenderSpacedText(text, fontInfoVal, fontVal, strWidth);
		}
		if (!this.rkh)
		{
			this.UpdateUnderline(strWidth, true);

			this.UpdateMarker(strWidth);
		}
		if (this.rkk)
		{
			this.rjn -= strWidth;
		}
		else
		{
			this.rjn += strWidth;
		}
	}

	/// <summary>
	/// Draws one character or surrogate pair at a time, stepping x by each piece's MeasureString
	/// width, which already includes the spacing. When drawing leftwards the text is reversed,
	/// which puts each surrogate pair in low-then-high order, so the loop swaps every such pair
	/// back. Example: 'a' followed by pair HL reverses to L, H, 'a' and is repaired to H, L, 'a'.
	/// </summary>
	private void RenderSpacedText(string text, ann fontInfo, bqy font, double textWidth)
	{
		double currCharPosX = !this.rkk ? this.rjn : this.rjn - textWidth;
		// The first glyph is shifted right by one spacing unit when drawing leftwards.
		if (this.rkk)
		{
			currCharPosX += fontInfo.jlb();
			char[] reversedChars = text.Reverse().ToArray();
			for (int k = 0; k + 1 < reversedChars.Length; k++)
			{
				if (char.IsLowSurrogate(reversedChars[k]) && char.IsHighSurrogate(reversedChars[k + 1]))
				{
					char low = reversedChars[k];
					reversedChars[k] = reversedChars[k + 1];
					reversedChars[k + 1] = low;
					k++;
				}
			}
			text = new string(reversedChars);
		}

		int i = 0;
		while (i < text.Length)
		{
			var thisCharSurrogatePairHigh = text[i];
			string strCurrTxt;
			int incrementLen;
			if (char.IsHighSurrogate(thisCharSurrogatePairHigh))
			{
				strCurrTxt = thisCharSurrogatePairHigh.ToString() + text[i + 1];
				incrementLen = 2;
			}
			else
			{
				strCurrTxt = thisCharSurrogatePairHigh.ToString();
				incrementLen = 1;
			}

			this.esa().__nf1c1943a1215c31326c1aef9(strCurrTxt, font, this.GetTextColor(), new bgh(currCharPosX, this.GetBaselineY(), 0.0, 0.0), bes.mpi);

			currCharPosX += this.MeasureString(strCurrTxt);
			i += incrementLen;
		}
	}

	/// <summary>
	/// Asks the container whether the span at x fits beside the floating objects. When it does not
	/// and the page bound is not passed, x jumps to the bound the container returns. Right-to-left
	/// paragraphs use the other container call, and when they draw rightwards x is reduced by the
	/// width. Returns false when the span fits or there is no container, and true otherwise.
	/// </summary>
	private bool ApplyFloatingExclusion(double width)
	{
		if (this.rko == null)
		{
			return false;
		}
		double currentXPos = this.rkk ? this.rjn - width : this.rjn;
		bgh srcAreaVal = new bgh(currentXPos, this.rjm, width, this.rjk.hsb());
		double? newEICBound;
		bool goOverPageBound;
		if (this.grt().icq().qqe()
			? this.rko.__n42d8aebc8889e1ef91218df0(ref srcAreaVal, out newEICBound, out goOverPageBound)
			: this.rko.__nd1a229c1e9823fe9b583fbb6(ref srcAreaVal, out newEICBound, out goOverPageBound))
		{
			return false;
		}

		if (goOverPageBound)
		{
			return true;
		}
		this.rjn = newEICBound.Value;
		if (this.grt().icq().qqe() && !this.rkk)
		{
			this.rjn -= width;
		}

		return true;
	}

	/// <summary>
	/// Fills the line's full height behind the given width, starting at x or at x minus width when
	/// drawing leftwards. A highlight with lvt() set is skipped.
	/// </summary>
	private void DrawHighlight(bat highlight, double width)
	{
		if (!highlight.lvt())
		{
			this.esa().__nf1c1943a1215c31326c1aef9(highlight, cax.rhb, new bgh(!this.rkk ? this.rjn : this.rjn - width, this.rjm, width, this.rjk.hsb()));
		}
	}

	/// <summary>
	/// Opens a marker rectangle at the given point and emits the marker's start; EndMarker fills in
	/// the size.
	/// </summary>
	private void BeginMarker(double x, double y, aom marker)
	{
		this.rkr = new bgh(x, y, 0.0, 0.0);
		EmitFrameMarker(marker, this.esa(), this.esd());
	}

	/// <summary>
	/// When drawing leftwards the end lies left of the start, so the left edge moves to the end.
	/// Example: start 100 and end 60 give left 60 and width 40. The rectangle is cleared after it
	/// is emitted.
	/// </summary>
	private void EndMarker(double x, double y)
	{
		if (this.rkk)
		{
			this.rkr.mwy(this.rkr.mww() - x);
			this.rkr.mww(x);
		}
		else
		{
			this.rkr.mwy(x - this.rkr.mww());
		}
		this.rkr.mwz(y - this.rkr.mwx());
		this.esa().__n2800d73c37fe4c2af2a328da(this.rkr);
		this.rkr = default;
	}

	/// <summary>
	/// For kind ntp, the count from context.kcy is emitted minus one, and nothing is emitted when
	/// the count is zero or less. Kinds ntz and nua pass joi() with false or true. Other kinds emit
	/// nothing.
	/// </summary>
	internal static void EmitFrameMarker(aom marker, cah canvas, arr context)
	{
		switch (marker.joj())
		{
			case bkz.ntp:
				int preLinePageCount = context.kcy(marker.joi());
				if (preLinePageCount > 0)
				{
					canvas.__nf1c1943a1215c31326c1aef9((string)null, false, preLinePageCount - 1, marker.jok());
				}
				break;
			case bkz.ntz:
				canvas.__nf1c1943a1215c31326c1aef9(marker.joi(), false, -1, marker.jok());
				break;
			case bkz.nua:
				canvas.__nf1c1943a1215c31326c1aef9(marker.joi(), true, -1, marker.jok());
				break;
		}
	}

	/// <summary>
	/// Keeps the open marker in step with the element being drawn. When the enclosing aom changes,
	/// the old rectangle is closed at the current x and the new one opens there at the line top. At
	/// the line's end element any open marker closes after this element's width.
	/// </summary>
	private void UpdateMarker(double width)
	{
		double lineTop = this.rjm;
		double currentXPos = this.rjn;
		double lineBottom = this.rjm + this.rjk.hsb();

		// This is the x after the element, used only when the element ends the line.
		double preLinePageXPos = this.rkk ? currentXPos - width : currentXPos + width;

		aom currPageBorder = this.FindEnclosingMarker();
		if (this.rkq != currPageBorder)
		{
			if (this.rkq != null)
			{
				this.EndMarker(currentXPos, lineBottom);
			}

			if (currPageBorder != null)
			{
				this.BeginMarker(currentXPos, lineTop, currPageBorder);
			}
			this.rkq = currPageBorder;
		}

		if (this.rjp.kmc() == this.rjr.kmc())
		{
			if (this.rkq != null)
			{
				this.EndMarker(preLinePageXPos, lineBottom);
			}
			this.rkq = null;
		}
	}

	/// <summary>
	/// The baseline is the line top plus hsc, adjusted by AdjustBaseline for jko or jkn text.
	/// </summary>
	private double GetBaselineY()
	{
		ann fontInfoVal = this.GetFontInfo();
		double thisLineYPos = this.rjm;
		double workAreaHeight = this.rjk.hsc();
		bool? subSuperScriptParamVal;
		if (fontInfoVal.jko())
		{
			subSuperScriptParamVal = true;
		}
		else if (fontInfoVal.jkn())
		{
			subSuperScriptParamVal = false;
		}
		else
		{
			subSuperScriptParamVal = null;
		}

		return thisLineYPos + AdjustBaseline(workAreaHeight, subSuperScriptParamVal, this.GetFont());
	}

	/// <summary>
	/// With no flag the ascent is returned unchanged. true gives ascent + pdu × pdr; false gives
	/// pdu × pdq alone, without the ascent.
	/// </summary>
	private static double AdjustBaseline(double ascent, bool? isSuperscript, bqy font)
	{
		if (isSuperscript != null)
		{
			if ((bool)isSuperscript)
			{
				return ascent + font.pdu() * font.pdr();
			}
			else
			{
				return font.pdu() * font.pdq();
			}
		}
		return ascent;
	}

	/// <summary>
	/// Without a current element, bat.lvn is used.
	/// </summary>
	private bat GetTextColor()
	{
		if (this.rjp != null)
		{
			return this.GetFontInfo().jkw();
		}
		else
		{
			return bat.lvn;
		}
	}

	/// <summary>
	/// Switches to render mode and places y at the area top plus the top border space, and x at the
	/// first line's work area left. rjv receives the inline layouts cached during measuring, so
	/// they are reused instead of laid out again. rkb decides whether RenderLine brackets every
	/// line: cdgkna spacing, or cdgknb with qpe below 1.0, unless the grandparent is a bxr.
	/// </summary>
	private void PrepareRender()
	{
		this.riy = LayoutMode.rhi;
		bgc grbihVal = this.grv().rih();
		// With no stored lines nothing else is set, and LayoutLines' loop does not run.
		if (grbihVal.mvp() == 0)
		{
			return;
		}
		this.rji = grbihVal.__nf5d7e54b042ee48e8f53050e();
		cas curSplitioru2kkoValue = grbihVal.mvq();
		cal pfdoqxwmkqValue = this.grv().pew().oww();
		this.rjm = pfdoqxwmkqValue.__n407167ccfabaa318c17a2271() + this.GetTopBorderSpace();
		ah currWaru2kkcValue = pfdoqxwmkqValue.__n9a119e303d16240c6edc78c9(this.rjm, curSplitioru2kkoValue.rfr.hsb());
		if (currWaru2kkcValue != null)
		{
			this.rjn = currWaru2kkcValue.__n9a119e303d16240c6edc78c9();
		}
		this.rjh = 0.0;
		this.RecordPageArea(pfdoqxwmkqValue);
		this.rjv = grbihVal.mvn();
		byi currPagePropVal = this.grt().icq();
		this.rkb = !(this.grt()?.pit()?.pit() is bxr) && (currPagePropVal.qpp() == rs.cdgkna || (currPagePropVal.qpp() == rs.cdgknb && currPagePropVal.qpe() < 1.0));
	}

	/// <summary>
	/// With rjd set, the area's x and width are written into the current page's data.
	/// </summary>
	private void RecordPageArea(cal area)
	{
		if (this.rjd)
		{
			wa wksdtrrValue = this.GetPageData();
			wksdtrrValue.gqd(area.__n9a119e303d16240c6edc78c9());
			wksdtrrValue.gqe(area.__n73715a1f6052d990567b00b6());
		}
	}

	/// <summary>
	/// Prepares measure mode for one part of the paragraph. Measuring starts from the first
	/// element, with the first line carrying the bullet, when there is no previous part, the
	/// previous part has no lines, or its last line has no end. Otherwise it resumes after that
	/// end. Returns false when the area has no height (unless erw allows overflow) or when the
	/// bullet does not fit.
	/// </summary>
	private bool PrepareMeasure(cal area, bgc previous)
	{
		this.riy = LayoutMode.rhh;
		// A width of double.MaxValue means unbounded measuring; rkc then tracks the widest content
		// in rke and rkf.
		this.rkc = area.__n73715a1f6052d990567b00b6() == double.MaxValue;
		this.rjx = new List<alq>();
		// unx is carried over from the previous part, so an unfinished floating layout continues
		// from where it stopped.
		this.grv().rih().unx = previous?.unx;
		if (previous == null || previous.mvp() == 0)
		{
			this.grv().rih().mve = true;
			aua fullParaSrcMarkPosCompObj = new aua(this.grt().icr());
			this.rjp = fullParaSrcMarkPosCompObj.kmg();
			this.rji = true;
		}
		else if (previous.mvm(true).rfn != null)
		{
			this.rjp = previous.mvm(true).rfn.kmh();
			this.rji = false;
			this.grv().rih().mve = false;
		}
		else
		{
			this.grv().rih().mve = true;
			aua fullParaSrcMarkPosCompObj = new aua(this.grt().icr());
			this.rjp = fullParaSrcMarkPosCompObj.kmg();
			this.rji = true;
		}

		this.rjq = this.rjp;
		this.rjm = area.__n407167ccfabaa318c17a2271() + this.GetTopBorderSpace();
		this.rjl = area;
		if (this.rjl.__nd3f04d64761c07f980aeb3b4() <= 0.0 && !this.erw)
		{
			return false;
		}
		this.rjk = default;
		this.rjn = this.rjl.__n9a119e303d16240c6edc78c9() + this.GetLeftIndent();
		if (this.rji && !this.MeasureBullet())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns the left indent, plus a positive first-line indent on the first line, or plus the
	/// hanging amount on later lines. Example: left 20 and first-line −10 give 20 on the first line
	/// and 30 on the others. A bullet with non-zero hyo() width cancels the positive first-line
	/// indent.
	/// </summary>
	private double GetLeftIndent()
	{
		byi currSectPropVal = this.grt().icq();
		double diLeftVal = currSectPropVal.qoy(this.esd().kct);
		double firstLineIndentVal = currSectPropVal.qow();
		if (this.rji)
		{
			if (firstLineIndentVal > 0.0 && (this.grt().ics() == null || this.grt().ics().hyo() == 0.0))
			{
				diLeftVal += firstLineIndentVal;
			}
		}
		else if (firstLineIndentVal < 0.0)
		{
			diLeftVal += -firstLineIndentVal;
		}
		return diLeftVal;
	}

	private double GetRightIndent()
	{
		return this.grt().icq().qox(this.esd().kct);
	}

	/// <summary>
	/// Measures as many lines as fit in area and stores them in the layout info. MeasureLines runs
	/// the main loop. The code after it handles an empty paragraph next to floats, an unfinished
	/// float layout, spacing after the paragraph and the final partial line. StoreResults then
	/// publishes the sizes.
	/// </summary>
	public override void LayoutParagraph(cal area, bgc previous)
	{
		// TrimOverflow runs only for the first part of the paragraph.
		this.TrimOverflow(previous == null, area);
		bgc materializationInfo = this.grv().rih();
		if (!this.PrepareMeasure(area, previous))
		{
			materializationInfo.mve = false;
			materializationInfo.mvm(this.rjv);
			return;
		}
		materializationInfo.mvf = true;
		// rkg marks the line as empty until something is placed; PlaceWidth then lets a first item
		// overflow instead of breaking forever.
		this.rkg = true;
		bry problemPosCompObj;
		bool singleParaIsFitted;
		LayoutResult setAfterProcessingRc = this.MeasureLines(materializationInfo, out problemPosCompObj, out bool willAddAnotherPara, out bool allItemsIssued);
		singleParaIsFitted = this.grt().icq().qpv();
		// An empty paragraph next to floats gets an empty line measured repeatedly; each overflow
		// commits a line and moves down, until the line fits or space runs out.
		if (!singleParaIsFitted && willAddAnotherPara)
		{
			if (this.rko?.__nd1a229c1e9823fe9b583fbb6() ?? false)
			{
				LayoutResult tmpRc = LayoutResult.rhm;
				do
				{
					// rje lets the empty text wrap even though the line is empty, so floats push
					// it down instead of overlapping.
					this.rje = true;
					tmpRc = this.MeasureText(string.Empty);
					this.rje = false;

					if (tmpRc == LayoutResult.rhq)
					{
						if (this.rjk.hsa() && this.grt().icq().qpj() != null)
						{
							this.rjk = this.ComputeLineHeight(this.CreateFont(this.grt().icq().qpj()), false);
							var nullableValue = this.GetWorkArea(this.rjk.hsb() + this.GetBottomBorderSpace());
							if (nullableValue == null)
							{
								tmpRc = LayoutResult.rho;
							}
						}
						else if (this.grt().icr().nnj() == 0)
						{
							tmpRc = LayoutResult.rho;
						}

						setAfterProcessingRc = tmpRc;
						// Lines are committed here only when MeasureLines still allowed
						// committing.
						if (allItemsIssued)
						{
							this.CommitLine(true);
						}

						if (!this.StartNewLine())
						{
							tmpRc = LayoutResult.rho;
							materializationInfo.mvf = false;
						}
					}
				}
				while (tmpRc == LayoutResult.rhq);
			}
		}

		materializationInfo.unx = null;
		// The first unfinished float layout among the container's bhw managers stops this part,
		// and is kept in unx so the next part resumes it.
		if (this.rko != null)
		{
			foreach (bhw layoutManager in this.rko.__n42d8aebc8889e1ef91218df0().OfType<bhw>())
			{
				brd rtValue = layoutManager.nkw().LastOrDefault();
				if (rtValue?.pey().__n5fbf5b776bffb6393012628e() == false)
				{
					materializationInfo.mvf = false;
					materializationInfo.unx = rtValue;
					break;
				}
			}
		}

		// Spacing after the paragraph (qpk) must also fit below the last line; otherwise the part
		// is marked as unfinished.
		if (this.rjk.hsa() && this.grt().icq().qpk() != null)
		{
			this.rjk = this.ComputeLineHeight(this.CreateFont(this.grt().icq().qpk()), false);
			var nullableValue = this.GetWorkArea(this.rjk.hsb() + this.GetBottomBorderSpace());
			if (nullableValue == null)
			{
				materializationInfo.mvf = false;
			}
		}

		if (allItemsIssued && materializationInfo.__n5fbf5b776bffb6393012628e())
		{
			// After rhn the line was already committed and a new empty line started, so committing
			// again would add an empty line. The exception is a line break, which needs that line.
			bool shouldntSkipAddSinglePara =
				setAfterProcessingRc != LayoutResult.rhn || EndsWithLineBreak(problemPosCompObj);
			if (shouldntSkipAddSinglePara)
			{
				if (!singleParaIsFitted)
				{
					this.CommitLine(false);
				}
			}
		}

		this.StoreResults(singleParaIsFitted);

		atz atzValue = this.esc().ihz();
		if (atzValue != null)
		{
			atzValue.__nbfc22fa65781a956dee5ed31(7L);
		}
	}

	/// <summary>
	/// Applies only to the first part when erw is set, the grandparent is an ia with ebt() above 0,
	/// and this paragraph is among the last ebt() elements of its parent. In that case ly.etj is
	/// called on the body with the area width.
	/// </summary>
	private void TrimOverflow(bool isFirstPart, cal area)
	{
		ia pageObj = this.grt().pit().pit() as ia;
		if (isFirstPart && pageObj != null && this.erw && pageObj.ebt() > 0 && pageObj.__nc7633376e78a8875bddbb722().nnj() - pageObj.__nc7633376e78a8875bddbb722().nnn(this.grt()) <= pageObj.ebt())
		{
			ly.etj(this.grt().icr(), 0, area.__n73715a1f6052d990567b00b6());
		}
	}

	/// <summary>
	/// Main measuring loop. The results mean: rhl skips the element without marking the line used;
	/// rhm places it and moves on; rhn and rhq commit the line and start a new one; rhp stops with
	/// info.mvh set; rho aborts. isEmpty stays true only when nothing was placed. commitLines
	/// becomes false when a text frame does not fit.
	/// </summary>
	private LayoutResult MeasureLines(bgc info, out bry lastElement, out bool isEmpty, out bool commitLines)
	{
		LayoutResult phraseRc = LayoutResult.rhm;
		lastElement = null;
		isEmpty = true;
		commitLines = true;
		while (this.rjp != null)
		{
			lastElement = this.rjp.kmc();
			bwi textParentVal = this.rjp.kme();

			LayoutResult setAfterProcessingRc = this.MeasureElement(lastElement, false);
			switch (setAfterProcessingRc)
			{
				case LayoutResult.rhl:
					this.rjp = this.rjp.kmh();
					break;
				case LayoutResult.rhm:
					this.rkg = false;
					isEmpty = false;
					phraseRc = setAfterProcessingRc;
					this.rjp = this.rjp.kmh();
					break;
				case LayoutResult.rhn:
				case LayoutResult.rhq:
					if (this.rjp != null)
					{
						dd paraEndItemVal = this.rjp.kmc() as dd;
						// A line break that caused the break is stepped over, so the next line
						// starts after it rather than on it.
						if (paraEndItemVal != null && paraEndItemVal.dct() == bwk.ngu)
						{
							if (this.rjk.hsa())
							{
								this.rjk = this.GetLineHeight(false);
							}
							this.rjp = this.rjp.kmh();

							var nullableValue = this.GetWorkArea(this.rjk.hsb() + this.GetBottomBorderSpace());
							if (nullableValue == null)
							{
								return this.AbortLines(info, setAfterProcessingRc);
							}
						}
					}

					// An empty line still needs a height; when the overflow came from a floating
					// alo element without mij(), the inline object is included in the height.
					if (this.rjk.hsa() && this.rjp != null)
					{
						this.rjk = this.GetLineHeight(setAfterProcessingRc == LayoutResult.rhq && this.rjp.kmc() is alo anchoredObject && anchoredObject.mij() == null);

						var nullableValue = this.GetWorkArea(this.rjk.hsb() + this.GetBottomBorderSpace());
						if (nullableValue == null)
						{
							return this.AbortLines(info, setAfterProcessingRc);
						}
					}

					// An empty line at the paragraph start takes the height of the paragraph-mark
					// font qpj when there is one.
					if (this.rjk.hsa() && this.grt().icq().qpj() != null)
					{
						this.rjk = this.ComputeLineHeight(this.CreateFont(this.grt().icq().qpj()), false);
						var nullableValue = this.GetWorkArea(this.rjk.hsb() + this.GetBottomBorderSpace());
						if (nullableValue == null)
						{
							return this.AbortLines(info, setAfterProcessingRc);
						}
					}

					this.rkg = true;
					isEmpty = false;
					phraseRc = setAfterProcessingRc;
					if (commitLines)
					{
						this.CommitLine(setAfterProcessingRc == LayoutResult.rhq);
					}

					if (!this.StartNewLine())
					{
						return this.AbortLines(info, LayoutResult.rho);
					}
					// riw marks that this line was hyphenated. The count rix is kept only across
					// consecutive hyphenated lines, so CanHyphenate can cap it.
					if (this.riw)
					{
						this.riw = false;
					}
					else
					{
						this.rix = 0;
					}

					break;
				case LayoutResult.rhp:
					isEmpty = false;
					info.mvh = true;
					return setAfterProcessingRc;
				case LayoutResult.rho:
					return this.AbortLines(info, setAfterProcessingRc);
			}

			// Runs when the cursor has just left the elements of a text-frame parent: the frame's
			// object lines are laid out and their height is taken from the remaining area.
			if (textParentVal != null)
			{
				if (this.rjp == null || textParentVal != this.rjp.kme())
				{
					if (!this.rkc)
					{
						wa currPageWksd = this.GetPageData();
						// The first frame on a page clears the parent's elements and records the
						// parent's qdd() in the page data.
						if (currPageWksd.gqj().Count == 0)
						{
							ly.etj(textParentVal.__nc7633376e78a8875bddbb722(), 0);
							currPageWksd.gqd(textParentVal.qdd());
						}
						sp txtBlkPropsVal = this.grt().piv().ebu();
						double minRectWidthNeededToWrapObjectLineSplitedBy = txtBlkPropsVal.gak() - txtBlkPropsVal.gar() - txtBlkPropsVal.gas();
						brd[] objectLinesVal = new ajc(this.esd(), this.esc(), this.esa(), null).iok(textParentVal.__nc7633376e78a8875bddbb722(), minRectWidthNeededToWrapObjectLineSplitedBy, null);
						double objectHeight = brd.pez(objectLinesVal);
						double remainingLeftAreaHeight = this.rjl.__nd3f04d64761c07f980aeb3b4() - (this.rjm + this.rjk.hsb() - this.rjl.__n407167ccfabaa318c17a2271());
						// A frame taller than what remains ends this part, unless it is the first
						// line of a part that is allowed to overflow.
						if (objectHeight > remainingLeftAreaHeight && (!this.erw || !this.rji))
						{
							commitLines = false;
							phraseRc = LayoutResult.rho;
							info.mvf = false;
							break;
						}

						objectHeight = Math.Min(objectHeight, remainingLeftAreaHeight);
						this.rjl.__nd3f04d64761c07f980aeb3b4(this.rjl.__nd3f04d64761c07f980aeb3b4() - objectHeight);
						// Any earlier height recorded for the same parent is subtracted first, so
						// each frame is counted once in gqg.
						if (currPageWksd.gqj().TryGetValue(textParentVal, out brd[] prevObjectLinesVal))
						{
							currPageWksd.gqg(currPageWksd.gqg() - brd.pez(prevObjectLinesVal));
						}
						currPageWksd.gqj()[textParentVal] = objectLinesVal;
						currPageWksd.gqg(currPageWksd.gqg() + objectHeight);
					}
				}
			}
		}

		return phraseRc;
	}

	/// <summary>
	/// Marks the info as unfinished and returns the given result. When the container flag is set,
	/// floating layouts this paragraph added are removed again. In the ia case used by
	/// TrimOverflow, ly.etj is called on the owner of the current element from its index with the
	/// area width, and the cursor moves to the element after the previous one.
	/// </summary>
	private LayoutResult AbortLines(bgc info, LayoutResult result)
	{
		info.mvf = false;
		if (this.rko?.__nd1a229c1e9823fe9b583fbb6() ?? false)
		{
			this.rko.__n42d8aebc8889e1ef91218df0().RemoveAll(this.IsOwnedObject);
		}
		ia pageObj = this.grt().pit().pit() as ia;
		if (pageObj != null && pageObj.ebt() > 0 && pageObj.__nc7633376e78a8875bddbb722().nnj() - pageObj.__nc7633376e78a8875bddbb722().nnn(this.grt()) <= pageObj.ebt())
		{
			aua posCompationObjAfterWhichAllSplitedObjsWillBeRemovedVal = this.rjp.kmi();
			if (posCompationObjAfterWhichAllSplitedObjsWillBeRemovedVal != null)
			{
				bry splittedObj = this.rjp.kmc();
				bnq splittedObjOwner = (bnq)splittedObj.pit();
				ly.etj(splittedObjOwner, splittedObjOwner.nnn(splittedObj), this.rjl.__n73715a1f6052d990567b00b6());
				this.rjp = posCompationObjAfterWhichAllSplitedObjsWillBeRemovedVal.kmh();
			}
		}
		return result;
	}

	private static bool EndsWithLineBreak(bry element)
	{
		return element is dd ddObj && ddObj.dct() == bwk.ngu;
	}

	/// <summary>
	/// Publishes the measured values to the output settings. First-line values are written only
	/// when the info's first flag is set and last-line values only when its end flag is set;
	/// otherwise they are zeroed. The top and bottom line heights are stored too; with qqd() set
	/// and at least 2 lines, the first two or last two lines are added together. In unbounded
	/// measuring the widest content is stored as well.
	/// </summary>
	private void StoreResults(bool resetArea)
	{
		bqc grpbqcVal = this.grv().pew();
		byi sectPropVal = this.grt().icq();
		bgc materializationInfo = this.grv().rih();
		grpbqcVal.owy(this.rju);
		grpbqcVal.owp(sectPropVal.qpl());
		// A part with at most 1 line, or at most 3 when mvg is set, turns the setter owp on.
		if (materializationInfo.__n6b765aec27edb8a983d06e9f())
		{
			int maxColCount = 1;
			if (materializationInfo.mvg)
			{
				maxColCount = 3;
			}
			if (materializationInfo.mvp() <= maxColCount)
			{
				grpbqcVal.owp(true);
			}
		}

		if (materializationInfo.__nf5d7e54b042ee48e8f53050e())
		{
			grpbqcVal.ows(this.grt().icu());
			grpbqcVal.owu(this.grt().icx());
			grpbqcVal.owo(sectPropVal.qpr() ? (kv)1 : (kv)0);
		}
		else
		{
			grpbqcVal.ows(0.0);
			grpbqcVal.owo((kv)0);
		}

		if (materializationInfo.__n5fbf5b776bffb6393012628e())
		{
			grpbqcVal.owt(this.grt().icw());
			grpbqcVal.owv(this.grt().icv());
			grpbqcVal.owo(this.grt().icq().qpn());
		}
		else
		{
			grpbqcVal.owt(0.0);
			grpbqcVal.owo(false);
		}

		double yTopVal, yBottomVal;

		if (materializationInfo.mvp() > 0)
		{
			yTopVal = materializationInfo.mvq().rfr.hsb();
			if (materializationInfo.__nf5d7e54b042ee48e8f53050e() && this.grt().icq().qqd() && materializationInfo.mvp() >= 2)
			{
				yTopVal += materializationInfo.mvm(1).rfr.hsb();
			}

			grpbqcVal.owo(yTopVal);
			yBottomVal = materializationInfo.mvm(false).rfr.hsb();
			if (materializationInfo.__n5fbf5b776bffb6393012628e() && this.grt().icq().qqd() && materializationInfo.mvp() >= 2)
			{
				yBottomVal += materializationInfo.mvm(materializationInfo.mvp() - 2).rfr.hsb();
			}

			grpbqcVal.owp(yBottomVal);
		}

		if (this.rkc)
		{
			materializationInfo.mvm(this.rke, this.rkf);
		}

		// When resetArea is true, the area shrinks to a zero-size rectangle at the area's origin.
		if (resetArea)
		{
			grpbqcVal.owo((cal)new ah(this.rjl.__n9a119e303d16240c6edc78c9(), this.rjl.__n407167ccfabaa318c17a2271(), 0.0, 0.0));
		}

		materializationInfo.mvm(this.rjv);
	}

	/// <summary>
	/// Returns the pending space width and clears both space fields. Spaces are held back in rks
	/// rather than added to the line width, so trailing spaces do not count.
	/// </summary>
	private double TakeGridWidth()
	{
		double retVal = this.rks;
		this.rks = 0.0;
		this.rkt = 0.0;
		return retVal;
	}

	/// <summary>
	/// Adds a space to the pending total, unless the bullet is being measured. rkt keeps the last
	/// space width, which PlaceWidth divides by to count spaces. Example: three 4-wide spaces give
	/// rks 12 and rkt 4, which later adds 3 to rjg.
	/// </summary>
	private void AddGridWidth(double width)
	{
		if (!this.rkh)
		{
			this.rks += width;
			this.rkt = width;
		}
	}

	/// <summary>
	/// Chooses a measuring routine by element type. isInlineObject is true only for look-ahead
	/// runs, where floating objects are not registered. Unknown types count as placed with no
	/// width.
	/// </summary>
	private LayoutResult MeasureElement(bry element, bool isInlineObject)
	{
		if (element is tr textItem)
		{
			if (this.IsSpace(element))
			{
				return this.MeasureSpace();
			}
			if (this.IsSoftHyphen(element))
			{
				return this.MeasureSoftHyphen();
			}
			return this.MeasureTextRun(textItem);
		}
		else if (element is dd breakMark)
		{
			return this.MeasureBreak(breakMark);
		}
		else if (element is amj field)
		{
			return this.MeasureField(field);
		}
		else if (element is ayv anchor)
		{
			return this.MeasureAnchor(anchor);
		}
		else if (element is bdp bdpValue)
		{
			return this.MeasureInlineObject(bdpValue, isInlineObject);
		}
		else if (element is cc ccValue)
		{
			return this.MeasureAlignmentTab(ccValue);
		}
		return LayoutResult.rhm;
	}

	/// <summary>
	/// Places an alignment tab relative to the margins rather than the tab stops. The text up to
	/// the next tab is measured in a saved-state look-ahead to get its width. If the aligned start
	/// lies left of x, the tab is marked with cyd(true) and skipped. Otherwise x jumps there and
	/// the jump is recorded as a segment. Example: right edge 400, following text 60 and x 120 give
	/// x 340 and a segment of 220.
	/// </summary>
	private LayoutResult MeasureAlignmentTab(cc alignmentTab)
	{
		this.SetPendingBreak(null);
		double currLineWidth = this.rjn;
		this.SaveState(out aua savedPosition, out aua savedBreak, out int savedGridCount, out int savedBreakGridCount, out double savedBreakWidth, out double savedContentWidth, out double savedX, out double savedBreakSpace, out double savedLineWidth, out double savedGridWidth, out double savedLastGridWidth, out bool savedTrailingSpace);
		this.MeasureUntilNextTab();
		double posTempVal = this.rjh;
		this.RestoreState(savedPosition, savedBreak, savedGridCount, savedBreakGridCount, savedBreakWidth, savedContentWidth, savedX, savedBreakSpace, savedLineWidth, savedGridWidth, savedLastGridWidth, savedTrailingSpace);

		double afterJustifiedPos;
		switch (alignmentTab.cyd())
		{
			// efq is allowed only at the line start; anywhere else the line breaks before the tab.
			case fp.efq:
				if (currLineWidth > this.rjl.__n9a119e303d16240c6edc78c9() + this.GetLeftIndent() + 0.001)
				{
					return LayoutResult.rhn;
				}

				alignmentTab.cyd(true);
				return LayoutResult.rhl;
			case fp.nlh:
			{
				// cyf() of 0 centers on the area's middle; other values center between the left
				// indent and the area's right edge.
				double currZonePos = alignmentTab.cyf() == 0 ? this.rjl.__n9a119e303d16240c6edc78c9() + this.rjl.__n73715a1f6052d990567b00b6() / 2 : this.rjl.__n9a119e303d16240c6edc78c9() + this.GetLeftIndent() + (this.rjl.__n73715a1f6052d990567b00b6() - this.GetLeftIndent()) / 2;
				if (currLineWidth > currZonePos + 0.001)
				{
					return LayoutResult.rhn;
				}

				afterJustifiedPos = currZonePos - posTempVal / 2;
				break;
			}
			case fp.egv:
			{
				double currZonePos = this.rjl.__n9a119e303d16240c6edc78c9() + this.rjl.__n73715a1f6052d990567b00b6() - this.GetRightIndent();
				// For egv, an x already exactly at the right edge breaks the line.
				if (currLineWidth == currZonePos)
				{
					return LayoutResult.rhn;
				}

				afterJustifiedPos = currZonePos - posTempVal;
				break;
			}
			default:
				throw new NotSupportedException();
		}

		if (afterJustifiedPos < currLineWidth)
		{
			alignmentTab.cyd(true);
			return LayoutResult.rhl;
		}

		this.rjn = afterJustifiedPos;
		this.rjx.Add(new alq(alignmentTab.cye(), afterJustifiedPos - currLineWidth));
		return LayoutResult.rhm;
	}

	private LayoutResult MeasureInlineObject(bdp inlineObject, bool isInlineObject)
	{
		return !inlineObject.mio()
			? this.MeasureInlineShape()
			: this.MeasureFloatingObject(inlineObject, isInlineObject);
	}

	/// <summary>
	/// Registers a floating object with the container, once. During a remeasure, during look-ahead
	/// or without a container, nothing is registered. An object already known to the container is
	/// marked with ncz(true) and skipped. Its position is computed by na twice: first to find the
	/// height available below its anchor, then with the laid-out size.
	/// </summary>
	private LayoutResult MeasureFloatingObject(bdp floatingObject, bool isInlineObject)
	{
		if (this.rjt)
		{
			return LayoutResult.rhl;
		}
		if (isInlineObject || this.rko == null)
		{
			return LayoutResult.rhm;
		}
		if (this.rko.__nd1a229c1e9823fe9b583fbb6())
		{
			foreach (bhc objLM in this.rko.__n42d8aebc8889e1ef91218df0())
			{
				if (objLM.ndh() == floatingObject)
				{
					objLM.ncz(true);
					return LayoutResult.rhl;
				}
			}
		}
		// A NaN width is replaced by the area width before layout.
		auf paraSrcMarkSizeVal = floatingObject.mik();
		if (double.IsNaN(paraSrcMarkSizeVal.knj()))
		{
			floatingObject.mii(new auf(this.rjl.__n73715a1f6052d990567b00b6(), floatingObject.mik().knk()));
		}
		double availableWidth = double.MaxValue;
		double availableHeight3 = this.rjl.__nd3f04d64761c07f980aeb3b4();
		na epnVal;
		// When no unfinished layout is carried over and the height is bounded, a first positioning
		// pass finds how much height lies below the object's top. A zero or negative result means
		// unbounded.
		if (this.grv().rih().unx == null && availableHeight3 < double.MaxValue)
		{
			var epv = new na(floatingObject,
			                 new auf(this.rjl.__n73715a1f6052d990567b00b6(), this.rjl.__nd3f04d64761c07f980aeb3b4()), floatingObject.mij().jzx() ? this.rko.__n2b210b3cc4a1d2574bb3d24b() : this.rko,
			                 this.GetPageIndex(),
			                 new air(this.rjn, this.rjm),
			                 new air(this.rjl.__n9a119e303d16240c6edc78c9(),
			                         this.rjl.__n407167ccfabaa318c17a2271() - this.grt().ict()),
			                 false);
			availableHeight3 = this.rjl.__nd3f04d64761c07f980aeb3b4() + this.rjl.__n407167ccfabaa318c17a2271() - epv.fak();
			if (availableHeight3 <= 0.0)
			{
				availableHeight3 = double.MaxValue;
			}
		}
		var currParaSrcMark = bhc.ncy(floatingObject,
		                                this.esa(), this.esc(), this.esd(),
		                                this.grv().rih().unx,
		                                new bgh(0.0, 0.0, availableWidth, availableHeight3),
		                                true);
		// A layout carried over from a previous part has its jzo offset reset to zero.
		if (this.grv().rih().unx != null)
		{
			floatingObject.mij().jzo((qd)0.0);
		}

		epnVal = new na(floatingObject, currParaSrcMark.ndq().mxc(), floatingObject.mij().jzx() ? this.rko.__n2b210b3cc4a1d2574bb3d24b() : this.rko, this.GetPageIndex(), new air(this.rjn, this.rjm), new air(this.rjl.__n9a119e303d16240c6edc78c9(), this.rjl.__n407167ccfabaa318c17a2271() - this.grt().ict()), currParaSrcMark.ndn());
		currParaSrcMark.ncy(new air(epnVal.faj(), epnVal.fak()));
		// The layout is added to the container and to rjw, so AbortLines can tell which entries
		// this paragraph owns.
		this.rko.__n42d8aebc8889e1ef91218df0().Add(currParaSrcMark);
		this.rjw.Add(currParaSrcMark);
		if (currParaSrcMark.ndn())
		{
			// When the object lies above the current line, or across it to the right of x and not
			// at the last position, it is marked with ncy(true) and rhp is returned. MeasureLines
			// stops on rhp. With erw set, an object inside the area is skipped instead.
			if (this.rjm > epnVal.fak() || this.rjm + this.rjk.hsb() > epnVal.fak() && this.rjn < epnVal.faj() && !this.IsLastPosition())
			{
				if (this.erw)
				{
					var paraSrcMarkAreaVal = currParaSrcMark.ndq();
					if (paraSrcMarkAreaVal.mww(new bgh(this.rjl.__n9a119e303d16240c6edc78c9(), this.rjl.__n407167ccfabaa318c17a2271(), this.rjl.__n73715a1f6052d990567b00b6(), this.rjl.__nd3f04d64761c07f980aeb3b4())))
					{
						return LayoutResult.rhl;
					}
				}
				currParaSrcMark.ncy(true);
				return LayoutResult.rhp;
			}
		}

		// The object must also fit vertically within the work area; otherwise measuring ends with
		// out-of-space.
		if (currParaSrcMark.ndn())
		{
			var paraSrcMarkAreaVal = currParaSrcMark.ndw();
			var nullableValue = this.GetWorkArea(paraSrcMarkAreaVal.mwz() + this.GetBottomBorderSpace());
			if (nullableValue == null)
			{
				return LayoutResult.rho;
			}
		}

		return LayoutResult.rhl;
	}

	private LayoutResult MeasureInlineShape()
	{
		return this.PlaceWidth(this.GetInlineObjectLayout().ndw().mwy(), true);
	}

	/// <summary>
	/// Any tr that is neither a soft hyphen nor a space counts as word text.
	/// </summary>
	private bool IsWordText(bry element)
	{
		return element is tr && !(this.IsSoftHyphen(element) ||
			this.IsSpace(element));
	}

	private bool IsWordContent(bry element)
	{
		return this.IsWordText(element) || element is amj;
	}

	/// <summary>
	/// Registers the anchor with the context and takes no width.
	/// </summary>
	private LayoutResult MeasureAnchor(ayv anchor)
	{
		this.esd().kcy(anchor);
		return LayoutResult.rhl;
	}

	/// <summary>
	/// Records the current context for the field in the esc() map when the map exists. rjs then
	/// flags the line for remeasuring, since field text can differ when rendered.
	/// </summary>
	private LayoutResult MeasureField(amj field)
	{
		if (this.esc().iie() != null)
		{
			this.esc().iie()[field] = this.esd();
		}
		this.rjs = true;
		return this.MeasureText(this.GetFieldText(field));
	}

	private LayoutResult MeasureText(string text)
	{
		return this.PlaceWidth(this.MeasureString(text), false);
	}

	/// <summary>
	/// True in render mode with nqk alignment before justification is turned on, and outside
	/// AlignTabStop's look-ahead. In that state PlaceWidth, MeasureTab and MeasureSoftHyphen do not
	/// add to the line and content widths.
	/// </summary>
	private bool IsJustifiedPass()
	{
		return this.riy == LayoutMode.rhi && this.grt().icq().qoz() == bcd.nqk && 
			!this.rjz && !this.rkn;
	}

	public bool ShouldWrapText()
	{
		return this.grt().icq().qpc();
	}

	public bool UseScaledFont()
	{
		return this.grt().icq().qpf();
	}

	/// <summary>
	/// Tries to place an item of the given width at x. Text starts a pending break at its first
	/// piece, so a word that does not fit moves whole to the next line; inline objects clear it.
	/// The loop finds the work area for the line height, and with a container moves x past floats
	/// until the span fits. If the item fits, it is added to x, the widths, the space count and the
	/// height, and rhm is returned. Otherwise text may be hyphenated or split, and if neither
	/// happens rhn breaks the line before the word.
	/// </summary>
	private LayoutResult PlaceWidth(double width, bool isInlineObject)
	{
		if (isInlineObject)
		{
			this.SetPendingBreak(null);
		}
		else
		{
			// The pending break is set only when there is none, so every piece of a word that
			// spans several runs shares the first piece's start.
			bool noPosObj = this.GetPendingBreak() == null;
			if (noPosObj)
			{
				this.SetPendingBreak(this.rjp);
			}
		}

		adb newWorkAreaSizeVal = this.GetLineHeight(isInlineObject);
		bgc currMaterialInfoVal = this.grv().rih();
		ah workRectVal;
		while (true)
		{
			workRectVal = this.GetWorkArea(newWorkAreaSizeVal.hsb() + this.GetBottomBorderSpace());
			if (workRectVal == null)
			{
				return LayoutResult.rho;
			}

			if (this.rko == null)
			{
				break;
			}

			bgh currLineAreaVal = new bgh(this.rjn, this.rjm, width, newWorkAreaSizeVal.hsb());
			if (this.rko.__nd1a229c1e9823fe9b583fbb6(ref currLineAreaVal, out double? newEICBound, out bool goOverPageBound))
			{
				break;
			}

			// Past the page bound, the rest of the line up to the container's bound is added to
			// the content width and rhq ends the line.
			if (goOverPageBound)
			{
				if (!this.rkh)
				{
					this.rjf += this.rko.__n076319484b52757a5dbf2e5f() + this.rko.__nfc4e7405b47e2b69879d5e64() - this.rjn;
					this.rku = width;
				}

				return LayoutResult.rhq;
			}

			this.rjn = newEICBound.Value;
			// After moving past a float, the item may no longer fit before the right indent. It
			// wraps with rhq unless the line is still empty and rje is off.
			if (this.ShouldWrapText() &&
				this.rjn + width > workRectVal.__n9a119e303d16240c6edc78c9() + workRectVal.__n73715a1f6052d990567b00b6() - this.GetRightIndent() + 0.001 &&
				!(this.rkg && !this.rje))
			{
				return LayoutResult.rhq;
			}
		}

		// An empty line accepts any non-text item, so an object wider than the line is still
		// placed rather than breaking forever. With wrapping off every item is placed.
		if (
			this.rkg && (this.rjp == null || !(this.rjp.kmc() is tr)) ||
			!this.ShouldWrapText() ||
			this.rjn + width <= workRectVal.__n9a119e303d16240c6edc78c9() + workRectVal.__n73715a1f6052d990567b00b6() - this.GetRightIndent() + 0.001
			)
		{
			if (!this.rkh)
			{
				this.rku = width;
			}

			this.rjn += width;

			if (!this.IsJustifiedPass() && !this.rkh)
			{
				this.rjf += width;
				this.ris += width;
			}

			// The count of held-back spaces is estimated by dividing their total by the last space
			// width, then added to both the line count and the count since the break.
			if (this.rks > 0.0 && !this.IsJustifiedPass() && !this.rkh)
			{
				int gridCharsCount = (int)Math.Round(this.rks / this.rkt);
				this.rjg += gridCharsCount;
				this.riu += gridCharsCount;
			}

			// The held-back spaces are added to the line width only now, ahead of the item, so
			// trailing spaces stay out of rjh.
			if (!this.IsJustifiedPass() && !this.rkh)
			{
				double spaceWidth = width + this.TakeGridWidth();
				this.rjh += spaceWidth;

				this.rit += spaceWidth;
			}

			this.rjk = newWorkAreaSizeVal;
			if (!this.rkh)
			{
				this.rju = Math.Max(this.rju, width);
			}

			// In unbounded measuring, rke tracks the widest item plus the horizontal indents.
			if (this.rkc && !this.rkh)
			{
				double contentWidth = width + this.GetHorizontalIndent();
				if (contentWidth > this.rke)
				{
					this.rke = contentWidth;
				}
			}

			return LayoutResult.rhm;
		}

		tr thisTabText = this.rjp.kmc() as tr;
		// Splitting is not attempted when the previous element is a tr with a specific text and
		// ggv() false.
		if (thisTabText != null && !FollowsSpecialText(this.rjp))
		{
			double widthUntilWorkAreaEnd = workRectVal.__n9a119e303d16240c6edc78c9() + workRectVal.__n73715a1f6052d990567b00b6() - this.GetRightIndent() -
				this.rjn;
			// Hyphenation is tried only outside trials (rkm), when mvi is off, and when this line
			// was not already hyphenated; CanHyphenate checks the settings and limits.
			if (!this.rkm && !currMaterialInfoVal.mvi && !this.riw &&
				CanHyphenate(thisTabText, widthUntilWorkAreaEnd, this.rix))
			{
				// A hyphenated run has been shortened in place, so it is measured again at its new
				// width.
				if (this.TryHyphenate(thisTabText, widthUntilWorkAreaEnd))
				{
					this.riw = true;
					this.rix++;

					return this.MeasureText(thisTabText.ggw());
				}
				{
					return LayoutResult.rhn;
				}
			}
			else if (this.riv || this.grt().icq().qpd())
			{
				// Without hyphenation, a word that started on an empty line (riv) or any word when
				// qpd() is set is split at the last fitting character.
				if (this.SplitTextToFit(thisTabText, workRectVal))
				{
					return this.MeasureText(thisTabText.ggw());
				}

				{
					return LayoutResult.rhn;
				}
			}
		}

		if (!this.rkh)
		{
			this.rku = width;
		}

		return LayoutResult.rhn;
	}

	/// <summary>
	/// True when the previous element is a tr whose text equals a fixed string and whose ggv() is
	/// false.
	/// </summary>
	private static bool FollowsSpecialText(aua position)
	{
		aua prevPosCompObjVal = position.kmi();
		if (prevPosCompObjVal != null)
		{
			tr prevNumTabText = prevPosCompObjVal.kmc() as tr;
			if (prevNumTabText != null && prevNumTabText.ggw() == acy.hrq(-1914319755) && !prevNumTabText.ggv())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the rectangle that borders and shading cover. Left and right indents are swapped for
	/// right-to-left paragraphs. With borders set, it is shrunk by the top border on the first part
	/// and by the bottom border on the last part, and widened by the side spacing when the
	/// grandparent is an aec or an ia.
	/// </summary>
	private cal GetBorderArea()
	{
		cal pagvhatValue = this.grv().pew().oww();
		byi sectPropVal = this.grt().icq();
		double areaX = pagvhatValue.__n9a119e303d16240c6edc78c9() + (this.grt().icq().qqe() ? sectPropVal.qox(this.esd().kct) : sectPropVal.qoy(this.esd().kct));
		double areaY = pagvhatValue.__n407167ccfabaa318c17a2271();
		double areaBottom = pagvhatValue.__n407167ccfabaa318c17a2271() + pagvhatValue.__nd3f04d64761c07f980aeb3b4();
		double areaRight = pagvhatValue.__n9a119e303d16240c6edc78c9() + pagvhatValue.__n73715a1f6052d990567b00b6() - (this.grt().icq().qqe() ? sectPropVal.qoy(this.esd().kct) : sectPropVal.qox(this.esd().kct));
		if (this.grt().icq().qpi())
		{
			vs borderObj = new vs(sectPropVal.qph(), this.esa());
			if (this.grv().rih().__nf5d7e54b042ee48e8f53050e())
			{
				areaY += borderObj.gpa(awz.Top);
			}
			if (this.grv().rih().__n5fbf5b776bffb6393012628e())
			{
				areaBottom -= borderObj.gpa(awz.Bottom);
			}

			if (this.grt().pit().pit() is aec || this.grt().pit().pit() is ia)
			{
				areaX -= this.grt().icq().qph().itm().exk();
				areaRight += this.grt().icq().qph().itn().exk();
			}
		}

		return new ah(areaX, areaY, areaRight - areaX, areaBottom - areaY);
	}

	/// <summary>
	/// Fills the border area, extended up by qpm() and down by qpo(), with qpx(). The fill is
	/// skipped when the color has lvt() set.
	/// </summary>
	private void DrawShading()
	{
		byi sectPropVal = this.grt().icq();
		if (!sectPropVal.qpy())
		{
			return;
		}

		cal pagvhatValue = this.GetBorderArea();
		double currPageX = pagvhatValue.__n9a119e303d16240c6edc78c9();
		double wmYVal = pagvhatValue.__n407167ccfabaa318c17a2271();
		double currPageWidth = pagvhatValue.__n73715a1f6052d990567b00b6();
		double iucImY = pagvhatValue.__nd3f04d64761c07f980aeb3b4();
		wmYVal -= sectPropVal.qpm();
		iucImY += sectPropVal.qpm() + sectPropVal.qpo();
		bat bloivmbValue = sectPropVal.qpx();
		if (!bloivmbValue.lvt())
		{
			this.esa().__nf1c1943a1215c31326c1aef9(bloivmbValue, cax.rhb, new bgh(currPageX, wmYVal, currPageWidth, iucImY));
		}
	}

	/// <summary>
	/// Draws the paragraph borders around GetBorderArea. Side borders lie outside the area and span
	/// its height plus the top and bottom sizes. The top border is drawn only on the first part and
	/// the bottom border only on the last. The Horizontal border is drawn when the paragraph is not
	/// the first in a bub owner.
	/// </summary>
	private void DrawBorders()
	{
		vs borderObj;
		double areaLeft;
		byi sectPropVal = this.grt().icq();
		if (!sectPropVal.qpi())
		{
			return;
		}

		cal pagvhatValue = this.GetBorderArea();
		areaLeft = pagvhatValue.__n9a119e303d16240c6edc78c9();
		double areaTop = pagvhatValue.__n407167ccfabaa318c17a2271();
		double areaBottom = pagvhatValue.__n407167ccfabaa318c17a2271() + pagvhatValue.__nd3f04d64761c07f980aeb3b4();
		double areaRight = pagvhatValue.__n9a119e303d16240c6edc78c9() + pagvhatValue.__n73715a1f6052d990567b00b6();

		aqa borderSettings = sectPropVal.qph();
		borderObj = new vs(borderSettings, this.esa());
		double leftSize = borderObj.gpa(awz.Left);
		double rightSize = borderObj.gpa(awz.Right);
		double topSize = borderObj.gpa(awz.Top);
		double bottomSize = borderObj.gpa(awz.Bottom);
		double horzSize = borderObj.gpa(awz.Horizontal);

		// When the top or bottom border has zero size, the area is extended by the border
		// settings' jxj or jxk value.
		if (bottomSize == 0)
		{
			areaBottom += borderSettings.jxk();
		}
		if (topSize == 0)
		{
			areaTop -= borderSettings.jxj();
		}

		// Each side border is drawn before the area edge moves, so top and bottom borders then
		// span the outer edges of the side borders.
		if (leftSize > 0)
		{
			areaLeft -= leftSize;
			borderObj.goz(awz.Left, areaLeft, areaTop - topSize,
			                areaBottom - areaTop + topSize + bottomSize);

		}
		if (rightSize > 0)
		{
			borderObj.goz(awz.Right, areaRight, areaTop - topSize,
			                areaBottom - areaTop + topSize + bottomSize);
			areaRight += rightSize;
		}

		if (this.grv().rih().__nf5d7e54b042ee48e8f53050e() && topSize > 0)
		{
			areaTop -= topSize;
			borderObj.gpa(awz.Top, areaLeft, areaTop, areaRight - areaLeft);
		}
		if (this.grv().rih().__n5fbf5b776bffb6393012628e() && bottomSize > 0)
		{
			borderObj.gpa(awz.Bottom, areaLeft, areaBottom, areaRight - areaLeft);
		}

		afk paragraphValue = this.grv().rif().icr().pix();
		if (horzSize > 0 && paragraphValue != null)
		{
			bub ownerValue = this.grv().rif().pit() as bub;
			if (ownerValue != null && ownerValue.nnn(paragraphValue) > 0)
			{
				borderObj.gpa(awz.Horizontal, areaLeft, areaTop, areaRight - areaLeft);
			}
		}
	}

	/// <summary>
	/// Width is the font's measured width plus character spacing jlb times the text length, then
	/// scaled by ScaleWidth. Example: 'abc' measuring 18 with spacing 1 gives 21, or 13.65 with a
	/// pdu factor of 0.65. The length counts UTF-16 code units, so a surrogate pair adds two
	/// spacings.
	/// </summary>
	private double MeasureString(string text)
	{
		bqy fontValue = this.GetFont();
		double strLen1 = this.esa().reo(text, fontValue).knj();
		ann fontInfoValue = this.GetFontInfo();
		strLen1 += fontInfoValue.jlb() * text.Length;
		strLen1 = this.ScaleWidth(fontValue, strLen1, fontInfoValue);
		return strLen1;
	}

	/// <summary>
	/// Applies pdu for jko or jkn text, then rjo when the fit-to-width property is on and the scale
	/// is not 1.0, mirroring ScaleFont.
	/// </summary>
	private double ScaleWidth(bqy font, double width, ann fontInfo)
	{
		if (fontInfo.jko() || fontInfo.jkn())
		{
			width *= font.pdu();
		}

		if (this.UseScaledFont() && this.rjo != 1.0)
		{
			width *= this.rjo;
		}

		return width;
	}

	/// <summary>
	/// Measures the bullet content at the line start, with rkh set so its widths and spaces do not
	/// count as line content, then restores the cursor. The bullet width is the larger of the
	/// measured width and hyo(), and it is stored in the info for rendering. Returns false when the
	/// bullet runs out of space or meets a floating object that needs a restart.
	/// </summary>
	private bool MeasureBullet()
	{
		aes paragraphSrcMarkVal = this.grt().ics();
		if (paragraphSrcMarkVal != null)
		{
			this.rkh = true;
			aua nowPosCompObj = this.rjp;
			this.rjp = new aua(paragraphSrcMarkVal.hyl()).kmg();
			double currParaFirstLineYEnd = this.rjn;
			while (this.rjp != null)
			{
				LayoutResult setAfterProcessingRc = this.MeasureElement(this.rjp.kmc(), false);
				// When the bullet wraps, y moves down by the line height, after qpj's font height
				// is applied to an empty line.
				if (setAfterProcessingRc == LayoutResult.rhq)
				{
					if (this.rjk.hsa() && this.grt().icq().qpj() != null)
					{
						this.rjk = this.ComputeLineHeight(this.CreateFont(this.grt().icq().qpj()), false);
						var nullableValue = this.GetWorkArea(this.rjk.hsb() + this.GetBottomBorderSpace());
						if (nullableValue == null)
						{
							return false;
						}
					}
					this.rjm += this.rjk.hsb();
				}
				else if (setAfterProcessingRc == LayoutResult.rho || setAfterProcessingRc == LayoutResult.rhp)
				{
					return false;
				}
				else
				{
					this.rjp = this.rjp.kmh();
				}
			}

			double paraSrcMarkWidth = Math.Max(this.rjn - currParaFirstLineYEnd, paragraphSrcMarkVal.hyo());
			bcd paraSrcMarkAlignValue = paragraphSrcMarkVal.hym();
			// nqw moves x back by half the width and ntz back to where the bullet started. Other
			// alignments, with hyo() above 0, put x at start plus width.
			switch (paraSrcMarkAlignValue)
			{
				case bcd.nqw:
					this.rkd = paraSrcMarkWidth / 2;
					this.rjn -= this.rkd;
					break;
				case bcd.ntz:
					this.rkd = 0.0;
					this.rjn = currParaFirstLineYEnd;
					break;
				default:
					this.rkd = paraSrcMarkWidth;
					if (paragraphSrcMarkVal.hyo() > 0)
					{
						this.rjn = currParaFirstLineYEnd + paraSrcMarkWidth;
					}
					break;
			}

			this.grv().rih().mvm(paraSrcMarkWidth);
			this.rjp = nowPosCompObj;
			this.rkh = false;
		}

		return true;
	}

	/// <summary>
	/// Draws the bullet content with rkh set, so text drawing skips underline, marker and highlight
	/// updates. x is first moved back by half or all of the bullet width for nqw or ntz, mirroring
	/// MeasureBullet; in right-to-left paragraphs it moves the other way and drawing goes
	/// leftwards. With hyo() above 0, x then lands exactly one bullet width from where drawing
	/// began.
	/// </summary>
	private void RenderBullet()
	{
		aes paragraphSrcMarkVal = this.grt().ics();
		if (paragraphSrcMarkVal != null)
		{
			this.rkh = true;
			aua nowPosCompObj = this.rjp;
			this.rjp = new aua(paragraphSrcMarkVal.hyl()).kmg();
			double paraSrcMarkWidth = this.grv().rih().mvm();
			bcd paraSrcMarkAlignValue = paragraphSrcMarkVal.hym();
			switch (paraSrcMarkAlignValue)
			{
				case bcd.nqw:
					if (this.grt().icq().qqe())
					{
						this.rjn += paraSrcMarkWidth / 2;
					}
					else
					{
						this.rjn -= paraSrcMarkWidth / 2;
					}

					break;
				case bcd.ntz:
					if (this.grt().icq().qqe())
					{
						this.rjn += paraSrcMarkWidth;
					}
					else
					{
						this.rjn -= paraSrcMarkWidth;
					}

					break;
			}

			if (this.grt().icq().qqe())
			{
				this.rkk = true;
			}

			double currParaFirstLineYEnd = this.rjn;
			while (this.rjp != null)
			{
				this.RenderElement(this.rjp.kmc());

				this.rjp = this.rjp.kmh();
			}

			if (paragraphSrcMarkVal.hyo() > 0.0)
			{
				this.rjn = currParaFirstLineYEnd + (this.rkk ? -paraSrcMarkWidth : paraSrcMarkWidth);
			}

			this.rkk = false;
			this.rjp = nowPosCompObj;
			this.rkh = false;
		}
	}

	/// <summary>
	/// Every break clears the pending break, so a word never spans a break. Unknown kinds throw.
	/// </summary>
	private LayoutResult MeasureBreak(dd breakMark)
	{
		this.SetPendingBreak(null);
		switch (breakMark.dct())
		{
			case bwk.ngu:
				return this.MeasureLineBreak();
			case bwk.ngt:
				return this.MeasureTab(breakMark);
			case bwk.ngw:
				return this.MeasureColumnBreak();
			default:
				throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Clears the pending break, so the next word starts its own. A space at the start of a line
	/// that began after a wrap at a space is skipped. The space moves x and is held in the space
	/// counters instead of the line width. If it would pass the area's right edge, the line breaks
	/// and rkj marks that the next line starts after a space.
	/// </summary>
	private LayoutResult MeasureSpace()
	{
		this.SetPendingBreak(null);
		this.rku = 0.0;
		double currTabLen;
		currTabLen = this.MeasureString(acy.hrq(-1914410001));
		adb newWorkAreaSizeVal = this.GetLineHeight(false);
		ah currWorkAreaVal = this.GetWorkArea(newWorkAreaSizeVal.hsb() + this.GetBottomBorderSpace());
		if (currWorkAreaVal == null)
		{
			return LayoutResult.rho;
		}
		if (this.rjn == this.GetLineStartX() && !this.rji && this.rki)
		{
			return LayoutResult.rhl;
		}

		// Unlike PlaceWidth, this fit test uses the area's right edge without subtracting the
		// right indent.
		if (!this.ShouldWrapText() || currTabLen + this.rjn <= currWorkAreaVal.__n9a119e303d16240c6edc78c9() + currWorkAreaVal.__n73715a1f6052d990567b00b6() + 0.001)
		{
			this.rjn += currTabLen;
			// A space affects the line height only when the font has pdj() or iia().ixs() is true.
			if (this.GetFont().pdj() || this.esc().iia().ixs())
			{
				this.rjk = newWorkAreaSizeVal;
			}

			this.AddGridWidth(currTabLen);

			if (this.rkc && !this.rkh)
			{
				double contentWidth = currTabLen + this.GetHorizontalIndent();
				if (contentWidth > this.rke)
				{
					this.rke = contentWidth;
				}
			}

			return LayoutResult.rhm;
		}
		this.rkj = true;
		return LayoutResult.rhn;
	}

	/// <summary>
	/// With wrapping off, a line break is placed like an ordinary item; otherwise it ends the line.
	/// </summary>
	private LayoutResult MeasureLineBreak()
	{
		if (!this.ShouldWrapText())
		{
			return LayoutResult.rhm;
		}
		this.rku = 0.0;
		return LayoutResult.rhn;
	}

	/// <summary>
	/// In measure mode with wrapping on, the cursor steps past the break first, so GetLineEnd ends
	/// this line on the break itself.
	/// </summary>
	private LayoutResult MeasureColumnBreak()
	{
		if (this.riy != LayoutMode.rhi && this.ShouldWrapText())
		{
			this.rjp = this.rjp.kmh();
		}
		if (!this.ShouldWrapText())
		{
			return LayoutResult.rhm;
		}
		this.rku = 0.0;
		return LayoutResult.rhn;
	}

	/// <summary>
	/// Runs created by splitting (constructed with true) clear the pending break, so a line break
	/// can fall before the piece. Runs linked through gha() by TryHyphenate are joined back first:
	/// the final character of each piece except the last is dropped, the later pieces are removed
	/// from the owner, and the joined text replaces this run's. A word hyphenated in an earlier
	/// measure is thus measured whole again.
	/// </summary>
	private LayoutResult MeasureTextRun(tr textRun)
	{
		if (textRun.ggv())
		{
			this.SetPendingBreak(null);
		}
		if (textRun.gha() != null)
		{
			var ajt1tabItemOwnerVal = textRun.pit() as bnq;
			this.rkl.Length = 0;
			this.rkl.Append(textRun.ggw(), 0, textRun.ggw().Length -
				1);
			for (tr tmpValueVar = textRun.gha(); tmpValueVar != null; tmpValueVar = tmpValueVar.gha())
			{
				ajt1tabItemOwnerVal.nno(ajt1tabItemOwnerVal.nnn(tmpValueVar));
				this.rkl.Append(tmpValueVar.gha() != null ? tmpValueVar.ggw().Substring(0, tmpValueVar.ggw().Length - 1) : tmpValueVar.ggw());
			}

			textRun.ggv(this.rkl.ToString());

			textRun.ggx(null);
		}

		return this.MeasureText(textRun.ggw());
	}

	/// <summary>
	/// A soft hyphen at the line start, or without word content on both sides, takes no space.
	/// Otherwise the next element is measured in a trial, and if it fits the hyphen is ignored. If
	/// it does not fit, and the hyphen fits after x or the word before started the line, the hyphen
	/// is added and the line breaks after it. Otherwise the word before is pulled back: its width
	/// and any space before it are removed, and the line breaks before it.
	/// </summary>
	private LayoutResult MeasureSoftHyphen()
	{
		this.SetPendingBreak(null);
		if (this.rjp.kmc() == this.rjq.kmc())
		{
			return LayoutResult.rhm;
		}
		aua nextPosCompObj = this.rjp.kmh();
		aua prevPosCompObj = this.rjp.kmi();
		if (nextPosCompObj == null || !this.IsWordContent(prevPosCompObj.kmc()) || !this.IsWordContent(nextPosCompObj.kmc()))
		{
			return LayoutResult.rhm;
		}
		this.SaveState(out aua savedPosition, out aua savedBreak, out int savedGridCount, out int savedBreakGridCount, out double savedBreakWidth, out double savedContentWidth, out double savedX, out double savedBreakSpace, out double savedLineWidth, out double savedGridWidth, out double savedLastGridWidth, out bool savedTrailingSpace);
		this.rjp = nextPosCompObj;
		var savedLastWidth = this.rku;
		LayoutResult currPosCompObjRc = this.MeasureElement(nextPosCompObj.kmc(), false);
		this.RestoreState(savedPosition, savedBreak, savedGridCount, savedBreakGridCount, savedBreakWidth, savedContentWidth, savedX, savedBreakSpace, savedLineWidth, savedGridWidth, savedLastGridWidth, savedTrailingSpace);
		// The trial may overwrite rku, which the pull-back branch below still needs.
		this.rku = savedLastWidth;
		if (currPosCompObjRc == LayoutResult.rhm)
		{
			return LayoutResult.rhm;
		}
		this.RestoreState(savedPosition, savedBreak, savedGridCount, savedBreakGridCount, savedBreakWidth, savedContentWidth, savedX, savedBreakSpace, savedLineWidth, savedGridWidth, savedLastGridWidth, savedTrailingSpace);
		ah nextPosCompWorkArea = this.GetWorkArea(this.rjk.hsb());
		double currTabLen = this.MeasureString(acy.hrq(-1914419283));
		if (savedX + currTabLen <= nextPosCompWorkArea.__n9a119e303d16240c6edc78c9() + nextPosCompWorkArea.__n73715a1f6052d990567b00b6() + 0.001 ||
			prevPosCompObj.kmc() == this.rjq.kmc())
		{
			if (!this.IsJustifiedPass())
			{
				this.rjf += currTabLen;
				this.rjh += currTabLen;
			}

			this.rjp = nextPosCompObj;

			return LayoutResult.rhn;
		}
		this.rjf -= this.rku;
		this.rjh -= this.rku;
		// A space just before the pulled word would otherwise stay counted at the line's end.
		this.rjh -= this.GetPrecedingSpaceWidth(prevPosCompObj);
		this.rjp = prevPosCompObj;
		return LayoutResult.rhn;
	}

	/// <summary>
	/// Returns the width of the space right before position, skipping anchors, or 0 when that
	/// element is not a space or lies at a word boundary. The cursor is moved for the checks and
	/// put back before returning.
	/// </summary>
	private double GetPrecedingSpaceWidth(aua position)
	{
		double retVal = 0.0;
		aua oldPosCompObj = this.rjp;
		this.rjp = position.kmi();
		while (this.rjp != null)
		{
			if (this.rjp.kmc() is ayv)
			{
				this.rjp = this.rjp.kmi();
			}
			else
			{
				if (!this.IsSpace(this.rjp.kmc()) || this.IsAtWordBoundary())
				{
					break;
				}
				retVal = this.GetSpaceWidth();
				break;
			}
		}
		this.rjp = oldPosCompObj;
		return retVal;
	}

	/// <summary>
	/// Finds the longest prefix that fits the remaining width, stepping over surrogate pairs as
	/// whole units. The prefix stays in this run and the rest is inserted as a new run right after
	/// it. Example: 'abcdef' with 10-wide characters and 35 remaining keeps 'abc' and inserts
	/// 'def'. Returns false when not even the first character fits.
	/// </summary>
	private bool SplitTextToFit(tr textRun, ah workArea)
	{
		string origStr = textRun.ggw();
		double remainingLen = workArea.__n9a119e303d16240c6edc78c9() + workArea.__n73715a1f6052d990567b00b6() - this.GetRightIndent() - this.rjn;
		int charPos;
		for (charPos = 1; charPos <= origStr.Length; charPos++)
		{
			// A high surrogate is measured together with its low half, and the counter skips both.
			int charSurrogatePairLen = char.IsHighSurrogate(origStr[charPos - 1]) ? 1 : 0;
			if (this.MeasureString(origStr.Substring(0, charPos + charSurrogatePairLen)) > remainingLen)
			{
				break;
			}
			charPos += charSurrogatePairLen;
		}

		charPos--;
		if (charPos > 0)
		{
			bnq tabItemOwnerVal = textRun.pit() as bnq;
			textRun.ggv(origStr.Substring(0, charPos));
			tabItemOwnerVal.nnm(tabItemOwnerVal.nnn(textRun) + 1, new tr(origStr.Substring(charPos), true));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Allows hyphenation when the settings exist and qfu() is on, and the text has a lowercase
	/// letter or qfv() is set. The count of consecutive hyphenated lines must also be below qfw(),
	/// where 0 means no limit, and the remaining width must exceed qfx().
	/// </summary>
	private static bool CanHyphenate(tr textRun, double availableWidth, int hyphenCount)
	{
		bwy autoResFitValue = textRun.piu()?.ixk();
		string txtVal = textRun.ggw();
		if (autoResFitValue != null && autoResFitValue.qfu())
		{
			if (autoResFitValue.qfv() || txtVal.Any(chrVar => char.IsLower(chrVar)))
			{
				if (hyphenCount < autoResFitValue.qfw() || autoResFitValue.qfw() == 0)
				{
					return availableWidth > autoResFitValue.qfx();
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Gets break positions for the text from a cache keyed by the font's culture. On a miss the
	/// entry is created through iif(); when iif() is null no entry is created and false is
	/// returned. The last position whose prefix plus the hyphen string fits is chosen, and the loop
	/// stops at the first one that does not. The run is cut there, and the rest is inserted as a
	/// linked new run that MeasureTextRun can later join back.
	/// </summary>
	private bool TryHyphenate(tr textRun, double availableWidth)
	{
		var cultureNullableVal = this.GetFontInfo().jlc();
		if (cultureNullableVal == null)
		{
			return false;
		}

		if (!this.esc().ihr.TryGetValue(cultureNullableVal, out atf nonBrokableVal))
		{
			var funcValue = this.esc().iif();
			if (funcValue != null)
			{
				this.esc().ihr.Add(cultureNullableVal, nonBrokableVal = funcValue(cultureNullableVal));
			}
		}

		if (nonBrokableVal != null)
		{
			String txt = textRun.ggw();
			IList<int> arrayOfNonBrokableIs = nonBrokableVal.__n26f5a8056eee3332227cb0ba(txt);
			int lastSuitingNonBrokableI = -1;

			foreach (int nonBrokableI in arrayOfNonBrokableIs)
			{
				double newWidth = this.MeasureString(txt.Substring(0, nonBrokableI + 1) + acy.hrq(-1914419283));
				if (newWidth > availableWidth)
				{
					break;
				}

				lastSuitingNonBrokableI = nonBrokableI;
			}

			if (lastSuitingNonBrokableI >= 0)
			{
				textRun.ggv(txt.Substring(0, lastSuitingNonBrokableI + 1) + acy.hrq(-1914419283));
				textRun.ggx(new tr(txt.Substring(lastSuitingNonBrokableI + 1), true));
				bnq tabItemOwnerVal = textRun.pit() as bnq;
				tabItemOwnerVal.nnm(tabItemOwnerVal.nnn(textRun) + 1, textRun.gha());
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Called when a line would otherwise hold nothing, so that measuring always moves forward. The
	/// current text is cut after the last character that fits the full work-area width, and the
	/// line widths are set to that prefix. An inline object instead sets the widths to its own
	/// width. Then the cursor moves on, the pending break is cleared, y advances and the line
	/// height resets.
	/// </summary>
	private void ForceBreakLine()
	{
		tr oldTabLen = this.rjp.kmc() as tr;

		if (oldTabLen != null)
		{
			string origStr = oldTabLen.ggw();
			double slotWidth = this.GetWorkArea(this.rjk.hsb()).__n73715a1f6052d990567b00b6();

			double prevWidth = 0.0;
			int charPos = 1;
			for (; charPos <= origStr.Length; charPos++)
			{
				double newWidth = this.MeasureString(origStr.Substring(0, charPos));
				if (newWidth > slotWidth)
				{
					this.rjf = this.rjh = prevWidth;
					break;
				}

				prevWidth = newWidth;
			}

			charPos--;

			if (charPos != 0)
			{
				bnq tabItemOwnerVal = oldTabLen.pit() as bnq;

				oldTabLen.ggv(origStr.Substring(0, charPos));
				tabItemOwnerVal.nnm(tabItemOwnerVal.nnn(oldTabLen) + 1, new tr(origStr.Substring(charPos), true));
			}
		}
		else
		{
			bhc oldParaEndChMarkLayoutManager = this.GetInlineObjectLayout();

			if (oldParaEndChMarkLayoutManager != null)
			{
				this.rjf = this.rjh = oldParaEndChMarkLayoutManager.ndw().mwy();
			}
		}

		this.rjp = this.rjp.kmh();
		this.SetPendingBreak(null);

		this.rjm += this.rjk.hsb();
		this.rjk = default;
	}

	/// <summary>
	/// Resets the per-line state for the next line. Returns false when the just-finished line's
	/// height plus the bottom border no longer fits at the current y; the tab list and float list
	/// are already cleared at that point. Otherwise x moves to the line start and y moves down. A
	/// word that did not fit is restarted from its first piece, because the cursor goes back to the
	/// pending break.
	/// </summary>
	private bool StartNewLine()
	{
		this.rjw.Clear();
		this.rjx = new List<alq>();
		this.rjy = null;
		this.rka = 0.0;

		if (this.GetWorkArea(this.rjk.hsb() + this.GetBottomBorderSpace()) == null)
		{
			return false;
		}

		this.rji = false;
		this.rjn = this.GetLineStartX();
		this.rjm += this.rjk.hsb();

		// The height is kept at the paragraph's end when there is no qpk spacing, so the stored
		// last line height remains available.
		if (this.rjp != null || this.grt().icq().qpk() != null)
		{
			this.rjk = default;
		}
		if (this.GetPendingBreak() != null && this.GetPendingBreak() != this.rjq)
		{
			this.rjp = this.GetPendingBreak();
		}
		this.rjq = this.rjp;
		this.SetPendingBreak(null);

		this.rjg = 0;
		this.rjf = 0;
		this.rjh = 0;
		// A line that wrapped at a space makes the next line skip its leading space.
		this.rki = this.rkj;
		this.rkj = false;

		return true;
	}

	/// <summary>
	/// Builds and stores a record for the current line, from the line start to GetLineEnd. An
	/// overflow before anything was placed gives a record without start or end, and its height is
	/// recomputed. The record's area is the work area for its height, combined with a top border
	/// strip and, when present, a bottom border strip. When nothing was placed and there was no
	/// overflow, ForceBreakLine cuts text so the line is not empty.
	/// </summary>
	private void CommitLine(bool isOverflow)
	{
		bool singleParaIsFitted = isOverflow && this.rjq == this.rjp;
		if (singleParaIsFitted)
		{
			this.rjk = default;
			this.rjk = this.GetLineHeight(false);
		}

		// Spaces still held back at the line end are removed here; their width is used as the line
		// width only when the record's width is 0.
		double preLineHeight = this.TakeGridWidth();
		double preLinePosX = this.GetTopBorderSpace();
		cal pagvhatValue = preLinePosX > 0 ? this.rjl.__n9a119e303d16240c6edc78c9(this.rjl.__n407167ccfabaa318c17a2271(), preLinePosX) :
		                      this.grv().pew().oww();
		pagvhatValue = pagvhatValue == null ? this.GetWorkArea(this.rjk.hsb()) : pagvhatValue.__n9a119e303d16240c6edc78c9((cal)this.GetWorkArea(this.rjk.hsb()));
		double beUsedHeight = this.GetBottomBorderSpace();
		if (beUsedHeight > 0.0)
		{
			pagvhatValue = pagvhatValue.__n9a119e303d16240c6edc78c9((cal)this.rjl.__n9a119e303d16240c6edc78c9(this.rjm + this.rjk.hsb(), beUsedHeight));
		}

		adb thisLineHeight = this.rjk;
		if (this.rjq != null && this.rjq == this.rjp && !isOverflow)
		{
			this.ForceBreakLine();
		}

		this.grv().pew().owo(pagvhatValue);
		cas curSplitioru2kkoValue = new cas(singleParaIsFitted ? null : this.rjq, singleParaIsFitted ? null : this.GetLineEnd(), this.rjf, this.rjh, this.rjg, thisLineHeight, this.rjx, this.rjs, this.rjy, this.rki);
		this.grv().rih().mvm(curSplitioru2kkoValue);

		this.rku = 0.0;
		this.rjs = false;
		// rkf tracks the widest line plus its indents, for unbounded measuring.
		double afterSplittedPhraseHeight = (curSplitioru2kkoValue.rfp > 0.0 ? curSplitioru2kkoValue.rfp : preLineHeight) + this.GetIndentWidth();
		if (afterSplittedPhraseHeight > this.rkf)
		{
			this.rkf = afterSplittedPhraseHeight;
		}

		// After the first real line, erw is cleared, so later lines can no longer overflow the
		// area.
		if (!singleParaIsFitted)
		{
			this.erw = false;
		}
	}

	/// <summary>
	/// At the paragraph end the last element is returned. When a pending break began after the line
	/// start, the line ends just before the word and the widths added since the break are
	/// subtracted, unless the cursor is still on the break. Otherwise the line ends before the
	/// cursor.
	/// </summary>
	private aua GetLineEnd()
	{
		if (this.rjp == null)
		{
			aua currSectPosCompObj = new aua(this.grt().icr());
			return currSectPosCompObj.kmf();
		}
		else if (this.GetPendingBreak() != null && this.GetPendingBreak() != this.rjq)
		{
			if (this.rjp.kmc() != this.GetPendingBreak().kmc())
			{
				this.rjf -= this.ris;
				this.rjh -= this.rit;
				this.rjg -= this.riu;
			}
			return this.GetPendingBreak().kmi();
		}
		else
		{
			return this.rjp.kmi();
		}
	}

	/// <summary>
	/// Only the first line of a bordered paragraph reserves space for the top border.
	/// </summary>
	private double GetTopBorderSpace()
	{
		if (!this.rji || !this.grt().icq().qpi())
		{
			return 0.0;
		}
		return new vs(this.grt().icq().qph(), this.esa()).gpb(awz.Top);
	}

	private bool IsLastPosition()
	{
		return this.rjp.kmb();
	}

	/// <summary>
	/// Bottom border space is reserved in measure mode at the paragraph end, and in render mode on
	/// the last line.
	/// </summary>
	private double GetBottomBorderSpace()
	{
		if ((this.riy == LayoutMode.rhh && (this.rjp == null || this.IsLastPosition())) ||
			(this.riy == LayoutMode.rhi && this.rjj))
		{
			if (this.grt().icq().qpi())
			{
				return new vs(this.grt().icq().qph(), this.esa()).gpb(awz.Bottom);
			}
		}
		return 0.0;
	}

	/// <summary>
	/// When erw allows overflow and the line does not fit, its height is cut to what remains of the
	/// area minus the bottom border, keeping the ascent.
	/// </summary>
	private adb GetLineHeight(bool includeInlineObject)
	{
		adb lineHeight = this.ComputeLineHeight(this.GetFont(), includeInlineObject);
		if (this.erw && this.rjl.__n9a119e303d16240c6edc78c9(this.rjm, lineHeight.hsb() + this.GetBottomBorderSpace()) ==
			null)
		{
			lineHeight = new adb(this.rjl.__n407167ccfabaa318c17a2271() - this.rjm + this.rjl.__nd3f04d64761c07f980aeb3b4() - this.GetBottomBorderSpace(), lineHeight.hsc());
		}
		return lineHeight;
	}

	/// <summary>
	/// cdgkna spacing keeps a non-zero existing height, so larger fonts later on the line do not
	/// change it. Otherwise the spacing result is combined with the current height through adb.hsa,
	/// as taller items arrive.
	/// </summary>
	private adb ComputeLineHeight(bqy font, bool includeInlineObject)
	{
		if (this.grt().icq().qpp() == rs.cdgkna && this.rjk.hsb() != 0.0)
		{
			return this.rjk;
		}

		return adb.hsa(ComputeSpacing(this.grt().icq(), font, includeInlineObject ? this.GetInlineObjectLayout() : null), this.rjk);
	}

	/// <summary>
	/// cdgkna passes a fixed pair with qpe() to adb.hsb. cdgknc passes the unscaled height with
	/// qpe() to adb.hsc. Grid rounds up to the pitch. Every other mode scales by qpg().
	/// </summary>
	private static adb ComputeSpacing(byi properties, bqy font, bhc inlineObject)
	{
		switch (properties.qpp())
		{
			case rs.cdgkna:
				return adb.hsb(new adb(1.0, 0.78), properties.qpe());
			case rs.cdgknc:
				return adb.hsc(ParagraphLayout.ComputeScaledHeight(font, inlineObject, 1.0), properties.qpe());
			case rs.Grid:
				return ParagraphLayout.ComputeGridHeight(font, inlineObject, properties.qpe());
			default:
				return ParagraphLayout.ComputeScaledHeight(font, inlineObject, properties.qpg());
		}
	}

	/// <summary>
	/// The height rounds up to a whole multiple of pitch, and half of the added room goes above the
	/// smaller value. Example: height 14, pdq 11 and pitch 18 give 18 and 11 + 7 / 2 = 14.5. An
	/// inline object taller than the font uses its height for both.
	/// </summary>
	private static adb ComputeGridHeight(bqy font, bhc inlineObject, double pitch)
	{
		double localHeight;
		double smaller;
		if (inlineObject == null || (font.pds() > inlineObject.ndw().mwz()))
		{
			localHeight = font.pds();
			smaller = font.pdq();
		}
		else
		{
			localHeight = smaller = inlineObject.ndw().mwz();
		}

		double bigger = pitch * Math.Ceiling(localHeight / pitch);
		return new adb(bigger, smaller + (bigger - smaller) / 2.0);
	}

	/// <summary>
	/// Without an inline object the font's pair is scaled by factor. With one and factor above 1,
	/// the scaled font pair is combined with the object's height. Otherwise an object taller than
	/// the font adds its excess to both values. Example: font 12, object 20 and factor 1 give 20
	/// and 20.
	/// </summary>
	private static adb ComputeScaledHeight(bqy font, bhc inlineObject, double factor)
	{
		if (inlineObject == null)
		{
			return adb.hsa(new adb(font.pds(), font.pdq()), factor);
		}
		else
		{
			if (factor > 1.0)
			{
				double subSuperScriptFontHeight = inlineObject.ndw().mwz();
				adb tmpValueVar = adb.hsa(new adb(font.pds(), font.pdq()), factor);
				return adb.hsa(tmpValueVar, new adb(subSuperScriptFontHeight, subSuperScriptFontHeight));
			}
			else
			{
				double normalHeight = font.pds();
				adb tmpValueVar = adb.hsa(new adb(normalHeight, normalHeight), factor);
				double subSuperScriptUnder = inlineObject.ndw().mwz() - normalHeight;
				if (subSuperScriptUnder > 0.0)
				{
					return new adb(tmpValueVar.hsb() + subSuperScriptUnder, tmpValueVar.hsc() + subSuperScriptUnder);
				}
				else
				{
					return tmpValueVar;
				}
			}
		}
	}

	/// <summary>
	/// With erw set, an area too short for height gives the rest of the area below y instead of
	/// null, so first content can overflow rather than never being placed.
	/// </summary>
	private ah GetWorkArea(double height)
	{
		ah workRectVal = this.rjl.__n9a119e303d16240c6edc78c9(this.rjm, height);
		if (workRectVal == null && this.erw)
		{
			workRectVal = new ah(this.rjl.__n9a119e303d16240c6edc78c9(), this.rjm, this.rjl.__n73715a1f6052d990567b00b6(), this.rjl.__n407167ccfabaa318c17a2271() + this.rjl.__nd3f04d64761c07f980aeb3b4() - this.rjm);
		}

		return workRectVal;
	}

	private ann GetDefaultFontInfo()
	{
		return this.grt().icq().qpj() ?? this.esc().iia().ixg();
	}

	/// <summary>
	/// The default font is built once and then cached in rkx.
	/// </summary>
	private bqy GetDefaultFont()
	{
		if (this.rkx == null)
		{
			this.rkx = this.CreateFont(this.GetDefaultFontInfo());
		}
		return this.rkx;
	}

	/// <summary>
	/// When the resolved info is a different object from the cached one, the cached font is
	/// dropped, so GetFont rebuilds it.
	/// </summary>
	private ann GetFontInfo()
	{
		ann fontInfoVal = this.ResolveFontInfo();
		if (fontInfoVal != this.rkv)
		{
			this.rkw = null;
			this.rkv = fontInfoVal;
		}
		return this.rkv;
	}

	/// <summary>
	/// Rebuilds the font when nothing is cached or the resolved info has changed.
	/// </summary>
	private bqy GetFont()
	{
		if (this.rkw == null || this.ResolveFontInfo() != this.rkv)
		{
			this.rkw = this.CreateCurrentFont();
		}
		return this.rkw;
	}

	/// <summary>
	/// Finds the formatting for the current element: from the fn two levels up; otherwise, for
	/// elements that are not bdp, from the nearest fn before it in its owner, then from the nearest
	/// fn after it. Line breaks do not look ahead. The fallback is the paragraph's qpj(), then the
	/// default from iia().
	/// </summary>
	private ann ResolveFontInfo()
	{
		if (this.rjp != null)
		{
			bry element = this.rjp.kmc();
			fn run = aby.hmz(aby.hmz(element)) as fn;
			if (run != null)
			{
				return run.dqh();
			}
			if (!(element is bdp))
			{
				bnq owner = aby.hmz(element) as bnq;
				if (owner != null)
				{
					int elementIndex = owner.nnn(element);
					for (int i = elementIndex - 1; i >= 0; i--)
					{
						fn previousRun = owner[i] as fn;
						if (previousRun != null)
						{
							return previousRun.dqh();
						}
					}
					dd breakMark = element as dd;
					if (breakMark == null || breakMark.dct() != bwk.ngu)
					{
						for (int i = elementIndex + 1; i < owner.nnj(); i++)
						{
							fn nextRun = owner[i] as fn;
							if (nextRun != null)
							{
								return nextRun.dqh();
							}
						}
					}
				}
			}
		}
		return this.grt().icq().qpj() ?? this.esc().iia().ixg();
	}

	private bqy CreateCurrentFont()
	{
		return this.CreateFont(this.GetFontInfo());
	}

	private bqy CreateFont(ann fontInfo)
	{
		return bzx.rct(fontInfo, this.esc().iib());
	}

	/// <summary>
	/// Offset and thickness come from the font's pdf() metrics, scaled by pdt / pdo. pbdul draws
	/// one bar above the baseline; pbdvh draws two bars, one thickness below and one above that
	/// position.
	/// </summary>
	private void DrawStrikethrough(double width)
	{
		double scaleVal = this.GetFont().pdt() / this.GetFont().pdo();
		double offset = scaleVal * this.GetFont().pdf().opf();
		double thickness = scaleVal * this.GetFont().pdf().opg();
		if ((this.GetFont().pdc() & BorderFlags.pbdul) != 0)
		{
			this.esa().__nf1c1943a1215c31326c1aef9(this.GetTextColor(), cax.rhb, new bgh(this.rjn, this.GetBaselineY() - offset, width, thickness));
		}
		else if ((this.GetFont().pdc() & BorderFlags.pbdvh) != 0)
		{
			this.esa().__nf1c1943a1215c31326c1aef9(this.GetTextColor(), cax.rhb, new bgh(this.rjn, this.GetBaselineY() - offset - thickness, width, thickness));
			this.esa().__nf1c1943a1215c31326c1aef9(this.GetTextColor(), cax.rhb, new bgh(this.rjn, this.GetBaselineY() - offset + thickness, width, thickness));
		}
	}

	/// <summary>
	/// Scans every element after the cursor to the paragraph end, so its cost grows with the number
	/// of elements left.
	/// </summary>
	private bool HasVisibleContentAhead()
	{
		aua nextPosCompObj = this.rjp;
		while ((nextPosCompObj = nextPosCompObj.kmh()) != null)
		{
			if (IsVisibleContent(nextPosCompObj.kmc()))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A tr counts unless aji.iqp is true for its text; tab marks and any bdp count as well.
	/// </summary>
	private static bool IsVisibleContent(bry element)
	{
		if (element is tr ajt1txtValue)
		{
			return !aji.iqp(ajt1txtValue.ggw());
		}
		else if (element is dd ddValue)
		{
			return ddValue.dct() == bwk.ngt;
		}
		return element is bdp;
	}

	/// <summary>
	/// Computes the answer on first use and caches it in the caller's local, so the scan runs at
	/// most once per UpdateUnderline call.
	/// </summary>
	private bool IsTrailing(ref bool? cachedValue, bool isContent)
	{
		if (!cachedValue.HasValue)
		{
			cachedValue = !isContent && !this.HasVisibleContentAhead();
		}
		return (bool)cachedValue;
	}

	/// <summary>
	/// Extends or restarts the underline span. A change of pen or of double-line setting ends the
	/// current span at x. A new span then starts at x when this element is content, is visible, or
	/// is not trailing. An open span is drawn through this element's width when the element ends
	/// the line or nothing visible follows; otherwise it stays open to merge with later elements.
	/// </summary>
	private void UpdateUnderline(double width, bool isContent)
	{
		bool? phraseWillNotSplitVal = null;
		bool isDoubleLine;
		double lineOffset;
		cax ecjofVal = this.GetUnderlinePen(isContent, out isDoubleLine, out lineOffset);
		if (!ecjofVal.Equals(this.rky) || isDoubleLine != this.rkz)
		{
			if (!this.rky.rhi())
			{
				this.DrawUnderline(this.rjn);
			}
			if (!ecjofVal.rhi())
			{
				if (isContent || IsVisibleContent(this.rjp.kmc()) || !this.IsTrailing(ref phraseWillNotSplitVal, isContent))
				{
					this.BeginUnderline();

					this.rky = ecjofVal;
					this.rkz = isDoubleLine;
					this.rla = lineOffset;
				}
			}
		}

		if (!this.rky.rhi())
		{
			if (this.rjp.kmc() == this.rjr.kmc() || this.IsTrailing(ref phraseWillNotSplitVal, isContent))
			{
				this.DrawUnderline(this.rkk ? this.rjn - width : this.rjn + width);
			}
		}
	}

	/// <summary>
	/// cevgra gives no pen, and cevgrc gives none for non-content elements. Thickness is jku() / 8
	/// for cevgrm and / 16 otherwise. The offset is 0.55 times the default font's pdl scaled by
	/// line ascent over pdk, and the dash style comes from byo.qsj indexed by the underline value.
	/// </summary>
	private cax GetUnderlinePen(bool isContent, out bool isDoubleLine, out double lineOffset)
	{
		isDoubleLine = false;
		lineOffset = 0.0;
		ann fontInfoVal = this.GetFontInfo();
		aqx undObj = fontInfoVal.jkz();
		if (undObj == aqx.cevgra)
		{
			return cax.rhb;
		}
		if (undObj == aqx.cevgrc && !isContent)
		{
			return cax.rhb;
		}
		isDoubleLine = undObj == aqx.Double;
		bqy fontVal = this.GetDefaultFont();
		double lineFeatheringMid = fontVal.pdl() * this.rjk.hsc() / fontVal.pdk();
		lineOffset = 0.55 * lineFeatheringMid;
		return new cax(fontInfoVal.jky(), fontInfoVal.jku() / (undObj == aqx.cevgrm ? 8 : 16), lj.Flat, wg.Miter, 10.0, byo.qsj[(int)undObj]);
	}

	private void BeginUnderline()
	{
		this.rlb = this.rjn;
		this.rlc = this.GetBaselineY();
	}

	/// <summary>
	/// A double line is drawn as two strokes, rhh() above and below the offset baseline. The pen is
	/// reset afterwards, so later checks of rky.rhi() see no open span.
	/// </summary>
	private void DrawUnderline(double endX)
	{
		double y1 = this.rlc;
		y1 += this.rla;
		if (this.rkz)
		{
			this.esa().__nf1c1943a1215c31326c1aef9(this.rky, new air(this.rlb, y1 - this.rky.rhh()), new air(endX, y1 - this.rky.rhh()));
			this.esa().__nf1c1943a1215c31326c1aef9(this.rky, new air(this.rlb, y1 + this.rky.rhh()), new air(endX, y1 + this.rky.rhh()));
		}
		else
		{
			this.esa().__nf1c1943a1215c31326c1aef9(this.rky, new air(this.rlb, y1), new air(endX, y1));
		}

		this.rky = cax.rhb;
		this.rkz = false;
		this.rla = 0.0;
	}

	/// <summary>
	/// Returns the cached layout for the inline object at the cursor, creating it on first use with
	/// the area's size. It returns null for floating objects and for elements that are not bdp. The
	/// cache rjv is handed to the render pass by StoreResults.
	/// </summary>
	private bhc GetInlineObjectLayout()
	{
		bdp inlineObject = this.rjp != null ? this.rjp.kmc() as bdp : null;
		if (inlineObject == null || inlineObject.mio())
		{
			return null;
		}
		bhc existingParaSrcMarkLayoutManager = null;
		if (this.rjv == null)
		{
			this.rjv = new Dictionary<bdp, bhc>();
		}
		else
		{
			this.rjv.TryGetValue(inlineObject, out existingParaSrcMarkLayoutManager);
		}
		if (existingParaSrcMarkLayoutManager == null)
		{
			this.rjv.Add(inlineObject, existingParaSrcMarkLayoutManager =
				bhc.ncy(inlineObject, this.esa(), this.esc(), this.esd(), this.grv().rih().unx, new bgh(0.0, 0.0, this.rjl.__n73715a1f6052d990567b00b6(), this.rjl.__nd3f04d64761c07f980aeb3b4()), this.rkc));
		}
		return existingParaSrcMarkLayoutManager;
	}

	/// <summary>
	/// On the first line, before any content width is recorded, the bullet width is included along
	/// with both indents; otherwise only the plain side indents are returned.
	/// </summary>
	private double GetHorizontalIndent()
	{
		if (this.rji && this.rke == 0.0)
		{
			return this.GetLeftIndent() + this.GetRightIndent() + this.rkd;
		}
		byi pagePropertiesVal = this.grt().icq();
		return pagePropertiesVal.qoy(this.esd().kct) + pagePropertiesVal.qox(this.esd().kct);
	}

	/// <summary>
	/// The bullet width counts only on the first line.
	/// </summary>
	private double GetIndentWidth()
	{
		return this.GetLeftIndent() + this.GetRightIndent() + (this.rji ? this.rkd : 0.0);
	}

	/// <summary>
	/// Appends the text of the given elements to the shared state. A space, tab or line break adds
	/// a fixed separator string only when the previous append was not a separator. Text and field
	/// text are added as they are. Example: 'a', space, space, 'b' gives 'a', separator, 'b'.
	/// </summary>
	private void AppendText(bnq container, ref TextCollectState state)
	{
		aua posCompObj = new aua(container);
		posCompObj = posCompObj.kmg();
		while (posCompObj != null)
		{
			bry posCompObjValue = posCompObj.kmc();
			if (!state.rnf && (this.IsSpace(posCompObjValue) || this.IsTabElement(posCompObjValue) || this.IsLineBreak(posCompObjValue)))
			{
				state.rnh += acy.hrq(-1914410001);
				state.rnf = true;
			}
			else if (posCompObjValue is tr ajt1txtValue)
			{
				state.rnh += ajt1txtValue.ggw();
				state.rnf = false;
			}
			else if (posCompObjValue is amj field)
			{
				state.rnh += this.GetFieldText(field);
				state.rnf = false;
			}

			// Once the text is longer than 254 characters, it is cut to 251 and a fixed suffix is
			// added, and walking stops.
			if (state.rnh.Length > 254)
			{
				state.rnh = state.rnh.Remove(251) + acy.hrq(-1914319762);
				return;
			}

			posCompObj = posCompObj.kmh();
		}
	}

	/// <summary>
	/// Selects the floating layouts this paragraph added, for removal in AbortLines.
	/// </summary>
	private bool IsOwnedObject(bhc layout)
	{
		return this.rjw.Contains(layout);
	}

	private sealed partial class BreakCandidate
	{
		public BreakCandidate(bol direction, double width, bry element)
		{
			this.rni = direction;
			this.rnj = width;
			this.rnk = element;
		}
	}

	private sealed partial class BreakGroup
	{
		public BreakGroup(bool isRightToLeft)
		{
			this.rnq = isRightToLeft;
		}
	}
}
