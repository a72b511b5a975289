/// <summary>
/// Groups twelve drawing components into one chunk that can be built with defaults, cloned, read
/// from a Reader and written to a BinaryStringWriter. All four operations visit the components in
/// the same order, from stroke to effects. Brush and Effects are optional: they are read with
/// KeyedRecord.TryRead and guarded with a null check when cloned or written. The other ten are read
/// with ChunkBase.aikz and used without a check.
/// </summary>
internal sealed class DrawingStyle : ChunkBase<DrawingStyle>
{
    private cyl stroke;

    private bqn brush;

    private UintValueRecord fill;

    private ConfigRecord transform;

    private CodePageRecord clip;

    private TextRecord shading;

    private jaq pattern;

    private gzw text;

    private kut mask;

    private ValueRecord2 shadow;

    private FontVersionTable blend;

    private jbb effects;

    public DrawingStyle()
    {
    }

    public cyl GetStroke()
    {
        return stroke;
    }

    public void SetStroke(cyl value)
    {
        stroke = value;
    }

    public bqn Brush
    {
        get
        {
            return brush;
        }

        set
        {
            brush = value;
        }
    }

    public UintValueRecord GetFill()
    {
        return fill;
    }

    public void SetFill(UintValueRecord value)
    {
        fill = value;
    }

    public ConfigRecord GetTransform()
    {
        return transform;
    }

    public void SetTransform(ConfigRecord value)
    {
        transform = value;
    }

    public CodePageRecord GetClip()
    {
        return clip;
    }

    public void SetClip(CodePageRecord value)
    {
        clip = value;
    }

    public TextRecord GetShading()
    {
        return shading;
    }

    public void SetShading(TextRecord value)
    {
        shading = value;
    }

    public jaq GetPattern()
    {
        return pattern;
    }

    public void SetPattern(jaq value)
    {
        pattern = value;
    }

    public gzw GetText()
    {
        return text;
    }

    public void SetText(gzw value)
    {
        text = value;
    }

    public kut GetMask()
    {
        return mask;
    }

    public void SetMask(kut value)
    {
        mask = value;
    }

    public ValueRecord2 GetShadow()
    {
        return shadow;
    }

    public void SetShadow(ValueRecord2 value)
    {
        shadow = value;
    }

    public FontVersionTable GetBlend()
    {
        return blend;
    }

    public void SetBlend(FontVersionTable value)
    {
        blend = value;
    }

    public jbb Effects
    {
        get
        {
            return effects;
        }

        set
        {
            effects = value;
        }
    }

    public static DrawingStyle CreateDefault()
    {
        // All twelve components are set here, so a style from CreateDefault can be cloned and
        // serialized; one from the bare constructor cannot until the ten unguarded components are
        // set.
        DrawingStyle style = new DrawingStyle();
        style.SetStroke(cyl.amey());
        style.Brush = bqn.acsv();
        style.SetFill(UintValueRecord.CreateDefault());
        style.SetTransform(ConfigRecord.CreateDefault());
        style.SetClip(CodePageRecord.CreateDefault());
        style.SetShading(TextRecord.CreateEmpty());
        style.SetPattern(jaq.byjj());
        style.SetText(gzw.blqg());
        style.SetMask(kut.ciyt());
        style.SetShadow(ValueRecord2.Create());
        style.SetBlend(FontVersionTable.CreateDefault());
        style.Effects = jbb.byme();
        return style;
    }

    public override DrawingStyle Clone()
    {
        // Each component is replaced by the result of its own clone method rather than shared by
        // reference; a null Brush or Effects stays null, but a null in any other component throws
        // NullReferenceException.
        DrawingStyle style = new DrawingStyle();
        style.SetStroke(GetStroke().__n4513f58eb9234026506de239());
        style.Brush = Brush?.__n4513f58eb9234026506de239();
        style.SetFill(GetFill().Clone());
        style.SetTransform(GetTransform().__n4513f58eb9234026506de239());
        style.SetClip(GetClip().Clone());
        style.SetShading(GetShading().Clone());
        style.SetPattern(GetPattern().__n4513f58eb9234026506de239());
        style.SetText(GetText().__n4513f58eb9234026506de239());
        style.SetMask(GetMask().__n4513f58eb9234026506de239());
        style.SetShadow(GetShadow().Clone());
        style.SetBlend(GetBlend().Clone());
        style.Effects = Effects?.__n4513f58eb9234026506de239();
        return style;
    }

    public override void __n0901b397232aadef4b66a7a3(Reader reader)
    {
        // Components are read in the order Serialize writes them; the two methods must change
        // together, or later components are read from the wrong position.
        SetStroke(ChunkBase<cyl>.aikz(reader));
        // TryRead is used only for Brush and Effects, the two components that Serialize can leave
        // out.
        Brush = KeyedRecord<bqn>.TryRead(reader);
        SetFill(ChunkBase<UintValueRecord>.aikz(reader));
        SetTransform(ChunkBase<ConfigRecord>.aikz(reader));
        SetClip(ChunkBase<CodePageRecord>.aikz(reader));
        SetShading(ChunkBase<TextRecord>.aikz(reader));
        SetPattern(ChunkBase<jaq>.aikz(reader));
        SetText(ChunkBase<gzw>.aikz(reader));
        SetMask(ChunkBase<kut>.aikz(reader));
        SetShadow(ChunkBase<ValueRecord2>.aikz(reader));
        SetBlend(ChunkBase<FontVersionTable>.aikz(reader));
        Effects = KeyedRecord<jbb>.TryRead(reader);
    }

    public override void Serialize(BinaryStringWriter writer)
    {
        // The ten unguarded calls need non-null components, and their order is the one the read
        // method expects.
        GetStroke().__ncfdf608a563e7b8aeab9fb55(writer);
        // A null Brush writes nothing, so the stream then holds fill directly after stroke.
        Brush?.__ncfdf608a563e7b8aeab9fb55(writer);
        GetFill().__ncfdf608a563e7b8aeab9fb55(writer);
        GetTransform().__ncfdf608a563e7b8aeab9fb55(writer);
        GetClip().__ncfdf608a563e7b8aeab9fb55(writer);
        GetShading().__ncfdf608a563e7b8aeab9fb55(writer);
        GetPattern().__ncfdf608a563e7b8aeab9fb55(writer);
        GetText().__ncfdf608a563e7b8aeab9fb55(writer);
        GetMask().__ncfdf608a563e7b8aeab9fb55(writer);
        GetShadow().__ncfdf608a563e7b8aeab9fb55(writer);
        GetBlend().__ncfdf608a563e7b8aeab9fb55(writer);
        Effects?.__ncfdf608a563e7b8aeab9fb55(writer);
    }
}
