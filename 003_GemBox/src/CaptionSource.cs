/// <summary>
/// Holds a caption string given at construction and hands it back unchanged from GetLabel.
/// </summary>
internal sealed class CaptionSource : ValueElement
{
    private string label;

    public CaptionSource(string a)
    {
        label = a;
    }
    public string GetLabel() { return label; }
}
