/*
 * Holds a filter kind and five integers set by position in the constructor, and renders them as
 * EdgePreserveFilter-style text. The text is a Type attribute from Kind, then the OriginX/OriginY
 * pair, the ExtentX/ExtentY pair and Spacing, joined by resource strings.
 */
using System;

internal sealed class ViewportSpec
{
    public int Kind;
    public int OriginX;
    public int OriginY;
    public int ExtentX;
    public int ExtentY;
    public int Spacing;

    /// <summary>
    /// Parameters are stored by position, whatever their names: the second goes to OriginX and the
    /// sixth to Spacing.
    /// </summary>
    public ViewportSpec(int edge, int unsharpRadius, int unsharpThreshold, int shadowOpacity, int highlightOpacity, int shadowColor)
    {
        Kind = edge;
        OriginX = unsharpRadius;
        OriginY = unsharpThreshold;
        ExtentX = shadowOpacity;
        ExtentY = highlightOpacity;
        Spacing = shadowColor;
    }

    public override string ToString()
    {
        var s = "<EdgePreserveFilter";

        // Kind values 0 to 4 choose the Type text, and any other value throws; 3 and 4 both give
        // Kirsch. For example, Kind 2 starts the text with Type="Sobel".
        switch (Kind)
        {
            case 0:
                s += " Type=\"-Gradient\"";
                break;
            case 1:
                s += " Type=\"+Gradient\"";
                break;
            case 2:
                s += " Type=\"Sobel\"";
                break;
            case 3:
                s += " Type=\"Kirsch\"";
                break;
            case 4:
                s += " Type=\"Kirsch\"";
                break;
            default:
                throw new InvalidOperationException(StringResources.GetString(1104401394));
        }

        s = s + StringResources.GetString(1104401171) + OriginX.ToString() + StringResources.GetString(1104305396) + OriginY.ToString() + StringResources.GetString(1104334798);
        s = s + StringResources.GetString(1104401153) + ExtentX.ToString() + StringResources.GetString(1104305396) + ExtentY.ToString() + StringResources.GetString(1104334798);
        s = s + StringResources.GetString(1104401204) + Spacing.ToString();

        return s;
    }
}
