/// <summary>
/// Connects the rendering-intent setting across DefaultValueSource, a CacheItem and a ServiceHost's
/// palettes. GetStyleSheet names the key, SetStyle copies the source's intent into the item, and
/// GetValueAt and SetValueAt read and replace the palette intent. Values are compared as
/// Utf8Sequence.
/// </summary>
internal sealed class ValueHandler : ComparerBase {
    public ValueHandler() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public PdfKeyDescriptor GetStyleSheet() {
        return DefaultValueSource.RenderingIntentKey;
    }
    public void SetStyle(CacheItem item, DefaultValueSource source) {
        // GetValueOrDefault means a missing intent is applied as the type's default value.
        ColorFactory.SetRenderingIntent(item, source.GetRenderingIntent().GetValueOrDefault(), true);
    }
    public Operand GetValueAt(ServiceHost host) {
        return host.GetPalettes().GetRenderingIntent().GetIntent();
    }
    public void SetValueAt(ServiceHost host, Operand value) {
        host.GetPalettes().SetRenderingIntent(new RenderingIntentValue((Utf8Sequence)(object)value));
    }
    public bool AreEqual(Operand first, Operand second) {
        return ((Utf8Sequence)(object)first).Equals((Utf8Sequence)(object)second);
    }
    public int GetHashCodeOf(Operand value) {
        return value.GetHashCode();
    }
}
