/*
 * Turns a page's grouped text items into a plain string, with one annotation per character, in
 * either content order or reading order. Layout builds Line objects from the element groups, each
 * holding Atoms that pair the item's page bounds with a size measured in one fixed font. It then
 * averages the ratio of those bounds to the measured sizes to get scales, groups lines that
 * overlap vertically, and writes each group's atoms. Spaces come from horizontal gaps, and line
 * breaks, hyphen joins or spaces go between groups. Cursor fields such as lastRight, textPosition
 * and lastBottom are shared across atoms and groups, so the helpers rely on Layout's call order.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Linq;
using System;

/// <summary>
/// Working positions live in fields, so WriteGroups and its helpers share them without passing
/// arguments.
/// </summary>
internal sealed class LineWrapper
{
  private readonly IEnumerable<ElementTreeBuilder.ElementGroup> groups;
  private readonly LayoutOptions options;
  private readonly AffineTransform2 pageTransform, contentTransform;
  private readonly FontMetrics2 fontMetrics;
  private readonly CharIndexMap charMap;

  /// <summary>
  /// Every append goes through output, which points at either mainBuffer or reverseBuffer;
  /// reverseBuffer is created in WriteGroups, before any method that switches to it runs.
  /// </summary>
  private TextBuffer output, reverseBuffer, mainBuffer;
  private Atom[] atomBuffer;
  private int atomCount, atomIndex;
  private Atom previousAtom, currentAtom;
  private IList<Line> previousGroup, currentGroup;
  /// <summary>
  /// textPosition is an estimated column built from scaled measured widths, lastRight is the right
  /// edge of the last written atom, and lastBottom is the lowest bottom seen so far.
  /// </summary>
  private double minLeft, lastBottom, lastRight, textPosition, lineHeight, scaleX, scaleY, spaceWidth;
  private bool keepSpaces, keepNewLines, keepBlanks, isContentMode, contentNewLines, readingNewLines;

  public LineWrapper(PdfDocument document, IEnumerable<ElementTreeBuilder.ElementGroup> groups, LayoutOptions options, AffineTransform2 pageTransform, AffineTransform2 contentTransform, StringBuilder text, IList<Annotation> annotations)
  {
    this.groups = groups;
    this.options = options;
    this.pageTransform = pageTransform;
    this.contentTransform = contentTransform;
    // mainBuffer wraps the caller's StringBuilder and annotation list, so the result is written
    // straight into them.
    output = mainBuffer = new TextBuffer(text, annotations);
    keepSpaces = (this.options.rge() & WhitespaceFlags.Space) is WhitespaceFlags.Space;
    keepNewLines = (this.options.rge() & WhitespaceFlags.NewLine) is WhitespaceFlags.NewLine;
    keepBlanks = (this.options.rge() & WhitespaceFlags.Blank) is WhitespaceFlags.Blank;
    isContentMode = this.options.rgc() is LayoutMode.Content;
    // contentNewLines and readingNewLines each need the NewLine flag plus their own mode, so at
    // most one of them is true.
    contentNewLines = keepNewLines && this.options.rgc() is LayoutMode.Content;
    readingNewLines = keepNewLines && this.options.rgc() is LayoutMode.Reading;
    CreateFont(document, options.rgi(), out fontMetrics, out charMap);
  }

  private static readonly HashSet<char> sentenceEndChars = new(){'.', '?', '!', '"', '\'', ')', ':'};

  /// <summary>
  /// Appends the pending reverse entries last to first, with their annotations, then empties the
  /// buffer; output returns to mainBuffer even when nothing was pending. For example, pending "ab"
  /// is written as "ba".
  /// </summary>
  private void FlushReverse()
  {
    output = mainBuffer;
    if (reverseBuffer.Length() == 0) return;
    for (int i = reverseBuffer.Length() - 1; i >= 0; i--) output.Append(reverseBuffer[i]);
    reverseBuffer.Truncate(0);
  }

  /// <summary>
  /// With flush set, pending reverse entries are written out first, so two runs are never mixed in
  /// one reversal.
  /// </summary>
  private void BeginReverse(bool flush)
  {
    if (flush && reverseBuffer.Length() > 0) FlushReverse();
    output = reverseBuffer;
  }

  /// <summary>
  /// Emits one newline per line height of vertical gap above the current group, and at most 100.
  /// For example, with lineHeight 10 the threshold is 6.5, and a gap of 27 gives newlines at 27, 17
  /// and 7, then stops at -3: three newlines.
  /// </summary>
  private void AddBlankLines()
  {
    if (!readingNewLines || !keepBlanks || options.rgc() is not LayoutMode.Reading) return;
    double gap = lastBottom - currentGroup[0].bounds.mmd(), threshold = lineHeight * 0.65d;
    for (int i = 0; i < 100 && gap >= threshold; i++)
    {
      AppendNewLine();
      lastBottom -= lineHeight;
      gap -= lineHeight;
    }
  }

  /// <summary>
  /// Converts the horizontal gap before currentAtom into spaces and advances textPosition and
  /// lastRight by their width.
  /// </summary>
  private void AddSpaces(bool sameLine, bool singleSpace)
  {
    // A gap under 40% of a space (35% when the atom starts a different line and is not whitespace)
    // adds nothing.
    double gap = currentAtom.bounds.mma() - lastRight, factor = sameLine || currentAtom.IsWhitespace() ? 0.4d : 0.35d;
    if (gap < spaceWidth * factor) return;
    int count = 0;
    if (!singleSpace)
    {
      // On a new line the gap is measured from the estimated column textPosition, not from the
      // previous line's right edge.
      gap = sameLine ? currentAtom.bounds.mma() - lastRight : currentAtom.bounds.mma() - textPosition;
      if (sameLine && gap / spaceWidth >= 1.0)
      {
        double overhang = lastRight - textPosition;
        gap += overhang; // räkna med ev överskjutande tecken på slutet av förra raden
      }
      // Worked example: spaceWidth 5, lastRight 100, textPosition 98 and atom left 112 on the same
      // line. The gap is 12, plus the overhang of 2, giving 14. That is 2 whole spaces, and the
      // remainder 4 is at least 2, so 3 spaces are written.
      count = (int)(gap / spaceWidth);
      if (gap - count * spaceWidth >= spaceWidth * 0.4d) count++;
      if (count > 10_000) count = 10_000;
    }
    // When the count is zero (singleSpace, or a small gap), one space is written unless either
    // atom's text equals the StringTable.bvwc(-1060707010) entry.
    if (count <= 0)
    {
      if (currentAtom.Text() == StringTable.bvwc(-1060707010) ||
        previousAtom?.Text() == StringTable.bvwc(-1060707010)) return;
      count = 1;
    }
    output.Append(' ', count);
    double width = count * spaceWidth;
    textPosition += width;
    lastRight += width;
  }

  private static void UpdateBounds(ref Line line)
  {
    var bounds = GetBounds(line.atoms.Select(atom => atom.bounds), line.lineTransform);
    line.bounds = bounds;
  }

  /// <summary>
  /// Without the M12/M21 terms the item bounds are unioned directly. Otherwise each item is mapped
  /// through itemTransform, and the union is then mapped through transform.
  /// </summary>
  private static Bounds4 GetBounds(IEnumerable<Bounds4> items, AffineTransform2 transform)
  {
    if (transform.M12 == 0 && transform.M21 == 0) return Bounds4.mmk(items);
    var itemTransform = transform;
    itemTransform.IsInvertible();
    var bounds = Bounds4.mmk(items.Select(item => { itemTransform.TransformQuad(ref item); return item; }));
    transform.TransformQuad(ref bounds);
    return bounds;
  }

  /// <summary>
  /// Each pass takes the first remaining line and the lines grouped with it. Outside Content mode,
  /// a group whose atoms all equal the table entry text is dropped.
  /// </summary>
  private IEnumerable<IList<Line>> GroupLines(List<Line> lines)
  {
    while (lines.Count > 0)
    {
      // ToArray is needed because TakeOverlapping enumerates the list lazily, and removing lines
      // while that enumeration is open would throw.
      var group = TakeLineGroup(lines).ToArray();

      foreach (var line in group) lines.Remove(line);
      if (!isContentMode && !group.Any(line => line.atoms.Any(atom => atom.Text() != StringTable.bvwc(-1060707010)))) continue;
      yield return group;
    }
  }

  private void WriteGroups(IList<IList<Line>> lineGroups)
  {
    reverseBuffer = new TextBuffer(StringBuilderPool.awai(16), new List<Annotation>());
    // The atom buffer is sized for the largest group and reused between calls when it is already
    // large enough.
    var maxAtoms = lineGroups.Max(group => group.Sum(line => line.atoms.Count));
    if (atomBuffer == null || atomBuffer.Length < maxAtoms) atomBuffer = new Atom[maxAtoms];
    // Every group starts its column estimate at the leftmost edge of all groups, so indentation is
    // kept relative to the whole text.
    minLeft = lineGroups.Min(group => group.Min(line => line.bounds.mma()));
    previousGroup = null;
    previousAtom = null;
    lastBottom = lineGroups[0][0].bounds.mmb();
    foreach (var group in lineGroups)
    {
      currentGroup = group;
      atomCount = 0;
      // Reading mode writes a group's atoms left to right across its lines; Content mode keeps
      // their source order.
      var atoms = options.rgc() switch
      {
        LayoutMode.Content => group.SelectMany(line => line.atoms),
        LayoutMode.Reading => group.SelectMany(line => line.atoms).OrderBy(atom => atom.bounds.mma()),
        _ => throw new NotImplementedException(), // borde inte hända
      };
      foreach (var atom in atoms) atomBuffer[atomCount++] = atom;
      // Groups always have at least one atom, because CreateLines drops empty lines.
      lineHeight = scaleY * atomBuffer[0].size.bzch();
      // Separators go only between groups, never before the first one.
      if (previousGroup is not null) WriteLineBreak();
      AddBlankLines();
      WriteAtoms();
      // In content-newline mode lastBottom follows the group's first line instead of the lowest
      // atom bottom.
      if (contentNewLines) lastBottom = group[0].bounds.mmb();
      FlushReverse();
      previousGroup = group;
    }
    TrimTrailingSpaces();
    StringBuilderPool.awaj(reverseBuffer.Text());
  }

  /// <summary>
  /// In Content mode a run starts at each change of source line. In Reading mode every atom not
  /// equal to the table entry starts a run, and an entry atom does so only when the previous atom
  /// is whitespace and the next is not.
  /// </summary>
  private bool StartsNewRun(out bool flush)
  {
    switch (options.rgc())
    {
      case LayoutMode.Content:
        flush = true;
        return previousAtom is null || !ReferenceEquals(previousAtom.lineAtoms, currentAtom.lineAtoms);

      case LayoutMode.Reading:
        flush = true;
        if (previousAtom is null) return true;
        if (currentAtom.Text() != StringTable.bvwc(-1060707010)) return true;
        var next = atomIndex == atomCount - 1 ? null : atomBuffer[atomIndex + 1];
        return (next is null) ? false : previousAtom.IsWhitespace() && !next.IsWhitespace();

      default:
        throw new NotImplementedException(); // internt fel, borde inte hända
    }
  }

  /// <summary>
  /// A run that starts with a whitespace atom is diverted into reverseBuffer; any other run start
  /// flushes it. Atoms with empty text are skipped and do not become previousAtom.
  /// </summary>
  private void WriteAtoms()
  {
    textPosition = minLeft;
    lastRight = minLeft;
    bool started = false;
    for (atomIndex = 0; atomIndex < atomCount; atomIndex++)
    {
      currentAtom = atomBuffer[atomIndex];
      if (string.IsNullOrEmpty(currentAtom.Text())) continue;

      if (StartsNewRun(out var flush))
      {
        if (currentAtom.IsWhitespace()) BeginReverse(flush);
        else FlushReverse();
      }

      bool first = !started;
      started = true;
      var sameLine = !first && ReferenceEquals(currentAtom.lineAtoms, previousAtom.lineAtoms);
      // Spaces are considered for the first atom only when blanks are kept; after that, only when
      // the gap exceeds one unit. For example, a previous right edge of 50 and a left edge of 53
      // qualifies.
      if (first && keepBlanks || !first && previousAtom.bounds.mmc() + 1d < currentAtom.bounds.mma())
      {
        // With spaceWidth 5, the same 50/53 pair counts as a single space, because 55 ≥ 53.
        var singleSpace = !keepBlanks || !first && previousAtom.bounds.mmc() + spaceWidth >= currentAtom.bounds.mma();
        AddSpaces(sameLine, singleSpace);
      }
      // Outside Content mode, an entry-text atom is dropped when blanks are off and it is either
      // first, or it follows another entry atom while keepSpaces is off.
      if (isContentMode || (keepSpaces && !first || (keepBlanks ||
        currentAtom.Text() != StringTable.bvwc(-1060707010) || !first && previousAtom.Text() != StringTable.bvwc(-1060707010))))
      {
        output.Append(currentAtom.annotation);
        // The column advances by the scaled measured width, not the atom's actual bounds.
        textPosition += scaleX * currentAtom.size.bzcg();
      }
      lastRight = currentAtom.bounds.mmc();
      previousAtom = currentAtom;
      if (lastBottom > currentAtom.bounds.mmb()) lastBottom = currentAtom.bounds.mmb();
    }
  }

  /// <summary>
  /// Between groups the checks run in a fixed order: reading newlines, then a joined hyphen, then a
  /// paragraph break, and otherwise a single space when neither boundary atom is the table entry
  /// text.
  /// </summary>
  private void WriteLineBreak()
  {
    if (readingNewLines) { AppendNewLine(); return; }

    if (IsHyphen(previousAtom)) { JoinHyphenated(); return; }

    if (IsParagraphBreak()) { AppendNewLine(); return; }

    if (NeedsSpace(previousAtom, currentGroup[0].atoms[0])) output.Append(' ');
  }

  /// <summary>
  /// Trailing spaces are trimmed first, so no line ends in padding before the newline text from
  /// options.rgg().
  /// </summary>
  private void AppendNewLine()
  {
    TrimTrailingSpaces(); // ta bort avslutande whitespace
    output.Append(options.rgg());
  }

  private static bool IsHyphen(Atom atom) => atom.Text() == StringTable.bvwc(-1060744066);

  /// <summary>
  /// Removes the last written character and its annotation, then steps past atoms whose text equals
  /// the table entry.
  /// </summary>
  private void JoinHyphenated()
  {
    output.Remove(output.Length() - 1, 1);
    while (atomIndex < atomCount)
    {
      if (atomBuffer[atomIndex].Text() != StringTable.bvwc(-1060707010)) break;
      previousAtom = currentAtom;
      atomIndex++;
    }
  }

  /// <summary>
  /// A break is made when the boundary atoms cannot be resolved to nodes, or resolve to different
  /// aamy().ailg().aijb() results. Otherwise it needs a vertical gap of more than half a line, plus
  /// either a closing character from sentenceEndChars or a next text containing any non-lowercase
  /// character.
  /// </summary>
  private bool IsParagraphBreak()
  {
    if (!contentNewLines) return false;

    // kolla om vi ska göra radbrytning också visuellt
    var line = currentGroup[0];
    var first = line.atoms[0];
    var last = ReverseAtoms(previousGroup).FirstOrDefault(atom => atom.Text() != StringTable.bvwc(-1060707010));
    if (last is null || !TryGetNode(last.annotation, out var lastNode) || !TryGetNode(first.annotation, out var firstNode) ||
      !ReferenceEquals(lastNode.aamy().ailg().aijb(), firstNode.aamy().ailg().aijb())) return true;

    // Example: lastBottom 100, top 94 and lineHeight 10 give 0.6 lines, which passes. A negative
    // gap passes only at half a line or more in size.
    double gap = lastBottom - line.bounds.mmd(), lines = gap / lineHeight;
    if (gap < 0d ? -lines < 0.5 : lines <= 0.5) return false;

    string text = last.Text();
    if (text.Length is 1 && sentenceEndChars.Contains(text[0])) return true;
    if (first.Text().Any(ch => !char.IsLower(ch))) return true;
    return false;
  }

  /// <summary>
  /// Annotations are unwrapped through tbz() recursively until an ObjectNode is found; anything
  /// else yields false with a null node.
  /// </summary>
  private static bool TryGetNode(Element8 element, out ObjectNode node) => (node = element switch
  {
    ObjectNode objectNode => objectNode,
    Annotation annotation => TryGetNode(annotation.tbz(), out node) ? node : null,
    _ => null
  }) is not null;

  /// <summary>
  /// Yields atoms from the last line to the first, and each line's atoms from last to first.
  /// </summary>
  private static IEnumerable<Atom> ReverseAtoms(IList<Line> lines)
  {
    for (int i = lines.Count - 1; i >= 0; i--)
    {
      foreach (var atom in ReverseAtoms(lines[i])) yield return atom;
    }
  }

  private static IEnumerable<Atom> ReverseAtoms(Line line)
  {
    for (int i = line.atoms.Count - 1; i >= 0; i--) yield return line.atoms[i];
  }

  private static bool NeedsSpace(Atom previous, Atom next) =>
    previous.Text() != StringTable.bvwc(-1060707010) && next.Text() != StringTable.bvwc(-1060707010);

  /// <summary>
  /// Counts trailing ' ' entries. In Content mode it stops at any space that carries an annotation,
  /// and removes nothing when the buffer has no annotation list.
  /// </summary>
  private void TrimTrailingSpaces()
  {
    int count = 0;
    for (; output.Length() - count > 0; count++)
    {
      var entry = output[output.Length() - 1 - count];
      if (entry.Key != ' ' || (isContentMode && (output.Annotations is null || entry.Value is not null))) break;
    }
    if (count > 0) output.Remove(output.Length() - count, count);
  }

  /// <summary>
  /// The glyph cache is shared by every group. runTransform leaves out the page transform and is
  /// later decomposed for the angle, while lineTransform includes it and maps bounds into page
  /// space.
  /// </summary>
  private IEnumerable<Line> CreateLines()
  {
    Dictionary<int, BoundsRect> cache = new();
    var clip = options.rgk()?.mlt().ToArray();
    foreach (var group in groups)
    {
      var bounds = Bounds4.mmk(group.Items.Select(item => item.__ndefb53d45c90311eca0c3602()));
      var runTransform = contentTransform; runTransform.AppendMatrix(in group.Attributes);
      var lineTransform = runTransform; lineTransform.PrependMatrix(in pageTransform);
      lineTransform.TransformQuad(ref bounds);
      // Groups whose transformed bounds fail the clip test are skipped whole; below, single items
      // are skipped when their center fails the point test.
      if (clip is not null && !Matrix3x2Factory.avnr(clip, bounds.mlt().ToArray())) continue;
      Line line = new() { runTransform = runTransform, lineTransform = lineTransform };
      foreach (var item in group.Items)
      {
        var itemBounds = item.__ndefb53d45c90311eca0c3602();
        lineTransform.TransformQuad(ref itemBounds);
        var center = Matrix3x2Factory.avnv(itemBounds.mlt());
        if (clip is not null && !Matrix3x2Factory.avoa(clip, center, true)) continue;
        var size = MeasureText(item.ToString(), cache);
        var width = size.mmc() - size.mma();
        var height = size.mmd() - size.mmb();
        // size comes from the font measurement and bounds from page geometry; ComputeScales
        // relates the two, and lineAtoms shares the line's list for identity checks.
        line.atoms.Add(new()
        {
          bounds = itemBounds,
          size = new(width, height),
          annotation = new(item, lineTransform),
          lineAtoms = line.atoms,
          isSpace = group.biys,
        });
      }
      if (line.atoms.Count > 0) { UpdateBounds(ref line); yield return line; }
    }
  }

  /// <summary>
  /// A string of several characters gets the union of its glyph bounds; a zero-width result falls
  /// back to the width of a space.
  /// </summary>
  private static Bounds4 MeasureText(string text, CharIndexMap map, FontMetrics2 metrics, Dictionary<int, BoundsRect> cache)
  {
    if (text.Length == 1) return MeasureText(text[0], map, metrics, cache);

    var bounds = Bounds4.mmk(MeasureLines(text, map, metrics, cache));
    return bounds.mmc() == bounds.mma() ? MeasureText(' ', map, metrics, cache) : bounds;
  }

  /// <summary>
  /// Each step looks up the glyph for the front of the remaining segment and yields its bounds
  /// under the identity transform.
  /// </summary>
  private static IEnumerable<Bounds4> MeasureLines(string text, CharIndexMap map, FontMetrics2 metrics, Dictionary<int, BoundsRect> cache)
  {
    var segment = PdfString.brfa(text).__n93dc68627e8dd21cc28aca15();
    for (var rest = segment; rest.beju < segment.bejv; rest = new(rest.bejv, segment.bejv, rest.bejw))
    {
      var glyph = map.__n8468321f390296703ec71da9(ref rest);
      var rect = metrics.aeir(glyph, cache);
      yield return metrics.aeio(rect, AffineTransform2.GetEmpty());
    }
  }

  private static Bounds4 MeasureText(char ch, CharIndexMap map, FontMetrics2 metrics, Dictionary<int, BoundsRect> cache)
  {
    var glyph = map.__n8468321f390296703ec71da9(ch);
    var rect = metrics.aeir(glyph, cache);
    var bounds = metrics.aeio(rect, AffineTransform2.GetEmpty()); // ingen rotation här
    // A zero-width character other than space is measured as a space, so it still takes up room.
    if (ch is ' ' || bounds.mmc() != bounds.mma()) return bounds;
    return MeasureText(' ', map, metrics, cache);
  }

  private Bounds4 MeasureText(string text, Dictionary<int, BoundsRect> cache) => MeasureText(text, charMap, fontMetrics, cache);

  /// <summary>
  /// Reading mode orders lines from the highest top down, with ties broken left to right.
  /// </summary>
  private List<Line> GetLines() => options.rgc() switch
  {
    LayoutMode.Content => CreateLines().ToList(),
    LayoutMode.Reading => CreateLines().OrderByDescending(line => line.bounds.mmd()).ThenBy(line => line.bounds.mma()).ToList(),
    _ => throw new NotImplementedException(),
  };

  private static void CreateFont(PdfDocument document, FontDescriptor2 descriptor, out FontMetrics2 metrics, out CharIndexMap map)
  {
    ConfigHost host = ConfigHost.aiif.__nf21c58efe01c5c85484fb365(null);
    FontBase2 font = EqualityHelper.alwn(descriptor);
    if (font.__n3635ab0fc47aece1d1da4774())
    {
      font = ((Container)font.GetMetrics()).aaog().bfip().axuq(font.GetFillMode());
      host.aijc(document.GetContentBuilder().bdhv(font as fhd, font as TextStyle).__n263f11ede3239d73feeed237());
    }
    else host.aijc(document.GetContentBuilder().bdhv(descriptor).__n263f11ede3239d73feeed237());
    host.aije(14d); host = document.auac.bpxn(host);
    metrics = host.aiis(null);
    map = host.aijb().adeo();
  }

  /// <summary>
  /// Averages, per atom, the page bounds over the measured size; a zero measured dimension counts
  /// as ratio 1. For example, widths 20/10 and 30/10 give scaleX 2.5. The count is never zero here,
  /// because Layout returns early on no lines and every line has atoms.
  /// </summary>
  private void ComputeScales(IList<Line> lines)
  {
    int count = 0; double sumY = 0d, sumX = 0d;
    foreach (var line in lines)
    {
      foreach (var atom in line.atoms)
      {
        count++;
        var width = atom.bounds.mmc() - atom.bounds.mma();
        var height = atom.bounds.mmd() - atom.bounds.mmb();

        var sizeWidth = atom.size.bzcg();
        var sizeHeight = atom.size.bzch();
        sumX += sizeWidth is 0d ? 1d : width / sizeWidth;
        sumY += sizeHeight is 0d ? 1d : height / sizeHeight;
      }
    }
    scaleX = sumX / count; scaleY = sumY / count;
    spaceWidth = fontMetrics.aeik() * scaleX;
  }

  private IEnumerable<Line> TakeLineGroup(IList<Line> lines)
  {
    var group = TakeOverlapping(lines);
    if (options.rgc() is LayoutMode.Reading)
    {
      group = group.OrderBy(line => line.bounds.mma());
    }
    return group;
  }

  /// <summary>
  /// The first line is always in the group. For a rotated first line, every candidate is rotated
  /// about the first line's center so heights are compared in its frame; the tolerance is 35% of
  /// that height.
  /// </summary>
  private IEnumerable<Line> TakeOverlapping(IList<Line> lines)
  {
    var first = lines[0];
    yield return first;

    var bounds = first.bounds;
    double bottom = bounds.mmb(), top = bounds.mmd();
    var rotation = AffineTransform2.GetEmpty();
    first.runTransform.TryDecompose(out var angle, out _, out _);
    if (angle is not 0d)
    {
      rotation = AffineTransform2.CreateRotation(angle, (bounds.mma() + bounds.mmc()) / 2d, (bottom + top) / 2d);
      rotation.TransformQuad(ref bounds);
      bottom = bounds.mmb(); top = bounds.mmd();
    }
    var tolerance = (top - bottom) * 0.35d;
    foreach (var line in lines.Skip(1))
    {
      var lineBounds = line.bounds;
      line.runTransform.TryDecompose(out var lineAngle, out _, out _);
      // An angle difference over 10 skips the line in Reading mode and ends the group in Content
      // mode, as a failed overlap also does.
      if (Math.Abs(angle - lineAngle) > 10d)
      {
        if (options.rgc() is not LayoutMode.Content) continue;
        yield break;
      }
      rotation.TransformQuad(ref lineBounds);
      if (Overlaps(top, bottom, lineBounds.mmd(), lineBounds.mmb(), tolerance)) yield return line;
      else if (options.rgc() is LayoutMode.Content) yield break;
    }
  }

  /// <summary>
  /// True when one span contains the other, or when they partly overlap by more than tolerance. For
  /// example, 20..10 against 25..15 with tolerance 3.5 overlaps (20 ≥ 18.5), while 28..18 does not.
  /// </summary>
  private static bool Overlaps(double top, double bottom, double otherTop, double otherBottom, double tolerance) =>
    top >= otherTop && bottom <= otherBottom || top <= otherTop && bottom >= otherBottom || top >= otherTop && bottom >= otherBottom &&
    bottom <= otherTop - tolerance || top <= otherTop && bottom <= otherBottom && top >= otherBottom + tolerance;

  /// <summary>
  /// Returns without writing anything when no lines or groups survive.
  /// </summary>
  public void Layout()
  {
    List<Line> lines = GetLines();
    if (lines.Count is 0) return;

    ComputeScales(lines);
    var lineGroups = GroupLines(lines).ToArray();
    if (lineGroups.Length is 0) return;
    WriteGroups(lineGroups);
  }

  /// <summary>
  /// Keeps characters and annotations index-aligned: when a list is present, each character has
  /// exactly one entry, which may be null.
  /// </summary>
  private sealed class TextBuffer
  {
    private readonly StringBuilder builder;
    private readonly IList<Annotation> annotations;

    public TextBuffer() =>
      (builder, annotations) = (new StringBuilder(), new List<Annotation>());

    public TextBuffer(StringBuilder builder, IList<Annotation> annotations) =>
      (this.builder, this.annotations) = (builder, annotations);

    public StringBuilder Text() => builder;

    internal IList<Annotation> Annotations => annotations;

    public int Length() => builder.Length;

    public void Truncate(int length)
    {
      int oldLength = builder.Length;
      builder.Length = length;
      if (annotations is null) return;
      if (length is 0) annotations.Clear();
      else for (int i = oldLength - 1; i >= length; i--) annotations.RemoveAt(i);
    }

    public KeyValuePair<char, Annotation> this[int index] => new(builder[index], annotations?[index]);

    public TextBuffer Append(Annotation annotation) => Append(annotation.ToString(), annotation);

    public TextBuffer Append(string text, Annotation annotation)
    {
      // The text's characters are appended in reverse order when CharacterClass.bjre holds for its
      // first character.
      foreach (var ch in CharacterClass.bjre(text, 0) ? text.Reverse() : text) Append(ch, annotation);
      return this;
    }

    public TextBuffer Append(string text) => Append(text, null);

    public TextBuffer Append(char ch, Annotation annotation)
    {
      builder.Append(ch);
      annotations?.Add(annotation);
      return this;
    }

    public TextBuffer Append(KeyValuePair<char, Annotation> entry) => Append(entry.Key, entry.Value);

    public TextBuffer Append(char ch) => Append(ch, null);

    public TextBuffer Append(char ch, int count)
    {
      for (int i = 0; i < count; i++) Append(ch);
      return this;
    }

    public TextBuffer Remove(int start, int count)
    {
      builder.Remove(start, count);
      // Annotations are removed from the highest index down to keep the alignment with the
      // builder.
      if (annotations is not null) for (int i = count - 1; i >= 0; i--) annotations.RemoveAt(start + i);
      return this;
    }
  }

  /// <summary>
  /// Atoms hold this same atoms list as lineAtoms, so reference equality tells whether two atoms
  /// came from one line.
  /// </summary>
  private sealed class Line
  {
    public readonly List<Atom> atoms = new();
    public Bounds4 bounds;
    public AffineTransform2 runTransform, lineTransform;

    public override string ToString() => string.Concat(atoms.Select(atom => atom.ToString()).ToArray());

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string DebuggerDisplayValue { get { return this.ToString(); } }
  }

  private sealed class Atom
  {
    public Size3 size;
    public Bounds4 bounds;
    public Annotation annotation;
    public IList<Atom> lineAtoms;
    public bool isSpace;

    public string Text() => annotation.ToString();

    /// <summary>
    /// True when the group marked the atom as a space, or when CharacterClass.bjre holds for its
    /// first character.
    /// </summary>
    public bool IsWhitespace() => isSpace || CharacterClass.bjre(Text(), 0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string DebuggerDisplayValue
    {
      get
      {
        return
          $"{((CharacterClass.bjre(Text(), 0) ? StringTable.bvwc(-1061109318) + Text() + StringTable.bvwc(-1061109325) : Text()))}" +
          $"{StringTable.bvwc(-1060707010)}{this.bounds}{StringTable.bvwc(-1060707010)}{this.size}";
      }
    }

    public override string ToString() => Text();
  }
}
