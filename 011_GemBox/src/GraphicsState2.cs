/// <summary>
/// Groups a path state, a stroke state (an ItemList2) and a font state. CreateDefault fills each
/// part from its own CreateDefault. CloneState builds a new instance from each part's CloneState or
/// DeepCopy. The parameterless constructor leaves all three parts null, so they must be set before
/// CloneState or WriteTo, which both dereference them. WriteTo emits path, stroke and font in that
/// order, followed by the values of two static field descriptors built with 0x0010 and 0. A reader
/// of the record depends on that order.
/// </summary>
internal sealed class GraphicsState2 : CloneableBase<GraphicsState2>
{
    private static readonly FieldDescriptor<ushort>.Descriptor VersionField = new FieldDescriptor<ushort>.Descriptor(StringTable.GetString(-1061034906), 0x0010);
    private static readonly FieldDescriptor<uint>.Descriptor ReservedField = new FieldDescriptor<uint>.Descriptor(StringTable.GetString(-1061034847), 0);

    public GraphicsState2()
    {
    }

    private PathState pathState;
    private ItemList2 strokeState;
    private FontState fontState;

    public PathState GetPathState()
    {
        return this.pathState;
    }

    public void SetPathState(PathState value)
    {
        this.pathState = value;
    }

    public ItemList2 GetStrokeState()
    {
        return this.strokeState;
    }

    public void SetStrokeState(ItemList2 value)
    {
        this.strokeState = value;
    }

    public FontState GetFontState()
    {
        return this.fontState;
    }

    public void SetFontState(FontState value)
    {
        this.fontState = value;
    }

    public static GraphicsState2 CreateDefault()
    {
        var state = new GraphicsState2();
        state.SetPathState(PathState.CreateDefault());
        state.SetStrokeState(ItemList2.CreateDefault());
        state.SetFontState(FontState.CreateDefault());
        return state;
    }

    public override GraphicsState2 CloneState()
    {
        var state = new GraphicsState2();
        state.SetPathState(this.GetPathState().CloneState());
        state.SetStrokeState(this.GetStrokeState().DeepCopy());
        state.SetFontState(this.GetFontState().CloneState());
        return state;
    }

    public override void WriteTo(RecordWriter writer)
    {
        this.GetPathState().WriteTo(writer);
        this.GetStrokeState().WriteTo(writer);
        this.GetFontState().WriteTo(writer);
        writer.Write(VersionField.GetValue());
        writer.Write(ReservedField.GetValue());
    }
}
