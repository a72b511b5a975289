/*
 * Holds several independent internal helpers. ValueReplacer finds and removes the right-most
 * dictionary token in a string and reports its value. Record2 and SimpleRecord are binary records
 * that read a header and can be compared, cloned and written back. ViewPropertiesPart,
 * CustomXmlPartWriter and RawBinaryPart write package parts. The rest is pixel and tree code:
 * 1-bit unpacking, deflate decompression with an optional scanline filter, histogram clipping, a
 * rotated-ellipse measure, ancestor and sibling searches, and a depth-first enumerator over
 * key/value arrays. The classes share no fields, and call order matters only where noted at each
 * member.
 */
#nullable disable
#pragma warning disable CS1591
#pragma warning disable CS1573
#pragma warning disable CS0114
#pragma warning disable RCS1036
#pragma warning disable CS1998

internal sealed partial class TemplateEngine
{
    private sealed partial class ValueReplacer<TValue> : TemplateEngine.IReplacer where TValue : struct, System.IEquatable<TValue>
    {
        /// <summary>
        /// Builds one case-insensitive regex from every key in the expanded value map, placed
        /// between two configurable outer groups. The three-state flags pick the outer patterns:
        /// true, false and null each select a different lookup string.
        /// </summary>
        public ValueReplacer(System.Collections.Generic.IDictionary<string, TValue> tokens, string appendToKeys = null, bool? separateMultiSpaceGroups = false, bool? separateNotFirstAndNotLastGroups = null)
        {
            // Computed from the caller's values, not the expanded map, because expansion only
            // copies values and so cannot change whether they all agree.
            sharedValue = TemplateEngine.ValueReplacer<TValue>.GetSharedValue(tokens.Values);
            // The out argument becomes true when a suffix is given or any key contains a space.
            // ReplaceFirst then normalises matched text before the lookup.
            valueMap = TemplateEngine.ValueReplacer<TValue>.BuildValueMap(tokens, appendToKeys, out hasSuffix);

            // The first flag wins when it has a value. Otherwise the second flag is used, with
            // null counting as false. For example (null, true) gives true and (null, null) gives
            // false. Under the default arguments (false, null) this is false.
            matchInside = separateMultiSpaceGroups ?? separateNotFirstAndNotLastGroups.GetValueOrDefault();

            var multiSpacePattern = separateMultiSpaceGroups.HasValue ?
                separateMultiSpaceGroups.GetValueOrDefault() ?
                    StringLookup.ogo(-1326316614) :
                    StringLookup.ogo(-1326316695) :
                string.Concat(StringLookup.ogo(-1326316665), StringLookup.ogo(-1326316659), StringLookup.ogo(-1326014108));
            var multiSpaceGroup = string.Concat(StringLookup.ogo(-1325993058), multiSpacePattern, StringLookup.ogo(-1325993082));
            var notFirstAndNotLastPattern = separateNotFirstAndNotLastGroups.HasValue ?
                    separateNotFirstAndNotLastGroups.GetValueOrDefault() ?
                    StringLookup.ogo(-1326316631) :
                    StringLookup.ogo(-1326316695) :
                string.Concat(StringLookup.ogo(-1326316637), StringLookup.ogo(-1326316659), StringLookup.ogo(-1326014108));
            var notFirstAndNotLastGroup = string.Concat(StringLookup.ogo(-1325993058), notFirstAndNotLastPattern, StringLookup.ogo(-1325993082));

            // There is one alternative per map key, including the space-less and suffixed
            // variants, so each tokens entry can produce up to six alternatives.
            var tokenGroups = new string[valueMap.Count];
            var tokenGroupIndex = 0;
            foreach (var key in valueMap.Keys)
            {
                tokenGroups[tokenGroupIndex++] = string.Concat(StringLookup.ogo(-1325993058), key.Replace(StringLookup.ogo(-1325994364), StringLookup.ogo(-1326316695)), StringLookup.ogo(-1325993082));
            }

            // All alternatives are joined into a single group, so the regex finds any key in one
            // pass. With RightToLeft the scan starts at the end of the text.
            var tokenPattern = string.Concat(StringLookup.ogo(-1326316578), string.Join(StringLookup.ogo(-1326082676), tokenGroups), StringLookup.ogo(-1325993082));
            var regexPattern = multiSpaceGroup + tokenPattern + notFirstAndNotLastGroup;

            // ExplicitCapture keeps only named groups, which is why ReplaceFirst reads the token
            // by group name. IgnoreCase and CultureInvariant match the dictionary's
            // InvariantCultureIgnoreCase comparer, so every matched key can be found again by
            // TryGetValue.
            pattern = new System.Text.RegularExpressions.Regex(regexPattern,
                System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                System.Text.RegularExpressions.RegexOptions.ExplicitCapture |
                System.Text.RegularExpressions.RegexOptions.RightToLeft |
                System.Text.RegularExpressions.RegexOptions.CultureInvariant
            );
        }

        /// <summary>
        /// Finds the first (right-most) token in <paramref name="text"/>, removes it and returns it with its value.
        /// </summary>
        public System.Collections.Generic.KeyValuePair<string, TValue> ReplaceFirst(ref string text, KeyValueFilter discriminator)
        {
            // Stays the default pair (null key) when nothing matches or the discriminator rejects
            // the match. Callers can detect either case through the null key.
            var ret = new System.Collections.Generic.KeyValuePair<string, TValue>();

            var origtext = text;

            // With RightToLeft and count 1, only the right-most match reaches the evaluator. If
            // that match is rejected, the text is returned unchanged and no match further left is
            // tried.
            text = pattern.Replace(text, (match) =>
            {
                // Normalises the matched text only when the map holds space-less or suffixed
                // variants, so it matches the form stored by BuildValueMap.
                var token = hasSuffix ? IReplacer.bnik.Replace(match.Groups[StringLookup.ogo(-1326029828)].Value, StringLookup.ogo(-1325994364)) : match.Groups[StringLookup.ogo(-1326029828)].Value;

                TValue tokenValue;
                // When every value is equal the lookup is skipped. Without that, a token missing
                // from the map would make TryGetValue leave default(TValue).
                if (sharedValue != null)
                {
                    tokenValue = sharedValue.Value;
                }
                else
                {
                    valueMap.TryGetValue(token, out tokenValue);
                }

                ret = new System.Collections.Generic.KeyValuePair<string, TValue>(token, tokenValue);

                // The discriminator gets the pair by ref and may change it before accepting.
                // Whatever it leaves in ret is what the method returns.
                if (discriminator is null || discriminator(ref ret))
                {
                    // If inner matching is off and the match touches neither end of the original
                    // text, the match is replaced by the lookup string instead of being removed. A
                    // match at either edge is cut out completely.
                    if (!matchInside && match.Index != 0 && match.Index + match.Length != origtext.Length)
                        return StringLookup.ogo(-1325994364);

                    return string.Empty;
                }

                // On rejection the pair is cleared and the match text is put back, so both text
                // and result look as if nothing matched.
                ret = new System.Collections.Generic.KeyValuePair<string, TValue>();
                return match.Value;
            }, count: 1);

            return ret;
        }

        private static TValue? GetSharedValue(System.Collections.Generic.IEnumerable<TValue> tokenValues)
        {
            // A shortcut to returning the same value without performing a lookup.

            TValue? commonValue = null;

            // Returns the value only when every item equals the first. For example {2, 2, 2} gives
            // 2 and {2, 3} gives null. An empty sequence also gives null, so the constructor then
            // falls back to map lookups.
            foreach (var tokenValue in tokenValues)
            {
                if (commonValue == null)
                {
                    commonValue = tokenValue;
                    continue;
                }

                if (!tokenValue.Equals(commonValue.Value))
                {
                    commonValue = null;
                    break;
                }
            }

            return commonValue;
        }

        /// <summary>
        /// Expands each token into lookup keys. For key "a b" with suffix "x" the entries are "ab",
        /// "abx", "ab"+J+"x", "a b", "a bx" and "a b"+J+"x", where J is the looked-up joining
        /// string. Dictionary.Add throws ArgumentException when two expansions collide
        /// case-insensitively, for example tokens "AB" and "a b".
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, TValue> BuildValueMap(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, TValue>> tokens, string suffix, out bool normalize)
        {
            // A suffix alone is enough to need normalisation, because matched text may contain the
            // joining string.
            normalize = !(suffix is null);

            var ret = new System.Collections.Generic.Dictionary<string, TValue>(System.StringComparer.InvariantCultureIgnoreCase);

            foreach (var token in tokens)
            {
                // IndexOf finds the first space, and only that one is removed, so "a b c" also
                // gets the key "ab c".
                var lastIndexOfSpace = token.Key.IndexOf(' ');
                if (lastIndexOfSpace >= 0)
                {
                    normalize = true;
                    var noSpace = token.Key.Remove(lastIndexOfSpace, 1);
                    ret.Add(noSpace, token.Value);

                    if (suffix != null)
                    {
                        ret.Add(noSpace + suffix, token.Value);
                        ret.Add(string.Concat(noSpace, StringLookup.ogo(-1325994364), suffix), token.Value);
                    }
                }

                ret.Add(token.Key, token.Value);

                if (suffix != null)
                {
                    ret.Add(token.Key + suffix, token.Value);
                    ret.Add(string.Concat(token.Key, StringLookup.ogo(-1325994364), suffix), token.Value);
                }
            }

            return ret;
        }
    }
}

internal partial class Record2 : ElementBase
{
    /// <summary>
    /// The value passed as version is stored as the data size. That is the number FinalizeSize
    /// later adds 16 to.
    /// </summary>
    public Record2(ElementContext pvmlParent, uint pvmlType, uint version) : base(pvmlParent, pvmlType)
    {
        SetDataSize(version);
    }

    /// <summary>
    /// Initialize a new instance of <see cref="Record2"/> class.
    /// </summary>
    /// <param name="other">
    /// The other <see cref="Record2"/> to initialize this instance from.
    /// </param>
    protected Record2(Record2 other) : base(other)
    {
        dataSize = other.dataSize;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Type GetClassType()
    {
        return typeof(Record2);
    }

    public uint GetDataSize()
    {
        return dataSize;
    }

    public void SetDataSize(uint value)
    {
        dataSize = value;
    }

    public virtual uint GetInstanceValue()
    {
        return 0u;
    }

	/// <summary>
	/// Loads <see cref="Record2"/> from the given <paramref name="stream" />
	/// at its current position, assigning the constructed <see cref="Record2"/>
	/// a PVML parent <paramref name="pvmlParent" />, and the given <paramref name="pvmlType" />
	/// type.
	/// </summary>
	/// <param name="stream">
	/// The <see cref="System.IO.Stream"/> to load the <see cref="Record2"/> from.
	/// </param>
	/// <param name="pvmlParent">
	/// The PVML parent to be assigned to the constructed <see cref="Record2"/>.
	/// </param>
	/// <param name="pvmlType">
	/// The PVML type of this <see cref="Record2"/>.
	/// </param>
	/// <returns>
	/// The constructed <see cref="Record2"/>.
	/// </returns>
	public static Record2 Read(System.IO.Stream stream, ElementContext pvmlParent, uint pvmlType, System.Collections.Generic.Dictionary<uint, ShapeEntry> data)
    {
        // Reads two header values in order. The first becomes the data size and the second chooses
        // the concrete record.
        var version = BinaryIO.baav(stream);
        var type = BinaryIO.baav(stream);

        // Only one type value goes to RecordFactory.axcw, the only branch that receives the data
        // dictionary. Zero and every other value produce a plain Record2 that reads nothing more
        // from the stream.
        switch (type)
        {
            default:
                return new Record2(pvmlParent, pvmlType, version);
            case 726027589u:
                return RecordFactory.axcw(stream, pvmlParent, pvmlType, version, data);
            case 0u:
                return new Record2(pvmlParent, pvmlType, version);
        }
    }

    /// <summary>
    /// Writes the header in the same order Read consumed it. In the base class GetInstanceValue
    /// returns 0, so a plain Record2 writes 0 in the second slot whatever type it was read with.
    /// Subclasses add their body through WriteExtra.
    /// </summary>
    protected sealed override void __n82c53e15dacc6075706d54f4(System.IO.Stream stream)
    {
        BinaryIO.baaw(stream, GetDataSize());
        BinaryIO.baaw(stream, GetInstanceValue());

        WriteExtra(stream);
    }

    protected virtual void WriteExtra(System.IO.Stream stream)
    {
    }

    /// <summary>
    /// OnBeforeSizeUpdate runs first so a subclass can refresh dataSize before it is used. For
    /// example a data size of 100 is passed to bskn as 116.
    /// </summary>
    public void FinalizeSize()
    {
        OnBeforeSizeUpdate();

        bskn(GetDataSize() + 16u);
    }

    protected virtual void OnBeforeSizeUpdate()
    {
    }

    public override string ToString()
    {
        var sb = new System.Text.StringBuilder(StringLookup.ogo(-1325992854));

        sb.Append(StringLookup.ogo(-1325992996));

        if (AppendProperties(sb))
            sb.Append(' ');

        sb.Append('}');

        return sb.ToString();
    }

    /// <summary>
    /// Always returns true, so Record2.ToString always puts a space before the closing brace. The
    /// separator is added only when the base class wrote something.
    /// </summary>
    protected override bool AppendProperties(System.Text.StringBuilder sb)
    {
        if (base.AppendProperties(sb))
            sb.Append(StringLookup.ogo(-1325994642));

        sb.Append(StringLookup.ogo(-1325992805));
        sb.Append(GetDataSize().ToString());

        sb.Append(StringLookup.ogo(-1325992823));
        sb.Append(GetInstanceValue().ToString());

        return true;
    }

    public static bool operator !=(Record2 left, Record2 right)
    {
        return !(left == right);
    }

    public static bool operator ==(Record2 left, Record2 right)
    {
        // ReferenceEquals covers two nulls and the same instance. A null left operand with a
        // non-null right one gives false without calling Equals.
        return ReferenceEquals(left, right) || (!(left is null) && left.Equals(right));
    }

    public override int GetHashCode()
    {
        // Mixes the same two parts Equals compares, the base state and dataSize, so equal records
        // hash alike.
        return base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(dataSize);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as Record2);
    }

    public sealed override bool Equals(ElementBase element)
    {
        // Goes through the object overload so the virtual Equals(Record2) runs. Any other
        // ElementBase becomes null there.
        return Equals((object)element);
    }

    public virtual bool Equals(Record2 other)
    {
        return ReferenceEquals(this, other) || (base.Equals(other) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(dataSize, other.dataSize));
    }

    public override Record2 Clone()
    {
        return new Record2(this);
    }
}

internal sealed partial class ViewPropertiesPart : PartBase
{
    /// <summary>
    /// The package part is created before this instance exists. The view-properties object is only
    /// kept here and is read when WriteContent runs.
    /// </summary>
    public ViewPropertiesPart(PresentationContext docGen, GemBox.Presentation.ViewProperties properties): base(docGen, CreatePackagePart(docGen.atgi()))
    {
        viewProperties = properties;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object __n3ff96594debb8f912a973d48()
    {
        return viewProperties;
    }

    private static PackagePart CreatePackagePart(PackageDocument outPart)
    {
        return outPart.zuq().azat(NamespaceCatalog.afpa.ypi(), NamespaceCatalog.afpa.ypc(), true, true, false);
    }

    protected override void WriteContent(PartWriter xw)
    {
        WriteViewProperties(xw);
    }

    private void WriteViewProperties(PartWriter xw)
    {
        bgwz().accz().ahru().abvz(NamespaceCatalog.afpa.ypa(), agak());

        // Attributes kept from a loaded document, or null. When present, the stored attribute
        // values and child nodes are written back alongside the generated elements.
        var lastVp = viewProperties.cfkt() as XmlAttributes;

        // Children are written in call order. Each ufk call's position between the slide-view and
        // notes-view writers fixes where that preserved content appears in the output.
        using (var vp = xw.bfzc(NamespaceCatalog.afor.ypg(), StringLookup.ogo(-1326324809), StringLookup.ogo(-1325971610)))
        {
            xw.bfzj(StringLookup.ogo(-1326011646), StringLookup.ogo(-1326148511));
            xw.bfzj(StringLookup.ogo(-1326022460), StringLookup.ogo(-1325973273));
            xw.bfzj(StringLookup.ogo(-1326020780), StringLookup.ogo(-1325971610));

            // Only these two attributes come from the preserved set. Without preserved data the
            // root has just its three declarations.
            if (lastVp != null)
            {
                xw.bfzf(StringLookup.ogo(-1326441348), lastVp[StringLookup.ogo(-1326441348)]);
                xw.bfzf(StringLookup.ogo(-1326441361), lastVp[StringLookup.ogo(-1326441361)]);
            }
            
            if (lastVp != null)
            {
                ufk(xw, lastVp, StringLookup.ogo(-1326441280));
            }

            WriteSlideView(xw, viewProperties.SlideViewProperties, StringLookup.ogo(-1326441336));
            WriteNotesView(xw, viewProperties.cfks());

            if (lastVp != null)
            {
                ufk(xw, lastVp, StringLookup.ogo(-1326441238));
                ufk(xw, lastVp, StringLookup.ogo(-1326441217));
            }

            WriteSlideView(xw, viewProperties.NotesViewProperties, StringLookup.ogo(-1326441318));

            if (lastVp != null)
            {
                ufk(xw, lastVp, StringLookup.ogo(-1326441306));
                ufk(xw, lastVp, StringLookup.ogo(-1326225229));
            }
        }
    }

    /// <summary>
    /// Writes one view element named by the caller. Both the slide and the notes views share this
    /// writer, with different property objects and node names.
    /// </summary>
    private void WriteSlideView(PartWriter xw, GemBox.Presentation.CommonSlideViewProperties svp, string nodeName)
    {
        var lastSubVp = svp.ccvj() as XmlAttributes;

        using (var normalSubVp = xw.bfzc(nodeName, StringLookup.ogo(-1325971610)))
        {
            WriteCommonSlideView(xw, svp, lastSubVp);

            if (lastSubVp != null)
            {
                ufk(xw, lastSubVp, StringLookup.ogo(-1326225229));
            }
        }
    }

    /// <summary>
    /// The three attributes are copied only from preserved data. A view with no preserved
    /// attributes gets the element without them.
    /// </summary>
    private void WriteCommonSlideView(PartWriter xw, GemBox.Presentation.CommonSlideViewProperties svp, XmlAttributes lastSubSubVp)
    {
        using (var normalVp = xw.bfzc(StringLookup.ogo(-1326324988), StringLookup.ogo(-1325971610)))
        {
            if (lastSubSubVp != null)
            {
                xw.bfzf(StringLookup.ogo(-1326324958), lastSubSubVp[StringLookup.ogo(-1326324958)]);
                xw.bfzf(StringLookup.ogo(-1326324909), lastSubSubVp[StringLookup.ogo(-1326324909)]);
                xw.bfzf(StringLookup.ogo(-1326324939), lastSubSubVp[StringLookup.ogo(-1326324939)]);
            }

            WriteCommonView(xw, svp, lastSubSubVp);

            if (lastSubSubVp != null)
            {
                ufk(xw, lastSubSubVp, StringLookup.ogo(-1326324879));
            }
        }
    }

    /// <summary>
    /// VariableScale and the scale are always written from the properties. The origin is re-emitted
    /// from preserved data when that child exists, and otherwise written as (0, 0). The
    /// null-conditional indexer sends a missing attribute set to the (0, 0) branch too.
    /// </summary>
    private void WriteCommonView(PartWriter xw, GemBox.Presentation.CommonSlideViewProperties svp, XmlAttributes lastStuff)
    {
        using (var normalBits = xw.bfzc(StringLookup.ogo(-1326324913), StringLookup.ogo(-1325971610)))
        {
            xw.bfzf(StringLookup.ogo(-1326324896), svp.VariableScale);

            WriteScale(xw, svp);

            if (lastStuff?[StringLookup.ogo(-1326324845)] != null)
            {
                ufk(xw, lastStuff, StringLookup.ogo(-1326324845));
            }
            else
            {
                WriteOrigin(xw, 0, 0);
            }
        }
    }

    /// <summary>
    /// Both children get the same pair of values. With Scale 75, each is written with 75 and the
    /// constant 100.
    /// </summary>
    private static void WriteScale(PartWriter xw, GemBox.Presentation.CommonSlideViewProperties svp)
    {
        using (var normalScale = xw.bfzc(StringLookup.ogo(-1326176524), StringLookup.ogo(-1325971610)))
        {
            WriteScaleRatio(xw, svp, StringLookup.ogo(-1326146884));
            WriteScaleRatio(xw, svp, StringLookup.ogo(-1326146907));
        }
    }

    private static void WriteOrigin(PartWriter xw, int x, int y)
    {
        using (var nodie = xw.bfzc(StringLookup.ogo(-1326324845), StringLookup.ogo(-1325971610)))
        {
            xw.bfzf(StringLookup.ogo(-1326010871), x);
            xw.bfzf(StringLookup.ogo(-1326020764), y);
        }
    }

    private static void WriteScaleRatio(PartWriter xw, GemBox.Presentation.CommonSlideViewProperties svp, string nodeName)
    {
        using (var meh = xw.bfzc(nodeName, StringLookup.ogo(-1325973273)))
        {
            xw.bfzf(StringLookup.ogo(-1326020828), svp.Scale);
            xw.bfzf(StringLookup.ogo(-1326022404), 100);
        }
    }

    /// <summary>
    /// Unlike the slide views, this view gets its common-view data from notesVp.aqmk(), and its
    /// per-slide entries are listed only when there are any.
    /// </summary>
    private void WriteNotesView(PartWriter xw, SlideViewState notesVp)
    {
        var lastSubVp = notesVp.aqmn() as XmlAttributes;

        using (var normalSubVp = xw.bfzc(StringLookup.ogo(-1326441260), StringLookup.ogo(-1325971610)))
        {
            WriteCommonView(xw, notesVp.aqmk(), lastSubVp);

            if (notesVp.aqml().Count > 0)
            {
                // Maps each slide in the show-properties dictionary to the string id from its
                // output-slide relationship, so WriteSlideRange can refer to it.
                var slideToSlideId = new System.Collections.Generic.Dictionary<GemBox.Presentation.Slide, string>();

                foreach (var entry in notesVp.aqml().Keys)
                {
                    var outSlide = bgwz().acdd()[entry];
                    var r = agak().ahru().abvz(NamespaceCatalog.afov.ypa(), outSlide).akzz();
                    slideToSlideId[entry] = r;
                }

                WriteShowProperties(xw, notesVp.aqml(), slideToSlideId);
            }

            if (lastSubVp != null)
            {
                ufk(xw, lastSubVp, StringLookup.ogo(-1326225229));
            }
        }
    }

    private static void WriteShowProperties(PartWriter xw, System.Collections.Generic.IDictionary<GemBox.Presentation.Slide, bool> showProperties, System.Collections.Generic.Dictionary<GemBox.Presentation.Slide, string> slideIds)
    {
        using (var csi = xw.bfzc(StringLookup.ogo(-1326443231), StringLookup.ogo(-1325971610)))
        {
            foreach (var entry in showProperties)
            {
                WriteSlideRange(xw, entry.Key, entry.Value, slideIds);
            }
        }
    }

    private static void WriteSlideRange(PartWriter xw, GemBox.Presentation.Slide key, bool Value, System.Collections.Generic.Dictionary<GemBox.Presentation.Slide, string> slideIds)
    {
        string relationshipId;
        // A slide with no id is skipped without error. Because the ids are built from the same
        // keys just before, this happens only if that lookup map is incomplete.
        if (slideIds.TryGetValue(key, out relationshipId))
        {
            using (var fx = xw.bfzc(StringLookup.ogo(-1326158937), StringLookup.ogo(-1325971610)))
            {
                xw.bfzf(StringLookup.ogo(-1326149775), StringLookup.ogo(-1326148511), relationshipId);

                // A false value leaves this attribute out entirely rather than writing a false
                // value.
                if (Value)
                {
                    xw.bfzf(StringLookup.ogo(-1326324860), StringLookup.ogo(-1326149691));
                }
            }
        }
    }
}

/// <summary>
/// Unpacks 1-bit-per-pixel rows, most significant bit first. A set bit becomes BitOrder.bevg and a
/// clear bit becomes BitOrder.bfao.
/// </summary>
internal sealed class MonochromeUnpacker<TPixel> : PixelWriterBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    public MonochromeUnpacker()
    {
    }

    /// <summary>
    /// Each row starts on a fresh byte. For width 10, a row uses two bytes: eight pixels from bits
    /// 7 to 0 of the first, then two from bits 7 and 6 of the second, and the last six bits are
    /// ignored. rawData must hold height times ceil(width / 8) bytes, or the span indexer throws.
    /// </summary>
    public override void UnpackBits(
        System.ReadOnlySpan<byte> rawData,
        Buffer2<TPixel> dest,
        int destX, int destY,
        int width, int height)
    {
        int xDest, xEnd, count, stride;
        var pixel = default(TPixel);

        var sourceOffset = 0;
        var oneColor = BitOrder.bevg;
        var zeroColor = BitOrder.bfao;

        for (var y = destY; y < destY + height; y++)
        {
            // sourceOffset is never reset between rows. The padding rule above is what keeps each
            // row aligned.
            for (xDest = destX; xDest < destX + width; xDest += 8)
            {
                var currentByte = rawData[sourceOffset++];
                // Limits the last byte of a row to the pixels left. For destX 0 and width 10, the
                // second byte yields 2.
                count = System.Math.Min(destX + width - xDest, 8);
                for (xEnd = 0; xEnd < count; xEnd++)
                {
                    // Shifts bit (7 - xEnd) down, so pixel 0 of each byte reads the high bit.
                    stride = ((currentByte >> (7 - xEnd)) & 1);
                    pixel.__n474b20f9a7c75a761820da0a((Sample)(stride == 0 ? zeroColor : oneColor));
                    dest[xDest + xEnd, y] = pixel;
                }
            }
        }
    }
}

internal sealed partial class DeflateDecompressor : DeflateBase
{
    public DeflateDecompressor(ResourceOptions htApi, int dataCount, int transparentColor, PixelFormat3 dataType, FillDirection format, bool swap)
        : base(htApi, dataCount, transparentColor, format)
    {
        pixelFormat = dataType;
        swapBytes = swap;
    }

    /// <summary>
    /// Inflates exactly into data, then applies the scanline filter when the fill direction is
    /// Horizontal.
    /// </summary>
    protected override void ReadDecompressed(RecordStream stream, int length, int transparentColor, System.Span<byte> data)
    {
        var streamStart = stream.Position;
        // The holder asks how many compressed bytes remain inside this record. For length 500,
        // after 320 bytes it answers 180, and once the stream passes the end it answers 0 instead
        // of a negative count.
        var compress = new DeflateStreamHolder(stream, () =>
        {
            var remaining = (int)(length - (stream.Position - streamStart));
            return remaining <= 0 ? 0 : remaining;
        });
        using (compress)
        {
            compress.j5CcQg1IOnWTXxZQ2s1hPO4Ex3wH(length, true);
            var zlibOffset = 0;
            var deflateStream = compress.uQuZNDuYL6ulZ1TKrS3Z();
            // Reads until data is full or a read returns 0 or less. On short input the tail of
            // data keeps whatever it held before.
            for (; zlibOffset < data.Length;) {
                var bytesRead = StreamReader.tsi(deflateStream, data, zlibOffset, data.Length - zlibOffset);
                if (bytesRead <= 0) break;
                zlibOffset += bytesRead;
            }
        }

        // The filter runs after decompression because it works on the fully inflated buffer, using
        // axeu(), the pixel format and the byte-swap flag given to the constructor.
        if (
            axex() ==
                FillDirection.Horizontal)
            ScanlineFilter.apew(data, axeu(), pixelFormat, swapBytes);
    }

    protected override void ResetState(bool flag)
    {
    }
}

/// <summary>
/// A record with no body of its own. Equality, hashing and text output all come from ElementBase
/// alone.
/// </summary>
internal sealed class SimpleRecord : ElementBase
{
    /// <summary>
    /// Initialize a new instance of <see cref="SimpleRecord"/> class.
    /// </summary>
    /// <param name="pvmlParent">
    /// PVML parent of this <see cref="SimpleRecord"/>.
    /// </param>
    /// <param name="pvmlType">
    /// PVML type of this <see cref="SimpleRecord"/>.
    /// </param>
    private SimpleRecord(ElementContext pvmlParent, uint pvmlType) : base(pvmlParent, pvmlType)
    {
    }

    /// <summary>
    /// Initialize a new instance of <see cref="SimpleRecord"/> class.
    /// </summary>
    /// <param name="other">
    /// The other <see cref="SimpleRecord"/> to initialize this instance from.
    /// </param>
    protected SimpleRecord(SimpleRecord other) : base(other)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Type GetClassType()
    {
        return typeof(SimpleRecord);
    }

	/// <summary>
	/// Reads nothing from the stream, so the stream position is left unchanged.
	/// </summary>
	public static SimpleRecord Create(System.IO.Stream stream, ElementContext pvmlParent, uint pvmlType)
    {
        return new SimpleRecord(pvmlParent, pvmlType);
    }

    public override string ToString()
    {
        var sb = new System.Text.StringBuilder(StringLookup.ogo(-1326005985));

        sb.Append(StringLookup.ogo(-1325992996));

        if (AppendProperties(sb))
            sb.Append(' ');

        sb.Append('}');

        return sb.ToString();
    }

    protected override bool AppendProperties(System.Text.StringBuilder sb)
    {
        return base.AppendProperties(sb);
    }

    public static bool operator !=(SimpleRecord left, SimpleRecord right)
    {
        return !(left == right);
    }

    public static bool operator ==(SimpleRecord left, SimpleRecord right)
    {
        return ReferenceEquals(left, right) || (!(left is null) && left.Equals(right));
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as SimpleRecord);
    }

    public sealed override bool Equals(ElementBase element)
    {
        return Equals((object)element);
    }

    /// <summary>
    /// Adds no fields to the comparison, so two instances are equal exactly when ElementBase says
    /// so.
    /// </summary>
    public bool Equals(SimpleRecord other)
    {
        return ReferenceEquals(this, other) || (base.Equals(other));
    }

    public override SimpleRecord Clone()
    {
        return new SimpleRecord(this);
    }
}

/// <summary>
/// Adds sibling and ancestor searches over ProjectNode trees. A sibling that is not a NavigableNode
/// is treated as a TreeContainer and searched inside through its Elements.
/// </summary>
internal abstract class NavigableNode : ProjectNode
{
    protected NavigableNode() : base()
    {
    }

    public virtual bool IsContainer()
    {
        return false;
    }

    /// <summary>
    /// Checks the vgl() sibling first. A non-navigable sibling is descended through Elements.cfzs
    /// until a NavigableNode or null is reached. When nothing is found, the search moves up to the
    /// parent and tries again. Returns null at the top.
    /// </summary>
    public NavigableNode FindNextHub()
    {
        ProjectNode primaryParent = this;
        while (primaryParent != null)
        {
            ProjectNode prevSibling = primaryParent.vgl();
            NavigableNode asRow = prevSibling as NavigableNode;

            // The cast requires every non-navigable sibling on this path to be a TreeContainer.
            // Anything else throws InvalidCastException.
            while (prevSibling != null && asRow is null)
            {
                prevSibling = ((TreeContainer)(object)prevSibling).Elements.cfzs;
                asRow = prevSibling as NavigableNode;
            }

            if (asRow != null)
                return asRow;
            // Moves to the parent. A parent that is not a ProjectNode ends the search with null.
            primaryParent = primaryParent.GetRootNode().been() as ProjectNode;
        }

        return null;
    }

    /// <summary>
    /// Uses vgk() and Elements.cfzu. Unlike FindNextHub, once a non-null sibling exists the method
    /// returns whatever the descent yields and never climbs further.
    /// </summary>
    public NavigableNode FindPreviousHub()
    {
        ProjectNode primaryParent = this;
        while (primaryParent != null)
        {
            ProjectNode nextSibling = primaryParent.vgk();
            if (nextSibling != null)
            {
                NavigableNode asRow = nextSibling as NavigableNode;
                while (asRow is null)
                {
                    nextSibling = ((TreeContainer)(object)nextSibling).Elements.cfzu;
                    asRow = nextSibling as NavigableNode;
                }

                return asRow;
            }

            primaryParent = primaryParent.GetRootNode().been() as ProjectNode;
        }

        return null;
    }

    /// <summary>
    /// Starts at the parent, so this node is never returned. Because T derives from ProjectNode,
    /// stopping at the first non-ProjectNode ancestor cannot skip a T.
    /// </summary>
    public T FindAncestor<T>() where T : ProjectNode, TreeContainer
    {
        TreeContainer searchingElement = GetRootNode().been();
        ProjectNode areaElement = searchingElement as ProjectNode;

        while (areaElement != null)
        {
            T parentAs = searchingElement as T;
            if (parentAs != null)
                return parentAs;

            searchingElement = areaElement.GetRootNode().been();
            areaElement = searchingElement as ProjectNode;
        }

        return null;
    }
}

internal sealed partial class CustomXmlPartWriter : XmlPartBase
{
    /// <summary>
    /// Creates the package part before storing the document context and the custom XML part that
    /// WriteContent and GetOwner use.
    /// </summary>
    public CustomXmlPartWriter(PresentationContext docGen, GemBox.Presentation.CustomXmlPart customXmlPart)
        : base(CreatePackagePart(docGen.atgi()))
    {
        package = docGen;
        xmlPart = customXmlPart;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override PackageReference GetOwner()
    {
        return package;
    }
    
    private static PackagePart CreatePackagePart(PackageDocument outPart)
    {
        return outPart.zuq().azat(CustomXmlNames.rhe.ypi(), CustomXmlNames.rhe.ypc(), true, true, false);
    }

    /// <summary>
    /// Writes the stored bytes as they are, with no XML processing.
    /// </summary>
    protected override void WriteContent(System.IO.Stream stream)
    {
        stream.Write(xmlPart.Data, 0, xmlPart.Data.Length);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object __n3ff96594debb8f912a973d48()
    {
        return xmlPart;
    }
}

internal abstract partial class QuantizerBase<TPixel> : QuantizerCore<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    /// <summary>
    /// buckets is checked against 0 and offsetValue against 1 through ArgumentCheck.pbw before
    /// anything is stored. The same value is kept in both bucketCount and bucketSize.
    /// </summary>
    protected QuantizerBase(FontMetrics3 metrics, int buckets, bool clamp, int offsetValue, ColorTable<TPixel> colorTable, QuantizerOptions options)
        : base(metrics, colorTable, options)
    {
        ArgumentCheck.pbw(buckets, 0, StringLookup.ogo(-1326043491));
        ArgumentCheck.pbw(offsetValue, 1, StringLookup.ogo(-1326043465));

        bucketCount = buckets;
        bucketSize = buckets;
        isClamped = clamp;
        offset = offsetValue;
    }

    public int GetBucketCount()
    {
        return bucketCount;
    }

    public bool IsClamped()
    {
        return isClamped;
    }

    public int GetOffset()
    {
        return offset;
    }

    /// <summary>
    /// Writes a running total of spreadDestination into startDestination, shifted so the first
    /// non-zero total becomes zero. For spread [0, 0, 3, 2, 5] with size 4, the totals are 0, 0, 3,
    /// 5, 10, the output is 0, 0, 0, 2, 7, and it returns 3.
    /// </summary>
    public int AccumulateRanges(ref int startDestination, ref int spreadDestination, int size)
    {
        var current = 0;
        var start = 0;
        var setStart = false;
        // The loop includes size, so both references need size + 1 elements. Unsafe.Add does no
        // bounds checking.
        for (var i = 0; i <= size; ++i)
        {
            current += System.Runtime.CompilerServices.Unsafe.Add(ref spreadDestination, i);
            if (!setStart && current != 0)
            {
                start = current;
                setStart = true;
            }

            System.Runtime.CompilerServices.Unsafe.Add(ref startDestination, i) = System.Math.Max(0, current - start);
        }

        return start;
    }

    /// <summary>
    /// Clips every entry to sum, then spreads the total excess back. For length 4, four buckets,
    /// sum 10 and [12, 15, 4, 9], the carry is 7 and the clipped values are [10, 10, 4, 9]. Adding
    /// z = 1 gives [11, 11, 5, 10]. The remainder 3 uses step 1 and gives [12, 12, 6, 10]. The
    /// total 40 is kept, but entries can end above sum again.
    /// </summary>
    public void RedistributeExcess(System.Span<int> destination, int sum)
    {
        var carry = 0;
        for (var i = 0; i < destination.Length; i++)
        {
            ref int current = ref System.Runtime.CompilerServices.Unsafe.Add(ref System.Runtime.InteropServices.MemoryMarshal.GetReference(destination), i);
            // Writing through the ref changes the caller's span in place.
            if (current > sum)
            {
                carry += current - sum;
                current = sum;
            }
        }

        // carry / bucketSize is integer division, done before the float conversion, so Floor has
        // nothing left to round.
        var z = carry > 0 ? (int)System.MathF.Floor(carry / bucketSize) : 0;
        if (z > 0)
        {
            for (var i = 0; i < destination.Length; i++)
            {
                ref var current2 = ref System.Runtime.CompilerServices.Unsafe.Add(ref System.Runtime.InteropServices.MemoryMarshal.GetReference(destination), i);
                current2 += z;
            }
        }

        // The remainder loop indexes up to bucketCount with Unsafe.Add, so destination must have
        // at least that many elements.
        var remainder = carry - ((z) * GetBucketCount());
        if (remainder != 0)
        {
            // Spaces the leftover increments across the buckets. With 8 buckets and a remainder of
            // 3, indices 0, 2 and 4 each get one more.
            var step = System.Math.Max(GetBucketCount() / remainder, 1);
            for (int i = 0; i < GetBucketCount() && remainder > 0; remainder--, i += step)
            {
                ref int current3 = ref System.Runtime.CompilerServices.Unsafe.Add(ref System.Runtime.InteropServices.MemoryMarshal.GetReference(destination), i);
                current3++;
            }
        }
    }

    /// <summary>
    /// Converts the pixel with its __nc51581cb3bff32fb7c14e765 method, then passes the result by
    /// ref to VectorMath2.njn with z.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static int ExtractChannel(TPixel pixel, int z)
    {
        var luminance = pixel.__nc51581cb3bff32fb7c14e765();
        return VectorMath2.njn(ref luminance, z);
    }
}

internal abstract partial class LookupCollection<TKey, TValue> : PdfCollection<System.Collections.Generic.KeyValuePair<TKey, TValue>> where TKey : dwq
{
    /// <summary>
    /// Enumerator that returns the key-value pairs.
    /// </summary>
    public partial struct LookupEnumerator : System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey, TValue>>
    {
        /// <summary>
        /// Records the collection's version at creation. MoveNext and Reset compare against it and
        /// throw once the collection has changed.
        /// </summary>
        internal LookupEnumerator(LookupCollection<TKey, TValue> collection)
        {
            owner = collection;
            expectedVersion = collection.bqjc;
            outerEnumerator = default(LookupCollection<TKey, TValue>.NodeStackEnumerator);
            innerEnumerator = default(PdfArray.bsr);
            currentKeyNode = null;
            currentValueNode = null;
            Initialize();
        }

        /// <summary>
        /// Returns the default pair before the first MoveNext and after the end. Otherwise the
        /// value node is converted through the owning collection.
        /// </summary>
        public System.Collections.Generic.KeyValuePair<TKey, TValue> Current
        {
            get
            {
                if (currentKeyNode == null)
                {
                    return default(System.Collections.Generic.KeyValuePair<TKey, TValue>);
                }

                return new System.Collections.Generic.KeyValuePair<TKey, TValue>((TKey)(object)currentKeyNode.mqr(), owner.__nd824a20a8463ff01f0c665e1(currentValueNode.mqr()));
            }
        }

        /// <summary>
        /// Each leaf array holds keys and values in turn, so each step takes two items. When a leaf
        /// is used up, the outer enumerator moves to the next leaf dictionary, and the loop ends
        /// when no leaves remain.
        /// </summary>
        public bool MoveNext()
        {
            if (expectedVersion == owner.bqjc)
            {
                for (;;)
                {
                    if (innerEnumerator.MoveNext())
                    {
                        currentKeyNode = innerEnumerator.Current;
                        // An array with an odd number of items leaves the final key with a null
                        // value node.
                        var hasValue = innerEnumerator.MoveNext();
                        PdfObject valueNode = hasValue ? innerEnumerator.Current : null;
                        this.currentValueNode = valueNode;
                        return true;
                    }

                    if (!outerEnumerator.MoveNext())
                    {
                        break;
                    }

                    innerEnumerator = NodeLookup<TKey>.bzlx(outerEnumerator.Current).aawl();
                }
            }
            else
            {
                throw new System.InvalidOperationException(StringLookup.ogo(-1326244902));
            }

            currentKeyNode = null;
            currentValueNode = null;
            return false;
        }

        public void Dispose()
        {
        }

        object System.Collections.IEnumerator.Current
        {
            get
            { return Current;
            }
        }

        /// <summary>
        /// The version snapshot is not refreshed, so resetting after a change still throws.
        /// </summary>
        void System.Collections.IEnumerator.Reset()
        {
            if (expectedVersion != owner.bqjc)
            {
                throw new System.InvalidOperationException(StringLookup.ogo(-1326244902));
            }

            currentKeyNode = null;
            currentValueNode = null;
            Initialize();
        }

        /// <summary>
        /// There are three cases. With no root, nothing is enumerated. A root with no child array
        /// is itself the only leaf. Otherwise the outer enumerator is moved to the first leaf
        /// before any pairs are read.
        /// </summary>
        private void Initialize()
        {
            PdfDictionary root = owner.bqja.__n8126ce0d717d13969e9865d8();
            if (root == null)
            {
                this.outerEnumerator = default(LookupCollection<TKey, TValue>.NodeStackEnumerator);
                this.innerEnumerator = PdfArray.aavz.aawl();
                return;
            }

            PdfArray rootBsp = azx.wkc(root);
            this.outerEnumerator = new LookupCollection<TKey, TValue>.NodeStackEnumerator(rootBsp);
            // The outer enumerator was built with a null array, so it has no frame and can never
            // add further leaves.
            if (rootBsp == null)
            {
                this.innerEnumerator = NodeLookup<TKey>.bzlx(root).aawl();
            }
            else if (outerEnumerator.MoveNext())
            {
                this.innerEnumerator = NodeLookup<TKey>.bzlx(outerEnumerator.Current).aawl();
            }
            else
            {
                this.innerEnumerator = PdfArray.aavz.aawl();
            }
        }
    }

    private partial struct NodeStackEnumerator : System.Collections.IEnumerator, System.IDisposable
    {
        /// <summary>
        /// A null array gives no frame, so MoveNext returns false at once.
        /// </summary>
        internal NodeStackEnumerator(PdfArray array)
        {
            root = array;
            frame = root != null ? new LookupCollection<TKey, TValue>.NodeStackEnumerator.NodeFrame(null, root.aawl()) : null;
            current = null;
        }

        public PdfDictionary Current
        {
            get { return current; }
        }

        /// <summary>
        /// A depth-first walk that keeps the path as a linked chain of frames. A child with its own
        /// array is entered, a child without one is returned as a leaf, and a used-up frame hands
        /// control back to its parent. Leaves come out left to right. Inner nodes are never
        /// returned.
        /// </summary>
        public bool MoveNext()
        {
            while (frame != null)
            {
                while (frame.enumerator.MoveNext())
                {
                    var element = (PdfDictionary)(object)((ChildSource)(object)frame.enumerator.Current).alix();
                    // Whether a dictionary is a leaf depends only on whether azx.wkc finds a child
                    // array in it.
                    PdfArray elementAsBsp = azx.wkc(element);
                    if (elementAsBsp == null)
                    {
                        current = element;
                        return true;
                    }

                    LookupCollection<TKey, TValue>.NodeStackEnumerator.NodeFrame parentFrame = frame;
                    this.frame = new LookupCollection<TKey, TValue>.NodeStackEnumerator.NodeFrame(parentFrame, elementAsBsp.aawl());
                }

                this.frame = frame.parent;
            }

            current = null;
            return false;
        }

        public void Dispose()
        {
        }

        object System.Collections.IEnumerator.Current { get { return current; } }

        void System.Collections.IEnumerator.Reset()
        {
            frame = root != null ? new LookupCollection<TKey, TValue>.NodeStackEnumerator.NodeFrame(null, root.aawl()) : null;
            current = null;
        }

        internal sealed partial class NodeFrame
        {
            internal NodeFrame(LookupCollection<TKey, TValue>.NodeStackEnumerator.NodeFrame parentFrame, PdfArray.bsr childEnumerator)
            {
                parent = parentFrame;
                enumerator = childEnumerator;
            }
        }
    }
}

internal sealed partial class RawBinaryPart : XmlPartBase
{
    public RawBinaryPart(PackagePart rp, aqv pi) : base(rp)
    {
        content = pi;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override PackageReference GetPackage()
    {
        // This part has no package reference, so asking for one always throws.
        throw new System.NotSupportedException();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object __n3ff96594debb8f912a973d48()
    {
        return content;
    }

    protected override void WriteContent(System.IO.Stream stream)
    {
        stream.Write(content.uez(), 0, content.uez().Length);
    }
}

internal sealed partial class RadialEllipseFilter : ImageProcessorBase
{
    /// <summary>
    /// Stores the geometry for CreateProcessor. Each processor it creates derives its rotation and
    /// axis lengths from these values.
    /// </summary>
    public RadialEllipseFilter(CurvePoint originPoint, CurvePoint targetPoint, float spreadRatio, TileMode tileMode, params KernelItem[] kernels) : base(tileMode, kernels)
    {
        origin = originPoint;
        target = targetPoint;
        spread = spreadRatio;
    }

    public override gcj<TPixel> CreateProcessor<TPixel>(FontMetrics3 metrics, ImageFrame2 frame, ImageBuffer<TPixel> buffer, Bounds bounds)
        => new RadialEllipseState<TPixel>(metrics, frame, buffer, origin, target, spread, bsyw(), bsyv());

    private sealed partial class RadialEllipseState<TPixel> : ImageProcessorBase.igy<TPixel> where TPixel : unmanaged, IPixel<TPixel>
    {
        /// <summary>
        /// Computes everything that does not depend on the pixel once, so EvaluateEllipse only
        /// needs a translation, a rotation and two divisions.
        /// </summary>
        public RadialEllipseState(FontMetrics3 metrics, ImageFrame2 frame, ImageBuffer<TPixel> buffer, CurvePoint originPoint, CurvePoint targetPoint, float spreadRatio, KernelItem[] kernels, TileMode tileMode) : base(metrics, frame, buffer, kernels, tileMode)
        {
            origin = originPoint;
            target = targetPoint;
            spread = spreadRatio;
            // Angle from the line from origin to target to the +x direction; origin (0, 0) with
            // target (0, 10) gives -π/2. The plain difference of two Atan2 values lies in (-2π,
            // 2π), which is fine because only its sine and cosine are used.
            angle = GetAngle(origin, new CurvePoint(origin.bydu() + 1f, origin.bydw()), target);
            // The distance from origin to target is the semi-axis along the origin-to-target
            // direction. spread scales it to give the other semi-axis.
            baseLength = GetDistance(origin, target);
            scaledLength = baseLength * spread;
            baseLengthSquared = baseLength * baseLength;
            scaledLengthSquared = scaledLength * scaledLength;
            sinAngle = (float)System.Math.Sin(angle);
            cosAngle = (float)System.Math.Cos(angle);
        }

        /// <summary>
        /// Returns x'²/a² + y'²/b² in the rotated frame: 1 on the ellipse, less inside and more
        /// outside. With origin (0, 0), target (10, 0) and spread 0.5, the points (10, 0) and (0,
        /// 5) give 1, and (5, 0) gives 0.25. If origin equals target, float division gives infinity
        /// or NaN rather than throwing.
        /// </summary>
        protected override float? EvaluateEllipse(float x, float y)
        {
            float relativeX = x - origin.bydu();
            float relativeY = y - origin.bydw();

            // Rotates by the angle so the origin-to-target direction lies on +x. With target (0,
            // 10), the angle is -π/2, and (0, 10) maps to (10, 0), which evaluates to exactly 1.
            float yawedX = relativeX * cosAngle - relativeY * sinAngle;
            float yawedY = relativeX * sinAngle + relativeY * cosAngle;

            float yawedXSquared = yawedX * yawedX;
            float yawedYSquared = yawedY * yawedY;

            return yawedXSquared / baseLengthSquared + yawedYSquared / scaledLengthSquared;
        }

        /// <summary>
        /// The angle of ab minus the angle of ac, each found with Atan2 of the y and x components.
        /// </summary>
        private float GetAngle(CurvePoint a, CurvePoint b, CurvePoint c)
        {
            CurvePoint ab = b - a;
            CurvePoint ac = c - a;
            return System.MathF.Atan2(ab.bydw(), ab.bydu()) - System.MathF.Atan2(ac.bydw(), ac.bydu());
        }

        private float GetDistance(CurvePoint a, CurvePoint b)
        {
            return System.Numerics.Vector2.Distance((System.Numerics.Vector2)a, (System.Numerics.Vector2)b);
        }
    }
}

internal sealed partial class ColorKeyProcessor<TPixel> : PixelWriterBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    /// <summary>
    /// The nullable key and the flag are only stored here. This code never reads them.
    /// </summary>
    public ColorKeyProcessor(AlphaDataKind? key, bool preserve)
    {
        colorKey = key;
        preserveTransparency = preserve;
    }
}
