internal sealed partial class Visitor : CollectionLayoutBase<dgf, elb, dnl> {
	/// <summary>
	/// widthScale starts at 1 so ScaleWidth adds no factor until FitWidth, called from DrawLine,
	/// stores a smaller ratio. pendingLayouts collects the holders that LayoutAnchoredItem creates,
	/// and StartNewLine clears it at each new line.
	/// </summary>
	public Visitor() {
		widthScale = 1d;
		pendingLayouts = new System.Collections.Generic.List<HolderBase>();
	}
	private ExprBase GetCurrentItem() => currentItem;
	/// <summary>
	/// Marks the start of a new item and zeroes the per-item accumulators lineWidthAccum,
	/// lineSpaceAccum and gtf. Advance fills them, and GetLineEnd and the backtracking path in
	/// Advance subtract them when the item moves to the next line. gtg takes canBreakHere as it is
	/// at this moment. Advance later reads it to accept a one-character word on a full line, and
	/// SplitToFit reads it to keep at least one character.
	/// </summary>
	private void SetCurrentItem(ExprBase a) {
		currentItem = a;
		lineWidthAccum = 0d;
		lineSpaceAccum = 0d;
		gtf = 0;
		gtg = canBreakHere;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override ElementList __n1fe24a65ceeedfbcd4b54b9c() {
		ElementList a = new ElementList();
		a.gkw(zlm().acap().kdp() ? ModeFlag.Enabled : ModeFlag.None);
		a.gla(zlm().acas());
		a.glc(zlm().acav());
		a.glb(zlm().acau());
		a.gld(zlm().acat());
		a.gkx(zlm().acap().kdj());
		a.gkw(zlm().acap().kdl());
		return a;
	}
	/// <summary>
	/// usesPageLayout is true only when the owner from qsx().aiwx() is an auj or a cfx.
	/// UpdateTextStyleBounds checks it before each draw pass. This overload also creates the elb
	/// item, copies the keb()/ked() settings into its adle and adlg flags, and hands it to zlp.
	/// </summary>
	protected override void __n2516da5b1c36b516072d5f93(cqz a) {
		layoutContext = a;
		sq b = zlm().qsx().aiwx();
		usesPageLayout = b is auj || b is cfx;
		elb f = new elb(zlm());
		f.gjq().adle = zlm().acap().keb();
		f.gjq().adlg = zlm().acap().ked();
		zlp(f);
	}
	/// <summary>
	/// Unlike the one-argument overload, this one creates no elb. When the owner is a cfx rather
	/// than an auj, the four line-numbering fields keep whatever values they already held.
	/// DrawLineNumber reads them on every drawn line.
	/// </summary>
	protected override void __n2516da5b1c36b516072d5f93(cqz a, cqz b) {
		layoutContext = a;
		sq c = zlm().qsx().aiwx();
		usesPageLayout = c is auj || c is cfx;
		if (usesPageLayout) {
			if (c is auj d) {
				ProcessState e = d.oqe();
				hasParagraphIndent = e.tfu() != 0;
				indentRight = e.tfz();
				indentWidth = e.tft();
				indentInterval = e.tfw();
			}
		}
	}
	/// <summary>
	/// Draw pass. The order matters: PrepareDraw must run first because it switches passKind to
	/// Header and sets the starting cursorY, the first line's cursorX and the cached holders. After
	/// that come the optional paragraph text, the background and gvx, then each stored line in
	/// order. The final yjb() call passes the code 26, where the layout entry gvq(Builder, dnl)
	/// passes 7.
	/// </summary>
	public override void __n2516da5b1c36b516072d5f93(Writer a) {
		textStyleKey = a.__n0ff2fe32f2ac5f22050deaba();
		PrepareDraw();
		int b = (int)zlm().acap().kdo();
		// kdo() is cast to int, and the value and the text from GetParagraphText are written only
		// when it is 1 or more and the writer's flag allows it.
		if (b >= 1 && a.__n1c8eefa725b464f4f0f5d3c3()) a.__ne24d127cb398ad52be16a645(b, GetParagraphText());
		DrawBackground(a);
		gvx(a);
		dnl c = zlo().gjq();
		for (int d = 0; d < c.adln(); d++) {
			ado e = c.adlk(d);
			// isLastItem must be set before RelayoutLine and DrawLine, because
			// GetBottomBorderSpace, GetDistributedExtra and IsJustifiable read it. lastItemEndX is
			// cleared so that justification measures from the line start until DrawTab records
			// where the last tab ended.
			isLastItem = d == c.adln() - 1;
			lastItemEndX = 0d;
			// Lines flagged llv are laid out again with the draw-pass settings before drawing. The
			// rebuilt ado replaces the stored one only for this draw.
			if (e.llv) e = RelayoutLine(e);
			DrawLine(a, e);
		}
		pyk().yjb()?.__nfc37de5086ae8f9ac3867616(26L);
	}
	/// <summary>
	/// Passes whether the visitor is in the draw pass (Header), so the value text can differ
	/// between the layout pass and the draw pass.
	/// </summary>
	internal string gvq(ValueCheckBase a) => a.wgr(passKind == LayoutMode.Header, pyl(), pyk().yjg());
	/// <summary>
	/// Collects the bullet text (acaq) before the paragraph text into one string. gxd starts true,
	/// so separator-like nodes at the very start add nothing.
	/// </summary>
	private string GetParagraphText() {
		TextState a;
		a.gxe = this;
		a.gxf = string.Empty;
		a.gxd = true;
		if (zlm().acaq() != null) AppendText(zlm().acaq().__nf9566827d819765083ba1132(), ref a);
		AppendText(zlm().__nf9566827d819765083ba1132(), ref a);
		return a.gxf;
	}
	/// <summary>
	/// The justified case sets guh, which CommitLine stores in the line's ado and then clears.
	/// </summary>
	private LayoutResult LayoutTab(SeparatorToken a) {
		if (zlm().acap().kcx() == cja.Justified) {
			guh = true;
		}
		double b;
		ceq c;
		bool d;
		dzx e;
		// When the unshown gvq overload reports true, the token is flagged through aejx(true) and
		// takes no width and no tab-stop entry.
		if (gvq(out System.Nullable<dzx> f)) {
			a.aejx(true);
			return LayoutResult.Ok;
		}
		// In IsJustifyMode with no further tab stop, the tab ends the line. It returns
		// MinWidthRequired instead only when even the current line height no longer fits
		// vertically.
		if (IsJustifyMode() && !f.HasValue) {
			c = GetLineMetrics(false);
			if (GetLineBounds(c.wpg() + GetBottomBorderSpace()) == null) return LayoutResult.MinWidthRequired;
			return LayoutResult.FlowComplete;
		}
		if (f.HasValue) {
			e = f.Value;
			d = false;
			b = cursorX;
			// Decimal stops use the unshown gvq(double, out bool) overload, and every other
			// alignment uses ComputeTabPosition. d comes back true when the text after the tab
			// could not be laid out. In IsJustifyMode that ends the line here rather than placing
			// the tab.
			cursorX = e.afva() == Operand.Decimal ? gvq(e.afuz(), out d) : ComputeTabPosition(e.afuz(), e.afva(), out d);
			if (d && IsJustifyMode()) {
				c = GetLineMetrics(false);
				if (GetLineBounds(c.wpg() + GetBottomBorderSpace()) == null) return LayoutResult.MinWidthRequired;
				return LayoutResult.FlowComplete;
			}
			// While IsDeferredJustify holds (draw pass, justified, before the run end), the tab's
			// width is left out of lineWidthUsed so that GetSpaceWidth can stretch the remaining
			// gap. The width is still recorded in lineItems with the leader function e.afvb(), and
			// DrawTab replays these entries in order through NextTab. gun keeps the last tab
			// token; DrawTab records lastItemEndX when it reaches that token.
			if (!IsDeferredJustify()) lineWidthUsed += cursorX - b;
			lineItems.Add(new eqo(e.afvb(), cursorX - b));
			if (currentNode != null) gun = (SeparatorToken)currentNode;
			return LayoutResult.Ok;
		}
		return LayoutResult.Ok;
	}
	private static bool IsAtomicSeparator(ExprBase a) => a is SeparatorToken b && b.aejx() == SeparatorKind.Atomic;
	private bool IsSpaceItem(ExprBase a) => a is SourceItem b && gvq(b);
	internal bool gvq(SourceItem a) => a.acjb() == StringTable.ajmi(-393023703);
	private static bool IsTabOrLiteral(ExprBase a) => a is SeparatorToken b && b.aejx() == SeparatorKind.AtomicEnd || a is LiteralExpression;
	private static bool IsFirstMarker(SourceItem a) => a.acjb() == StringTable.ajmi(-393162466);
	private static bool IsSecondMarker(SourceItem a) => a.acjb() == StringTable.ajmi(-393162365);
	/// <summary>
	/// Finds where a tab moves the cursor. It saves all measuring state, lays out the following run
	/// with MeasureUntilSeparator to learn its width (left in lineWidthUsed), then restores
	/// everything, so the caller lays those nodes out again for real. f is the saved cursorX, and d
	/// defaults to it, so a failed measurement leaves the cursor where it is. gva makes
	/// IsDeferredJustify false while measuring.
	/// </summary>
	private double ComputeTabPosition(double a, Operand b, out bool c) {
		SaveState(out ExprBase g, out ExprBase h, out int i, out int j, out double k, out double n, out double f, out double l, out double m, out double o, out double p, out bool q);
		gva = true;
		double d = f;
		switch (b) {
		// The text starts at the stop, which sits at the box left plus a.
		case Operand.Line:
			cursorX = containerBox.__n3a8f79edf35fe505aa57e45d() + a;
			c = MeasureUntilSeparator();
			if (!c) d = containerBox.__n3a8f79edf35fe505aa57e45d() + a;
			break;
		// The text ends at the stop. Example: stop 200, cursor 50, run width 30 gives d = 170.
		// When cursor plus width passes the stop, d stays at the cursor.
		case Operand.Trail:
			c = MeasureUntilSeparator();
			if (!c && f + lineWidthUsed <= containerBox.__n3a8f79edf35fe505aa57e45d() + a) d = containerBox.__n3a8f79edf35fe505aa57e45d() + a - lineWidthUsed;
			break;
		// The text is centred on the stop and clamped so it ends at the line's right edge less the
		// end indent. Example: stop 100, run width 40, right limit 110. 100 + 20 > 110, so d = 110
		// − 40 = 70. Without the clamp d would be 80.
		case Operand.Cap:
			c = MeasureUntilSeparator();
			if (!c && f + lineWidthUsed / 2d <= containerBox.__n3a8f79edf35fe505aa57e45d() + a) {
				Point e = GetLineBounds(currentSegment.wpg());
				if (containerBox.__n3a8f79edf35fe505aa57e45d() + a + lineWidthUsed / 2d > e.__n3a8f79edf35fe505aa57e45d() + e.__n1d3f01bb50ba048f90623211() - GetEndIndent()) d = e.__n3a8f79edf35fe505aa57e45d() + e.__n1d3f01bb50ba048f90623211() - GetEndIndent() - lineWidthUsed;
				else d = containerBox.__n3a8f79edf35fe505aa57e45d() + a - lineWidthUsed / 2d;
			}
			break;
		default:
			throw new System.InvalidOperationException();
		}
		// Restores currentNode as well, so the nodes measured above are processed again by the
		// caller's loop.
		RestoreState(g, h, i, j, k, n, f, l, m, o, p, q);
		gva = false;
		return d;
	}
	/// <summary>
	/// The out parameters are not in field order: f receives gtu and g receives cursorX. Callers
	/// must pass the same order back to RestoreState.
	/// </summary>
	private void SaveState(out ExprBase a, out ExprBase b, out int c, out int d, out double e, out double f, out double g, out double h, out double i, out double j, out double k, out bool l) {
		a = currentNode;
		b = GetCurrentItem();
		c = lineSpaceCount;
		d = gtf;
		e = lineWidthAccum;
		g = cursorX;
		h = lineSpaceAccum;
		i = lineWidthUsed;
		f = gtu;
		j = pendingSpaceTotal;
		k = pendingSpaceLast;
		l = guy;
	}
	/// <summary>
	/// SetCurrentItem runs first because it zeroes lineWidthAccum, lineSpaceAccum and gtf, which
	/// the following lines then restore. gtg is not restored: it takes canBreakHere as it stands at
	/// restore time.
	/// </summary>
	private void RestoreState(ExprBase a, ExprBase b, int c, int d, double e, double f, double g, double h, double i, double j, double k, bool l) {
		currentNode = a;
		SetCurrentItem(b);
		lineSpaceCount = c;
		gtf = d;
		lineWidthAccum = e;
		cursorX = g;
		lineSpaceAccum = h;
		lineWidthUsed = i;
		gtu = f;
		pendingSpaceTotal = j;
		pendingSpaceLast = k;
		guy = l;
	}
	/// <summary>
	/// Sets isMeasuring so that LayoutAnchoredItem returns Ok without placing anything. It also
	/// zeroes lineWidthUsed, lineSpaceCount and pendingSpaceTotal so they measure only the
	/// following run. A leading tab or literal is stepped over, since that is the node that
	/// triggered the measurement.
	/// </summary>
	private bool MeasureUntilSeparator() {
		isMeasuring = true;
		lineWidthUsed = 0d;
		lineSpaceCount = 0;
		pendingSpaceTotal = 0d;
		if (currentNode != null && IsTabOrLiteral(currentNode)) currentNode = currentNode.zxp();
		bool a = false;
		bool b = false;
		bool c = canBreakHere;
		while (currentNode != null && !IsAtomicSeparator(currentNode) && !IsTabOrLiteral(currentNode)) {
			LayoutResult d = currentNode.__n6e07ce7e4251699be7cde934(this);
			if (d != LayoutResult.Ok && d != LayoutResult.Skipped) break;
			a = a || IsContentNode(currentNode);
			b = b || IsSpaceItem(currentNode);
			currentNode = currentNode.zxp();
			// After the first item that fits, canBreakHere is cleared for the rest of the run, so
			// later items cannot claim a break. The caller's value is restored once the loop ends.
			if (d == LayoutResult.Ok) canBreakHere = false;
		}
		canBreakHere = c;
		isMeasuring = false;
		// Returns true only when the scan stopped early at a node whose layout result was neither
		// Ok nor Skipped, and no node before it was content (IsContentNode) or a space item.
		// Reaching the end, a separator or a tab returns false.
		if (a) return false;
		if (b) return false;
		if (currentNode == null) return false;
		if (IsAtomicSeparator(currentNode)) return false;
		if (IsTabOrLiteral(currentNode)) return false;
		return true;
	}
	/// <summary>
	/// True only outside nested bullet layout, for a positive a, when there is no next stop or the
	/// next stop lies beyond a + b.
	/// </summary>
	private bool IsBeyondLastTabStop(double a, double b, System.Nullable<dzx> c) {
		if (!isNested && a > 0d) {
			if (!c.HasValue || c.Value.afuz() > a + b) return true;
		}
		return false;
	}
	private csz GetTextStyle() => pyk().yjg().ldf(textStyleKey);
	private double GetLineStartX() {
		// The layout pass (Anywhere) starts at the slice left plus the start indent. The draw pass
		// starts from the drawn box, narrowed to its slice at cursorY when one exists, and then
		// applies alignment.
		if (passKind == LayoutMode.Anywhere) return GetLineBounds(currentSegment.wpg()).__n3a8f79edf35fe505aa57e45d() + GetStartIndent();
		Builder a = zlo().ahoh().glf();
		Point b = a.__n3a8f79edf35fe505aa57e45d(cursorY, currentSegment.wpg());
		if (b != null) a = b;
		if (zlm().acap().kec()) return GetRightToLeftStart(a);
		return GetLeftToRightStart(a);
	}
	/// <summary>
	/// b is the line width plus, on the first line, the bullet width stored by LayoutBullet: the
	/// full width for a Trail bullet and half of it for a Cap bullet.
	/// </summary>
	private double GetLeftToRightStart(Builder a) {
		double d = a.__n3a8f79edf35fe505aa57e45d();
		double b = lineWidthUsed;
		if (isFirstLineOfPage) {
			del e = zlm().acaq();
			if (e != null) {
				double f = zlo().gjq().adlk();
				switch (e.abmk()) {
				case cja.Trail: b += f; break;
				case cja.Cap: b += f / 2d; break;
				}
			}
		}
		switch (zlm().acap().kcx()) {
		case cja.Trail:
		case cja.Justified:
			return d + GetStartIndent();
		case cja.Middle: {
			// Middle places the line against the right end of the available range, less the end
			// indent and a 0.001 margin. If the line does not fit in the range, it falls back to
			// the left edge.
			Range g = GetAvailableRange(a, lineWidthUsed);
			b += GetEndIndent();
			if (!(g.aagx() > b)) return d;
			return g.aahe() - b - 0.001;
		}
		// Cap centres the line between the indents. Example: range at 0 with width 400, start
		// indent 20, end indent 10, b = 100. Then 0 + (400 + 20 − 10 − 100) / 2 = 155, so the text
		// spans 155–255, centred in 20–390.
		case cja.Cap: {
			Range h = GetAvailableRange(a, lineWidthUsed);
			if (GetStartIndent() + b + GetEndIndent() >= h.aagx()) return d + GetStartIndent();
			return h.aagv() + (h.aagx() + GetStartIndent() - GetEndIndent() - b) / 2d;
		}
		default: throw new System.InvalidOperationException();
		}
	}
	/// <summary>
	/// Mirror of GetLeftToRightStart. The returned x is the right end, from which text is drawn
	/// leftward. Middle and Justified start at the left plus the wider of the box and the line,
	/// less the start indent.
	/// </summary>
	private double GetRightToLeftStart(Builder a) {
		double f = a.__n3a8f79edf35fe505aa57e45d();
		double b = lineWidthUsed;
		if (isFirstLineOfPage) {
			del d = zlm().acaq();
			if (d != null) {
				double e = zlo().gjq().adlk();
				switch (d.abmk()) {
				case cja.Trail: b += e; break;
				case cja.Cap: b += e / 2d; break;
				}
			}
		}
		switch (zlm().acap().kcx()) {
		case cja.Middle:
		case cja.Justified:
			return a.__n3a8f79edf35fe505aa57e45d() + System.Math.Max(a.__n1d3f01bb50ba048f90623211(), b) - GetStartIndent();
		case cja.Trail:
			// Trail uses left + end indent + b only when no float has narrowed the range.
			// Otherwise it starts at the right edge less the start indent.
			if (GetAvailableRange(a, lineWidthUsed).aagx() == a.__n1d3f01bb50ba048f90623211()) return f + GetEndIndent() + b;
			return a.__n3a8f79edf35fe505aa57e45d() + a.__n1d3f01bb50ba048f90623211() - GetStartIndent();
		case cja.Cap: {
			Range h = GetAvailableRange(a, lineWidthUsed);
			if (h.aagx() != a.__n1d3f01bb50ba048f90623211()) return a.__n3a8f79edf35fe505aa57e45d() + a.__n1d3f01bb50ba048f90623211() - GetStartIndent();
			// Example: range at 0 with width 400, start indent 20, end indent 10, b = 100. Then
			// (400 + 10 − 20 − 100) / 2 + 100 = 245, so the text runs from 245 back to 145,
			// centred in 10–380.
			return h.aagv() + (h.aagx() + GetEndIndent() - GetStartIndent() - b) / 2d + b;
		}
		default: throw new System.InvalidOperationException();
		}
	}
	/// <summary>
	/// Without a layoutContext the whole box is returned. Otherwise the context may narrow it for a
	/// span of width b.
	/// </summary>
	private Range GetAvailableRange(Builder a, double b) {
		Range c = new Range(a.__n3a8f79edf35fe505aa57e45d(), a.__nb1ab0ddd16535ac2f182b8fa(), a.__n1d3f01bb50ba048f90623211(), a.__n097ba06c1921a8d279326275());
		if (layoutContext == null) return c;
		return layoutContext.__n10883024ae4df1faa751db6b(ref c, b);
	}
	/// <summary>
	/// The writer's counter is incremented for every drawn line, but a number is drawn only when
	/// the counter is a multiple of indentInterval. indentWidth of 0 is treated as 20. On the left
	/// side the text ends that distance before the box. Example: box left 72, distance 20, text
	/// width 6 gives x = 46. On the right side the number starts that distance after the box.
	/// </summary>
	private void DrawLineNumber(Writer a) {
		if (hasParagraphIndent && !zlm().acap().kee()) {
			NodeKind b;
			double c;
			int d;
			if (a.__n3fd891870635ced2af74a3a5() % indentInterval == 0) {
				b = pyk().yjd().rev();
				doh h = pyk().yje();
				d = a.__n3fd891870635ced2af74a3a5();
				dea e = h.adod(d.ToString(System.Globalization.CultureInfo.InvariantCulture), pyk().yji(), b.afqc(), atn.LeftToRight, b.afqj() != null ? di.ghk(b.afqj().IetfLanguageTag) : di.ghl());
				c = indentWidth == 0d ? 20d : indentWidth;
				double f = !indentRight ? zlo().ahoh().glf().__n3a8f79edf35fe505aa57e45d() - c - e.abjr() : zlo().ahoh().glf().__n3a8f79edf35fe505aa57e45d() + zlo().ahoh().glf().__n1d3f01bb50ba048f90623211() + c;
				beq g = new beq(f, GetBaselineY());
				a.__ne24d127cb398ad52be16a645(e, g);
				if (b.afqf() != fbn.None || b.afpx() || b.afpy()) a.txv(b.afqf() != fbn.None, b.afpx(), b.afpy(), g, e.abjr(), e.apaz.jpl(), e.apaz.jpn());
			}
			d = a.__n3fd891870635ced2af74a3a5() + 1;
			a.__ne24d127cb398ad52be16a645(d);
		}
	}
	private void DrawLine(Writer a, ado b) {
		// Clipping applies when NeedsClipping said so or when the segment's wph() exceeds its
		// wpg() height. If the start x lies left of the box, the clip starts there and is widened
		// by that overshoot.
		bool g = isRightAligned || b.llt.wph() > b.llt.wpg();
		if (g) {
			a.__n3641eec4985c10efa7125ee0();
			double d = GetLineStartX();
			double e = zlo().ahoh().glf().__n1d3f01bb50ba048f90623211();
			if (d < zlo().ahoh().glf().__n3a8f79edf35fe505aa57e45d()) e += zlo().ahoh().glf().__n3a8f79edf35fe505aa57e45d() - d;
			a.__ne24d127cb398ad52be16a645(new Range(System.Math.Min(d, zlo().ahoh().glf().__n3a8f79edf35fe505aa57e45d()), cursorY, e, b.llt.wpg()));
		}
		currentSegment = b.llt;
		currentNode = b.llo;
		guf = b.llo;
		gug = b.llp;
		lineSpaceCount = b.lls;
		// lineWidthUsed must be set before GetLineStartX, which uses it for alignment. FitWidth
		// may also lower widthScale for this line. gve is reset to 0 so NextTab replays this
		// line's tab entries from the first.
		lineWidthUsed = FitWidth(b.llr, out widthScale);
		gtu = b.llq;
		cursorX = GetLineStartX();
		lineItems = b.llu;
		isEndOfRun = b.llx == null;
		gun = b.llx;
		gux = b.llw;
		gve = 0;
		DrawLineNumber(a);
		if (isFirstLineOfPage) DrawBullet(a);
		// Both bidi cases go through grouping: a right-to-left paragraph (kec) and any paragraph
		// whose acaw() is true.
		if (zlm().acap().kec() || zlm().acaw()) DrawBidiLine(a, b);
		else DrawLineItems(a, b);
		cursorY += b.llt.wpg();
		isFirstLineOfPage = false;
		if (g) a.__n758e5294b9509bfd9f39373e();
	}
	/// <summary>
	/// Draws from the current node up to and including llp. Reaching llx, the last tab recorded by
	/// LayoutTab, turns isEndOfRun on, so only the text after it is stretched by GetSpaceWidth and
	/// GetDistributedExtra.
	/// </summary>
	private void DrawLineItems(Writer a, ado b) {
		while (currentNode != null) {
			bool c = currentNode == b.llp;
			if (currentNode == b.llx) isEndOfRun = true;
			currentNode.__n6e07ce7e4251699be7cde934(this, a);
			currentNode = currentNode.zxp();
			if (c) break;
		}
	}
	/// <summary>
	/// Groups flagged by gxy() are drawn with guz set, that is right to left. In a right-to-left
	/// paragraph, an unflagged group jumps left by its gxx() width, is drawn rightward, and jumps
	/// left again, so the cursor ends past the group. The left-to-right case mirrors this.
	/// Decorations are flushed around each jump so an underline or link rectangle never spans it.
	/// </summary>
	private void DrawBidiLine(Writer a, ado b) {
		foreach (LineGroup d in GroupLineItems(b)) {
			if (zlm().acap().kec()) {
				if (d.gxy()) {
					guz = true;
					DrawItems(a, b, d.gxw());
				} else {
					FlushDecorations(a);
					guz = false;
					cursorX -= d.gxx();
					DrawItems(a, b, d.gxw());
					FlushDecorations(a);
					cursorX -= d.gxx();
				}
			} else if (d.gxy()) {
				FlushDecorations(a);
				guz = true;
				cursorX += d.gxx();
				DrawItems(a, b, d.gxw());
				FlushDecorations(a);
				cursorX += d.gxx();
			} else {
				guz = false;
				DrawItems(a, b, d.gxw());
			}
		}
	}
	/// <summary>
	/// Ends any open underline at cursorX and closes an open link rectangle down to the bottom of
	/// the current line.
	/// </summary>
	private void FlushDecorations(Writer a) {
		if (!pendingEnvelope.aiif()) {
			DrawUnderline(a, cursorX);
		}
		if (pendingPlaceholder != null) {
			EndHyperlink(a, cursorX, cursorY + currentSegment.wpg());
			pendingPlaceholder = null;
		}
	}
	/// <summary>
	/// Draws exactly c nodes starting at currentNode, with c being the group count from gxw(). llx
	/// is checked here just as in DrawLineItems.
	/// </summary>
	private void DrawItems(Writer a, ado b, int c) {
		for (int d = 0; d < c; d++) {
			if (currentNode == b.llx) isEndOfRun = true;
			currentNode.__n6e07ce7e4251699be7cde934(this, a);
			currentNode = currentNode.zxp();
		}
	}
	/// <summary>
	/// Walks the line from llo through llp, recording each node's bidi kind and its width from the
	/// node's measuring callback, then restores the saved state. containerBox is set to the drawn
	/// box and is not part of the saved state, so it keeps that value afterwards.
	/// </summary>
	private System.Collections.Generic.List<LineGroup> GroupLineItems(ado a) {
		SaveState(out ExprBase c, out ExprBase d, out int e, out int f, out double g, out double h, out double i, out double j, out double k, out double l, out double m, out bool n);
		currentNode = a.llo;
		gug = a.llp;
		containerBox = zlo().ahoh().glf();
		var b = new System.Collections.Generic.List<ItemInfo>();
		while (currentNode != null) {
			b.Add(new ItemInfo(GetBidiKind(currentNode), currentNode.__n1af97a74634ec95eb90a32da(this), currentNode));
			currentNode = currentNode == a.llp ? null : currentNode.zxp();
		}
		RestoreState(c, d, e, f, g, h, i, j, k, l, m, n);
		return GroupByDirection(b, zlm().acap().kec());
	}
	/// <summary>
	/// AlphanumericStart puts items in an unflagged group, and ThaiNonNumericStart or
	/// ThaiNumericEnd in a flagged one. The first group's flag follows the first of these kinds
	/// found, or b when none is present. An empty list gives no groups. Example with b false and
	/// kinds [AlphanumericStart, ThaiNonNumericStart, AlphanumericStart]: first group unflagged
	/// with item 0, then a flagged group with item 1, then a new unflagged group with item 2.
	/// </summary>
	private static System.Collections.Generic.List<LineGroup> GroupByDirection(System.Collections.Generic.List<ItemInfo> a, bool b) {
		LineGroup c;
		int d;
		ItemInfo e;
		efy f;
		System.Collections.Generic.List<LineGroup> h = new System.Collections.Generic.List<LineGroup>();
		if (a.Count == 0) return h;
		System.Nullable<efy> l = FindNearestKind(a, -1, true, new efy[] { efy.AlphanumericStart, efy.ThaiNumericEnd, efy.ThaiNonNumericStart });
		bool m = l.HasValue ? l.Value != efy.AlphanumericStart : b;
		c = new LineGroup(m);
		h.Add(c);
		for (d = 0; d < a.Count; d++) {
			e = a[d];
			f = e.gxq();
			if (c.gxy() && (f == efy.ThaiNonNumericStart || f == efy.ThaiNumericEnd) || !c.gxy() && f == efy.AlphanumericStart) {
				c.gxw(e);
			} else if (c.gxy() && f == efy.AlphanumericStart || !c.gxy() && (f == efy.ThaiNonNumericStart || f == efy.ThaiNumericEnd)) {
				c = new LineGroup(f == efy.ThaiNonNumericStart || f == efy.ThaiNumericEnd);
				c.gxw(e);
				h.Add(c);
			} else if (f == efy.ThaiNumericStart || f == efy.ThaiNonNumericEnd) {
				if (!c.gxy()) {
					c.gxw(e);
				} else {
					c = new LineGroup(false);
					c.gxw(e);
					h.Add(c);
				}
			} else if (f == efy.ThaiCharacterMark && d > 0 && (a[d - 1].gxq() == efy.ThaiNumericStart || a[d - 1].gxq() == efy.ThaiNonNumericEnd) && d + 1 < a.Count && (a[d + 1].gxq() == efy.ThaiNumericStart || a[d + 1].gxq() == efy.ThaiNonNumericEnd)) {
				c.gxw(e);
			} else if (f == efy.NumericStart && (d > 0 && a[d - 1].gxq() == efy.ThaiNumericStart || d + 1 < a.Count && a[d + 1].gxq() == efy.ThaiNumericStart) && (FindNearestKind(a, d, false, new efy[] { efy.ThaiNumericEnd, efy.ThaiNonNumericStart }) == efy.ThaiNumericEnd || FindNearestKind(a, d, true, new efy[] { efy.ThaiNumericEnd, efy.ThaiNonNumericStart }) == efy.ThaiNumericEnd)) {
				if (c.gxy()) {
					c = new LineGroup(false);
					c.gxw(e);
					h.Add(c);
				} else {
					c.gxw(e);
				}
			} else if (e.gxs() is SeparatorToken k && k.aejx() == SeparatorKind.AtomicEnd && (b && !c.gxy() || !b && c.gxy())) {
				c = new LineGroup(b);
				c.gxw(e);
				h.Add(c);
			} else {
				// Other items follow the next strong kind ahead of them. When that does not match,
				// they join the current group only if it already runs in the paragraph direction,
				// and otherwise open one that does.
				System.Nullable<efy> j = FindNearestKind(a, d, true, new efy[] { efy.AlphanumericStart, efy.ThaiNonNumericStart, efy.ThaiNumericEnd });
				if (c.gxy() && (j == efy.ThaiNonNumericStart || j == efy.ThaiNumericEnd) || !c.gxy() && j == efy.AlphanumericStart) {
					c.gxw(e);
				} else if (c.gxy() == b) {
					c.gxw(e);
				} else {
					c = new LineGroup(b);
					c.gxw(e);
					h.Add(c);
				}
			}
		}
		return h;
	}
	/// <summary>
	/// The search starts next to b and excludes b itself, so b = −1 with forward true scans from
	/// index 0. It returns the first kind found in c, or null if none.
	/// </summary>
	private static System.Nullable<efy> FindNearestKind(System.Collections.Generic.List<ItemInfo> a, int b, bool forward, efy[] c) {
		var d = forward ? b + 1 : b - 1;
		for (; forward ? d < a.Count : d >= 0; d = forward ? d + 1 : d - 1) {
			if (System.Array.IndexOf(c, a[d].gxq()) > -1) return a[d].gxq();
		}
		return null;
	}
	/// <summary>
	/// Nodes that are not SourceItem get InvalidForBreaks, which reaches the final fallback branch
	/// of GroupByDirection.
	/// </summary>
	private static efy GetBidiKind(ExprBase a) {
		if (a is SourceItem b) return b.acje();
		return efy.InvalidForBreaks;
	}
	/// <summary>
	/// Only in IsFlowMode and when the box has a slice at cursorY: a line wider than the space
	/// between the indents is squeezed. Example: width 500 and space 400 give scale 0.8 and a width
	/// of 400. ScaleWidth then multiplies all later measured widths by that scale.
	/// </summary>
	private double FitWidth(double a, out double b) {
		b = 1d;
		Point c = zlo().ahoh().glf().__n3a8f79edf35fe505aa57e45d(cursorY, 0d);
		if (IsFlowMode() && c != null) {
			double d = c.__n1d3f01bb50ba048f90623211() - GetStartIndent() - GetEndIndent();
			if (a > d) {
				b = d / a;
				return d;
			}
		}
		return a;
	}
	/// <summary>
	/// Runs the layout callbacks again over llo through llp, in the draw pass, with isProbing
	/// making anchored items return Skipped. llp is processed before the loop stops. The new ado
	/// keeps the original nodes, segment and llx but takes the recomputed widths, space count and
	/// tab entries. If the line has no slice at cursorY, the original line is returned unchanged.
	/// </summary>
	private ado RelayoutLine(ado a) {
		isProbing = true;
		SaveState(out ExprBase e, out ExprBase f, out int g, out int h, out double i, out double j, out double k, out double l, out double m, out double n, out double o, out bool p);
		bool d = isEndOfRun;
		currentNode = a.llo;
		gug = a.llp;
		containerBox = zlo().ahoh().glf();
		lineItems = new System.Collections.Generic.List<eqo>();
		lineWidthUsed = 0d;
		gtu = 0d;
		Point c = GetLineBounds(currentSegment.wpg());
		if (c != null) {
			cursorX = c.__n3a8f79edf35fe505aa57e45d() + GetStartIndent();
			bool b = true;
			if (isFirstLineOfPage) b = LayoutBullet();
			if (b) {
				while (b && currentNode != null) {
					if (currentNode == a.llx) isEndOfRun = true;
					currentNode.__n6e07ce7e4251699be7cde934(this);
					b = currentNode != null && currentNode != gug;
					if (b) currentNode = currentNode.zxp();
				}
				a = new ado(a.llo, a.llp, gtu, lineWidthUsed, lineSpaceCount, a.llt, lineItems, false, a.llx, gux);
				isEndOfRun = d;
			}
		}
		RestoreState(e, f, g, h, i, j, k, l, m, n, o, p);
		isProbing = false;
		return a;
	}
	private double GetSpaceWidth() {
		// Stretches spaces only in the draw pass of a justified paragraph, past the last tab,
		// outside nested layout, with at least one space, and when IsJustifiable allows it. The
		// slack is the available width less the start offset (the last tab's end, or the start
		// indent plus the bullet width on the first line when abmn()), less the end indent and
		// less the text width gtu. It is shared over lineSpaceCount. Example: 400 − 340 over 3
		// spaces gives 19.999, never less than the natural width.
		if (passKind == LayoutMode.Header && zlm().acap().kcx() == cja.Justified && isEndOfRun && !isNested && lineSpaceCount >= 1 && IsJustifiable()) {
			Builder a = zlo().ahoh().glf();
			double b = GetAvailableRange(a, a.__n1d3f01bb50ba048f90623211()).aagx();
			if (lastItemEndX > 0d) b -= lastItemEndX - a.__n3a8f79edf35fe505aa57e45d();
			else {
				b -= GetStartIndent();
				if (isFirstLineOfPage) {
					if (zlm().acaq()?.abmn() ?? false) {
						b -= zlo().gjq().adlk();
					}
				}
			}
			b -= GetEndIndent();
			return System.Math.Max(MeasureText(StringTable.ajmi(-393023703)), (b - gtu) / lineSpaceCount - 0.001);
		}
		return MeasureText(StringTable.ajmi(-393023703));
	}
	private double GetDistributedExtra() {
		// Applies only when the line has no spaces, in the draw pass of a justified paragraph past
		// the last tab, outside nested layout, not on the last line, and when IsJustifiable
		// agrees. DrawText adds the result after every text item.
		if (passKind != LayoutMode.Header || lineSpaceCount >= 1 || zlm().acap().kcx() != cja.Justified || !isEndOfRun || isNested || isLastItem || !IsJustifiable()) return 0d;
		ExprBase a = guf;
		int b = 1;
		// Counting starts at 1 so that gug itself is included. If gug is never reached, every node
		// to the end of the list is counted.
		while (a != null && a != gug) {
			b++;
			a = a.zxp();
		}
		Builder c = zlo().ahoh().glf();
		double d = GetAvailableRange(c, c.__n1d3f01bb50ba048f90623211()).aagx();
		if (lastItemEndX > 0d) d -= lastItemEndX - c.__n3a8f79edf35fe505aa57e45d();
		else {
			d -= GetStartIndent();
			if (isFirstLineOfPage) {
				if (zlm().acaq()?.abmn() ?? false) {
					d -= zlo().gjq().adlk();
				}
			}
		}
		d -= GetEndIndent();
		double f = d - gtu;
		// With no spaces on the line, the slack is spread over the gaps between the items from guf
		// to gug. b counts those items, so there are b - 1 gaps. For example, 5 items and 40 slack
		// give 9.999 per item. A single item has no gap and gets no extra spacing.
		if (b < 2) return 0d;
		return System.Math.Max(0d, f / (b - 1) - 0.001);
	}
	/// <summary>
	/// A line ending in an Atomic separator justifies per kcy(), and one ending in a BreakEnd per
	/// kcz(). Any other line justifies unless it is the last line of a block for which __n3a74… is
	/// true and kcz() is false.
	/// </summary>
	private bool IsJustifiable() {
		if (gug is SeparatorToken a) {
			if (a.aejx() == SeparatorKind.Atomic) return zlm().acap().kcy();
			if (a.aejx() == SeparatorKind.BreakEnd) return zlm().acap().kcz();
		}
		return !isLastItem || !zlo().gjq().__n3a74c0cb7bbd642ddf6f77a1() || zlm().acap().kcz();
	}
	/// <summary>
	/// Holders with inner content are placed in the layout pass and are not drawn here. Only a
	/// pending link is closed when such a node ends the line. Inline holders are positioned at the
	/// cursor (shifted left by their width when guz is set) after SkipFloats, then drawn, and the
	/// cursor moves by their width.
	/// </summary>
	internal void DrawFloatItem(Writer a, ContextBase b) {
		if (b.HasInner()) {
			if (pendingPlaceholder != null && b == gug) {
				gvq(a, 0d);
			}
			return;
		}
		HolderBase c = GetAnchoredHolder();
		double d = c.aicr().aagx();
		SkipFloats(d);
		c.aibu(new beq(!guz ? cursorX : cursorX - d, GetBaselineY()));
		c.aibt(a, pyk(), pyl());
		if (!isNested) {
			UpdateUnderline(a, d, true);
			gvq(a, d);
		}
		if (guz) cursorX -= d;
		else cursorX += d;
	}
	internal void gvq(Writer a, ValueCheckBase b) {
		DrawText(a, gvq(b));
	}
	/// <summary>
	/// Takes no width: the underline and highlight are updated with zero width before the writer
	/// call.
	/// </summary>
	internal void DrawSpacer(Writer a, czq b) {
		UpdateUnderline(a, 0d, false);
		DrawHighlight(a, GetCurrentKind().afqd(), 0d);
		if (a.__n2735b5b262474ed638117fd7()) a.__ne24d127cb398ad52be16a645(1, b.aaqn());
	}
	/// <summary>
	/// Literals that layout marked with SetConst(true) were skipped and recorded no tab entry, so
	/// only the others consume one through DrawTab.
	/// </summary>
	internal void gvq(Writer a, LiteralExpression b) {
		if (!b.IsConst()) {
			DrawTab(a);
		}
	}
	internal void gvq(Writer a, SeparatorToken b) {
		switch (b.aejx()) {
		case SeparatorKind.Atomic:
			DrawBreak(a);
			return;
		case SeparatorKind.AtomicEnd:
			if (!b.aejy()) {
				DrawTab(a);
			}
			return;
		case SeparatorKind.BreakEnd:
			DrawLineEnd(a);
			return;
		default: throw new System.InvalidOperationException();
		}
	}
	/// <summary>
	/// DrawBreak and DrawLineEnd run the same zero-width steps. They close any underline that ends
	/// at the line end and draw a zero-width highlight.
	/// </summary>
	private void DrawBreak(Writer a) {
		UpdateUnderline(a, 0d, false);
		gvq(a, 0d);
		DrawHighlight(a, GetCurrentKind().afqd(), 0d);
	}
	private void DrawLineEnd(Writer a) {
		UpdateUnderline(a, 0d, false);
		gvq(a, 0d);
		DrawHighlight(a, GetCurrentKind().afqd(), 0d);
	}
	/// <summary>
	/// c is true for the first tab drawn on the first line when the bullet's abml() is set. That
	/// tab gets no underline, link or highlight, but it still moves the cursor by its recorded
	/// width. On reaching gun, the last tab from layout, lastItemEndX records where the tab ended
	/// for GetSpaceWidth.
	/// </summary>
	private void DrawTab(Writer a) {
		bool c = isFirstLineOfPage && gve == 0 && zlm().acaq() != null && zlm().acaq().abml();
		eqo b = NextTab();
		if (!c) UpdateUnderline(a, b.aixu, false);
		DrawTabLeader(a, b);
		if (!c) {
			gvq(a, b.aixu);
			DrawHighlight(a, GetCurrentKind().afqd(), b.aixu);
		}
		if (guz) cursorX -= b.aixu;
		else cursorX += b.aixu;
		if (currentNode == gun) lastItemEndX = cursorX;
	}
	/// <summary>
	/// Fills the tab width with whole copies of the leader's first character. Example: tab width 50
	/// and leader width 4 give 12 copies (48). Nothing is drawn when bcc.qnq returns an empty or
	/// null string. With guz set, the run is shifted left by its width.
	/// </summary>
	private void DrawTabLeader(Writer a, eqo b) {
		NodeKind c;
		var d = bcc.qnq(b.aixt);
		if (string.IsNullOrEmpty(d)) return;
		double e;
		int f;
		double g = MeasureText(d);
		e = cursorX;
		f = 0;
		for (; e + g <= cursorX + b.aixu; e += g) {
			f++;
		}
		c = GetCurrentKind();
		dea h = pyk().yje().adod(new string(d[0], f), GetScaledFont(c), c.afqc(), atn.LeftToRight, c.afqj() != null ? di.ghk(c.afqj().IetfLanguageTag) : di.ghl());
		beq i = new beq(!guz ? cursorX : cursorX - h.abjr(), GetBaselineY());
		a.__ne24d127cb398ad52be16a645(h, i);
		if (c.afpx() || c.afpy()) a.txv(false, c.afpx(), c.afpy(), i, h.abjr(), h.apaz.jpl(), h.apaz.jpn());
	}
	/// <summary>
	/// Sizes flagged by afpu() or afpt(), the same flags GetBaselineY uses to shift the baseline,
	/// are multiplied by akpd(). In IsFlowMode the line's widthScale is applied as well.
	/// </summary>
	private double ScaleWidth(ebw a, double b, NodeKind c) {
		if (c.afpu() || c.afpt()) b *= a.agep().akpd();
		if (IsFlowMode() && widthScale != 1d) b *= widthScale;
		return b;
	}
	/// <summary>
	/// A new font is built only when the scaled size differs from ageq().
	/// </summary>
	private ebw GetScaledFont(NodeKind a) {
		ebw b = a.afps(pyk().yje());
		double c = ScaleWidth(b, b.ageq(), a);
		if (c != b.ageq()) b = b.agep(c, pyk().yje());
		return b;
	}
	/// <summary>
	/// Returns the entries recorded in layout, in order. Once they run out, it returns a zero-width
	/// NonBreakingString entry, so extra tab nodes add no width.
	/// </summary>
	private eqo NextTab() {
		eqo a = lineItems.Count > gve ? lineItems[gve] : new eqo(FunctionRef.NonBreakingString, 0d);
		gve++;
		return a;
	}
	/// <summary>
	/// True at the line's first node or at gug. Otherwise it looks past space items and czq nodes
	/// on either side: true when the list ends there, or the next node is a tab or literal, or the
	/// previous node is a space item, tab or literal.
	/// </summary>
	private bool IsAtLineEdge() {
		if (currentNode == guf) return true;
		if (gug != null && currentNode == gug) return true;
		ExprBase a = currentNode.zxp();
		while (a != null && (IsSpaceItem(a) || a is czq)) a = a.zxp();
		if (a == null) return true;
		if (IsTabOrLiteral(a)) return true;
		ExprBase b = currentNode.zxq();
		while (b != null && b is czq) b = b.zxq();
		if (b == null) return true;
		return IsSpaceItem(b) || IsTabOrLiteral(b);
	}
	private void DrawSpace(Writer a) {
		// guy marks a space that overflowed the previous line. StartNewLine moves it into gux. A
		// space at the very start of such a continuation line is skipped here, just as LayoutSpace
		// skips it.
		if (cursorX == GetLineStartX() && !isFirstLineOfPage && gux) return;
		if (GetCurrentFont().agep().akor()) {
			DrawText(a, StringTable.ajmi(-393023703));
			return;
		}
		double b = GetSpaceWidth();
		if (!isNested) {
			NodeKind c = GetCurrentKind();
			if (c.afpx() || c.afpy()) a.txv(false, c.afpx(), c.afpy(), new beq(cursorX, GetBaselineY()), b, GetCurrentFont(), GetHighlight());
			UpdateUnderline(a, b, false);
			gvq(a, b);
			ScopeOptions d = c.afqd();
			// The highlight is drawn only when something visible follows, so trailing spaces stay
			// unhighlighted.
			if (!d.sii() && HasVisibleContentAfter()) DrawHighlight(a, d, b);
		}
		if (guz) cursorX -= b;
		else cursorX += b;
	}
	/// <summary>
	/// Draws its text only when the marker ends the line. gvp measures it the same way, giving it
	/// width only at gug.
	/// </summary>
	private void DrawFirstMarker(Writer a) {
		if (currentNode == gug) {
			DrawText(a, StringTable.ajmi(-393065091));
		}
	}
	internal void gvq(Writer a, SourceItem b) {
		if (gvq(b)) {
			DrawSpace(a);
		} else if (IsFirstMarker(b)) {
			DrawFirstMarker(a);
		} else if (IsSecondMarker(b)) {
			DrawText(a, StringTable.ajmi(-393065091));
		} else {
			DrawText(a, b.acjb());
		}
	}
	/// <summary>
	/// Shapes the text in one direction. Nested bullet text takes its direction from the first
	/// character's kind, and other text follows guz. The width grows by afqh() for each element of
	/// abjj() and by GetDistributedExtra. SkipFloats may move the cursor first. With extra spacing,
	/// the pieces are drawn one by one, each followed by the gap. Right-to-left text starts drawing
	/// at the right end (e += c).
	/// </summary>
	private void DrawText(Writer a, string b) {
		double c;
		NodeKind d = GetCurrentKind();
		double e, f;
		atn g = atn.LeftToRight;
		int h, i;
		dea j;
		efy k;
		if (isNested) {
			k = fbx.alnb(b, 0);
			if (k == efy.ThaiNumericEnd || k == efy.ThaiNonNumericStart) g = atn.RightToLeft;
		} else if (guz) g = atn.RightToLeft;
		j = pyk().yje().adod(b, GetScaledFont(d), d.afqc(), g, d.afqj() != null ? di.ghk(d.afqj().IetfLanguageTag) : di.ghl());
		f = d.afqh();
		c = j.abjr();
		if (f != 0d) {
			f = ScaleWidth(j.apaz.jpl(), f, d);
			c += f * System.Linq.Enumerable.Count<bnx>(j.abjj());
		}
		c += GetDistributedExtra();
		SkipFloats(c);
		if (!isNested) DrawHighlight(a, d.afqd(), c);
		dea l;
		beq m = new beq(!guz ? cursorX : cursorX - c, GetBaselineY());
		e = m.qys();
		if (g == atn.RightToLeft) e += c;
		if (f == 0d) {
			a.__ne24d127cb398ad52be16a645(j, new beq(e, m.qyt()));
		} else {
			h = 0; i = 0;
			dea.deb n = j.abjj().abjw();
			try {
				while (n.MoveNext()) {
					bnx p = n.Current;
					l = j.abjh(h, p.tbf(), i, p.tbg());
					a.__ne24d127cb398ad52be16a645(l, new beq(e, m.qyt()));
					if (g == atn.LeftToRight) e += l.abjr() + f;
					else e -= l.abjr() + f;
					h += p.tbf(); i += p.tbg();
				}
			}
			finally { n.Dispose(); }
		}
		if (d.afpx() || d.afpy()) a.txv(false, d.afpx(), d.afpy(), m, c, j.apaz.jpl(), j.apaz.jpn());
		if (!isNested) { UpdateUnderline(a, c, true); gvq(a, c); }
		if (guz) cursorX -= c;
		else cursorX += c;
	}
	/// <summary>
	/// Returns false without a layoutContext or when the span is clear. When the context sets e, it
	/// returns true without moving. Otherwise the cursor jumps to the x the context returned, less
	/// the width for a left-to-right run in a right-to-left paragraph.
	/// </summary>
	private bool SkipFloats(double a) {
		if (layoutContext == null) return false;
		double b = guz ? cursorX - a : cursorX;
		var c = new Range(b, cursorY, a, currentSegment.wpg());
		System.Nullable<double> d;
		bool e;
		if (zlm().acap().kec() ? layoutContext.__n58320beabbd4bc460a282d83(ref c, out d, out e) : layoutContext.__n10883024ae4df1faa751db6b(ref c, out d, out e)) return false;
		if (e) return true;
		cursorX = d.Value;
		if (zlm().acap().kec() && !guz) cursorX -= a;
		return true;
	}
	private void DrawHighlight(Writer a, ScopeOptions b, double c) {
		if (!b.sii()) a.__ne24d127cb398ad52be16a645(b, Layout.aihy, new Range(!guz ? cursorX : cursorX - c, cursorY, c, currentSegment.wpg()));
	}
	/// <summary>
	/// Opens a zero-size link rectangle at (b, c). EndHyperlink later gives it its width and
	/// height.
	/// </summary>
	private void BeginHyperlink(Writer a, double b, double c, ShapeNode d) {
		gvg = new Range(b, c, 0d, 0d);
		gvq(a, d, pyl());
	}
	private void EndHyperlink(Writer a, double b, double c) {
		// With guz the rectangle grows leftward, so its start moves to b and its width becomes the
		// old start minus b.
		if (guz) { gvg.aagx(gvg.aagv() - b); gvg.aagv(b); } else gvg.aagx(b - gvg.aagv());
		gvg.aagy(c - gvg.aagw());
		a.__n26b669c848451f1954d1caca(gvg);
		gvg = default(Range);
	}
	/// <summary>
	/// Page links look up a number through alsg and pass it zero-based, only when it is positive.
	/// Field links pass the label with no page (−1), and the bookmark variant sets the bool to
	/// true. Other parents write nothing.
	/// </summary>
	internal static void gvq(Writer a, ShapeNode b, ParseContext c) {
		switch (b.Parent()) {
			case ui.Page: { int num = c.alsg(b.Label()); if (num > 0) a.__ne24d127cb398ad52be16a645((string)null, false, num - 1, b.Description()); break; }
			case ui.Field: a.__ne24d127cb398ad52be16a645(b.Label(), false, -1, b.Description()); break;
			case ui.FieldWithBookmark: a.__ne24d127cb398ad52be16a645(b.Label(), true, -1, b.Description()); break;
			default: return;
		}
	}
	/// <summary>
	/// The baseline is cursorY plus the segment's wph(), less the kind's afqi() offset, with a
	/// shift applied when afpu() or afpt() is set.
	/// </summary>
	private double GetBaselineY() {
		NodeKind a = GetCurrentKind();
		double c = cursorY;
		double d = currentSegment.wph();
		double e = a.afqi();
		System.Nullable<bool> f = a.afpu() ? true : (a.afpt() ? false : (bool?)null);
		return c + ApplyBaselineShift(d, e, f, GetCurrentFont());
	}
	/// <summary>
	/// Example for c false: a = 12, akpd 0.6, ages 3, b 0 gives 12 − 0.4 × 3 = 10.8. With c null,
	/// only b is subtracted.
	/// </summary>
	private static double ApplyBaselineShift(double a, double b, System.Nullable<bool> c, ebw d) {
		if (c.HasValue) {
			if (c.GetValueOrDefault()) return a + d.agep().akpd() * d.aget() - b;
			return a - (1d - d.agep().akpd()) * d.ages() - b;
		}
		return a - b;
	}
	private ScopeOptions GetHighlight() {
		if (currentNode != null) return GetCurrentKind().afqc();
		return ScopeOptions.sic;
	}
	/// <summary>
	/// With no lines, it returns after setting passKind, leaving the cursor as it was. Otherwise
	/// cursorY starts at the box top plus the top border, and cursorX at the first line's slice.
	/// savedLayoutState takes the holders cached in layout, so GetAnchoredHolder reuses them while
	/// drawing.
	/// </summary>
	private void PrepareDraw() {
		passKind = LayoutMode.Header;
		dnl a = zlo().gjq();
		if (a.adln() == 0) return;
		isFirstLineOfPage = a.__na69415ed2ddb8a992c21967e();
		ado b = a.adlo();
		Builder c = zlo().ahoh().glf();
		cursorY = c.__nb1ab0ddd16535ac2f182b8fa() + GetTopBorderSpace();
		Point d = c.__n3a8f79edf35fe505aa57e45d(cursorY, b.llt.wpg());
		if (d != null) cursorX = d.__n3a8f79edf35fe505aa57e45d();
		lineWidthUsed = 0d;
		UpdateTextStyleBounds(c);
		savedLayoutState = a.adll();
		isRightAligned = NeedsClipping(zlm());
	}
	/// <summary>
	/// Never true for an asp owner, or for an anq owner whose nek().sfl() holds. Otherwise true for
	/// FillHeightCrop, and for FillHeightAndHideOverflow only when kdc() is below 1.
	/// </summary>
	private static bool NeedsClipping(dgf a) {
		xp b = a.acap();
		sq c = a.qsx().aiwx();
		if (c is asp) return false;
		if (c is anq d && d.nek().sfl()) return false;
		return b.kdn() == bmt.FillHeightCrop || b.kdn() == bmt.FillHeightAndHideOverflow && b.kdc() < 1d;
	}
	private void UpdateTextStyleBounds(Builder a) {
		if (usesPageLayout) {
			csz b = GetTextStyle();
			b.znd(a.__n3a8f79edf35fe505aa57e45d());
			b.zne(a.__n1d3f01bb50ba048f90623211());
		}
	}
	/// <summary>
	/// Layout pass. hasMaxWidth (box width equal to double.MaxValue) turns on tracking of the
	/// widest line and item for FinishLayout. Layout restarts at the paragraph's first shape when
	/// there is no previous line list or its last line has no end node. Otherwise it continues
	/// after the previous block's llp, and adlc records which case applied. A box with height 0 or
	/// less fails unless pyh is set. A first line also lays out the bullet.
	/// </summary>
	private bool BeginLayout(Builder a, dnl b) {
		passKind = LayoutMode.Anywhere;
		hasMaxWidth = a.__n1d3f01bb50ba048f90623211() == double.MaxValue;
		lineItems = new System.Collections.Generic.List<eqo>();
		zlo().gjq().apbn = b?.apbn;
		if (b == null || b.adln() == 0) {
			zlo().gjq().adlc = true;
			currentNode = zlm().__nf9566827d819765083ba1132().FindPreviousShape();
			isFirstLineOfPage = true;
		} else if (b.adlk(true).llp != null) {
			currentNode = b.adlk(true).llp.zxp();
			isFirstLineOfPage = false;
			zlo().gjq().adlc = false;
		} else {
			zlo().gjq().adlc = true;
			currentNode = zlm().__nf9566827d819765083ba1132().FindPreviousShape();
			isFirstLineOfPage = true;
		}
		guf = currentNode;
		cursorY = a.__nb1ab0ddd16535ac2f182b8fa() + GetTopBorderSpace();
		containerBox = a;
		if (containerBox.__n097ba06c1921a8d279326275() <= 0d && !pyh) return false;
		currentSegment = default(ceq);
		cursorX = containerBox.__n3a8f79edf35fe505aa57e45d() + GetStartIndent();
		return !isFirstLineOfPage || LayoutBullet();
	}
	/// <summary>
	/// The kcu() value adds to the first line only when it is positive and there is no bullet or
	/// the bullet's abmm() is 0. A negative value indents every later line instead. Example: kcw 36
	/// and kcu −18 give 36 on the first line and 54 after.
	/// </summary>
	private double GetStartIndent()
	{
		xp c = zlm().acap();
		double a = c.kcw(pyl().alsb);
		double b = c.kcu();
		if (isFirstLineOfPage) {
			if (b > 0d && (zlm().acaq() == null || zlm().acaq().abmm() == 0d)) {
				a += b;
			}
		} else if (b < 0d) {
			a += -b;
		}
		return a;
	}
	private double GetEndIndent()
	{
		return zlm().acap().kcv(pyl().alsb);
	}
	/// <summary>
	/// Layout entry. If BeginLayout fails, the block is marked as not starting the paragraph and
	/// the cached holders are restored. After the unshown main loop, an empty text is laid out
	/// again (isRetrying) while floats report BreakingChanged, committing and starting lines until
	/// the cursor clears them. apbn is then taken from the last ejc of an anchored float that does
	/// not end its block. The final line is committed and FinishLayout runs.
	/// </summary>
	public override void gvq(Builder a, dnl b) {
		textStyleKey = pyk().yjg().lcx();
		PrepareTrailingParagraph(b == null, a);
		dnl c = zlo().gjq();
		if (!BeginLayout(a, b)) {
			c.adlc = false;
			c.adlk(savedLayoutState);
			return;
		}
		c.adld = true;
		canBreakHere = true;
		LayoutResult d;
		bool f;
		ejc g;
		LayoutResult h;
		bool j;
		ExprBase k;
		bool l;
		h = gvq(c, out k, out l, out j);
		f = zlm().acap().kdt();
		if (!f && l) {
			if (layoutContext?.__n10883024ae4df1faa751db6b() ?? false) {
				do
				{
					isRetrying = true;
					// A zero-width probe only tests floats at the cursor. BreakingChanged means
					// the line position is blocked, so a new line is started and the probe
					// repeats.
					d = LayoutText(string.Empty);
					isRetrying = false;
					if (d == LayoutResult.BreakingChanged)
					{
						if (currentSegment.wpf() && zlm().acap().kdh() != null)
						{
							currentSegment = ComputeLineMetrics(GetFont(zlm().acap().kdh()), false);
							if (GetLineBounds(currentSegment.wpg() + GetBottomBorderSpace()) == null)
							{ d = LayoutResult.MinWidthRequired; }
						}
						else if (zlm().__nf9566827d819765083ba1132().idz() == 0)
						{ d = LayoutResult.MinWidthRequired; }
						h = d;
						if (j) CommitLine(true);
						if (!StartNewLine()) { d = LayoutResult.MinWidthRequired; c.adld = false; }
					}
				}
				while (d == LayoutResult.BreakingChanged);
			}
		}
		c.apbn = null;
		// c.adld is cleared once a float's last ejc reports its block is not the last, meaning the
		// paragraph continues after that float.
		if (layoutContext != null && layoutContext.__n10883024ae4df1faa751db6b()) {
			foreach (ma i in System.Linq.Enumerable.OfType<ma>(layoutContext.__n58320beabbd4bc460a282d83())) {
				if (i.mgx().nem()) {
					g = System.Linq.Enumerable.LastOrDefault<ejc>(i.hvf());
					if (g?.ahoj().__n3a74c0cb7bbd642ddf6f77a1() == false) {
						c.adld = false;
						c.apbn = g;
						break;
					}
				}
			}
		}
		if (currentSegment.wpf() && zlm().acap().kdi() != null)
		{
			currentSegment = ComputeLineMetrics(GetFont(zlm().acap().kdi()), false);
			if (GetLineBounds(currentSegment.wpg() + GetBottomBorderSpace()) == null)
			{ c.adld = false; }
		}
		if (j && c.__n3a74c0cb7bbd642ddf6f77a1())
		{
			// The final line is committed only when layout did not end with FlowComplete, or when
			// it ended on an Atomic separator, and only when kdt() is false.
			if (h != LayoutResult.FlowComplete || IsAtomic(k))
			{
				if (!f) CommitLine(false);
			}
		}
		FinishLayout(f);
		pyk().yjb()?.__nfc37de5086ae8f9ac3867616(7L);
	}
	/// <summary>
	/// Applies only on the first call (no previous lines), for an auj owner with pyh and oqf() &gt;
	/// 0, when this paragraph is among the last oqf() entries. Example: 10 entries, index 7, oqf 3:
	/// 10 − 7 = 3 ≤ 3, so it applies.
	/// </summary>
	private void PrepareTrailingParagraph(bool a, Builder b) {
		auj c = zlm().qsx().aiwx() as auj;
		if (a && c != null && pyh && c.oqf() > 0 && c.__n30fe307b3a428908edc57692().Count - c.__n30fe307b3a428908edc57692().IndexOf(zlm()) <= c.oqf()) {
			bcc.qnq(zlm().__nf9566827d819765083ba1132(), zlm().__nf9566827d819765083ba1132().aorw, b.__n1d3f01bb50ba048f90623211());
		}
	}
	/// <summary>
	/// An iterator, so nothing runs until it is enumerated. When b has no znk() entries, znd is set
	/// and aoua is yielded first if present, otherwise bcc.qnq is called. a is yielded last in
	/// every case.
	/// </summary>
	private System.Collections.Generic.IEnumerable<apj> EnumerateTargets(apj a, csz b) {
		if (b.znk().Count == 0) {
			b.znd(a.nnf());
			if (a.aoua != null) {
				yield return a.aoua;
			} else {
				bcc.qnq(a.__n30fe307b3a428908edc57692(), false);
			}
		}
		yield return a;
	}
	private static bool IsAtomic(ExprBase a) => a is SeparatorToken b && b.aejx() == SeparatorKind.Atomic;
	/// <summary>
	/// Copies the block's line results into ElementList: the first-block values only when the block
	/// starts the paragraph, and the last-block values only when it ends it. When __n88bf… holds,
	/// gkx(true) is set for blocks of at most 1 line, or 3 when adle is set. The first and last
	/// heights include the neighbouring line when keb() holds and there are two or more lines.
	/// Finally the cached holders are written back.
	/// </summary>
	private void FinishLayout(bool a) {
		dnl b;
		ElementList c = zlo().ahoh();
		double d, e;
		ceq f;
		xp g = zlm().acap();
		b = zlo().gjq();
		c.glh(guj);
		c.gkx(g.kdj());
		if (b.__n88bf4306d850f27f34fad6cd()) {
			int h = 1;
			if (b.adle) h = 3;
			if (b.adln() <= h) {
				c.gkx(true);
			}
		}
		if (b.__na69415ed2ddb8a992c21967e()) {
			c.gla(zlm().acas());
			c.glc(zlm().acav());
			c.gkw(g.kdp() ? ModeFlag.Enabled : ModeFlag.None);
		} else {
			c.gla(0d);
			c.gkw(ModeFlag.None);
		}
		if (b.__n3a74c0cb7bbd642ddf6f77a1()) {
			c.glb(zlm().acau());
			c.gld(zlm().acat());
			c.gkw(zlm().acap().kdl());
		} else {
			c.glb(0d);
			c.gkw(false);
		}
		if (b.adln() > 0) {
			f = b.adlo().llt;
			d = f.wpg();
			if (b.__na69415ed2ddb8a992c21967e() && zlm().acap().keb() && b.adln() >= 2) {
				d += b.adlk(1).llt.wpg();
			}
			c.gkw(d);
			f = b.adlk(false).llt;
			e = f.wpg();
			if (b.__n3a74c0cb7bbd642ddf6f77a1() && zlm().acap().keb() && b.adln() >= 2) {
				e += b.adlk(b.adln() - 2).llt.wpg();
			}
			c.gkx(e);
		}
		if (hasMaxWidth) {
			b.adlk(maxFloatBottom, maxLineBottom);
		}
		if (a) {
			c.gkw((Builder)new Point(containerBox.__n3a8f79edf35fe505aa57e45d(), containerBox.__nb1ab0ddd16535ac2f182b8fa(), 0d, 0d));
		}
		b.adlk(savedLayoutState);
	}
	/// <summary>
	/// Returns the spaces waiting since the last item and clears them. Advance adds the result to
	/// lineWidthUsed only when an item follows, so trailing spaces do not count.
	/// </summary>
	private double TakePendingSpace() {
		double a = pendingSpaceTotal;
		pendingSpaceTotal = 0d;
		pendingSpaceLast = 0d;
		return a;
	}
	private void AddPendingSpace(double a) {
		// Spaces in nested bullet layout are not recorded, so they never count toward the
		// paragraph line.
		if (!isNested) { pendingSpaceTotal += a; pendingSpaceLast = a; }
	}
	/// <summary>
	/// Measures the run after the literal with all state saved and restored, then places it by
	/// Operand. Line: when the cursor is already past the start indent (by more than 0.001) the
	/// line ends (FlowComplete); otherwise the literal is marked const and skipped. A literal whose
	/// target lies left of the cursor is also marked const and skipped.
	/// </summary>
	internal LayoutResult gvq(LiteralExpression a) {
		SetCurrentItem(null);
		double b = cursorX;
		double c, d, e, f;
		SaveState(out ExprBase h, out ExprBase i, out int j, out int k, out double l, out double m, out double n, out double o, out double p, out double q, out double r, out bool s);
		MeasureUntilSeparator();
		d = lineWidthUsed;
		RestoreState(h, i, j, k, l, m, n, o, p, q, r, s);
		switch (a.Operand()) {
		case Operand.Line: {
			if (b > containerBox.__n3a8f79edf35fe505aa57e45d() + GetStartIndent() + 0.001) return LayoutResult.FlowComplete;
			a.SetConst(true);
			return LayoutResult.Skipped;
		}
		case Operand.Cap: {
			// Operator 0 centres on the whole box. Any other operator centres on the part after
			// the start indent.
			e = (int)a.Operator() == 0 ? containerBox.__n3a8f79edf35fe505aa57e45d() + containerBox.__n1d3f01bb50ba048f90623211() / 2d : containerBox.__n3a8f79edf35fe505aa57e45d() + GetStartIndent() + (containerBox.__n1d3f01bb50ba048f90623211() - GetStartIndent()) / 2d;
			if (b > e + 0.001) return LayoutResult.FlowComplete;
			c = e - d / 2d;
			break;
		}
		case Operand.Trail: {
			f = containerBox.__n3a8f79edf35fe505aa57e45d() + containerBox.__n1d3f01bb50ba048f90623211() - GetEndIndent();
			if (b == f) return LayoutResult.FlowComplete;
			// Example: box 0–400, end indent 0, run width 100, cursor 50 gives c = 300, and a gap
			// of 250 is recorded for DrawTab.
			c = f - d;
			break;
		}
		default: throw new System.NotSupportedException();
		}
		if (c < b) { a.SetConst(true); return LayoutResult.Skipped; }
		cursorX = c;
		lineItems.Add(new eqo(a.Function(), c - b));
		return LayoutResult.Ok;
	}
	internal LayoutResult gvq(ContextBase a) {
		if (!a.HasInner()) {
			return LayoutInlineItem();
		}
		return LayoutAnchoredItem(a);
	}
	/// <summary>
	/// Returns Skipped while probing, and Ok with no width while measuring or without a context. A
	/// holder already registered for this node is flagged through aibu(true) and reused, so retries
	/// do not add it twice. A NaN width in Meta is replaced by the box width. The available height
	/// is the box bottom less the position bdx computes, or unlimited when that is not positive.
	/// </summary>
	private LayoutResult LayoutAnchoredItem(ContextBase a) {
		if (isProbing) return LayoutResult.Skipped;
		if (isMeasuring || layoutContext == null) return LayoutResult.Ok;
		HolderBase b;
		double c;
		bdx d;
		Range g;
		double h;
		if (layoutContext.__n10883024ae4df1faa751db6b()) {
			foreach (HolderBase f in layoutContext.__n58320beabbd4bc460a282d83()) {
				if (f.aicc() == a) {
					f.aibu(true);
					return LayoutResult.Skipped;
				}
			}
		}
		Meta j = a.Meta();
		if (double.IsNaN(j.vri())) {
			double n = containerBox.__n1d3f01bb50ba048f90623211();
			a.Meta(new Meta(n, a.Meta().vrj()));
		}
		h = double.MaxValue;
		c = containerBox.__n097ba06c1921a8d279326275();
		if (zlo().gjq().apbn == null && c < double.MaxValue) {
			aya q = !a.Inner().agxl() ? layoutContext : layoutContext.__n02d502d33c40abc87adfdd05();
			bdx k = new bdx(a, new Meta(containerBox.__n1d3f01bb50ba048f90623211(), containerBox.__n097ba06c1921a8d279326275()), q, textStyleKey, new beq(cursorX, cursorY), new beq(containerBox.__n3a8f79edf35fe505aa57e45d(), containerBox.__nb1ab0ddd16535ac2f182b8fa() - zlm().acar()), false);
			c = containerBox.__n097ba06c1921a8d279326275() + containerBox.__nb1ab0ddd16535ac2f182b8fa() - k.qtq();
			if (c <= 0d) c = double.MaxValue;
		}
		b = HolderBase.aibt(a, pyk(), pyl(), zlo().gjq().apbn, new Range(0d, 0d, h, c), false);
		if (zlo().gjq().apbn != null) a.Inner().agxc((dbf)0d);
		g = b.aicl();
		aya t = !a.Inner().agxl() ? layoutContext : layoutContext.__n02d502d33c40abc87adfdd05();
		d = new bdx(a, g.aahb(), t, textStyleKey, new beq(cursorX, cursorY), new beq(containerBox.__n3a8f79edf35fe505aa57e45d(), containerBox.__nb1ab0ddd16535ac2f182b8fa() - zlm().acar()), b.aici());
		b.aibt(new beq(d.qtp(), d.qtq()));
		// The holder joins the context's floats, so later Advance and SkipFloats calls flow text
		// around it, and joins pendingLayouts for this line.
		layoutContext.__n58320beabbd4bc460a282d83().Add(b);
		pendingLayouts.Add(b);
		if (b.aici()) {
			g = b.aicr();
			if (GetLineBounds(g.aagy() + GetBottomBorderSpace()) == null) return LayoutResult.MinWidthRequired;
		}
		if (b.aici()) {
			// When the anchor point lies above the cursor, or the line crosses it while the cursor
			// is left of it and more nodes follow, the holder is flagged and ChartAnchorExceeded
			// is returned. With pyh, a holder whose bounds pass aagv against the box is accepted
			// as Skipped instead.
			if (cursorY > d.qtq() || cursorY + currentSegment.wpg() > d.qtq() && cursorX < d.qtp() && !IsLastNode()) {
				if (pyh) {
					g = b.aicl();
					if (g.aagv(new Range(containerBox.__n3a8f79edf35fe505aa57e45d(), containerBox.__nb1ab0ddd16535ac2f182b8fa(), containerBox.__n1d3f01bb50ba048f90623211(), containerBox.__n097ba06c1921a8d279326275()))) return LayoutResult.Skipped;
				}
				b.aibt(true);
				return LayoutResult.ChartAnchorExceeded;
			}
		}
		return LayoutResult.Skipped;
	}
	private LayoutResult LayoutInlineItem() {
		// Advances by the inline holder's width. The true flag clears the current item and lets
		// the holder's height enter the line metrics.
		return Advance(GetAnchoredHolder().aicr().aagx(), true);
	}
	private bool IsTextNode(ExprBase a) {
		return a is SourceItem b && !IsFirstMarker(b) && !gvq(b);
	}
	private bool IsContentNode(ExprBase a) {
		return IsTextNode(a) || a is ValueCheckBase;
	}
	/// <summary>
	/// Only registers the node with pyl().alsg and takes no width.
	/// </summary>
	internal LayoutResult gvq(czq a) {
		pyl().alsg(a);
		return LayoutResult.Skipped;
	}
	/// <summary>
	/// Records the pyl() context for this node when the yjh() map exists, and sets guh like a
	/// justified tab does.
	/// </summary>
	internal LayoutResult gvs(ValueCheckBase a) {
		if (pyk().yjh() != null) {
			pyk().yjh()[a] = pyl();
		}
		guh = true;
		return LayoutText(gvq(a));
	}
	private LayoutResult LayoutText(string a) {
		return Advance(MeasureText(a), false);
	}
	/// <summary>
	/// True only in the draw pass of a justified paragraph before the run end, and never while
	/// ComputeTabPosition measures (gva). While it holds, Advance and LayoutTab leave widths out of
	/// the line totals.
	/// </summary>
	private bool IsDeferredJustify() {
		return passKind == LayoutMode.Header && zlm().acap().kcx() == cja.Justified && !isEndOfRun && !gva;
	}
	public bool IsJustifyMode() {
		return zlm().acap().kda();
	}
	public bool IsFlowMode() {
		return zlm().acap().kdd();
	}
	/// <summary>
	/// Places an item of width a. The loop tests the span against floats. No slice means
	/// MinWidthRequired. A clear span or no context ends the loop. A forced break adds the skipped
	/// distance to gtu and returns BreakingChanged, except for an inline holder under pyh that is
	/// at least as tall as the slice. Otherwise the cursor jumps past the float and the test
	/// repeats, with hasPendingWrap set.
	/// </summary>
	private LayoutResult Advance(double a, bool b) {
		if (b) {
			SetCurrentItem(null);
		} else if (GetCurrentItem() == null) {
			SetCurrentItem(currentNode);
		}
		Point c;
		int f;
		double g, h;
		ceq i = GetLineMetrics(b);
		dnl j = zlo().gjq();
		double k;
		while (true) {
			c = GetLineBounds(i.wpg() + GetBottomBorderSpace());
			if (c == null) return LayoutResult.MinWidthRequired;
			if (layoutContext == null) break;
			var m = new Range(cursorX, cursorY, a, i.wpg());
			if (layoutContext.__n10883024ae4df1faa751db6b(ref m, out System.Nullable<double> n, out bool l)) break;
			if (l) {
				if (b && pyh && m.aagy() >= c.__n097ba06c1921a8d279326275()) break;
				if (!isNested) gtu += layoutContext.__na5671e3bb11b63c1616575e2() + layoutContext.__nb2a29ebce87fa4f40e9fa9d0() - cursorX;
				return LayoutResult.BreakingChanged;
			}
			cursorX = n.Value;
			if (IsJustifyMode() && !(cursorX + a <= c.__n3a8f79edf35fe505aa57e45d() + c.__n1d3f01bb50ba048f90623211() - GetEndIndent() + 0.001)) {
				if (!canBreakHere || isRetrying) return LayoutResult.BreakingChanged;
			}
			hasPendingWrap = true;
		}
		// The item is accepted when a break is allowed at a non-text node, outside IsJustifyMode,
		// or when it ends within the right edge less the end indent plus 0.001.
		if (canBreakHere && !(currentNode is SourceItem) || !IsJustifyMode() || cursorX + a <= c.__n3a8f79edf35fe505aa57e45d() + c.__n1d3f01bb50ba048f90623211() - GetEndIndent() + 0.001) {
			cursorX += a;
			if (!IsDeferredJustify() && !isNested) { gtu += a; lineWidthAccum += a; }
			if (pendingSpaceTotal > 0d && !IsDeferredJustify() && !isNested) {
				// The number of spaces waiting is recovered from their total and the last space's
				// width. Example: a total of 12 with a last width of 4 counts 3 spaces.
				f = (int)System.Math.Round(pendingSpaceTotal / pendingSpaceLast);
				lineSpaceCount += f;
				gtf += f;
			}
			if (!IsDeferredJustify() && !isNested) { g = a + TakePendingSpace(); lineWidthUsed += g; lineSpaceAccum += g; }
			currentSegment = i;
			if (!isNested) guj = System.Math.Max(guj, a);
			if (hasMaxWidth && !isNested) { h = a + GetIndentTotal(); if (h > maxFloatBottom) maxFloatBottom = h; }
			return LayoutResult.Ok;
		}
		// Tries the unshown breaker yjc() at most once per item. It is skipped while backtracking,
		// after a float jump, or when the limit adbi() is nonzero and consecutiveHyphens has
		// reached it. The room k is the box width less both indents and less the text on the line
		// before this item.
		if (!isBacktracking && !hasPendingWrap && GetCurrentItem() != null) {
			ExpressionVisitor e = pyk().yjc();
			if (e.adbi() == 0d || consecutiveHyphens < e.adbi()) {
				k = containerBox.__n1d3f01bb50ba048f90623211() - (GetStartIndent() + GetEndIndent()) - (lineWidthUsed - lineSpaceAccum);
				if (e.adbj() < k && e.adbi(GetCurrentItem(), this, j.adlg)) {
					gtk = 0d;
					gtl = 0d;
					gtm = 0;
					// Removes this item's contributions, rewinds to its first node, and lays nodes
					// out again with isBacktracking set until one returns FlowComplete. During
					// this, LayoutFirstMarker keeps only the width of the latest marker that fits.
					cursorX -= lineWidthAccum;
					gtu -= lineWidthAccum;
					lineWidthUsed -= lineSpaceAccum;
					currentNode = GetCurrentItem();
					SetCurrentItem(null);
					isBacktracking = true;
					while (currentNode.__n6e07ce7e4251699be7cde934(this) != LayoutResult.FlowComplete) {
						currentNode = currentNode.zxp();
					}
					isBacktracking = false;
					return LayoutResult.FlowComplete;
				}
			}
		}
		if (currentNode is SourceItem d) {
			if (gtg || zlm().acap().kdb()) {
				// With gtg set, a one-character word is accepted even though it overflows.
				// Otherwise the word is split with SplitToFit and its head is laid out again.
				if (gtg && d.acjb().Length <= 1) return LayoutResult.Ok;
				if (SplitToFit(d, c)) return LayoutText(d.acjb());
				return LayoutResult.FlowComplete;
			}
		}
		return LayoutResult.FlowComplete;
	}
	/// <summary>
	/// gle() shifts the top down when positive. The indents swap sides when kec() is set. With
	/// kdg(), the first block is reduced by the top border and the last block by the bottom one,
	/// and for cfx or auj owners the sides are widened by the border's mft()/mfu() values.
	/// </summary>
	private Builder GetContentBounds() {
		Builder a = zlo().ahoh().glf();
		xp b;
		double c, d, e, f;
		eea g;
		System.Nullable<double> h = zlo().ahoh().gle();
		if (h > 0d) a = new Point(a.__n3a8f79edf35fe505aa57e45d(), a.__nb1ab0ddd16535ac2f182b8fa() + h.Value, a.__n1d3f01bb50ba048f90623211(), a.__n097ba06c1921a8d279326275() - h.Value);
		b = zlm().acap();
		c = a.__n3a8f79edf35fe505aa57e45d() + (b.kec() ? b.kcv(pyl().alsb) : b.kcw(pyl().alsb));
		d = a.__nb1ab0ddd16535ac2f182b8fa();
		e = a.__nb1ab0ddd16535ac2f182b8fa() + a.__n097ba06c1921a8d279326275();
		f = a.__n3a8f79edf35fe505aa57e45d() + a.__n1d3f01bb50ba048f90623211() - (b.kec() ? b.kcw(pyl().alsb) : b.kcv(pyl().alsb));
		if (b.kdg()) {
			g = b.kdf();
			axs k = new axs(g);
			if (zlo().gjq().__na69415ed2ddb8a992c21967e()) d += k.pnu(ka.Top);
			if (zlo().gjq().__n3a74c0cb7bbd642ddf6f77a1()) e -= k.pnu(ka.Bottom);
			if (zlm().qsx().aiwx() is cfx || zlm().qsx().aiwx() is auj) { c -= g.mft().adti(); f += g.mfu().adti(); }
		}
		return new Point(c, d, f - c, e - d);
	}
	/// <summary>
	/// Drawn only when kdw() is set. It extends up by kdk() and down by kdk() plus kdm().
	/// </summary>
	private void DrawBackground(Writer a) {
		if (!zlm().acap().kdw()) return;
		Builder g = GetContentBounds();
		double b = g.__n3a8f79edf35fe505aa57e45d();
		double c = g.__nb1ab0ddd16535ac2f182b8fa();
		double d = g.__n1d3f01bb50ba048f90623211();
		double e = g.__n097ba06c1921a8d279326275();
		c -= zlm().acap().kdk();
		e += zlm().acap().kdk() + zlm().acap().kdm();
		ScopeOptions f = zlm().acap().kdv();
		if (!f.sii()) a.__ne24d127cb398ad52be16a645(f, Layout.aihy, new Range(b, c, d, e));
	}
	/// <summary>
	/// Widths here match what drawing uses: 0 for a skipped start-of-line space, the text width for
	/// akor() fonts, the possibly stretched width from GetSpaceWidth otherwise, and marker text
	/// only at gug.
	/// </summary>
	internal double gvp(SourceItem a) {
		if (gvq(a)) {
			if (cursorX == GetLineStartX() && !isFirstLineOfPage && gux) {
				return 0d;
			}
			if (GetCurrentFont().agep().akor()) {
				return MeasureText(StringTable.ajmi(-393023703));
			}
			return GetSpaceWidth();
		}
		else if (IsFirstMarker(a)) {
			if (a == gug) {
				return MeasureText(StringTable.ajmi(-393065091));
			}
			return 0d;
		}
		else if (IsSecondMarker(a)) {
			return MeasureText(StringTable.ajmi(-393065091));
		}
		return MeasureText(a.acjb());
	}
	internal double MeasureElement(ValueCheckBase a) {
		return MeasureText(gvq(a));
	}
	/// <summary>
	/// Nodes with inner content are floats placed in layout and take no inline width.
	/// </summary>
	internal double gvt(ContextBase a) {
		if (!a.HasInner()) {
			return GetAnchoredHolder().aicr().aagx();
		}
		return 0d;
	}
	/// <summary>
	/// Adds afqh() per character before scaling. Example: width 30, afqh 0.5 and 4 characters give
	/// 32, which becomes 25.6 with a widthScale of 0.8 in IsFlowMode.
	/// </summary>
	private double MeasureText(string a) {
		ebw b = GetCurrentFont();
		double c = pyk().yiz().txv(a, b).vri();
		NodeKind d = GetCurrentKind();
		c += d.afqh() * a.Length;
		c = ScaleWidth(b, c, d);
		return c;
	}
	/// <summary>
	/// Lays out the bullet's nodes as nested content from the cursor. On BreakingChanged it moves
	/// down one line height and retries the same node. MinWidthRequired, ChartAnchorExceeded or a
	/// failed height check return false. The bullet width is the larger of its measured width and
	/// abmm(). It is stored with adlk(b), where DrawBullet, GetSpaceWidth and CommitLine read it.
	/// Example: measured 12, abmm 18, default alignment give 18, and the cursor moves to start +
	/// 18.
	/// </summary>
	private bool LayoutBullet() {
		del a = zlm().acaq();
		if (a != null) {
			isNested = true;
			double b, c;
			LayoutResult d;
			ExprBase f = currentNode;
			currentNode = a.__nf9566827d819765083ba1132().FindPreviousShape();
			c = cursorX;
			while (currentNode != null) {
				d = currentNode.__n6e07ce7e4251699be7cde934(this);
				if (d == LayoutResult.BreakingChanged) {
					if (currentSegment.wpf() && zlm().acap().kdh() != null) {
						currentSegment = ComputeLineMetrics(GetFont(zlm().acap().kdh()), false);
						if (GetLineBounds(currentSegment.wpg() + GetBottomBorderSpace()) == null) return false;
					}
					cursorY += currentSegment.wpg();
					continue;
				}
				if (d == LayoutResult.MinWidthRequired || d == LayoutResult.ChartAnchorExceeded) return false;
				currentNode = currentNode.zxp();
			}
			b = System.Math.Max(cursorX - c, a.abmm());
			switch (a.abmk()) {
			case cja.Cap:
				// Cap stores half the width and pulls the cursor back by it. Middle stores 0 and
				// returns the cursor to where the bullet started.
				indentWidth2 = b / 2d;
				cursorX -= indentWidth2;
				break;
			case cja.Middle:
				indentWidth2 = 0d;
				cursorX = c;
				break;
			default:
				indentWidth2 = b;
				if (a.abmm() > 0d) cursorX = c + b;
				break;
			}
			zlo().gjq().adlk(b);
			currentNode = f;
			isNested = false;
		}
		return true;
	}
	/// <summary>
	/// Undoes the layout shift using the stored width: back by half for Cap and the full width for
	/// Middle, or forward in a right-to-left paragraph. The bullet's nodes are then drawn with guz
	/// set for right to left. With abmm() &gt; 0 the cursor lands exactly one width past the start.
	/// Otherwise it stays where drawing ended.
	/// </summary>
	private void DrawBullet(Writer a) {
		double b;
		del c = zlm().acaq();
		if (c != null) {
			isNested = true;
			ExprBase e = currentNode;
			currentNode = c.__nf9566827d819765083ba1132().FindPreviousShape();
			b = zlo().gjq().adlk();
			switch (c.abmk()) {
			case cja.Cap:
				if (zlm().acap().kec()) cursorX += b / 2d;
				else cursorX -= b / 2d;
				break;
			case cja.Middle:
				if (zlm().acap().kec()) cursorX += b;
				else cursorX -= b;
				break;
			}
			if (zlm().acap().kec()) guz = true;
			double f = cursorX;
			while (currentNode != null) {
				currentNode.__n6e07ce7e4251699be7cde934(this, a);
				currentNode = currentNode.zxp();
			}
			if (c.abmm() > 0d) {
				cursorX = f + (guz ? -b : b);
			}
			guz = false;
			currentNode = e;
			isNested = false;
		}
	}
	internal LayoutResult gvs(SeparatorToken a) {
		// Clearing the current item keeps separators from being rewound to by GetLineEnd,
		// StartNewLine or the backtracking in Advance.
		SetCurrentItem(null);
		switch (a.aejx()) {
		case SeparatorKind.Atomic:
			return LayoutBreak();
		case SeparatorKind.AtomicEnd:
			return LayoutTab(a);
		case SeparatorKind.BreakEnd:
			return LayoutLineEnd();
		default: throw new System.InvalidOperationException();
		}
	}
	/// <summary>
	/// A space never ends a line. One that would overflow in IsJustifyMode sets guy and returns Ok
	/// with no width. A fitting space moves the cursor but is only recorded as pending, and it
	/// updates the line metrics only for akor() fonts or when rff() is set.
	/// </summary>
	private LayoutResult LayoutSpace() {
		SetCurrentItem(null);
		double a = MeasureText(StringTable.ajmi(-393023703));
		ceq b = GetLineMetrics(false);
		Point c = GetLineBounds(b.wpg() + GetBottomBorderSpace());
		if (c == null) return LayoutResult.MinWidthRequired;
		if (cursorX == GetLineStartX() && !isFirstLineOfPage && gux) return LayoutResult.Skipped;
		if (!IsJustifyMode() || a + cursorX <= c.__n3a8f79edf35fe505aa57e45d() + c.__n1d3f01bb50ba048f90623211() - GetEndIndent() + 0.001) {
			cursorX += a;
			if (GetCurrentFont().agep().akor() || pyk().yjd().rff()) currentSegment = b;
			AddPendingSpace(a);
			if (hasMaxWidth && !isNested) { double d = a + GetIndentTotal(); if (d > maxFloatBottom) maxFloatBottom = d; }
			return LayoutResult.Ok;
		}
		guy = true;
		return LayoutResult.Ok;
	}
	/// <summary>
	/// Outside backtracking the marker takes no width. While backtracking, a fitting marker
	/// replaces the previous marker's width (gtk, gtl) with its own. Only the latest marker before
	/// the break then counts, and the current item is cleared.
	/// </summary>
	private LayoutResult LayoutFirstMarker() {
		if (isBacktracking) {
			double a = lineWidthAccum;
			double b = lineSpaceAccum;
			int c = gtf;
			LayoutResult g = LayoutText(StringTable.ajmi(-393065091));
			if (g == LayoutResult.Ok) {
				double d = lineWidthAccum - a;
				double e = lineSpaceAccum - b;
				int f = gtf - c;
				cursorX -= gtk;
				gtu -= gtk;
				lineWidthUsed -= gtl;
				gtk = d;
				gtl = e;
				gtm = f;
				SetCurrentItem(null);
			}
			return g;
		}
		return LayoutResult.Ok;
	}
	/// <summary>
	/// Outside IsJustifyMode a break is ignored. Without a context it ends the line. Otherwise it
	/// tests a zero-width span: clear ends the line, and a forced break or a jump that passes the
	/// right edge (when no break is allowed or while retrying) returns BreakingChanged.
	/// </summary>
	private LayoutResult LayoutBreak() {
		if (!IsJustifyMode()) return LayoutResult.Ok;
		if (layoutContext == null) return LayoutResult.FlowComplete;
		Point a;
		ceq b = GetLineMetrics(false);
		if ((a = GetLineBounds(b.wpg() + GetBottomBorderSpace())) == null)
		{ return LayoutResult.MinWidthRequired; }
		var d = new Range(cursorX, cursorY, 0d, b.wpg());
		if (layoutContext.__n10883024ae4df1faa751db6b(ref d, out System.Nullable<double> e, out bool c)) { return LayoutResult.FlowComplete; }
		if (c)
		{ return LayoutResult.BreakingChanged; }
		if (IsJustifyMode() && !(e.Value <= a.__n3a8f79edf35fe505aa57e45d() + a.__n1d3f01bb50ba048f90623211() - GetEndIndent() + 0.001))
		{
			if (!canBreakHere || isRetrying) return LayoutResult.BreakingChanged;
		}
		return LayoutResult.FlowComplete;
	}
	private LayoutResult LayoutLineEnd() {
		// In the layout pass the token steps currentNode past itself before the line ends.
		if (passKind != LayoutMode.Header) currentNode = currentNode.zxp();
		if (!IsJustifyMode()) return LayoutResult.Ok;
		return LayoutResult.FlowComplete;
	}
	internal LayoutResult ProcessWord(SourceItem a) {
		if (gvq(a)) {
			return LayoutSpace();
		}
		if (IsFirstMarker(a)) {
			return LayoutFirstMarker();
		}
		if (IsSecondMarker(a)) {
			return LayoutText(StringTable.ajmi(-393065091));
		}
		if (a.acja()) SetCurrentItem(null);
		return LayoutText(a.acjb());
	}
	/// <summary>
	/// Keeps the longest prefix that fits between the cursor and the right edge less the end
	/// indent, never splitting a surrogate pair. Example: "abcdef" at 10 per character with 35 of
	/// room fails at 4 characters (40), so "abc" stays and "def" becomes a new node after it. With
	/// nothing fitting, gtg still keeps one character. Returns false when no split is made.
	/// </summary>
	private bool SplitToFit(SourceItem a, Point b) {
		string c = a.acjb();
		double d = b.__n3a8f79edf35fe505aa57e45d() + b.__n1d3f01bb50ba048f90623211() - GetEndIndent() - cursorX;
		int e = 1;
		for (; e <= c.Length; e++) {
			int f = char.IsHighSurrogate(c[e - 1]) ? 1 : 0;
			if (MeasureText(c.Substring(0, e + f)) > d) {
				break;
			}
			e += f;
		}
		e--;
		if (e == 0 && gtg) { e = 1; }
		if (e > 0) {
			a.qnd().iee(a, new SourceItem(c.Substring(e), true));
			a.acja(c.Substring(0, e));
			return true;
		}
		return false;
	}
	/// <summary>
	/// Used by CommitLine when a line holds only its first node. Text is cut where it exceeds the
	/// whole slice width, and the line widths become the prefix's width. Example: 30 per character
	/// in 100 keeps "abc" at 90. If even the first character does not fit, the node is kept whole.
	/// An inline holder counts its full width.
	/// </summary>
	private void ForceBreak() {
		int a;
		string c;
		double e, f;
		if (currentNode is SourceItem b) {
			c = b.acjb();
			double h = GetLineBounds(currentSegment.wpg()).__n1d3f01bb50ba048f90623211();
			e = 0d;
			for (a = 1; a <= c.Length; a++) {
				f = MeasureText(c.Substring(0, a));
				if (f > h) {
					lineWidthUsed = gtu = e;
					break;
				}
				e = f;
			}
			a--;
			if (a != 0) {
				b.qnd().iee(b, new SourceItem(c.Substring(a), true));
				b.acja(c.Substring(0, a));
			}
		} else {
			HolderBase g = GetAnchoredHolder();
			if (g != null)
			{ lineWidthUsed = gtu = g.aicr().aagx(); }
		}
		currentNode = currentNode.zxp();
		SetCurrentItem(null);
		cursorY += currentSegment.wpg();
		currentSegment = default(ceq);
	}
	/// <summary>
	/// Fails, changing only the tab list, the pending holders, gun and lastItemEndX, when the
	/// current line no longer fits vertically. cursorX is taken before cursorY moves, so the
	/// layout-pass start uses the slice of the line just finished. If a word began before guf,
	/// currentNode rewinds to it so the whole word moves down. guy is handed to gux for the new
	/// line.
	/// </summary>
	private bool StartNewLine() {
		pendingLayouts.Clear();
		lineItems = new System.Collections.Generic.List<eqo>();
		gun = null;
		lastItemEndX = 0d;
		if (GetLineBounds(currentSegment.wpg() + GetBottomBorderSpace()) == null) return false;
		isFirstLineOfPage = false;
		cursorX = GetLineStartX();
		cursorY += currentSegment.wpg();
		if (currentNode != null || zlm().acap().kdi() != null) currentSegment = default(ceq);
		if (GetCurrentItem() != null && GetCurrentItem() != guf) {
			currentNode = GetCurrentItem();
		}
		guf = currentNode;
		SetCurrentItem(null);
		lineSpaceCount = 0;
		gtu = 0d;
		lineWidthUsed = 0d;
		gux = guy;
		guy = false;
		return true;
	}
	private void CommitLine(bool a) {
		Builder b;
		// a is true when committing inside the float retry loop. In that case a line on which
		// nothing was laid out is stored with null nodes and freshly computed metrics.
		bool d = a && guf == currentNode;
		if (d) {
			currentSegment = default(ceq);
			currentSegment = GetLineMetrics(false);
		}
		ado e;
		double f, g, h;
		double j = TakePendingSpace();
		f = GetTopBorderSpace();
		// The stored bounds join the top border slice (first line only), the line slice and the
		// bottom border slice.
		b = f > 0d ? containerBox.__n3a8f79edf35fe505aa57e45d(containerBox.__nb1ab0ddd16535ac2f182b8fa(), f) : zlo().ahoh().glf();
		b = b == null ? GetLineBounds(currentSegment.wpg()) : b.__n3a8f79edf35fe505aa57e45d((Builder)GetLineBounds(currentSegment.wpg()));
		g = GetBottomBorderSpace();
		if (g > 0d) b = b.__n3a8f79edf35fe505aa57e45d((Builder)containerBox.__n3a8f79edf35fe505aa57e45d(cursorY + currentSegment.wpg(), g));
		ceq k = currentSegment;
		if (guf != null && guf == currentNode && !a) ForceBreak();
		if (!a)
		{
			if (!zlo().ahoh().gle().HasValue)
			{
				Builder i = zlo().ahoh().glf();
				zlo().ahoh().gkw(new System.Nullable<double>(i == null ? 0d : i.__n097ba06c1921a8d279326275()));
			}
		}
		zlo().ahoh().gkw(b);
		// Arguments are evaluated left to right, so GetLineEnd runs before gtu, lineWidthUsed and
		// lineSpaceCount are read. Any width it removes for a word moved to the next line is
		// therefore already gone from the stored totals.
		e = new ado(d ? null : guf, d ? null : GetLineEnd(), gtu, lineWidthUsed, lineSpaceCount, k, lineItems, guh, gun, gux);
		zlo().gjq().adlk(e);
		// A line ending in a first marker or in text ending with '-' increments
		// consecutiveHyphens. Any other line resets it, and Advance compares it with the breaker's
		// limit.
		if (e.llp is SourceItem c && (IsFirstMarker(c) || c.acjb().Length > 0 && c.acjb()[c.acjb().Length - 1] == '-')) { consecutiveHyphens++; } else { consecutiveHyphens = 0; }
		guh = false;
		// The needed width uses the line width, or the trailing spaces when the line width is 0,
		// plus the indents. pyh is cleared once a non-empty line is committed.
		h = (e.llr > 0d ? e.llr : j) + GetLineIndentTotal();
		if (h > maxLineBottom) { maxLineBottom = h; }
		if (!d) { pyh = false; }
	}
	/// <summary>
	/// With no current node, the line ends at the paragraph's last shape. When a word started on
	/// this line after its first node, the line ends before the word. If the cursor is already past
	/// the word's first node, the word's width, spaces and space count are removed from the totals.
	/// </summary>
	private ExprBase GetLineEnd()
	{
		if (currentNode == null) return zlm().__nf9566827d819765083ba1132().FindNextShape();
		if (GetCurrentItem() != null && GetCurrentItem() != guf) {
			if (currentNode != GetCurrentItem()) {
				gtu -= lineWidthAccum;
				lineWidthUsed -= lineSpaceAccum;
				lineSpaceCount -= gtf;
			}
			return GetCurrentItem().zxq();
		}
		return currentNode.zxq();
	}
	private double GetTopBorderSpace()
	{
		if (!isFirstLineOfPage || !zlm().acap().kdg()) return 0d; return new axs(zlm().acap().kdf()).pnv(ka.Top);
	}
	private bool IsLastNode()
	{
		return currentNode.zxp() == null;
	}
	/// <summary>
	/// The layout pass adds the bottom border at the paragraph's last node, and the draw pass on
	/// the last drawn line, in both cases only when kdg() is set.
	/// </summary>
	private double GetBottomBorderSpace()
	{
		if (passKind == LayoutMode.Anywhere && (currentNode == null || IsLastNode()) || passKind == LayoutMode.Header && isLastItem)
		{
			if (zlm().acap().kdg()) return new axs(zlm().acap().kdf()).pnv(ka.Bottom);
		}
		return 0d;
	}
	private ceq GetLineMetrics(bool a) {
		var b = ComputeLineMetrics(GetCurrentFont(), a);
		// With pyh, a line taller than the space left is clamped to it. Example: box top 0, height
		// 100, cursorY 90 and no border give a height of 10.
		if (pyh && containerBox.__n3a8f79edf35fe505aa57e45d(cursorY, b.wpg() + GetBottomBorderSpace()) == null) {
			b = new ceq(containerBox.__nb1ab0ddd16535ac2f182b8fa() - cursorY + containerBox.__n097ba06c1921a8d279326275() - GetBottomBorderSpace(), b.wph());
		}
		return b;
	}
	private ceq ComputeLineMetrics(ebw a, bool b) {
		// FillHeightCrop keeps a line height already set, so later items cannot change it.
		if (zlm().acap().kdn() == bmt.FillHeightCrop && currentSegment.wpg() != 0d)
		{
			return currentSegment;
		}
		return ceq.wpf(GetSpacingMetrics(zlm().acap(), a, b ? GetAnchoredHolder() : null), currentSegment);
	}
	private static ceq GetSpacingMetrics(xp a, ebw b, HolderBase c) {
		switch (a.kdn())
		{
		case bmt.FillHeightCrop:
			return ceq.wpg(new ceq(1d, 0.78), a.kdc());
		case bmt.FillHeight:
			return ceq.wph(GetMultipleMetrics(b, c, 1d), a.kdc());
		case bmt.AutoFitText:
			return GetGridMetrics(b, c, a.kdc());
		default:
			return GetMultipleMetrics(b, c, a.kde());
		}
	}
	/// <summary>
	/// Rounds the taller of the font's ageu() and the holder height up to a multiple of c. The
	/// second value places ages() midway in the extra. Example: 14 with c = 12 gives 24, and ages
	/// 11 gives 11 + 6.5 = 17.5.
	/// </summary>
	private static ceq GetGridMetrics(ebw a, HolderBase b, double c)
	{
		double d, e;
		if (b == null || a.ageu() > b.aicr().aagy())
		{
			d = a.ageu();
			e = a.ages();
		}
		else
		{
			d = e = b.aicr().aagy();
		}
		double f = c * System.Math.Ceiling(d / c);
		return new ceq(f, e + (f - e) / 2d);
	}
	/// <summary>
	/// Without a holder, the font metrics are scaled by c. Above 1, the scaled metrics are combined
	/// with the holder height. Otherwise both values use ageu(), and any excess of the holder over
	/// it is added. Example: ageu 12 and holder 20 add 8 to both.
	/// </summary>
	private static ceq GetMultipleMetrics(ebw a, HolderBase b, double c) {
		ceq h;
		if (b == null) h = ceq.wpf(new ceq(a.ageu(), a.ages()), c); else {
			double d;
			if (c > 1d) {
				double e = b.aicr().aagy();
				h = ceq.wpf(new ceq(a.ageu(), a.ages()), c);
				h = ceq.wpf(h, new ceq(e, e));
			} else {
				double f = a.ageu();
				h = ceq.wpf(new ceq(f, f), c);
				d = b.aicr().aagy() - f;
				if (d > 0d) h = new ceq(h.wpg() + d, h.wph() + d);
			}
		}
		return h;
	}
	/// <summary>
	/// Returns null when the line does not fit at cursorY, except under pyh, where it returns the
	/// rest of the box instead.
	/// </summary>
	private Point GetLineBounds(double a) {
		Point b = containerBox.__n3a8f79edf35fe505aa57e45d(cursorY, a);
		if (b == null && pyh) b = new Point(containerBox.__n3a8f79edf35fe505aa57e45d(), cursorY, containerBox.__n1d3f01bb50ba048f90623211(), containerBox.__nb1ab0ddd16535ac2f182b8fa() + containerBox.__n097ba06c1921a8d279326275() - cursorY);
		return b;
	}
	private NodeKind GetCurrentKind() {
		NodeKind a = ResolveKind();
		if (a != gvj) gvj = a;
		return gvj;
	}
	private ebw GetCurrentFont()
	{
		return GetFont(GetCurrentKind());
	}
	/// <summary>
	/// Takes the kind from the owning TreeNode, or from the nearest TreeNode along luk() and then
	/// lul() (the latter not for Atomic separators). It falls back to kdh() or the default from
	/// yjd().
	/// </summary>
	private NodeKind ResolveKind() {
		if (currentNode != null) {
			if (currentNode.qnd().Owner() is TreeNode a) {
				return a.Kind();
			}
			if (!(currentNode is ContextBase)) {
				NodeBase b = currentNode.luk();
				while (b != null) {
					if (b is TreeNode c) {
						return c.Kind();
					}
					b = b.luk();
				}
				if (!(currentNode is SeparatorToken d && d.aejx() == SeparatorKind.Atomic))
				{
					b = currentNode.lul();
					while (b != null)
					{
						if (b is TreeNode e)
						{
							return e.Kind();
						}
						b = b.lul();
					}
				}
			}
		}
		return zlm().acap().kdh() ?? pyk().yjd().rev();
	}
	private ebw GetFont(NodeKind a)
	{
		return a.afps(pyk().yje());
	}
	private bool HasVisibleContentAfter()
	{
		ExprBase a = currentNode;
		while ((a = a.zxp()) != null)
		{
			if (IsVisibleNode(a)) return true;
		}
		return false;
	}
	private static bool IsVisibleNode(ExprBase a)
	{
		// Text counts as visible unless bhy.ron accepts it. Tabs and ContextBase nodes also count.
		if (a is SourceItem b) return !bhy.ron(b.acjb());
		if (a is SeparatorToken c) return c.aejx() == SeparatorKind.AtomicEnd;
		return a is ContextBase;
	}
	/// <summary>
	/// The result is cached in the caller's nullable, so HasVisibleContentAfter runs at most once
	/// per UpdateUnderline call. Text (b true) is never trailing.
	/// </summary>
	private bool IsTrailing(ref bool? a, bool b) {
		if (a == null) {
			a = !b && !HasVisibleContentAfter();
		}
		return a.Value;
	}
	/// <summary>
	/// A change of style or of the double flag first finishes the open underline at the cursor. A
	/// new one starts only for text, visible nodes or non-trailing items, so trailing spaces do not
	/// begin an underline. At gug or at a trailing item, it is finished past the current item's
	/// width b.
	/// </summary>
	private void UpdateUnderline(Writer a, double b, bool c) {
		bool? d = null;
		var e = GetUnderline(c, out bool f, out double g);
		if (!e.Equals(pendingEnvelope) || f != pendingEnvelopeFlag) {
			if (!pendingEnvelope.aiif()) DrawUnderline(a, cursorX);
			if (!e.aiif()) { if (c || IsVisibleNode(currentNode) || !IsTrailing(ref d, c)) { BeginUnderline(); pendingEnvelope = e; pendingEnvelopeFlag = f; pendingEnvelopeOffset = g; } }
		}
		if (!pendingEnvelope.aiif()) if (currentNode == gug || IsTrailing(ref d, c)) {
			DrawUnderline(a, guz ? cursorX - b : cursorX + b);
		}
	}
	/// <summary>
	/// InnerOutside applies only to text. The offset is 0.55 times the default font's akoz() scaled
	/// to the line's wph() over akoy(). The thickness is afqa() / 8 for Triangle and / 16
	/// otherwise, and the pattern is taken from edc.agmi by the enum's value.
	/// </summary>
	private Layout GetUnderline(bool a, out bool b, out double c) {
		b = false; c = 0d;
		var d = GetCurrentKind();
		fbn e = d.afqf();
		if (e == fbn.None) return Layout.aihy;
		if (e == fbn.InnerOutside && !a) return Layout.aihy;
		b = e == fbn.DoubleWave;
		ebw f = GetFont(zlm().acap().kdh() ?? pyk().yjd().rev());
		double g = f.agep().akoz() * currentSegment.wph() / f.agep().akoy();
		c = 0.55 * g;
		return new Layout(d.afqe(), d.afqa() / (e == fbn.Triangle ? 8 : 16), lf.Flat, ajo.Miter, 10d, edc.agmi[(int)e]);
	}
	private void BeginUnderline() {
		pendingEnvelopeStartX = cursorX; pendingEnvelopeBaseY = GetBaselineY();
	}
	/// <summary>
	/// The double case draws two lines, aiie() above and below the offset baseline. The pending
	/// style is then cleared, so the next item starts fresh.
	/// </summary>
	private void DrawUnderline(Writer a, double b) {
		double c = pendingEnvelopeBaseY;
		c += pendingEnvelopeOffset;
		if (pendingEnvelopeFlag) {
			a.__ne24d127cb398ad52be16a645(pendingEnvelope, new beq(pendingEnvelopeStartX, c - pendingEnvelope.aiie()), new beq(b, c - pendingEnvelope.aiie()));
			a.__ne24d127cb398ad52be16a645(pendingEnvelope, new beq(pendingEnvelopeStartX, c + pendingEnvelope.aiie()), new beq(b, c + pendingEnvelope.aiie()));
		} else {
			a.__ne24d127cb398ad52be16a645(pendingEnvelope, new beq(pendingEnvelopeStartX, c), new beq(b, c));
		}
		pendingEnvelope = Layout.aihy;
		pendingEnvelopeFlag = false;
		pendingEnvelopeOffset = 0d;
	}
	/// <summary>
	/// Holders are created once per ContextBase, sized to the box, and cached in savedLayoutState,
	/// which the layout and draw passes share. Non-ContextBase nodes and nodes with inner content
	/// get null.
	/// </summary>
	private HolderBase GetAnchoredHolder() {
		if (!(currentNode is ContextBase a) || a.HasInner()) {
			return null;
		}
		HolderBase b = null;
		if (savedLayoutState == null) savedLayoutState = new System.Collections.Generic.Dictionary<ContextBase, HolderBase>();
		else savedLayoutState.TryGetValue(a, out b);
		if (b == null) savedLayoutState.Add(a, b = HolderBase.aibt(a, pyk(), pyl(), zlo().gjq().apbn, new Range(0d, 0d, containerBox.__n1d3f01bb50ba048f90623211(), containerBox.__n097ba06c1921a8d279326275()), hasMaxWidth));
		return b;
	}
	/// <summary>
	/// Until maxFloatBottom is first set, a first line counts its full indents plus the bullet
	/// width. After that, only the base kcw() and kcv() indents count.
	/// </summary>
	private double GetIndentTotal()
	{
		if (isFirstLineOfPage && maxFloatBottom == 0d)
		{
			return GetStartIndent() + GetEndIndent() + indentWidth2;
		}
		return zlm().acap().kcw(pyl().alsb) + zlm().acap().kcv(pyl().alsb);
	}
	private double GetLineIndentTotal()
	{
		return GetStartIndent() + GetEndIndent() + (isFirstLineOfPage ? indentWidth2 : 0d);
	}
	/// <summary>
	/// Separator-like nodes add a single string-table entry, and only when the previous piece was
	/// text, so runs collapse to one. Past 254 characters, the text keeps its first 251 characters
	/// plus a string-table suffix, and collection stops, including for any later call sharing the
	/// state.
	/// </summary>
	private void AppendText(NodeLink a, ref TextState b)
	{
		for (ExprBase c = a.FindPreviousShape(); c != null; c = c.zxp())
		{
			if (!b.gxd && (IsSpaceItem(c) || IsTabOrLiteral(c) || IsAtomicSeparator(c)))
			{
				b.gxf = string.Concat(b.gxf, StringTable.ajmi(-393023703));
				b.gxd = true;
			}
			else if (c is SourceItem d)
			{
				b.gxf = string.Concat(b.gxf, d.acjb());
				b.gxd = false;
			}
			else if (c is ValueCheckBase e)
			{
				b.gxf = string.Concat(b.gxf, gvq(e));
				b.gxd = false;
			}
			if (b.gxf.Length > 254)
			{
				b.gxf = string.Concat(b.gxf.Remove(251), StringTable.ajmi(-393162358));
				return;
			}
		}
	}
	private sealed partial class ItemInfo {
		public ItemInfo(efy a, double b, ExprBase c) {
			Kind = a;
			Width = b;
			Node = c;
		}
	}
	private sealed partial class LineGroup {
		/// <summary>
		/// The flag is the direction chosen by GroupByDirection. gxy() is what later decides
		/// whether the group is drawn right to left.
		/// </summary>
		public LineGroup(bool a) {
			startsNewLine = a;
		}
	}
}
