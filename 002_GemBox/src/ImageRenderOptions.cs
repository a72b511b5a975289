/*
 * Stores the first and last page indexes exposed through IIndexRange, both 0 until set, on top of
 * whatever dvf provides.
 */
using System.Runtime.CompilerServices;

internal sealed class ImageRenderOptions : dvf, IIndexRange, IImageSettings
{
    private int firstPage;

    private int lastPage;

    public ImageRenderOptions()
    {
    }

    [SpecialName]
    public int GetFirstIndex() => firstPage;

    public void SetFirstPage(int value)
    {
        firstPage = value;
    }

    [SpecialName]
    public int GetLastIndex() => lastPage;

    public void SetLastPage(int value)
    {
        lastPage = value;
    }
}
