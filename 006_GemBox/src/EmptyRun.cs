/*
 * Cell content that holds no runs: both widths are zero, and it reports neither a single run nor
 * the other flag. The private helper scans nested content for a floating drawing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using FormattedText = External.Rendering.DocumentObjectModel.FormattedText;


internal sealed partial class EmptyRun : CellContent
{

    public EmptyRun(BlockSink sink)
    {
        owner = sink;
    }


    public override BlockSink Owner => owner;

    public override bool IsSingleRun()
    {
        return false;
    }


    public override double TotalWidth()
    {
        return 0;
    }


    public override double MaxWidth()
    {
        return 0;
    }


    public override bool __n3758c8fb6cd7eecd1ee440d7()
    {
        return false;
    }


    /// <summary>
    /// Returns true at the first FloatingDrawing whose arbl() is true. It recurses into the
    /// Elements of LayoutItem2, FormattedText and ewb items. A FloatingDrawing whose arbl() is
    /// false is skipped without looking inside it, and other element types are ignored.
    /// </summary>
    private static bool ContainsFloatingDrawing<T>(jvl<T> elements) where T : ContentBase
    {
        foreach (T element in elements)
        {
            FloatingDrawing floating = element as FloatingDrawing;
            if (floating != null)
            {
                if (floating.arbl())
                {
                    return true;
                }
                continue;
            }
            LayoutItem2 layoutItem = element as LayoutItem2;
            if (layoutItem != null)
            {
                if (ContainsFloatingDrawing(layoutItem.Elements))
                {
                    return true;
                }
                continue;
            }
            FormattedText formattedText = element as FormattedText;
            if (formattedText != null)
            {
                if (ContainsFloatingDrawing(formattedText.Elements))
                {
                    return true;
                }
                continue;
            }
            ewb container = element as ewb;
            if (container != null && ContainsFloatingDrawing(container.Elements))
            {
                return true;
            }
        }
        return false;
    }

}
