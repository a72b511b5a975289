/*
 * Inserts soft hyphens into a line of content using a culture-specific hyphenator. Hyphenate walks
 * content elements while Matches accepts this instance, and TryAppendWord and AppendSpecial add
 * their text to a shared buffer during that walk, recording where each word item starts and the
 * line's single culture. If hyphenation is enabled, existing soft hyphens are taken out of the
 * text, the hyphenator finds break positions, and those positions are mapped back to the full
 * text. New soft hyphens are then written into both the buffer and the matching OutlineItem names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using External.Rendering.DocumentObjectModel;

internal sealed class SoftHyphenator
{
	private readonly Func<CultureInfo, Hyphenator> _hyphenatorFactory;
	/// <summary>
	/// Per-culture cache filled lazily by GetHyphenator, and null when no factory was given.
	/// </summary>
	private readonly Dictionary<CultureInfo, Hyphenator> _hyphenators;

	private readonly StringBuilder _text = new StringBuilder();
	/// <summary>
	/// Start offset of each word item in _text, ascending because items are appended in order.
	/// </summary>
	private readonly List<KeyValuePair<int, OutlineItem>> _items = new List<KeyValuePair<int, OutlineItem>>();

	private readonly List<int> _hyphenPositions;
	private readonly List<int> _removedPositions;

	private readonly double _minimumWidth;
	private readonly double _maximumWidth;
	private readonly bool _requireLowerCase;

	/// <summary>
	/// Set only while Hyphenate walks the elements, which TryAppendWord and AppendSpecial rely on.
	/// </summary>
	private IPdfVisitor _visitor;
	/// <summary>
	/// Null when the line mixes cultures or its first element has no FormattedText, which disables
	/// hyphenation.
	/// </summary>
	private CultureInfo _culture;

	public SoftHyphenator(Func<CultureInfo, Hyphenator> hyphenatorFactory, int minimumWidth, double maximumWidth, bool requireLowerCase)
	{
		_hyphenatorFactory = hyphenatorFactory;

		if (_hyphenatorFactory != null)
		{
			_hyphenators = new();
			_hyphenPositions = new();
			_removedPositions = new();
		}

		_minimumWidth = minimumWidth;
		_maximumWidth = maximumWidth;
		_requireLowerCase = requireLowerCase;
	}

	/// <summary>
	/// Leaves the factory null, so IsEnabled is false and the position lists are never allocated.
	/// </summary>
	public SoftHyphenator()
		=> _maximumWidth = 0x12;

	private static readonly Regex WordPattern = new(@"\u00AD", RegexOptions.None);

	private static readonly char[] HyphenChars = { '-', '\u00AD' };

	private static readonly char[] AllHyphenChars = { '-', '\u00AD', '\u2011' };

	public double GetMinimumWidth()
		=> _minimumWidth;

	public double GetMaximumWidth()
		=> _maximumWidth;

	private bool IsEnabled()
		=> _hyphenatorFactory != null;

	public bool Hyphenate(ContentElement2 element, IPdfVisitor visitor, bool skipHyphenation)
	{
		_visitor = visitor;

		// Visit the specified line.
		_text.Length = 0;
		_items.Clear();
		_culture = null;

		for (; element != null && element.Matches(this); element = element.afaq())
			;

		_visitor = null;

		if (IsEnabled() && !skipHyphenation)
		{
			_removedPositions!.Clear();

			var text = _text.ToString();
			// Every existing soft hyphen is dropped from the text passed to the hyphenator, and its
			// index is recorded so positions can be mapped back to the full text.
			text = WordPattern.Replace(text, (Match match) =>
			{
				_removedPositions.Add(match.Index);
				return string.Empty;
			});

			var culture = _culture;

			if (GetHyphenator(culture) is { } hyphenator)
			{
				// Text without lowercase letters is skipped when required.
				if (!_requireLowerCase || text.Any(char.IsLower))
				{
					if (_items.Count > 0)
					{
						_hyphenPositions!.Clear();
						hyphenator.__n8fa465e8aca81d38239fd9a1(text, _hyphenPositions);

						ShiftPositions(_hyphenPositions, _removedPositions!);

						// Positions are handled from last to first, so inserting into _text never
						// moves positions still waiting to be handled.
						var itemIndex = _items.Count - 1;
						var entry = _items[itemIndex];

						// Add hyphens based upon the matched positions.
						for (var i = _hyphenPositions.Count - 1; i >= 0; i--)
						{
							var index = _hyphenPositions[i];
							if (IsNearHyphen(index))
								continue;

							_text.Insert(index, '\u00AD');

							// Steps back to the last item starting at or before index, for example
							// item starts [0,5] and index 3 selects the item at 0.
							while (index < entry.Key && itemIndex > 0)
								entry = _items[--itemIndex];

							var offset = index - entry.Key;
							OutlineItem item;

							// Positions falling outside the item name, such as text from
							// AppendSpecial, change only the buffer.
							if (offset >= 0 && offset < (item = entry.Value).GetName().Length)
								InsertSoftHyphen(item, offset);
						}
					}
				}
			}
		}

		// Reports whether the line ends up holding a hyphen or soft hyphen, whether or not
		// hyphenation ran.
		return _text.ToString().IndexOfAny(HyphenChars) >= 0;
	}

	/// <summary>
	/// Moves every position right by one, then moves positions at or after each removed soft hyphen
	/// one further. For example, [3,7] with removed [5] becomes [4,8], then [4,9].
	/// </summary>
	private static void ShiftPositions(List<int> positions, List<int> removedPositions)
	{
		for (var i = 0; i < positions.Count; i++)
			++positions[i];

		var start = 0;

		for (var i = 0; i < removedPositions.Count; i++)
			ShiftPositions(positions, removedPositions[i], ref start);
	}

	private static void ShiftPositions(List<int> positions, int removedPosition, ref int start)
	{
		for (var i = start; i < positions.Count; i++)
		{
			var index = positions[i];

			if (index >= removedPosition)
				positions[i] = index + 1;
			else
				start = i;
		}
	}

	/// <summary>
	/// A null factory result is cached too, so the factory runs once per culture.
	/// </summary>
	private Hyphenator GetHyphenator(CultureInfo culture)
	{
		if (culture == null)
			return null;

		if (!_hyphenators.TryGetValue(culture, out var hyphenator))
			_hyphenators.Add(culture, hyphenator = _hyphenatorFactory.Invoke(culture));

		return hyphenator;
	}

	/// <summary>
	/// Rejects a break on or next to a hyphen, soft hyphen or non-breaking hyphen, checking
	/// neighbours only when index &gt; 1 and index &lt; Length - 2.
	/// </summary>
	private bool IsNearHyphen(int index)
	{
		if (Array.IndexOf(AllHyphenChars, _text[index]) >= 0)
			return true;

		if (index > 1 && Array.IndexOf(AllHyphenChars, _text[index - 1]) >= 0)
			return true;

		if (index < _text.Length - 2 && Array.IndexOf(AllHyphenChars, _text[index + 1]) >= 0)
			return true;

		return false;
	}

	/// <summary>
	/// Offsets 0 and name length add an empty item beside the item. Other offsets split the name
	/// into head, an empty item and a tail item.
	/// </summary>
	private static void InsertSoftHyphen(OutlineItem item, int offset)
	{
		if (offset == 0)
		{
			item.sbc().acuj(item, new OutlineItem("", false, item.GetDocument() == null ? null : SpanHelper.pvr(item.GetDocument())));
			return;
		}

		if (offset == item.GetName().Length)
		{
			item.sbc().acuh(item, new OutlineItem("", false, item.GetDocument() == null ? null : SpanHelper.pvs(item.GetDocument())));
			return;
		}

		var head = item.GetName().Substring(0, offset);
		var tail = item.GetName().Substring(offset);

		item.SetName(head);

		var hyphenItem = new OutlineItem("", false, item.GetDocument() == null ? null : SpanHelper.pvr(SpanHelper.pvq(item.GetDocument(), offset)));
		item.sbc().acuh(item, hyphenItem);

		item.sbc().acuh(hyphenItem, new OutlineItem(tail, false, item.GetDocument() == null ? null : SpanHelper.pvq(item.GetDocument(), offset)));

		item.abgy(item.GetDocument()?.__n0062e1823bdcebbf706907fa(0, offset));
	}

	/// <summary>
	/// Records the item's start offset before appending, so offsets match the positions Hyphenate
	/// maps back.
	/// </summary>
	internal bool TryAppendWord(OutlineItem item)
	{
		if (_text.Length > 0 && item.IsOpen())
			return false;

		if (_visitor!.onx(item))
			return false;

		UpdateCulture(item);
		_items!.Add(new KeyValuePair<int, OutlineItem>(_text.Length, item));

		var text = item.GetName();
		_text.Append(text);

		return true;
	}

	/// <summary>
	/// Not added to _items, so its text is counted in positions but never receives a soft hyphen.
	/// </summary>
	internal bool AppendSpecial(SpecialRun run)
	{
		var text = _visitor!.ons(run);
		UpdateCulture(run);

		_text.Append(text);
		return true;
	}

	internal static bool IsBreakable(BreakOpportunity opportunity)
		=> opportunity.ynk();

	/// <summary>
	/// The first element sets the culture, and any element with a different culture instance clears
	/// it for the rest of the line.
	/// </summary>
	private void UpdateCulture(ContentElement2 element)
	{
		if (_text.Length == 0)
		{
			_culture = GetCulture(element);
		}
		else
		{
			if (!ReferenceEquals(GetCulture(element), _culture))
				_culture = null;
		}
	}

	private static CultureInfo GetCulture(ContentElement2 element)
	{
		if (element.sbc().anxz() is not FormattedText formattedText)
			return null;

		return formattedText.Font.bege();
	}
}
