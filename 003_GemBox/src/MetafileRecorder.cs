/// <summary>
/// Records drawing state as EmfRecord entries in caller-supplied lists, giving each brush, pen and
/// font a handle and adding a record only when an object is new or when the selection kept in the
/// current state changes. Handles are positions in the handles list plus one; objects matching
/// certain fixed values go into stockHandles instead and get no creation record. A stack of
/// RecordState objects holds the last brush, pen, font, text alignment, opacity, fill and
/// transform, and PushState copies the top state so PopState can restore it. Bitmap records built
/// from images are cached by image and transform.
/// </summary>
internal sealed class MetafileRecorder : DrawingSurfaceBase, global::System.IDisposable
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private global::System.Numerics.Vector2 scale;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private global::System.Numerics.Vector2 resolution;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private IntSize currentBrush;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly StateStack states = new StateStack();

    /// <summary>
    /// Bitmap records already built, keyed by image and transform; later draws reuse a copy with
    /// new bounds.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly global::System.Collections.Generic.Dictionary<(ImageSource2, global::System.Numerics.Matrix3x2), fpq> imageRecords = [ ];

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly global::System.Collections.Generic.Dictionary<object, ImageSource> cachedObjects = new global::System.Collections.Generic.Dictionary<object, ImageSource>();

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly global::System.Collections.Generic.Dictionary<ImageSource2, object> imageObjects = [ ];

    /// <summary>
    /// Index i holds the object with handle i + 1, so handle 0 is never issued.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly global::System.Collections.Generic.List<object> handles = [ ];

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly global::System.Collections.Generic.Dictionary<object, uint> stockHandles = [ ];

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly global::System.Collections.Generic.Dictionary<(Brush3, global::System.Numerics.Matrix3x2), object> brushObjects = [ ];

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly global::System.Collections.Generic.Dictionary<Pen, fio> penObjects = [ ];

    public MetafileRecorder(PictureCache pictureCache, bool firstOption = false, bool secondOption = false, bool thirdOption = false)
        : base(pictureCache, firstOption, secondOption)
    {
        // Base state that Dispose pops; every PushState must be matched by a PopState before
        // Dispose.
        this.states.Push();
    }

    public global::System.Numerics.Vector2 GetScale()
    {
        return this.scale;
    }

    public void SetScale(global::System.Numerics.Vector2 value)
    {
        this.scale = value;
    }

    public global::System.Numerics.Vector2 GetResolution()
    {
        return this.resolution;
    }

    public void SetResolution(global::System.Numerics.Vector2 value)
    {
        this.resolution = value;
    }

    public IntSize GetCurrentBrush()
    {
        return this.currentBrush;
    }

    public void SetCurrentBrush(IntSize value)
    {
        this.currentBrush = value;
    }

    private RecordState GetState()
    {
        return this.states.Current();
    }

    public global::System.Numerics.Matrix3x2 GetCurrentTransform()
    {
        return this.GetState().transform;
    }

    protected override DrawingContext2 CreateDrawingContextCore(object target)
    {
        CanvasContext canvasContext;
        // Only CanvasContext targets get a recording context; any other target yields null.
        return (canvasContext = target as CanvasContext) is not null ? new RecordingDrawingContext(canvasContext, this) : null;
    }

    public void Dispose()
    {
        // Pops the constructor's base state; a state still left afterwards means PushState and
        // PopState were unbalanced, and the exception is thrown after the caches are cleared.
        this.states.Pop();
        this.imageRecords.Clear();
        this.cachedObjects.Clear();
        this.imageObjects.Clear();
        this.brushObjects.Clear();
        this.penObjects.Clear();

        if (!this.states.IsEmpty())
        {
            throw new global::System.InvalidOperationException(StringTable.GetLabel(-535621908));
        }
    }

    private bool TryGetHandle(object graphicsObject, out uint handle)
    {
        // IndexOf uses Equals, so an equal object reuses the handle issued earlier.
        int index = this.handles.IndexOf(graphicsObject);
        if (index != -1)
        {
            handle = (uint)(index + 1);
            return true;
        }
        if (this.stockHandles.TryGetValue(graphicsObject, out handle))
        {
            return true;
        }
        // New objects are appended and get the next handle; callers that then choose a fixed
        // handle remove this entry again, which works because it is the last one.
        handle = (uint)(this.handles.Count + 1);
        this.handles.Add(graphicsObject);
        return false;
    }

    /// <summary>
    /// Returns true and stores the new value when this state has no value yet or the value differs;
    /// callers add a record only then.
    /// </summary>
    private static bool SetIfChanged<T>(ref T? value, ref T newValue) where T : struct
    {
        if (value.HasValue && global::System.Collections.Generic.EqualityComparer<T>.Default.Equals(value.Value, newValue))
        {
            return false;
        }
        value = newValue;
        return true;
    }

    private static bool SetIfChanged<T>(ref T value, T newValue) where T : class
    {
        if (global::System.Collections.Generic.EqualityComparer<T>.Default.Equals(value, newValue))
        {
            return false;
        }
        value = newValue;
        return true;
    }

    public void RecordBrush(Brush3 brush, global::System.Collections.Generic.List<EmfRecord> records)
    {
        if (!this.TryGetHandle(brush, out uint handle))
        {
            uint allocatedHandle = handle;
            // Brushes for which borj() holds, or that equal one of two BorderColor values, take a
            // fixed high-bit handle instead of the allocated one.
            if (brush.borj())
            {
                handle = 2147483653u;
            }
            else if (brush == BorderColor.bzkc)
            {
                handle = 2147483648u;
            }
            else if (brush == BorderColor.bzkb)
            {
                handle = 2147483652u;
            }
            if (allocatedHandle != handle)
            {
                // Undoes the append made by TryGetHandle; later lookups find the brush in
                // stockHandles.
                this.handles.RemoveAt((int)allocatedHandle - 1);
                this.stockHandles.Add(brush, handle);
            }
            else
            {
                records.Add(jpl.cbxm(handle, brush));
            }
        }
        // Runs for new and existing brushes alike, so an already created brush is recorded again
        // only when the state's last brush differs.
        if (SetIfChanged(ref this.GetState().lastBrush, ref brush))
        {
            records.Add(inx.bvpe(handle));
        }
    }

    public void RecordPen(Pen pen, global::System.Collections.Generic.List<EmfRecord> records)
    {
        if (!this.TryGetHandle(pen, out uint handle))
        {
            DashPattern dashPattern = pen.clep();
            ayp penStyle = ayp.PS_COSMETIC;
            int dashCount = dashPattern.bbtf();
            // Dash patterns are read by length: 2 entries give PS_DASH when the first is at least
            // 2 and PS_DOT otherwise; 4 entries of the form {≥2, _, 1, _} give PS_DASHDOT; 6
            // entries of the form {≥2, _, 1, _, 1, _} give PS_DASHDOTDOT; anything else keeps
            // PS_COSMETIC. Example: {3, 1} is PS_DASH and {1, 1} is PS_DOT.
            if (dashCount != 2)
            {
                if (dashCount != 4)
                {
                    if (dashCount == 6)
                    {
                        if (dashPattern[0] >= 2.0 && dashPattern[2] == 1.0 && dashPattern[4] == 1.0)
                        {
                            penStyle = ayp.PS_DASHDOTDOT;
                        }
                    }
                }
                else if (dashPattern[0] >= 2.0 && dashPattern[2] == 1.0)
                {
                    penStyle = ayp.PS_DASHDOT;
                }
            }
            else if (dashPattern[0] >= 2.0)
            {
                penStyle = ayp.PS_DASH;
            }
            else
            {
                penStyle = ayp.PS_DOT;
            }
            ayp endCap = pen.clem() switch
            {
                LineCap3.Round => ayp.PS_COSMETIC,
                LineCap3.Square => ayp.PS_ENDCAP_SQUARE,
                _ => ayp.PS_ENDCAP_FLAT,
            };
            ayp lineJoin = pen.clen() switch
            {
                LineJoin.Round => ayp.PS_COSMETIC,
                LineJoin.Bevel => ayp.PS_JOIN_BEVEL,
                _ => ayp.PS_JOIN_MITER,
            };
            uint allocatedHandle = handle;
            // Fixed pen handles apply only to a pen with no recognised pattern, flat caps, miter
            // joins and width 0 or 1; clek() or width 0 is checked before the two colour tests.
            if (penStyle == ayp.PS_COSMETIC && endCap == ayp.PS_ENDCAP_FLAT && lineJoin == ayp.PS_JOIN_MITER && (pen.clej() == 0.0 || pen.clej() == 1.0))
            {
                if (pen.clek() || pen.clej() == 0.0)
                {
                    handle = 2147483656u;
                }
                else if (pen.clei() == BorderColor.bzkc)
                {
                    handle = 2147483654u;
                }
                else if (pen.clei() == BorderColor.bzkb)
                {
                    handle = 2147483655u;
                }
            }
            if (allocatedHandle != handle)
            {
                this.handles.RemoveAt((int)allocatedHandle - 1);
                this.stockHandles.Add(pen, handle);
            }
            else
            {
                // Width is scaled by the X scale and truncated: 0.5 at a scale of 20 gives 10.
                fno t = fno.bbzt(handle, penStyle | endCap | lineJoin | ayp.PS_GEOMETRIC, (int)(pen.clej() * this.GetScale().X), pen.clei());
                records.Add(t);
            }
        }
        if (SetIfChanged(ref this.GetState().lastPen, ref pen))
        {
            records.Add(inx.bvpe(handle));
        }
    }

    public void RecordFont(FontHandle font, global::System.Collections.Generic.List<EmfRecord> records)
    {
        if (!this.TryGetHandle(font, out uint handle))
        {
            var fontInfo = font.ceai();
            FontDescriptor descriptor = fontInfo.cadr();
            string text = fontInfo.caeb();
            // Bold or italic is set when either the font info or its descriptor says so.
            int weight = (fontInfo.caed() || descriptor.__na89de1c943c5e4af2144f03d() ? GemBox.Drawing.FontWeights.Bold : GemBox.Drawing.FontWeights.Normal).caxn();
            bool italic = fontInfo.caec() || descriptor.__ne85a2fd5dcf90fbeea3419b0();
            // Height is scaled by the Y scale, truncated and passed negated; fonts never get fixed
            // handles, so a new font always adds a record.
            int height = (int)(font.ceak() * this.GetScale().Y);
            jjj fontRecord = jjj.cahu(handle, text, 0, -height, weight, italic);
            records.Add(fontRecord);
        }
        // Uses the reference-type overload, so a null lastFont counts as unset.
        if (SetIfChanged(ref this.GetState().lastFont, font))
        {
            records.Add(inx.bvpe(handle));
        }
    }

    public void RecordPath(TextAlignFlags textAlign, global::System.Collections.Generic.List<EmfRecord> records)
    {
        if (SetIfChanged(ref this.GetState().lastTextAlign, ref textAlign))
        {
            records.Add(fxq.behk(textAlign));
        }
    }

    public void RecordBitmap(Opacity opacity, global::System.Collections.Generic.List<EmfRecord> records)
    {
        if (SetIfChanged(ref this.GetState().lastBitmap, ref opacity))
        {
            records.Add(hrh.bqww(opacity));
        }
    }

    public void RecordFill(Brush3 brush, global::System.Collections.Generic.List<EmfRecord> records)
    {
        // The fill record comes before any brush records, and RecordBrush always runs so the brush
        // is created or selected as well.
        if (SetIfChanged(ref this.GetState().lastFill, ref brush))
        {
            records.Add(kyg.ckcr(brush));
        }
        this.RecordBrush(brush, records);
    }

    public ImageSource GetCachedObject(object key)
    {
        return this.cachedObjects.TryGetValue(key, out var result) ? result : null;
    }

    public void CacheObject(object key, ImageSource value)
    {
        // Dictionary.Add throws for a key already cached, so check GetCachedObject first.
        this.cachedObjects.Add(key, value);
    }

    public void RecordImage(Series series, ClipRegion clip, global::System.Numerics.Matrix3x2 transform, global::System.Collections.Generic.List<EmfRecord> records)
    {
        var image = this.bmqg()[series];
        if (image is null)
        {
            return;
        }
        // Bounds are the clip scaled to record units.
        RectL bounds = RectL.cdhl(clip, this.GetScale());
        if (this.imageRecords.TryGetValue((image, transform), out var value))
        {
            // Cached records are copied and only their bounds fields replaced, so the cached entry
            // keeps the bounds of its first use.
            fpq copy = (fpq)value.__n9800d3525b80b0ee597c40a8();
            copy.bcnl(bounds);
            copy.bcnn(bounds.cdhe());
            copy.bcnp(bounds.cdhf());
            copy.bcob(bounds.cdhi());
            copy.bcod(bounds.cdhj());
            value = copy;
        }
        else
        {
            global::System.IO.MemoryStream imageStream = new global::System.IO.MemoryStream(image.betv());
            ChartModel model = this.bmqg().GetConverter().cukq(imageStream);
            value = this.CreateBitmapRecord(model, imageStream, bounds, transform);
            // A failed conversion returns null: nothing is recorded or cached, so the next draw of
            // this image tries again.
            if (value is null)
            {
                return;
            }
            this.imageRecords.Add((image, transform), value);
        }
        records.Add(value);
    }

    private fpq CreateBitmapRecord(ChartModel model, global::System.IO.MemoryStream stream, RectL bounds, global::System.Numerics.Matrix3x2 transform)
    {
        try
        {
            var frame = model.aulu().aumv(0);

            ejb part = new ejb(frame, null);

            int width = frame.__n8f46ca9a91c880aa6d72f76f();
            int height = frame.__nc0b8d37c6f2aec5ff772d7c5();
            // Non-BMP images are re-encoded as BMP into a new stream, and the original stream is
            // disposed.
            if (model.ault() != ImageFormat.Bmp)
            {
                global::System.IO.MemoryStream bitmapStream = new global::System.IO.MemoryStream();
                ImageDimensions converter = this.bmqg().GetConverter();
                ReadOptions options = new ReadOptions();
                options.SetFormatSettings(ImageFormat.Bmp);
                options.Parts = new global::System.Collections.Generic.List<PartItem>(1)
                {
                    part
                };
                options.SetStream(bitmapStream);
                converter.cukr(options);
                stream.Dispose();
                stream = bitmapStream;
                stream.Position = 0L;
            }
            // BMP layout: a 14-byte file header, which is skipped, then a 40-byte info header,
            // then everything else as bits. Example: a 1078-byte stream gives 1024 bytes of bits.
            byte[] bitmapInfo = new byte[40];
            byte[] bitmapBits = new byte[stream.Length - (long)bitmapInfo.Length - 14L];
            stream.Position = 14L;
            stream.Read(bitmapInfo, 0, bitmapInfo.Length);
            stream.Read(bitmapBits, 0, bitmapBits.Length);
            return fpq.bcoh(bounds, width, height, bitmapInfo, bitmapBits);
        }
        catch
        {
            return null;
        }
    }
        
    public void PushState()
    {
        states.Push();
    }

    public void PopState()
    {
        states.Pop();
    }
    public void SetTransform(global::System.Numerics.Matrix3x2 value)
    {
        MatrixOps.vgn(ref GetState().transform, in value);
    }

    private sealed class StateStack
    {
        private readonly global::System.Collections.Generic.Stack<RecordState> stack = [ ];

        public StateStack() { }

        public bool IsEmpty()
        {
            return stack.Count == 0;
        }

        public RecordState Current()
        {
            return stack.Peek();
        }

        public void Push()
        {
            // Push copies the top state shallowly, so the last-object values and the transform
            // carry over, and changes made after it are undone by Pop.
            stack.Push(IsEmpty() ? new RecordState() : Current().Clone());
        }

        public void Pop()
        {
            // Guards against popping more often than pushing; Current on an empty stack also
            // throws, from Stack.Peek.
            if (IsEmpty())
            {
                throw new global::System.InvalidOperationException(StringTable.GetLabel(-535621946));
            }
            stack.Pop();
        }
    }

    private sealed class RecordState
    {
        /// <summary>
        /// Null means nothing has been selected yet in this state, so the next matching Record call
        /// always adds a record.
        /// </summary>
        internal Brush3? lastBrush;

        internal Pen? lastPen;

        internal FontHandle lastFont;

        internal TextAlignFlags? lastTextAlign;

        internal Opacity? lastBitmap;

        internal Brush3? lastFill;

        internal global::System.Numerics.Matrix3x2 transform;

        public RecordState() { }

        public RecordState Clone()
        {
            return (RecordState)base.MemberwiseClone();
        }
    }
}
