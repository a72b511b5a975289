/*
 * Holds several internal pieces of a document and rendering model. These are a list item whose
 * mode must be one of a fixed set of strings, a leaf node that carries a token kind, a child
 * collection that ties items to an owner and searches nearby for list items, a render factory, and
 * static lookup tables for image decoders and pixel formats. It also holds a list box control
 * whose stored value mirrors its selected items. The TextTokenizer enumerators are hand-written
 * iterator state machines. Each keeps a state integer, and each helper sets the next state before
 * returning true, so the next MoveNext call resumes right after the value just produced.
 */
using System.Linq;

internal abstract partial class ConfigurationBase : ListItemBase {
    protected ConfigurationBase() { }
    /// <summary>
    /// Every mode value must be one of these entries. Array.IndexOf on strings uses ordinal,
    /// case-sensitive equality, so a value differing only in case is rejected. SetMode(null) throws
    /// because the array holds string.Empty, not null.
    /// </summary>
    static ConfigurationBase() { AllowedValues = new string[] { string.Empty, gbe.apvl(-16229121), gbe.apvl(-16229141), gbe.apvl(-16229145), gbe.apvl(-16229162) }; }
    private static bool IsAllowed(string value) { return System.Array.IndexOf<string>(AllowedValues, value) >= 0; }
    public string Mode() { return reb; }
    /// <summary>
    /// A rejected value leaves reb unchanged, and the exception message includes the offending
    /// value.
    /// </summary>
    public void SetMode(string value) { if (IsAllowed(value)) { reb = value; return; } throw new System.ArgumentException(string.Format(gbe.apvl(-16229191), value)); }
    public string Label() { return ree; }
    /// <summary>
    /// Unlike SetMode, the label is stored without any check.
    /// </summary>
    public void SetLabel(string value) { ree = value; }
    public object Tag() { return reg; }
    public void SetTag(object value) { reg = value; }
    /// <summary>
    /// These overrides are sealed, so every subclass is dispatched to the same visitor overloads as
    /// ConfigurationBase itself.
    /// </summary>
    public sealed override Visitor.cdo Accept(Visitor visitor) { return visitor.wqo(this); }
    public sealed override void AcceptWithArgument(Visitor visitor, VisitArgument argument) { visitor.wqm(argument, this); }
    public sealed override double Measure(Visitor visitor) { return visitor.wqp(this); }
    public sealed override bool Matches(MatchVisitor visitor) { return visitor.ljn(this); }
}

internal static partial class TextTokenizer {
    private sealed partial class FlattenEnumerator : System.Collections.IEnumerable, System.IDisposable, System.Collections.IEnumerator {
        [System.Diagnostics.DebuggerHidden] public FlattenEnumerator(int state) { sha = state; shc = System.Threading.Thread.CurrentThread.ManagedThreadId; }

        /// <summary>
        /// Flattens two levels. The outer enumerator shf runs over shd's items, and for each item
        /// that is a TokenSource the inner enumerator shg runs over that source's children, which
        /// are yielded one by one through shb. State 0 means not started, 1 means suspended after a
        /// yield, -3 means the outer loop is active, -4 means the inner loop is active, and any
        /// other value means finished.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext() {
            bool completed = false;
            try {
                bool resuming;
                switch (sha) {
                    case 0:
                        // sha stays -1 while the outer enumerator is being obtained, and becomes
                        // -3 once shf is held.
                        sha = -1;
                        shf = shd.abki();
                        sha = -3;
                        resuming = false;
                        break;
                    case 1:
                        // Resuming skips fetching a new outer item, so the same inner enumerator
                        // continues after the element returned last time.
                        sha = -4;
                        resuming = true;
                        break;
                    default:
                        completed = true;
                        return false;
                }
                while (true) {
                    if (resuming) {
                        resuming = false;
                    } else {
                        if (!shf.MoveNext()) {
                            break;
                        }
                        var source = shf.Current as TokenSource;
                        if (source == null) {
                            // Items that are not TokenSource instances add nothing to the output
                            // and are skipped.
                            continue;
                        }
                        shg = source.__nfa07ac50d4888381ab9dcea8().abki();
                        sha = -4;
                    }
                    if (shg.MoveNext()) {
                        shb = shg.Current;
                        sha = 1;
                        completed = true;
                        return true;
                    }
                    // shi() runs once the inner enumerator is exhausted, before shg is cleared and
                    // the next outer item is fetched.
                    shi();
                    shg = default(ChildCollection<ChildItem>.ddo);
                }
                shh();
                shf = default(ChildCollection<ChildItem>.ddo);
                completed = true;
                return false;
            } finally {
                // Every normal exit sets completed first, so this Dispose call runs only when an
                // exception leaves MoveNext.
                if (!completed) { ((System.IDisposable)this).Dispose(); }
            }
        }
    }

    private sealed partial class TokenEnumerator : System.Collections.IEnumerable, System.IDisposable, System.Collections.IEnumerator {
        [System.Diagnostics.DebuggerHidden] public TokenEnumerator(int state) { shj = state; shl = System.Threading.Thread.CurrentThread.ManagedThreadId; }

        /// <summary>
        /// Splits the string sho into tokens. shr marks where the pending text run starts, sht is
        /// the scan position, shs holds a run length, and shq is the flag passed to each TextToken.
        /// Each case resumes the work left over after the token in shk was taken.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext() {
            switch (shj) {
                case 0:
                    shj = -1;
                    shq = shm.__n76a95d3e1fe35e23db8af503();
                    shr = 0;
                    sht = 0;
                    return Scan();
                case 1:
                    shj = -1;
                    return YieldMarker();
                case 2:
                    shj = -1;
                    // The marker is 15 characters long. The scan skips past it and the next text
                    // run starts just after it.
                    sht += 15;
                    shr = sht;
                    return Scan();
                case 3:
                    shj = -1;
                    return YieldBreak();
                case 4:
                    shj = -1;
                    // After a space run of length shs starting at sht, the next run begins after
                    // the spaces. For example, with sht = 5 and shs = 3, shr becomes 8 and sht
                    // becomes 7. Next() then increments sht to 8.
                    shr = sht + shs;
                    sht += shs - 1;
                    shq = true;
                    return Next();
                case 5:
                case 6:
                case 7:
                    shj = -1;
                    // After a single-character break token, text resumes at the following
                    // character and shq is set back to true.
                    shr = sht + 1;
                    shq = true;
                    return Next();
                case 8:
                    shj = -1;
                    shr = sht + 1;
                    return YieldSoftHyphen();
                case 9:
                case 11:
                    shj = -1;
                    // After a soft or non-breaking hyphen token, later text tokens get a false
                    // flag.
                    shq = false;
                    return Next();
                case 10:
                    shj = -1;
                    shr = sht + 1;
                    return YieldNonBreakingHyphen();
                case 12:
                    shj = -1;
                    // The final text run has been consumed, so shq is reset before Complete hands
                    // it back to shm.
                    shq = false;
                    return Complete();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Scans forward from sht. Newline, tab and space set shu. Any other character may set shw
        /// through TextToken.yud. A method returns true as soon as a token is ready in shk.
        /// </summary>
        private bool Scan() {
            for (; sht < sho.Length; ++sht) {
                shu = null;
                shv = sho[sht];
                shw = false;
                switch (shv) {
                    case '\n': shu = TokenKind.NewLine; break;
                    case '\t': shu = TokenKind.Tab; break;
                    case ' ': shu = TokenKind.Space; break;
                    default: shw = TextToken.yud(sho, sht); break;
                }
                // The length test comes first, so Substring never reads past the end of sho. Text
                // collected before the marker is yielded first, and state 1 then yields the marker
                // itself.
                if (shv == '{' && sho.Length >= sht + 15 && sho.Substring(sht, 15) == gbe.apvl(-15963872)) {
                    if (shr < sht) {
                        shk = new TextToken(sho.Substring(shr, sht - shr), shq);
                        shj = 1;
                        return true;
                    }
                    return YieldMarker();
                }
                if (HandleCharacter()) {
                    return true;
                }
                // Clears shu so a plain character leaves no break kind behind for the next
                // iteration.
                shu = null;
            }
            // Reaching the end of the string sends any remaining text to Finish.
            return Finish();
        }

        private bool Next() {
            shu = null;
            ++sht;
            return Scan();
        }

        /// <summary>
        /// For a break character, the pending text ends at sht, or one position earlier when a
        /// newline follows '\r'. For "ab\r\n" with shr = 0 and the newline at 3, shs is 3 - 1 - 0 =
        /// 2, giving "ab", and the '\r' appears in no token.
        /// </summary>
        private bool HandleCharacter() {
            if (shu.HasValue || shw) {
                shs = sht - (shu == TokenKind.NewLine && sht - 1 >= 0 && sho[sht - 1] == '\r' ? 1 : 0) - shr;
                if (shs > 0) {
                    shk = new TextToken(sho.Substring(shr, shs), shq);
                    shj = 3;
                    return true;
                }
                // With no pending text, the break token is produced directly.
                return YieldBreak();
            }
            switch (shv) {
                case '-':
                    // A hyphen followed by a digit, as in "3-4" or "-5", stays inside the current
                    // run. When the hyphen is the last character, the first test short-circuits,
                    // so sho[sht + 1] is never read.
                    if (sht != sho.Length - 1 && char.IsDigit(sho[sht + 1])) {
                        return false;
                    }
                    // The emitted text includes the hyphen itself. State 7 then resumes scanning
                    // after it.
                    shk = new TextToken(sho.Substring(shr, sht + 1 - shr), shq);
                    shj = 7;
                    return true;
                case '\u00AD':
                    // Any text before the soft hyphen is yielded first. State 8 then produces the
                    // replacement token.
                    if (shr < sht) {
                        shk = new TextToken(sho.Substring(shr, sht - shr), shq);
                        shj = 8;
                        return true;
                    }
                    return YieldSoftHyphen();
                case '‑':
                    if (shr < sht) {
                        shk = new TextToken(sho.Substring(shr, sht - shr), shq);
                        shj = 10;
                        return true;
                    }
                    return YieldNonBreakingHyphen();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Produces a required line-break token. State 2 then moves the scan past the 15-character
        /// marker.
        /// </summary>
        private bool YieldMarker() {
            shk = new LineBreakToken(LineKind.LineBreak, SpanKind.None, TokenFlag.Required);
            shj = 2;
            return true;
        }

        private bool YieldBreak() {
            // A space starts a run whose text comes from sgy, with sgy's reported length stored in
            // shs for state 4.
            if (shu == TokenKind.Space) {
                shk = new TextToken(TextTokenizer.sgy(sho, sht, out shs), true);
                shj = 4;
                return true;
            }
            if (shw) {
                shk = new TextToken(sho.Substring(sht, 1), true);
                shj = 5;
                return true;
            }
            // Only newline or tab reach this line, because spaces and shw characters return
            // earlier, so shu.Value always has a value here.
            shk = new ValueNode(shu.Value);
            shj = 6;
            return true;
        }

        private bool YieldSoftHyphen() {
            // shr moves past the hyphen so the original character is left out of the next run, and
            // a token built from a fixed string is emitted in its place.
            shr = sht + 1;
            shk = new TextToken(gbe.apvl(-16229973), false);
            shj = 9;
            return true;
        }

        private bool YieldNonBreakingHyphen() {
            shr = sht + 1;
            shk = new TextToken(gbe.apvl(-16230018), false);
            shj = 11;
            return true;
        }

        private bool Finish() {
            // Emits the tail from shr to the end. For "abc" with no breaks, shr = 0 and shs = 3,
            // so one token "abc" is produced.
            shs = sho.Length - shr;
            if (shs > 0) {
                shk = new TextToken(sho.Substring(shr, shs), shq);
                shj = 12;
                return true;
            }
            return Complete();
        }

        private bool Complete() {
            // Passes the final shq to shm and ends the enumeration.
            shm.__n76a95d3e1fe35e23db8af503(shq);
            return false;
        }
    }

    private sealed partial class CharacterEnumerator : System.Collections.IEnumerable, System.IDisposable, System.Collections.IEnumerator {
        [System.Diagnostics.DebuggerHidden] public CharacterEnumerator(int state) { shx = state; shz = System.Threading.Thread.CurrentThread.ManagedThreadId; }

        /// <summary>
        /// Yields each character of sia as its own TextToken, with a newline ValueNode between
        /// neighbours. For "abc" the output is a, NL, b, NL, c. An empty string yields nothing. sic
        /// indexes the next character to emit.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext() {
            switch (shx) {
                case 0:
                    shx = -1;
                    if (sia.Length > 0) {
                        shy = new TextToken(sia.Substring(0, 1), true);
                        shx = 1;
                        return true;
                    }
                    sic = 1;
                    break;
                case 1:
                    shx = -1;
                    sic = 1;
                    break;
                case 2:
                    shx = -1;
                    shy = new TextToken(sia.Substring(sic, 1), true);
                    shx = 3;
                    return true;
                case 3:
                    shx = -1;
                    ++sic;
                    break;
                default:
                    return false;
            }
            // A separator comes only before another character, so no newline follows the last one.
            if (sic < sia.Length) {
                shy = new ValueNode(TokenKind.NewLine);
                shx = 2;
                return true;
            }
            return false;
        }
    }
}

internal sealed partial class ContainerLink : ChildCollection<ChildItem> {
    internal ContainerLink(ParentNode owner) { szc = owner; }
    public ParentNode Owner() { return szc; }
    private protected override OwnerTypeInfo GetOwnerType() { return Owner(); }
    /// <summary>
    /// Attaching gives the item this collection as its owner through aqbs, and detaching clears it
    /// with null.
    /// </summary>
    private protected override void Attach(ChildItem item) { item.aqbs(this); }
    private protected override void Detach(ChildItem item) { item.aqbs(null); }
    /// <summary>
    /// Starts at bbdr and, while the current item is not a ListItemBase, casts it to ParentNode and
    /// steps to the bbdr of that node's collection. Every non-ListItemBase item passed on the way
    /// must be a ParentNode. The result is null only when the starting bbdr is null.
    /// </summary>
    public ListItemBase FindHostAbove() { var item = bbdr; if (item != null) { var host = item as ListItemBase; while (host == null) host = (item = ((ParentNode)item).__nfa07ac50d4888381ab9dcea8().bbdr) as ListItemBase; return host; } return null; }
    /// <summary>
    /// Mirrors FindHostAbove, but follows bbdt instead of bbdr.
    /// </summary>
    public ListItemBase FindHostBelow() { var item = bbdt; if (item != null) { var host = item as ListItemBase; while (host == null) host = (item = ((ParentNode)item).__nfa07ac50d4888381ab9dcea8().bbdt) as ListItemBase; return host; } return null; }
}

internal partial class RenderingElementFactory : RenderBase {
    public RenderingElementFactory(bool flag, gco origin, gco extent, double width, double height, cid settings, System.Func<RenderCallback> callback, BrushSource brush, TransformSource transform) : base(flag, origin, extent, width, height, settings) { tnj = callback; tnk = brush; tnl = transform; }
    public System.Func<RenderCallback> RenderCallback() { return tnj; }
    public BrushSource Brush() { return tnk; }
    public TransformSource Transform() { return tnl; }
    /// <summary>
    /// Each call builds a new RenderElement from the stored callback, brush and transform, together
    /// with yjf(), host and context.
    /// </summary>
    public override RenderResult CreateRender(RenderHost host, RenderOptions options, RenderContext context) { return new RenderElement(RenderCallback(), Brush(), Transform(), yjf(), host, context); }
}

internal sealed partial class ValueNode : ListItemBase {
    /// <summary>
    /// A leaf node that stands for a break kind, such as the newline or tab produced by the
    /// tokenizers.
    /// </summary>
    public ValueNode(TokenKind kind) { tuk = kind; }
    public TokenKind Value() { return tuk; }
    public bool IsMarked() { return tul; }
    /// <summary>
    /// This overload sets the tul flag that IsMarked reads.
    /// </summary>
    public void Value(bool marked) { tul = marked; }
    public override Visitor.cdo Accept(Visitor visitor) { return visitor.wqo(this); }
    public override void AcceptWithArgument(Visitor visitor, VisitArgument argument) { visitor.wqm(argument, this); }
    /// <summary>
    /// Contributes zero to measurement and never matches a visitor.
    /// </summary>
    public override double Measure(Visitor visitor) { return 0; }
    public override bool Matches(MatchVisitor visitor) { return false; }
}

internal sealed partial class BitmapDecoderHost : BitmapDecoderBase {
    private sealed partial class PixelFormatDecoder : DecoderBase<System.Windows.Media.PixelFormat> {
        internal PixelFormatDecoder(System.IO.Stream stream, ImageFormat format, frb source, System.Collections.Generic.IList<System.Windows.Media.Imaging.BitmapFrame> frames) : base(stream, format) { umo = source; ump = frames; }
        /// <summary>
        /// umj maps GUID keys and umk maps decoder types to the same seven ImageFormat values, so a
        /// format can be found either from a GUID or from a decoder instance's type.
        /// </summary>
        static PixelFormatDecoder() { umj = new System.Collections.Generic.Dictionary<System.Guid, ImageFormat>() { { new System.Guid(gbe.apvl(-16177390)), ImageFormat.Bmp }, { new System.Guid(gbe.apvl(-16177425)), ImageFormat.Gif }, { new System.Guid(gbe.apvl(-16177480)), ImageFormat.Icon }, { new System.Guid(gbe.apvl(-16177515)), ImageFormat.Jpeg }, { new System.Guid(gbe.apvl(-16177554)), ImageFormat.Png }, { new System.Guid(gbe.apvl(-16177605)), ImageFormat.Tiff }, { new System.Guid(gbe.apvl(-16177644)), ImageFormat.Wmp } }; umk = new System.Collections.Generic.Dictionary<System.Type, ImageFormat>() { { typeof(System.Windows.Media.Imaging.BmpBitmapDecoder), ImageFormat.Bmp }, { typeof(System.Windows.Media.Imaging.GifBitmapDecoder), ImageFormat.Gif }, { typeof(System.Windows.Media.Imaging.IconBitmapDecoder), ImageFormat.Icon }, { typeof(JpegDecoder), ImageFormat.Jpeg }, { typeof(PngDecoder), ImageFormat.Png }, { typeof(System.Windows.Media.Imaging.TiffBitmapDecoder), ImageFormat.Tiff }, { typeof(System.Windows.Media.Imaging.WmpBitmapDecoder), ImageFormat.Wmp } };
            // This map is many-to-one. For example, Bgr555, Bgr565, Bgr24, Bgr32 and Rgb24 all map
            // to PixelKind.Rgb24, and Gray32Float maps to PixelKind.Gray16.
            uml = new System.Collections.Generic.Dictionary<System.Windows.Media.PixelFormat, PixelKind>() { { System.Windows.Media.PixelFormats.BlackWhite, PixelKind.BlackWhite }, { System.Windows.Media.PixelFormats.Gray2, PixelKind.Gray2 }, { System.Windows.Media.PixelFormats.Gray4, PixelKind.Gray4 }, { System.Windows.Media.PixelFormats.Gray8, PixelKind.Gray8 }, { System.Windows.Media.PixelFormats.Gray16, PixelKind.Gray16 }, { System.Windows.Media.PixelFormats.Gray32Float, PixelKind.Gray16 }, { System.Windows.Media.PixelFormats.Indexed1, PixelKind.Indexed1 }, { System.Windows.Media.PixelFormats.Indexed2, PixelKind.Indexed2 }, { System.Windows.Media.PixelFormats.Indexed4, PixelKind.Indexed4 }, { System.Windows.Media.PixelFormats.Indexed8, PixelKind.Indexed8 }, { System.Windows.Media.PixelFormats.Bgr555, PixelKind.Rgb24 }, { System.Windows.Media.PixelFormats.Bgr565, PixelKind.Rgb24 }, { System.Windows.Media.PixelFormats.Bgr24, PixelKind.Rgb24 }, { System.Windows.Media.PixelFormats.Rgb24, PixelKind.Rgb24 }, { System.Windows.Media.PixelFormats.Bgr101010, PixelKind.Rgb48 }, { System.Windows.Media.PixelFormats.Bgr32, PixelKind.Rgb24 }, { System.Windows.Media.PixelFormats.Bgra32, PixelKind.Bgra32 }, { System.Windows.Media.PixelFormats.Pbgra32, PixelKind.Pbgra32 }, { System.Windows.Media.PixelFormats.Rgb48, PixelKind.Rgb48 }, { System.Windows.Media.PixelFormats.Rgba64, PixelKind.Rgba64 }, { System.Windows.Media.PixelFormats.Prgba64, PixelKind.Prgba64 }, { System.Windows.Media.PixelFormats.Rgb128Float, PixelKind.Rgb48 }, { System.Windows.Media.PixelFormats.Rgba128Float, PixelKind.Rgba64 }, { System.Windows.Media.PixelFormats.Prgba128Float, PixelKind.Prgba64 }, { System.Windows.Media.PixelFormats.Cmyk32, PixelKind.Cmyk32 } };
            // umm is filled through alff with sixteen pairs, one PixelFormat for each PixelKind
            // value that uml produces, giving a single format per kind for the reverse direction.
            BidirectionalMap<PixelKind, System.Windows.Media.PixelFormat> map = new BidirectionalMap<PixelKind, System.Windows.Media.PixelFormat>(); map.alff(PixelKind.BlackWhite, System.Windows.Media.PixelFormats.BlackWhite); map.alff(PixelKind.Gray2, System.Windows.Media.PixelFormats.Gray2); map.alff(PixelKind.Gray4, System.Windows.Media.PixelFormats.Gray4); map.alff(PixelKind.Gray8, System.Windows.Media.PixelFormats.Gray8); map.alff(PixelKind.Gray16, System.Windows.Media.PixelFormats.Gray16); map.alff(PixelKind.Indexed1, System.Windows.Media.PixelFormats.Indexed1); map.alff(PixelKind.Indexed2, System.Windows.Media.PixelFormats.Indexed2); map.alff(PixelKind.Indexed4, System.Windows.Media.PixelFormats.Indexed4); map.alff(PixelKind.Indexed8, System.Windows.Media.PixelFormats.Indexed8); map.alff(PixelKind.Rgb24, System.Windows.Media.PixelFormats.Rgb24); map.alff(PixelKind.Bgra32, System.Windows.Media.PixelFormats.Bgra32); map.alff(PixelKind.Pbgra32, System.Windows.Media.PixelFormats.Pbgra32); map.alff(PixelKind.Rgb48, System.Windows.Media.PixelFormats.Rgb48); map.alff(PixelKind.Rgba64, System.Windows.Media.PixelFormats.Rgba64); map.alff(PixelKind.Prgba64, System.Windows.Media.PixelFormats.Prgba64); map.alff(PixelKind.Cmyk32, System.Windows.Media.PixelFormats.Cmyk32); umm = map; umn = new System.Collections.Generic.HashSet<DecoderBase<System.Windows.Media.PixelFormat>.duq>(); }
        /// <summary>
        /// ump is cleared before umo is disposed, so a repeated Dispose call skips disposing umo,
        /// while base.Dispose runs on every call.
        /// </summary>
        public override void Dispose() { if (ump != null) { ump = null; var source = umo; source.Dispose(); } base.Dispose(); }
        internal sealed partial class PixelEnumerator : System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, object>>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<object, object>>, System.IDisposable, System.Collections.IEnumerator {
            [System.Diagnostics.DebuggerHidden] public PixelEnumerator(int state) { ums = state; umu = System.Threading.Thread.CurrentThread.ManagedThreadId; }
        }
    }
}

internal sealed partial class ListBoxControl : ListControlBase {
    /// <summary>
    /// vjr is the property descriptor used to store and read the selected index. The factory
    /// delegate registered below lets ControlRegistry create list boxes from a ControlContext.
    /// </summary>
    static ListBoxControl() { vjr = new ListProperty(gbe.apvl(-15765958), PropertyKind.Integer, 453, FontWeightKind.Normal, AlignmentKind.None, null);
        ControlRegistry.pqy(ControlFactory.aent<ListBoxControl>(new System.Func<ControlContext, ListBoxControl>(DelegateHolder.vjz.vkc))); }
    internal ListBoxControl(ControlContext context) : base(context) { }
    /// <summary>
    /// Creates the control with a context from ControlContext.ahhq() and then loads its state from
    /// source.
    /// </summary>
    internal static ListBoxControl CreateFrom(ControlSource source) {
        ListBoxControl control = new ListBoxControl(ControlContext.ahhq());
        control.__n372d110ee4dcea9b4963dccc(source);
        return control;
    }
    public override ControlKind __nd1cfb102ca254e3d8fd869a9() { return ControlKind.ListBox; }
    private protected override object GetValueOverride() { return Value(); }
    private protected override void SetValueOverride(object value) { SetValue(value); }
    /// <summary>
    /// bbgr holds either an ItemText, read back as a single string, or an ItemCollection, read back
    /// as a string[]. Any other content gives null. The delegate is cached in vka, so it is built
    /// only once.
    /// </summary>
    public object Value() { var value = bbgr; if (value is ItemText text) return text.ToString(); if (value is ItemCollection items) return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select<ListItem, string>(items, DelegateHolder.vka ?? (DelegateHolder.vka = new System.Func<ListItem, string>(DelegateHolder.vjz.vkc)))); return null; }
    /// <summary>
    /// Stores the value through ApplyValue and then calls afke().
    /// </summary>
    public void SetValue(object value) { ApplyValue(value); afke(); }
    /// <summary>
    /// Joins each item's ywz() text with '\r' and then drops the trailing separator. Items "A" and
    /// "B" give "A\rB". No items give an empty string. The builder is rented from and returned to
    /// StringBuilderPool.
    /// </summary>
    internal override string Text() { var builder = StringBuilderPool.kyz(16); var items = afjt().aqdg(); try { while (items.MoveNext()) { builder.Append(items.Current.ywz()).Append('\r'); } } finally { items.Dispose(); } if (builder.Length > 0) { --builder.Length; } return StringBuilderPool.kza(builder); }
    /// <summary>
    /// Setting the text has no effect on this control.
    /// </summary>
    internal override void Text(string value) { }
    public bool IsMultiSelect() { return BitFlags.jjk(aknt(), SelectionFlag.MultiSelect); }
    /// <summary>
    /// When multi-select is turned off while more than one entry is selected, afjy(0) is saved,
    /// afkc() runs, the saved entry goes to afjw, and SyncSelection then recomputes the value.
    /// tqh().zjh() runs only when the setting actually changes.
    /// </summary>
    public void SetMultiSelect(bool value) { if (IsMultiSelect() != value) { if (IsMultiSelect() && !value && afka() > 1) { var first = afjy(0); afkc(); afjw(first); SyncSelection(); } aknd(BitFlags.jjk(aknt(), SelectionFlag.MultiSelect, value)); tqh().zjh(); } }
    /// <summary>
    /// Created on first access and cached, so repeated reads return the same collection over
    /// afjt().
    /// </summary>
    public System.Collections.Generic.ICollection<int> SelectedIndices { get { if (vjs == null) { vjs = new IndexCollection(afjt()); } return vjs; } }
    public System.Collections.Generic.ICollection<SelectableItem> SelectedItems { get { if (vjt == null) { vjt = new ItemCollectionView(afjt()); } return vjt; } }
    /// <summary>
    /// Returns 0 when no index holder has been stored under vjr.
    /// </summary>
    public int SelectedIndex() { return ((SelectedIndexHolder)aknk(vjr))?.vuo() ?? 0; }
    /// <summary>
    /// changed is computed before validation. Valid indices are 0 to Count - 1, so with three items
    /// an index of 3 throws, and with no items every index throws.
    /// </summary>
    public void SetSelectedIndex(int index) { var changed = SelectedIndex() != index; var context = aknf(); var property = vjr; if (index < 0 || index >= afjt().Count) { throw new System.ArgumentOutOfRangeException(gbe.apvl(-15765963), evt.ajtb(0, afjt().Count - 1)); }
        // The index is stored even when it is unchanged, but tqh().zjh() runs only when it differs
        // from the previous value.
        context.ahhs(property, SelectedIndexHolder.vuq(index)); if (changed) tqh().zjh(); }
    /// <summary>
    /// Adds or removes the index from the selection, then tqi() runs in both cases.
    /// </summary>
    private protected override void OnItemSelectionChanged(int index, bool selected) { if (selected) { afjw(index); } else { afjx(index); } tqi(); }
    private protected override void __nfaf5f74edcd0c338f87e0485() { afkc(); tqi(); }
    /// <summary>
    /// Turns the selection into the shapes ApplyValue accepts. No selection gives null, one entry
    /// gives a string, and more entries give a string[] in afjy order. For example, two selected
    /// items give an array of two texts.
    /// </summary>
    private protected override void SyncSelection() { var count = afka(); switch (count) { case 0: ApplyValue(null); return; case 1: ApplyValue(afkd(afjy(0))); return; default: var values = new string[count]; for (var i = 0; i < count; ++i) { values[i] = afkd(afjy(i)); } ApplyValue(values); return; } }
    /// <summary>
    /// A string becomes an ItemText and a string[] becomes an ItemCollection. Any other value,
    /// including null, clears bbgr. vkb caches the conversion delegate.
    /// </summary>
    internal void ApplyValue(object value) { switch (value) { case string text: bbgr = ItemText.mdp(text); break; case string[] texts: bbgr = ItemCollection.uwq<ItemText>(System.Linq.Enumerable.Select<string, ItemText>(texts, DelegateHolder.vkb ?? (DelegateHolder.vkb = new System.Func<string, ItemText>(DelegateHolder.vjz.vkc)))); break; default: bbgr = null; break; } }
    internal override ElementBase CreateElement(ControlSource source) { return CreateFrom(source); }
    [System.Serializable] private sealed partial class DelegateHolder {
        /// <summary>
        /// vjz is the single shared instance whose vkc methods supply the cached delegates vka and
        /// vkb.
        /// </summary>
        static DelegateHolder() { vjz = new ListBoxControl.DelegateHolder(); }
        public DelegateHolder() { }
    }
}
