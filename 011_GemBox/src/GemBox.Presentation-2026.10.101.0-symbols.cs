internal abstract partial class PdfAnnotation : ViewNodeBase  
{  
    /// <summary>
    /// Filled only by GetAppearance, and only when the object can reach a document scope. Once it
    /// is set, later GetAppearance calls return it without calling BuildAppearance again.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]  
    internal Brush5 CachedAppearance;  
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]  
    internal AttachmentScope OwnerPage;  
    /// <summary>
    /// Key for the shading type number. The other key fields follow the same pattern with their own
    /// value kinds, and only this key and ColorSpaceKey are created as required.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]  
    static readonly VersionedName ShadingTypeKey = new VersionedName(StringTable.bvwc(-1061095009), PdfObjectType.Number, 191, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);  
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]  
    static readonly VersionedName ColorSpaceKey = new VersionedName(StringTable.bvwc(-1061094935), PdfObjectType.NameOrArray, 191, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);  
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]  
    static readonly VersionedName DecodeArrayKey = new VersionedName(StringTable.bvwc(-1060908697), PdfObjectType.Array, 191, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);  
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]  
    static readonly VersionedName BoundsKey = new VersionedName(StringTable.bvwc(-1061094918), PdfObjectType.Array, 191, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);  
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]  
    static readonly VersionedName InterpolateKey = new VersionedName(StringTable.bvwc(-1061094963), PdfObjectType.Boolean, 191, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);  
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]  
    System.Collections.ObjectModel.ReadOnlyCollection<Colorant> functions;  
    /// <summary>
    /// GetAppearance calls this on a cache miss. Anything it throws is caught there and turned into
    /// the Brush5.aesm result.
    /// </summary>
    private protected abstract Brush5 BuildAppearance();  
    /// <summary>
    /// Links both ways: axjy holds the dictionary, and the dictionary's cfcv points back to this
    /// wrapper. DocumentScope uses the same kind of link to get from the owning dictionary to its
    /// document.
    /// </summary>
    private protected PdfAnnotation(PdfDictionary dictionary)  
    {  
        this.axjy = dictionary;  
        this.axjy.cfcv = this;  
    }  
    /// <summary>
    /// Shading types up to 3 are stored as a plain dictionary, and higher types as the dictionary
    /// of a newly registered stream. A null colour space falls back to RGB. A Pattern space is
    /// rejected with ArgumentException before either entry is written.
    /// </summary>
    private protected PdfAnnotation(ShadingType shadingType, ColorSpace colorSpace)  
        : this((int)shadingType <= 3 ? PdfDictionary.bikb(0) : PdfStream.CreateAndRegister().GetDictionary())  
    {  
        if (colorSpace == null)  
        {  
            colorSpace = ColorSpace.CreateRgb();  
        }  
        else if (colorSpace.GetValue() == ColorSpaceKind.Pattern)  
        {  
            throw new System.ArgumentException(StringTable.bvwc(-1061095336), StringTable.bvwc(-1061095036));  
        }  
        this.axjy.bikz(PdfAnnotation.ShadingTypeKey, PdfInteger.bqgf((int)shadingType));  
        this.SetColorSpace(colorSpace);  
    }  
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]  
    AttachmentScope DocumentScope  
    {  
        get  
        {  
            // Goes to the owning dictionary, then to its wrapper through cfcv cast to PdfDocument,
            // and reads its auak scope. The result is null when there is no owning dictionary or
            // it has no wrapper, and GetAppearance takes null to mean the appearance is not
            // cached.
            return ((PdfDocument)this.axjy.OwningDictionary?.cfcv)?.auak;  
        }  
    }  
    internal sealed override ObjectSource Source  
    {  
        get  
        {  
            return this.axjy;  
        }  
    }  
    [System.Runtime.CompilerServices.SpecialName]  
    internal sealed override PdfDictionary GetDictionary()  
    {  
        return this.axjy;  
    }  
    public ColorSpace GetColorSpace()  
    {  
        // Reads the stored entry and lets ColorSpaceRegistry turn it into a ColorSpace.
        // SetDecodeArray, SetFunctions and RenderBitmap all check their input against this value.
        return ColorSpaceRegistry.Resolve(this.axjy.biky(PdfAnnotation.ColorSpaceKey));  
    }  
    void SetColorSpace(ColorSpace colorSpace)  
    {  
        axjy.bikz(PdfAnnotation.ColorSpaceKey, colorSpace != null ? colorSpace.GetColorSpaceName().atsl() : null);  
    }  
    public void SetDecodeArray(ColorSpecification2? decode)  
    {  
        // A null argument stores a null array for the entry. A value must use the colour space
        // GetColorSpace returns, compared with !=, or ArgumentException is thrown; its mkk()
        // components are turned into the stored array by ambj().
        this.axjy.bikz(PdfAnnotation.DecodeArrayKey, decode.HasValue ? decode.Value.mkj() != this.GetColorSpace() ? throw new System.ArgumentException(StringTable.bvwc(-1061094947)) : decode.Value.mkk().ambj() : (PdfArray)null);  
    }  
    public BoundingBox3 Bounds  
    {  
        set  
        {  
            // Stores GetEditableVersion(false) of the box's Source, or null for a null box.
            // GetAppearance later clips the appearance to this box.
            this.axjy.bikz(PdfAnnotation.BoundsKey, value != null ? value.Source.GetEditableVersion(false) : null);  
        }  
    }  
    public void SetBounds(double left, double bottom, double right, double top)  
    {  
        Bounds = BoundingBox3.Create(left, bottom, right, top);  
    }  
    public void SetInterpolate(bool interpolate)  
    {  
        this.axjy.bikz(PdfAnnotation.InterpolateKey, BooleanValue.FromBoolOrNull(interpolate));  
    }  
    internal static PdfAnnotation FromElement(PdfValue element)  
    {  
        // A stream element is unwrapped to its dictionary. Any other element is cast straight to
        // PdfDictionary, so a value of another kind throws InvalidCastException. In both cases
        // axkk builds the wrapper.
        return PdfAnnotation.axkk(element.GetObjectKind() == ValueKind.Stream ? ((PdfStream)element).GetDictionary() : (PdfDictionary)element);  
    }  
    public static PdfAnnotation FromDictionary(PdfDictionary dictionary)  
    {  
        // Unlike FromElement, this rejects null with ArgumentNullException.
        return dictionary != null ? PdfAnnotation.axkk(dictionary) : throw new System.ArgumentNullException(StringTable.bvwc(-1061095058));  
    }  
    private protected sealed override ViewNodeBase __nfe67aae9768f8c958addf1f3(PdfDocument document)  
    {  
        return FindMatch(document);  
    }  
    internal PdfAnnotation FindMatch(PdfDocument document)  
    {  
        // Looks for the counterpart of this object's underlying value (bike()) in the given
        // document through ViewNodeBase.MoveTo. A match is wrapped again through FromElement; with
        // no match, this same instance is returned.
        return ViewNodeBase.MoveTo(this.axjy.bike(), document, true, out DataNode2 match) ? FromElement(match) : this;  
    }  
    /// <summary>
    /// BuildFunction gets null here, so the colour space comes from the first stop. The result is a
    /// one-element array in the form SetFunctions expects.
    /// </summary>
    public static System.Collections.Generic.IList<Colorant> WrapSingleFunction(System.Collections.Generic.IList<ColorStop2> stops)  
    {  
        return new Colorant[1] { PdfAnnotation.BuildFunction(stops, null) };  
    }  
    /// <summary>
    /// A null list removes the entry named by key. A single function must take inputCount inputs
    /// and give one output per colour component. Otherwise there must be exactly one function per
    /// component, each with inputCount inputs and one output. For RGB with inputCount 1, either one
    /// three-output function or three one-output functions pass. An Indexed colour space throws
    /// InvalidOperationException whenever a list is given.
    /// </summary>
    private protected void SetFunctions(VersionedName key, System.Collections.Generic.IList<Colorant> functionList, int inputCount)  
    {  
        this.functions = null;  
        if (functionList == null)  
        {  
            this.axjy.Remove(key.GetName());  
        }  
        else  
        {  
            ColorSpace colorSpace = this.GetColorSpace();  
            if (colorSpace.GetValue() == ColorSpaceKind.Indexed)  
            {  
                throw new System.InvalidOperationException(StringTable.bvwc(-1061095071));  
            }  
            if (functionList.Count == 1)  
            {  
                Colorant function = functionList[0];  
                if (function == null)  
                {  
                    throw new System.ArgumentNullException(StringTable.bvwc(-1061094876));  
                }  
                if (function.bigt().Count != inputCount)  
                {  
                    throw new System.ArgumentException(MessageFormatter.FormatTypeLocation(this.GetType(), StringTable.bvwc(-1060714798), function.bigt().Count, inputCount, null), StringTable.bvwc(-1061094849));  
                }  
                if (function.ResolveCount() != colorSpace.GetComponentCount())  
                {  
                    throw new System.ArgumentException(MessageFormatter.FormatTypeLocation(this.GetType(), StringTable.bvwc(-1060917981), function.ResolveCount(), colorSpace.GetComponentCount(), StringTable.bvwc(-1061094862)), StringTable.bvwc(-1061094812));  
                }  
                this.axjy.bikz(key, function.GetDictionary().bike().GetEditableVersion(false));  
            }  
            else  
            {  
                if (functionList.Count != colorSpace.GetComponentCount())  
                {  
                    throw new System.ArgumentException(MessageFormatter.FormatTypeSpan(this.GetType(), functionList.Count, colorSpace.GetComponentCount(), StringTable.bvwc(-1061094862)), StringTable.bvwc(-1061094785));  
                }  
                // The checks run on the entries wrapped by Functions2.uek. A failing input-count
                // check still reports the count from the caller's list at the same index.
                Functions2 wrapped = Functions2.uek(functionList);  
                for (int index = 0; index < wrapped.Count; ++index)  
                {  
                    Colorant function = wrapped[index];  
                    if (function.bigt().Count != inputCount)  
                    {  
                        throw new System.ArgumentException(MessageFormatter.FormatTypeLocation(this.GetType(), StringTable.bvwc(-1060714798), functionList[index].bigt().Count, inputCount, null), StringTable.bvwc(-1061094798));  
                    }  
                    if (function.ResolveCount() != 1)  
                    {  
                        throw new System.ArgumentException(MessageFormatter.FormatTypeLocation(this.GetType(), StringTable.bvwc(-1060917981), function.ResolveCount(), 1, null), StringTable.bvwc(-1061094843));  
                    }  
                }  
                // What gets stored under key is the wrapped collection's uei value, not any single
                // function.
                this.axjy.bikz(key, wrapped.uei.GetEditableVersion(false));  
            }  
        }  
    }  
    /// <summary>
    /// Turns colour stops into a function over their position range. Stops must not be null and
    /// must hold at least two entries. Every stop must use one colour space: the given one, or the
    /// first stop's when null. Positions must strictly increase, so duplicates are rejected. Two
    /// stops give one linear exponential function; more stops give a stitching function of linear
    /// segments.
    /// </summary>
    static Colorant BuildFunction(System.Collections.Generic.IList<ColorStop2> stops, ColorSpace colorSpace)  
    {  
        Guard2.NotNull(stops, StringTable.bvwc(-1060755137));  
        if (stops.Count < 2)  
        {  
            throw new System.ArgumentException(StringTable.bvwc(-1061094824), StringTable.bvwc(-1061094521));  
        }  
        if (colorSpace == null)  
        {  
            colorSpace = stops[0].beiy().mkj();  
        }  
        // Starting at double.MinValue lets any ordinary first position pass. Each later position
        // must be greater than the one before, so positions 0, 0.5, 0.5 fail at index 2.
        double lastPosition = double.MinValue;  
        for (int index = 0; index < stops.Count; ++index)  
        {  
            ColorStop2 stop = stops[index];  
            if (stop.beiy().mkj() != colorSpace)  
            {  
                throw new System.ArgumentException(MessageFormatter.FormatMemberPair(index, stop.beiy().mkj(), colorSpace), StringTable.bvwc(-1061094502));  
            }  
            if (stop.beiz() <= lastPosition)  
            {  
                throw new System.ArgumentException(MessageFormatter.FormatRange(index, stop.beiz(), lastPosition), StringTable.bvwc(-1061094419));  
            }  
            lastPosition = stop.beiz();  
        }  
        if (stops.Count == 2)  
        {  
            // An exponent of 1 makes the interpolation linear, from C0 at the first position to C1
            // at the last.
            ExponentialFunction exponential = new ExponentialFunction();  
            exponential.bigt().Add(new BlendMode3(stops[0].beiz(), stops[stops.Count - 1].beiz()));  
            exponential.SetExponent(1.0);  
            exponential.C0 = stops[0].beiy().mkk();  
            exponential.C1 = stops[1].beiy().mkk();  
            return exponential;  
        }  
        // The stitching function's own domain runs from the first position to the last. Every
        // segment domain and every encode entry uses the same BlendMode3.klh value, and bounds
        // decide which segment covers a given input.
        GradientPath stitching = new GradientPath();  
        stitching.bigt().Add(new BlendMode3(stops[0].beiz(), stops[stops.Count - 1].beiz()));  
        System.Collections.Generic.IList<Colorant> segments = stitching.bdmw();  
        PointList encode = stitching.bdna();  
        System.Collections.Generic.IList<double> bounds = stitching.bdmy();  
        System.Collections.Generic.IList<double> current = stops[0].beiy().mkk();  
        // Segment k runs from the colour of stop k-1 to the colour of stop k. Bounds receive the
        // position of every stop from index 1 on.
        for (int index = 1; index < stops.Count; ++index)  
        {  
            System.Collections.Generic.IList<double> previous = current;  
            current = stops[index].beiy().mkk();  
            ExponentialFunction segment = new ExponentialFunction();  
            segment.bigt().Add(BlendMode3.klh);  
            segment.SetExponent(1.0);  
            segment.C0 = previous;  
            segment.C1 = current;  
            segments.Add(segment);  
            encode.Add(BlendMode3.klh);  
            bounds.Add(stops[index].beiz());  
        }  
        // Bounds keep only the inner break points, so the last value added, the final stop's
        // position, is dropped. For stops at 0, 0.4 and 1, the loop makes two segments and bounds
        // [0.4, 1], which are trimmed to [0.4].
        bounds.RemoveAt(bounds.Count - 1);  
        return stitching;  
    }  
    /// <summary>
    /// Builds the function in this object's colour space, so BuildFunction rejects stops in any
    /// other space. It passes one input, which the single BlendMode3 domain entry of the built
    /// function satisfies in SetFunctions.
    /// </summary>
    private protected void SetFunctionsFromStops(VersionedName key, System.Collections.Generic.IList<ColorStop2> stops)  
    {  
        this.SetFunctions(key, new Colorant[1]  
        {  
            PdfAnnotation.BuildFunction(stops, this.GetColorSpace())  
        }, 1);  
    }  
    /// <summary>
    /// Reverses BuildFunction: appends the stops that a single linear function, or a stitching
    /// function of linear segments, describes in the given colour space. A list with more or fewer
    /// than one function, or a function of another kind, adds nothing. Returns whether stops ends
    /// with at least two entries, counting any the caller put there first. On an early false
    /// return, the stops appended so far stay in the list.
    /// </summary>
    internal static bool TryUnwrapFunctions(  
        System.Collections.Generic.IList<Colorant> functionList,  
        ColorSpace colorSpace,  
        System.Collections.Generic.IList<ColorStop2> stops)  
    {  
        if (functionList.Count != 1)  
        {  
            return false;  
        }  
        Colorant function = functionList[0];  
        switch (function.__nacef5c4fba9bd2f02cbddc90())  
        {  
            case InterpolationKind.ExponentialInterpolation:  
                PointList domain = function.bigt();  
                // Only a one-input function with cfrz null and an exponent of exactly 1 maps back
                // to stops. The two stops sit at the ends of its domain, klk() and kll().
                if (domain.Count == 1 && function.cfrz == null)  
                {  
                    ExponentialFunction exponential = (ExponentialFunction)function;  
                    if (exponential.GetExponent() == 1.0)  
                    {  
                        BlendMode3 range = domain[0];  
                        System.Collections.Generic.IList<double> start = exponential.C0;  
                        // A missing C0 becomes ColorDefaults.ammk, and a missing C1 becomes
                        // ColorDefaults.ammn.
                        stops.Add(new ColorStop2(new ColorSpecification2(colorSpace, start != null ? Color3.ambg(start, (ParameterSet)null, false) : ColorDefaults.ammk), range.klk()));  
                        System.Collections.Generic.IList<double> end = exponential.C1;  
                        stops.Add(new ColorStop2(new ColorSpecification2(colorSpace, end != null ? Color3.ambg(end, (ParameterSet)null, false) : ColorDefaults.ammn), range.kll()));  
                        return true;  
                    }  
                }  
                break;  
            case InterpolationKind.Stitching:  
                PointList outerDomain = function.bigt();  
                // Same outer check as the exponential case. Each segment must then be a linear
                // exponential function with a single domain equal to BlendMode3.klh, cfrz null and
                // an encode entry equal to klh, which is the shape BuildFunction produces.
                if (outerDomain.Count == 1 && function.cfrz == null)  
                {  
                    GradientPath stitching = (GradientPath)function;  
                    System.Collections.Generic.IList<Colorant> segments = stitching.bdmw();  
                    PointList encode = stitching.bdna();  
                    System.Collections.Generic.IList<double> bounds = stitching.bdmy();  
                    ColorStop2 lastStop = default(ColorStop2);  
                    int count = segments.Count;  
                    for (int index = 0; index < count; ++index)  
                    {  
                        Colorant segment = segments[index];  
                        if (segment.__nacef5c4fba9bd2f02cbddc90() != InterpolationKind.ExponentialInterpolation)  
                            return false;  
                        PointList segmentDomain = segment.bigt();  
                        if (segmentDomain == null || segmentDomain.Count != 1 || segmentDomain[0] != BlendMode3.klh || segment.cfrz != null || encode[index] != BlendMode3.klh)  
                            return false;  
                        ExponentialFunction exponential = (ExponentialFunction)segment;  
                        if (exponential.GetExponent() != 1.0)  
                            return false;  
                        System.Collections.Generic.IList<double> start = exponential.C0;  
                        ColorSpecification2 startColor = new ColorSpecification2(colorSpace, start != null ? Color3.ambg(start, (ParameterSet)null, false) : ColorDefaults.ammk);  
                        // The first segment's start stop lands at the outer domain start. Each
                        // later segment must start exactly at the previous end stop, same colour
                        // and position bounds[index - 1], so a colour jump at a break point makes
                        // the whole conversion fail.
                        if (index == 0)  
                            stops.Add(new ColorStop2(startColor, outerDomain[0].klk()));  
                        else if (new ColorStop2(startColor, bounds[index - 1]) != lastStop)  
                            return false;  
                        System.Collections.Generic.IList<double> end = exponential.C1;  
                        ColorSpecification2 endColor = new ColorSpecification2(colorSpace, end != null ? Color3.ambg(end, (ParameterSet)null, false) : ColorDefaults.ammn);  
                        // A segment ends at bounds[index], except the last one, which ends at the
                        // outer domain end. With bounds [0.4] and a domain of 0 to 1, two segments
                        // give stops at 0, 0.4 and 1.
                        double position = index >= count - 1 ? outerDomain[0].kll() : bounds[index];  
                        lastStop = new ColorStop2(endColor, position);  
                        stops.Add(lastStop);  
                    }  
                }  
                break;  
        }  
        return stops.Count >= 2;  
    }  
    /// <summary>
    /// On a cache miss, builds the appearance and clips it to Bounds when they are set. It caches
    /// the result and calls scope.Attach(this) only when DocumentScope exists, so a detached object
    /// rebuilds on every call. Any exception inside this method gives Brush5.aesm, which
    /// RenderBitmap checks for.
    /// </summary>
    internal Brush5 GetAppearance()  
    {  
        try  
        {  
            Brush5 result;  
            if (this.CachedAppearance != null)  
            {  
                result = this.CachedAppearance;  
            }  
            else  
            {  
                Brush5 appearance = this.BuildAppearance();  
                BoundingBox3 bounds = this.Bounds;  
                if (bounds != null)  
                    appearance = CurveBase.aake(appearance, bounds.bzhp(), bounds.bzhq(), bounds.bzhr(), bounds.bzhs());  
                AttachmentScope scope = this.DocumentScope;  
                if (scope != null)  
                {  
                    this.CachedAppearance = appearance;  
                    scope.Attach(this);  
                }  
                result = appearance;  
            }  
            return result;  
        }  
        catch  
        {  
            return Brush5.aesm;  
        }  
    }  
    /// <summary>
    /// Rasterises the appearance over area into a width by height image, with an optional mask
    /// taken from alpha. Returns null when there is no usable appearance, when area misses a curve
    /// appearance's extent, or when rasterising fails. With keepBuffer, the rented buffer stays
    /// with the caller through buffer, and the caller must return it to the pool. Otherwise it goes
    /// back to the pool before return and buffer is null.
    /// </summary>
    internal PdfImage RenderBitmap(  
        BoundsRect area,  
        bool useStoredColor,  
        int width,  
        int height,  
        out Brush5 appearance,  
        out byte[] buffer,  
        int bitsPerComponent,  
        bool interpolate,  
        bool useSoftMask,  
        System.Action<FilterCollection> configureImageFilters,  
        System.Action<FilterCollection> configureMaskFilters,  
        System.Buffers.ArrayPool<byte> pool,  
        bool keepBuffer)  
    {  
        appearance = this.GetAppearance();  
        if (appearance == Brush5.aesm)  
        {  
            buffer = null;  
            return null;  
        }  
        // Compares area's edges (yto to ytr) with the curve's aaka to aakd fields. If any
        // comparison puts area wholly beyond the curve, nothing would be painted, so no buffer is
        // rented.
        if (appearance is CurveBase curve &&  
            (area.yto() > curve.aakc || area.ytp() > curve.aakd || area.ytq() < curve.aaka ||  
             area.ytr() < curve.aakb))  
        {  
            buffer = null;  
            return null;  
        }  
        ColorSpace colorSpace = this.GetColorSpace();  
        // An Indexed space is rendered in its base space, so the image holds full colour
        // components.
        if (colorSpace.GetValue() == ColorSpaceKind.Indexed)  
        {  
            colorSpace = ((IndexedColorSpace)colorSpace).GetBaseSpace();  
        }  
        // Colour bytes come first, then one alpha byte per pixel from colorLength on. For a 10 by
        // 4 RGB image at 8 bits there are 40 pixels, colorLength is 120 and length is 160; at 16
        // bits they are 240 and 280. Rent may return a larger array, so lengths are always passed
        // explicitly.
        int pixelCount = width * height;  
        int colorLength = pixelCount * colorSpace.GetComponentCount() * (bitsPerComponent / 8);  
        int length = colorLength + pixelCount;  
        // Both locals refer to the same pool, ArrayPool<byte>.Shared when none is passed, and the
        // finally block returns the buffer to it.
        System.Buffers.ArrayPool<byte> shared = pool;  
        if (pool == null)  
        {  
            System.Buffers.ArrayPool<byte> arrayPool = System.Buffers.ArrayPool<byte>.Shared;  
            shared = arrayPool;  
            pool = arrayPool;  
        }  
        buffer = shared.Rent(length);  
        try  
        {  
            ColorSpecification2 color;  
            // The stored colour from axkc is used when requested and present. Otherwise
            // useStoredColor is turned off and the colour space's default components are used, so
            // the rasteriser is never told to use a colour that is absent.
            if (useStoredColor)  
            {  
                ColorSpecification2? stored = this.axkc();  
                if (stored.HasValue)  
                {  
                    color = stored.GetValueOrDefault();  
                }  
                else  
                {  
                    useStoredColor = false;  
                    color = new ColorSpecification2(colorSpace, colorSpace.GetComponents());  
                }  
            }  
            else  
            {  
                color = new ColorSpecification2(colorSpace, colorSpace.GetComponents());  
            }  
            bool hasAlpha;  
            // Sixteen bits per component goes through aeso, and any other depth through aesn. Both
            // write colour at offset 0 and alpha at colorLength, and hasAlpha reports whether a
            // mask is needed.
            if (!(bitsPerComponent != 16 ? appearance.aesn(area, width, height, useStoredColor, color, buffer, colorLength, 0, out hasAlpha) : appearance.aeso(area, width, height, useStoredColor, color, buffer, colorLength, 0, out hasAlpha)))  
            {  
                // Clearing keepBuffer makes the finally block return the buffer, so a failed
                // render never hands one to the caller.
                keepBuffer = false;  
                return null;  
            }  
            PdfStream imageStream;  
            // With keepBuffer, the stream comes straight from the buffer range and the filter
            // callbacks never run. Otherwise the filters are configured first, and the decoded
            // bytes are written through OpenStream.
            if (keepBuffer)  
            {  
                imageStream = PdfStream.CreateFromBytes(buffer, 0, colorLength);  
            }  
            else  
            {  
                imageStream = PdfStream.Create();  
                configureImageFilters?.Invoke(imageStream.GetPrimaryAccessor());  
                using (System.IO.Stream stream = imageStream.OpenStream(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default))  
                    stream.Write(buffer, 0, colorLength);  
            }  
            PdfImage image = PdfImage.mhw(imageStream);  
            image.mig(width);  
            image.mii(height);  
            image.cfaf = colorSpace;  
            image.mim(bitsPerComponent);  
            if (hasAlpha)  
            {  
                int maskLength;  
                // A soft mask keeps the alpha bytes as an 8-bit gray image, set into cfah.
                // Otherwise the bytes are packed in place into a 1-bit mask of whole row bytes
                // times height, flagged with miq(true) and set into cfag.
                if (useSoftMask)  
                {  
                    maskLength = pixelCount;  
                }  
                else  
                {  
                    PdfAnnotation.BitPackFilter.Instance.PackBits(buffer, colorLength, width, height);  
                    maskLength = PixelFormatExtensions.ComputeRowBytes(1, width) * height;  
                }  
                PdfStream maskStream;  
                if (keepBuffer)  
                {  
                    maskStream = PdfStream.CreateFromBytes(buffer, colorLength, maskLength);  
                }  
                else  
                {  
                    maskStream = PdfStream.Create();  
                    configureMaskFilters?.Invoke(maskStream.GetPrimaryAccessor());  
                    using (System.IO.Stream stream = maskStream.OpenStream(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default))  
                        stream.Write(buffer, colorLength, maskLength);  
                }  
                PdfImage mask = PdfImage.mhw(maskStream);  
                mask.mig(width);  
                mask.mii(height);  
                if (useSoftMask)  
                {  
                    mask.cfaf = ColorSpace.CreateGray();  
                    mask.mim(8);  
                    image.cfah = mask;  
                }  
                else  
                {  
                    mask.miq(true);  
                    image.cfag = mask;  
                }  
                mask.mjh(interpolate);  
            }  
            image.mjh(interpolate);  
            return image;  
        }  
        finally  
        {  
            // Setting buffer to null here means the caller's out value never points at an array
            // already returned to the pool.
            if (buffer != null && !keepBuffer)  
            {  
                pool.Return(buffer);  
                buffer = null;  
            }  
        }  
    }  
    /// <summary>
    /// Packs the 8-bit alpha plane into one bit per pixel within the same array. RenderBitmap uses
    /// it for masks that are not soft masks.
    /// </summary>
    sealed class BitPackFilter : Adjustment  
    {  
        public static readonly PdfAnnotation.BitPackFilter Instance = new PdfAnnotation.BitPackFilter();  
        protected override int GetBitDepth()  
        {  
            return 8;  
        }  
        /// <summary>
        /// Reads width bytes per row from offset onward and writes one bit for each through a
        /// cursor that also starts at offset. Byte 0 becomes bit 1, and any nonzero alpha, however
        /// small, becomes bit 0. WriteBits(0) runs once after each row, before the next row starts.
        /// </summary>
        public override void PackBits(byte[] data, int offset, int width, int height)  
        {  
            int num = offset;  
            BitCursor cursor = new BitCursor(data, offset, 7);  
            for (int index1 = 0; index1 < height; ++index1)  
            {  
                for (int index2 = 0; index2 < width; ++index2)  
                {  
                    cursor.WriteBit(data[num] == (byte)0 ? 1 : 0);  
                    ++num;  
                    cursor.Advance();  
                }  
                cursor.WriteBits(0);  
            }  
        }  
    }  
}  
  
internal static class ValueListParser  
{  
    /// <summary>
    /// Reads from position up to the next whitespace or comma and leaves position there, so the
    /// delimiter is not consumed. For "12pt, a" from 0 it gives "12pt" with position 4; at a comma
    /// or at the end of the text the token is empty and the result is false.
    /// </summary>
    static bool ReadToken(string text, ref int position, out string token)  
    {  
        int num = position;  
        while (position < text.Length)  
        {  
            char ch = text[position];  
            if (char.IsWhiteSpace(ch) || ch == ',')  
                break;  
            ++position;  
        }  
        token = text.Substring(num, position - num);  
        return token.Length > 0;  
    }  
    /// <summary>
    /// Fills up to four named slots, all starting as null. If TokenParser.TryDispatchKeyword
    /// handles the text, nothing else runs. Otherwise a number with a unit goes to the second name,
    /// or to the fourth when bdth refuses. A display keyword goes to the third name, and any other
    /// token starts a comma-joined run for the first. Whenever bdth refuses, the method returns
    /// without applying anything; SetValues runs only after the loop ends.
    /// </summary>
    public static void ParseOptions(string text, PropertySet2 properties, ConfigContext context)  
    {  
        NameTable2 options = new NameTable2()  
        {  
            {  
                StringTable.bvwc(-1060916659), (string)null  
            },  
            {  
                StringTable.bvwc(-1060916629), (string)null  
            },  
            {  
                StringTable.bvwc(-1060916649), (string)null  
            },  
            {  
                StringTable.bvwc(-1060916725), (string)null  
            }  
        };  
        if (TokenParser.TryDispatchKeyword(text, properties, options.Keys, context))  
        {  
            return;  
        }  
        int position = 0;  
        while (TokenParser.SkipWhitespace(text, ref position) && ValueListParser.ReadToken(text, ref position, out var token))  
        {  
            double result;  
            string unit;  
            if (TokenParser.TryParseDoubleWithUnit(token, out result, out unit))  
            {  
                if (!options.bdth(StringTable.bvwc(-1060916629), token) &&  
                    !options.bdth(StringTable.bvwc(-1060916725), token))  
                    return;  
            }  
            else if (TokenParser.IsDisplayKeyword(token))  
            {  
                if (!options.bdth(StringTable.bvwc(-1060916649), token))  
                    return;  
            }  
            else  
            {  
                string str1 = token;  
                // Each further comma-separated token is joined onto the run with the separator
                // string. Meeting either of the two listed tokens inside a run abandons the whole
                // parse.
                while (TokenParser.ExpectChar(text, ref position, ',') && ValueListParser.ReadToken(text, ref position, out token))  
                {  
                    if (token == StringTable.bvwc(-1060878353) || token == StringTable.bvwc(-1060920527))  
                        return;  
                    str1 = str1 + StringTable.bvwc(-1060706604) + token;  
                }  
                if (!options.bdth(StringTable.bvwc(-1060916659), str1))  
                    return;  
            }  
        }  
        properties.SetValues(options, context);  
    }  
}  
  
/// <summary>
/// Pairs a page resource object with a font array. The getters return the exact references given to
/// the constructor, so any change to the array is seen by every holder.
/// </summary>
internal sealed class ResourceBundle  
{  
    readonly erq pageResources;  
    readonly hjl[] fonts;  
    public ResourceBundle(erq pageResources, hjl[] fonts)  
    {  
        this.pageResources = pageResources;  
        this.fonts = fonts;  
    }  
    public erq GetPageResources()  
    {  
        return this.pageResources;  
    }  
    public hjl[] GetFonts()  
    {  
        return this.fonts;  
    }  
}  
  
internal readonly struct ByteSwapper : IShuffleSource, IBlockCipher  
{  
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]  
    public byte GetBlockSize()  
    {  
        return ByteOps.gvf.bjui(3, 0, 1, 2);  
    }  
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]  
    public void Transform(System.ReadOnlySpan<byte> source, System.Span<byte> destination)  
    {  
        ref uint local1 =  
            ref System.Runtime.CompilerServices.Unsafe.As<byte, uint>(ref System.Runtime.InteropServices  
                .MemoryMarshal.GetReference<byte>(source));  
        ref uint local2 =  
            ref System.Runtime.CompilerServices.Unsafe.As<byte, uint>(ref System.Runtime.InteropServices  
                .MemoryMarshal.GetReference<byte>(destination));  
        int num = source.Length / 4;  
        for (int index = 0; index < num; ++index)  
        {  
            uint n = System.Runtime.CompilerServices.Unsafe.Add<uint>(ref local1, index);  
            // 4278255360 is 0xFF00FF00 and 16711935 is 0x00FF00FF. Bytes under the first mask pass
            // through unchanged; the other two go to AlphaPremultiplier.aczd with 16, and the
            // result is added back. Each word is read before it is written, so source and
            // destination may be the same memory.
            uint i = n & 4278255360U;  
            uint bits = AlphaPremultiplier.aczd(n & 16711935U, 16);  
            System.Runtime.CompilerServices.Unsafe.Add<uint>(ref local2, index) = i + bits;  
        }  
    }  
}  
