/*
 * Converts a list of positioned text runs into per-run text and direction settings for building
 * document paragraphs. The constructor picks one of two paths. If no font-less run holds
 * right-to-left text, each run keeps its own text and records the gap to the next run. Otherwise,
 * mark-only and zero-width right-to-left runs are attached to a neighbour, and the remaining runs
 * become bidi items that BidiHelper reorders. The runs are then re-added in the new order with
 * reversed or mirrored text. Callers then read the per-run RunInfo through GetRunText,
 * TryGetIndent and the two Apply*Direction methods.
 */
using System.Collections.Generic;

using GemBox.Document;

internal sealed class BidiLayoutMap
{
	private readonly PdfPage page;
	private readonly bool isRightToLeft;
	/// <summary>
	/// Per-run results in the order they were mapped; on the right-to-left path that is the
	/// reordered order, not the input order.
	/// </summary>
	private readonly OrderedRunMap<FloatingTextBoxBuilder.PositionedRun, RunInfo> runs = new OrderedRunMap<FloatingTextBoxBuilder.PositionedRun, RunInfo>(null);
	/// <summary>
	/// Caches each run's shape text, because the detection, classification and mapping steps all
	/// ask for the same run's text repeatedly.
	/// </summary>
	private readonly Dictionary<FloatingTextBoxBuilder.PositionedRun, string> textCache = new Dictionary<FloatingTextBoxBuilder.PositionedRun, string>();

	/// <summary>
	/// The page is kept only as the scaling context for ShapeGeometry3.ScaleByFactor. isRightToLeft
	/// stays false on the left-to-right path and is otherwise the majority result from
	/// BuildBidiItems.
	/// </summary>
	public BidiLayoutMap(PdfPage rtlContext, List<FloatingTextBoxBuilder.PositionedRun> textElements)
	{
		page = rtlContext;
		if (HasRightToLeftText(textElements))
		{
			isRightToLeft = MapRightToLeft(textElements);
		}
		else
		{
			MapLeftToRight(textElements);
		}
	}

	public int GetRunCount()
	{
		return runs.Count;
	}

	public FloatingTextBoxBuilder.PositionedRun GetRun(int i)
	{
		return runs.awdy(i);
	}

	/// <summary>
	/// The indent is the scaled difference between the aial() values of owner and parent, e.g. 120
	/// - 100 gives ScaleByFactor(20).
	/// </summary>
	public void ApplyIndent(Paragraph paragraph, BoundingBox2 odgOwner, BoundingBox2 odgParent)
	{
		double indent = ShapeGeometry3.ScaleByFactor(odgOwner.aial() - odgParent.aial(), page);
		// A right-to-left paragraph gets the indent on the right, right alignment and a
		// right-to-left paragraph mark; otherwise only the left indentation is set.
		if (isRightToLeft)
		{
			paragraph.ParagraphFormat.RightToLeft = true;
			paragraph.ParagraphFormat.Alignment = HorizontalAlignment.Right;
			paragraph.ParagraphFormat.RightIndentation = indent;
			paragraph.CharacterFormatForParagraphMark.RightToLeft = true;
			return;
		}
		paragraph.ParagraphFormat.LeftIndentation = indent;
	}

	public string GetRunText(FloatingTextBoxBuilder.PositionedRun k)
	{
		return runs[k].Value.GetText();
	}

	/// <summary>
	/// Returns whether a gap was recorded after this run; spaceAfter is the scaled gap, or 0 when
	/// none was set.
	/// </summary>
	public bool TryGetIndent(FloatingTextBoxBuilder.PositionedRun key, out double spaceAfter)
	{
		RunInfo value = runs[key].Value;
		spaceAfter = value.GetIndent();
		return value.GetHasPairing();
	}

	public void ApplyRunDirection(FloatingTextBoxBuilder.PositionedRun key, CharacterFormat cf)
	{
		cf.RightToLeft = runs[key].Value.GetRightToLeft();
	}

	/// <summary>
	/// Uses the keep-together flag, which MapRightToLeft copies from IsReversed of the gap item
	/// that follows the run.
	/// </summary>
	public void ApplyMarkDirection(FloatingTextBoxBuilder.PositionedRun key, CharacterFormat cf)
	{
		cf.RightToLeft = runs[key].Value.GetKeepTogether();
	}

	/// <summary>
	/// Runs with a font link are skipped; only their absence of a link makes the text count.
	/// </summary>
	private bool HasRightToLeftText(List<FloatingTextBoxBuilder.PositionedRun> textElements)
	{
		foreach (FloatingTextBoxBuilder.PositionedRun item in textElements)
		{
			ElementLink link;
			if (!item.TryGetFont(out link) && BidiHelper.ContainsRightToLeft(GetElementText(item)))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Every input run gets an entry, in input order. Runs with a font link get an empty RunInfo
	/// whose text is null.
	/// </summary>
	private void MapLeftToRight(List<FloatingTextBoxBuilder.PositionedRun> textElements)
	{
		for (int i = 0; i < textElements.Count; i++)
		{
			FloatingTextBoxBuilder.PositionedRun element = textElements[i];
			RunInfo mappedResult = new RunInfo();
			ElementLink link;
			if (!element.TryGetFont(out link))
			{
				mappedResult.SetText(GetElementText(element));
				// The next element is taken as is, even if it has a font link, so the gap may be
				// measured to such a run.
				FloatingTextBoxBuilder.PositionedRun next = ((i < textElements.Count - 1) ? textElements[i + 1] : null);
				if (next != null && TryGetGap(element, next, out var gap))
				{
					mappedResult.SetHasPairing(true);
					mappedResult.SetIndent(gap);
				}
			}
			runs.Add(new KeyValuePair<FloatingTextBoxBuilder.PositionedRun, RunInfo>(element, mappedResult));
		}
	}

	/// <summary>
	/// Gap items in the reordered list have no start run and attach their indent to the RunInfo
	/// added just before them. An item with inner runs leaves current on its last inner run, so a
	/// following gap lands there.
	/// </summary>
	private bool MapRightToLeft(List<FloatingTextBoxBuilder.PositionedRun> textElements)
	{
		Dictionary<FloatingTextBoxBuilder.PositionedRun, List<FloatingTextBoxBuilder.PositionedRun>> odgElementsOnRight;
		Dictionary<FloatingTextBoxBuilder.PositionedRun, FloatingTextBoxBuilder.PositionedRun> mappedElements = MapAttachedElements(textElements, out odgElementsOnRight);
		// Attached elements are left out of the bidi items and come back as InnerRuns of the run
		// they were attached to.
		List<BidiHelper.BidiItem> list = BuildBidiItems(textElements, mappedElements, odgElementsOnRight, out var result);
		RunInfo current = null;
		foreach (RunPair item in list)
		{
			if (item.GetStartRun() == null)
			{
				current.SetHasPairing(true);
				// Same measure as TryGetGap: the anchor's aial() minus the end run's aian(),
				// scaled for the page.
				current.SetIndent(ShapeGeometry3.ScaleByFactor(item.GetAnchorRun().GetBounds().aial() - item.GetEndRun()
					.GetBounds()
					.aian(), page));
				current.SetKeepTogether(item.IsReversed());
			}
			else
			{
				// The main run may be mirrored, and its inner attached runs are added right after
				// it and are never mirrored.
				current = AddRightToLeftRun(item.GetStartRun(), item.NeedsMirroring(), item.IsReversed());
				if (item.InnerRuns != null)
				{
					foreach (FloatingTextBoxBuilder.PositionedRun innerRun in item.InnerRuns)
					{
						current = AddRightToLeftRun(innerRun, isOdgRightPaired: false, item.IsReversed());
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The gap is the following run's aial() minus this run's aian(), scaled. Only gaps above 0.5
	/// count, so a scaled value of 0.3 records no pairing.
	/// </summary>
	private bool TryGetGap(FloatingTextBoxBuilder.PositionedRun textElement, FloatingTextBoxBuilder.PositionedRun odgElement, out double gap)
	{
		gap = ShapeGeometry3.ScaleByFactor(odgElement.GetBounds().aial() - textElement.GetBounds().aian(), page);
		return gap > 0.5;
	}

	/// <summary>
	/// The run's RightToLeft flag takes the item's reversed state. Only font-less runs get text,
	/// first reversed if the shape's first non-empty run starts right-to-left. The text is then
	/// mirrored for paired runs, or passed through ApplyBidi.
	/// </summary>
	private RunInfo AddRightToLeftRun(FloatingTextBoxBuilder.PositionedRun key, bool isOdgRightPaired, bool isInsideRightTable)
	{
		RunInfo runInfo = new RunInfo();
		runInfo.SetRightToLeft(isInsideRightTable);
		ElementLink link;
		if (!key.TryGetFont(out link))
		{
			string text = GetElementText(key);
			if (StartsWithRightToLeft(key.GetShape()))
			{
				text = TextBidi.ReverseSegment(text);
			}
			runInfo.SetText(isOdgRightPaired ? BidiHelper.MirrorText(text) : BidiHelper.ApplyBidi(text, HasDescendingRightToLeftRuns(key.GetShape())));
		}
		runs.Add(new KeyValuePair<FloatingTextBoxBuilder.PositionedRun, RunInfo>(key, runInfo));
		return runInfo;
	}

	/// <summary>
	/// Attaches each font-less run that is marks only or zero-width right-to-left to the closer of
	/// its nearest non-blank neighbours. It returns element→target and fills target→attached list.
	/// Both dictionaries stay null when nothing attaches, and callers null-check them.
	/// </summary>
	private Dictionary<FloatingTextBoxBuilder.PositionedRun, FloatingTextBoxBuilder.PositionedRun> MapAttachedElements(List<FloatingTextBoxBuilder.PositionedRun> textElements, out Dictionary<FloatingTextBoxBuilder.PositionedRun, List<FloatingTextBoxBuilder.PositionedRun>> odgElementsOnRight)
	{
		Dictionary<FloatingTextBoxBuilder.PositionedRun, FloatingTextBoxBuilder.PositionedRun> dictionary = null;
		odgElementsOnRight = null;
		for (int i = 0; i < textElements.Count; i++)
		{
			FloatingTextBoxBuilder.PositionedRun element = textElements[i];
			ElementLink link;
			if (element.TryGetFont(out link) || (!IsMarksOnly(element) && !IsZeroWidthRightToLeft(element)))
			{
				continue;
			}
			// The horizontal midpoint of the element, measured against each candidate's
			// aial()..aian() span.
			double center = (element.GetBounds().aial() + element.GetBounds().aian()) / 2.0;
			FloatingTextBoxBuilder.PositionedRun closest = null;
			double closestDistance = 0.0;
			foreach (FloatingTextBoxBuilder.PositionedRun neighbour in new FloatingTextBoxBuilder.PositionedRun[2]
			   {
					FindNonBlank(textElements, i, -1),
					FindNonBlank(textElements, i, 1)
			   })
			{
				FloatingTextBoxBuilder.PositionedRun candidate = neighbour;
				// A neighbour that was itself attached earlier is replaced by its target, so
				// chains of marks all end on the same base run.
				if (candidate != null && dictionary != null && dictionary.TryGetValue(candidate, out var value))
				{
					candidate = value;
				}
				if (candidate == null || candidate.TryGetFont(out link) || IsMarksOnly(candidate))
				{
					continue;
				}
				BoundingBox2 bounds = candidate.GetBounds();
				double distance = 0.0;
				// The distance is 0 when the center lies inside the candidate span. For example, a
				// center of 105 against a span of 110..130 gives 5.
				if (center < bounds.aial())
				{
					distance = bounds.aial() - center;
				}
				else if (center > bounds.aian())
				{
					distance = center - bounds.aian();
				}
				// A candidate counts only when the distance is under its own width. In the
				// example, 5 < 20 accepts it; the nearer of the two neighbours wins.
				if (distance < bounds.aian() - bounds.aial())
				{
					if (closest == null || distance < closestDistance)
					{
						closest = candidate;
						closestDistance = distance;
					}
				}
			}
			if (closest == null)
			{
				continue;
			}
			if (dictionary == null)
			{
				dictionary = new Dictionary<FloatingTextBoxBuilder.PositionedRun, FloatingTextBoxBuilder.PositionedRun>();
			}
			dictionary.Add(element, closest);
			if (odgElementsOnRight == null)
			{
				odgElementsOnRight = new Dictionary<FloatingTextBoxBuilder.PositionedRun, List<FloatingTextBoxBuilder.PositionedRun>>();
			}
			if (!odgElementsOnRight.TryGetValue(closest, out var attached))
			{
				odgElementsOnRight.Add(closest, attached = new List<FloatingTextBoxBuilder.PositionedRun>());
			}
			attached.Add(element);
		}
		return dictionary;
	}

	/// <summary>
	/// Builds one item per unattached run, plus a neutral gap item after each font-less run that
	/// has a gap above 0.5 to the next unattached run. It then hands the list to ReorderRuns.
	/// </summary>
	private List<BidiHelper.BidiItem> BuildBidiItems(List<FloatingTextBoxBuilder.PositionedRun> textElements, Dictionary<FloatingTextBoxBuilder.PositionedRun, FloatingTextBoxBuilder.PositionedRun> mappedElements, Dictionary<FloatingTextBoxBuilder.PositionedRun, List<FloatingTextBoxBuilder.PositionedRun>> odgElementsOnRight, out bool result)
	{
		FloatingTextBoxBuilder.PositionedRun element;
		List<BidiHelper.BidiItem> list = new List<BidiHelper.BidiItem>();
		int letters = 0;
		int allChars = 0;
		for (int i = 0; i < textElements.Count; i++)
		{
			element = textElements[i];
			if (mappedElements != null && mappedElements.ContainsKey(element))
			{
				continue;
			}
			ElementLink link;
			bool hasFont = element.TryGetFont(out link);
			RunPair item = new RunPair();
			item.SetStartRun(element);
			List<FloatingTextBoxBuilder.PositionedRun> value;
			FloatingTextBoxBuilder.PositionedRun next;
			if (odgElementsOnRight != null && odgElementsOnRight.TryGetValue(element, out value))
			{
				item.InnerRuns = value;
			}
			list.Add(item);
			// Font-linked runs are forced left-to-right and add only their glyph count to
			// allChars, which lowers the letter share.
			if (hasFont)
			{
				item.SetDirection(BidiHelper.BidiDirection.LeftToRight);
				allChars += element.GetShape().cyaj().Count;
			}
			else
			{
				item.SetDirection(BidiHelper.GetParagraphDirection(GetElementText(element), out var lettersCount, out var allCharsCount));
				letters += lettersCount;
				allChars += allCharsCount;
			}
			next = FindNextUnmapped(textElements, i, mappedElements);
			if (next != null && !hasFont && TryGetGap(element, next, out _))
			{
				RunPair pair = new RunPair();
				pair.SetEndRun(element);
				pair.SetAnchorRun(next);
				pair.SetDirection(BidiHelper.BidiDirection.Neutral);
				list.Add(pair);
			}
		}
		// The paragraph is right-to-left only when letters reach allChars. For example, 3 letters
		// out of 5 characters gives false, and 0 letters gives false even for empty input.
		result = letters > 0 && letters >= allChars;
		BidiHelper.ReorderRuns(list, result);
		return list;
	}

	/// <summary>
	/// Walks from i in the step direction (-1 or 1) and returns the first non-blank run, or null at
	/// either end of the list.
	/// </summary>
	private static FloatingTextBoxBuilder.PositionedRun FindNonBlank(List<FloatingTextBoxBuilder.PositionedRun> textElements, int i, int step)
	{
		for (int j = i + step; j >= 0 && j < textElements.Count; j += step)
		{
			if (!textElements[j].IsBlank())
			{
				return textElements[j];
			}
		}
		return null;
	}

	private static FloatingTextBoxBuilder.PositionedRun FindNextUnmapped(List<FloatingTextBoxBuilder.PositionedRun> textElements, int i, Dictionary<FloatingTextBoxBuilder.PositionedRun, FloatingTextBoxBuilder.PositionedRun> mappedElements)
	{
		for (int j = i + 1; j < textElements.Count; j++)
		{
			if (mappedElements == null || !mappedElements.ContainsKey(textElements[j]))
			{
				return textElements[j];
			}
		}
		return null;
	}

	/// <summary>
	/// Empty text returns false. Otherwise every character must classify as NonspacingMark or
	/// BoundaryNeutral.
	/// </summary>
	private bool IsMarksOnly(FloatingTextBoxBuilder.PositionedRun textElement)
	{
		string text = GetElementText(textElement);
		if (text.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < text.Length; i++)
		{
			BidiClass bidiClass = BidiClassifier.babj(text, i);
			if (bidiClass != BidiClass.NonspacingMark && bidiClass != BidiClass.BoundaryNeutral)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Only runs with width aian() - aial() at or below 0 are checked for right-to-left text.
	/// </summary>
	private bool IsZeroWidthRightToLeft(FloatingTextBoxBuilder.PositionedRun textElement)
	{
		if (textElement.GetBounds().aian() - textElement.GetBounds().aial() <= 0.0)
		{
			return BidiHelper.ContainsRightToLeft(GetElementText(textElement));
		}
		return false;
	}

	private string GetElementText(FloatingTextBoxBuilder.PositionedRun textElement)
	{
		if (!textCache.TryGetValue(textElement, out var value))
		{
			textCache.Add(textElement, value = textElement.GetShape().ToString());
		}
		return value;
	}

	/// <summary>
	/// Only the first character of the first non-empty layout run decides, through
	/// BidiClassifier.babe.
	/// </summary>
	private static bool StartsWithRightToLeft(ContainerItem span)
	{
		using (TextGlyphCollection.RunEnumerator enumerator = span.cyaj().bldg())
		{
			while (enumerator.MoveNext())
			{
				string text = enumerator.Current.Text;
				if (!string.IsNullOrEmpty(text))
				{
					return BidiClassifier.babe(text, 0);
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Records bflx() of the first and last layout runs whose first character passes babe. For
	/// example, 200 then 50 returns true. With no such runs it returns false.
	/// </summary>
	private static bool HasDescendingRightToLeftRuns(ContainerItem span)
	{
		double first = double.NaN;
		double last = double.NaN;
		using (TextGlyphCollection.RunEnumerator enumerator = span.cyaj().bldg())
		{
			while (enumerator.MoveNext())
			{
				TextLayoutRun current = enumerator.Current;
				string text = current.Text;
				if (!string.IsNullOrEmpty(text) && BidiClassifier.babe(text, 0))
				{
					double position = current.ResolveBounds().bflx();
					if (double.IsNaN(first))
					{
						first = position;
					}
					last = position;
				}
			}
		}
		if (!double.IsNaN(first))
		{
			return first > last;
		}
		return false;
	}

	/// <summary>
	/// Mapping result per run: the text to emit, the direction flag, the gap indent with its
	/// presence flag, and the keep-together flag.
	/// </summary>
	private sealed class RunInfo
	{
		private string text;
		private bool rightToLeft;
		private bool hasPairing;
		private double indent;
		private bool keepTogether;

		public string GetText()
		{
			return text;
		}

		public void SetText(string value)
		{
			text = value;
		}

		public bool GetRightToLeft()
		{
			return rightToLeft;
		}

		public void SetRightToLeft(bool value)
		{
			rightToLeft = value;
		}

		public bool GetHasPairing()
		{
			return hasPairing;
		}

		public void SetHasPairing(bool value)
		{
			hasPairing = value;
		}

		public double GetIndent()
		{
			return indent;
		}

		public void SetIndent(double value)
		{
			indent = value;
		}

		public bool GetKeepTogether()
		{
			return keepTogether;
		}

		public void SetKeepTogether(bool value)
		{
			keepTogether = value;
		}
	}

	/// <summary>
	/// A bidi item is either a content run (start run plus attached inner runs) or a gap marker
	/// (end run and anchor run, no start run).
	/// </summary>
	private sealed class RunPair : BidiHelper.BidiItem
	{
		private FloatingTextBoxBuilder.PositionedRun startRun;
		private FloatingTextBoxBuilder.PositionedRun endRun;
		private FloatingTextBoxBuilder.PositionedRun anchorRun;

		public List<FloatingTextBoxBuilder.PositionedRun> InnerRuns { get; set; }

		public FloatingTextBoxBuilder.PositionedRun GetStartRun()
		{
			return startRun;
		}

		public void SetStartRun(FloatingTextBoxBuilder.PositionedRun value)
		{
			startRun = value;
		}

		public FloatingTextBoxBuilder.PositionedRun GetEndRun()
		{
			return endRun;
		}

		public void SetEndRun(FloatingTextBoxBuilder.PositionedRun value)
		{
			endRun = value;
		}

		public FloatingTextBoxBuilder.PositionedRun GetAnchorRun()
		{
			return anchorRun;
		}

		public void SetAnchorRun(FloatingTextBoxBuilder.PositionedRun value)
		{
			anchorRun = value;
		}
	}
}
