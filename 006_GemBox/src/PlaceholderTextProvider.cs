/// <summary>
/// Copies the holder's extent into the ref extent; returns a resource string only when it is zero
/// or negative, otherwise null.
/// </summary>
internal sealed class PlaceholderTextProvider : FieldResult
{
  protected override string ResolveText(
    bool isUpdate,
    ExtentHolder holder,
    PageLayout layout,
    ref RenderSettings settings,
    ref string format,
    ref string text,
    ref int extent)
  {
    extent = holder.Extent;
    return extent <= 0 ? ResourceStrings.GetString(-1865414284) : (string) null;
  }
}
