/// <summary>
/// Holds a code, a context, flags and an array of StreamFilterBase entries, and builds entries from
/// a numeric type tag read at a stream offset. Matches runs the entries in array order and stops at
/// the first whose Apply returns true, so an empty array never matches.
/// </summary>
internal sealed class EffectGroup
{
  private readonly ushort code;
  private readonly EffectContext context;
  private readonly ushort flags;
  private readonly StreamFilterBase[] effects;

  private EffectGroup(ushort code, EffectContext context, ushort flags, StreamFilterBase[] effects)
  {
    this.code = code;
    this.context = context;
    this.flags = flags;
    this.effects = effects;
  }

  public ushort GetCode() => this.code;

  public EffectContext GetContext() => this.context;

  public ushort GetFlags() => this.flags;

  public StreamFilterBase[] GetEffects() => this.effects;

  /// <summary>
  /// Tags 1 through 9 each pick one reader. Any other tag yields a RejectingPolicy instead of
  /// throwing, so an unknown tag still produces an entry.
  /// </summary>
  private static StreamFilterBase CreateEffect(ushort type, EffectContext context, BigEndianReader reader, long offset)
  {
    switch (type)
    {
      case 1:
        return EffectBlur.Read(reader, offset, context);
      case 2:
        return EffectGlow.Read(reader, offset, context);
      case 3:
        return EffectShadow.Read(reader, offset, context);
      case 4:
        return OpenTypeLookups.Create(reader, offset, context);
      case 5:
        return EffectSoften.Read(reader, offset, context);
      case 6:
        return EffectBevel.Read(reader, offset, context);
      case 7:
        return RecordFactory.ReadRecord(reader, offset, context);
      case 8:
        return NodeFactory2.ReadNode(reader, offset, context);
      case 9:
        // Tag 9 hands this method back in as a callback, so that reader can build nested entries
        // with the same tag table, recursively.
        return EffectFactory.Read(reader, offset, context, (effectType, effectContext, effectReader, effectOffset) => EffectGroup.CreateEffect(effectType, effectContext, effectReader, effectOffset));
      default:
        return new RejectingPolicy();
    }
  }

  public bool Matches(GlyphContext glyphContext, ElementInfo element, RenderOptions2 options, CaptureSet captures, int start, int end)
  {
    foreach (StreamFilterBase effect in this.GetEffects())
    {
      if (effect.Apply(glyphContext, element, options, captures, start, end))
        return true;
    }
    return false;
  }
}
