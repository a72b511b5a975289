/*
 * Array descriptor that maps pixel formats by delegating both directions to its base mapping. It
 * renders its rank, sizes, offsets and strides as text. Create is the factory and returns the new
 * descriptor typed as the storage it extends.
 */
using System;
using System.Text;

internal sealed class SamplingDescriptor : ArrayBase
{
    protected internal SamplingDescriptor(ArrayStorage storage, PngReaderJp2 reader) : base(storage, reader)
    {
    }

    public static ArrayStorage Create(ArrayStorage storage, PngReaderJp2 reader)
    {
        return new SamplingDescriptor(storage, reader);
    }

    public override PixelFormat4 Forward(PixelFormat4 format, int index)
    {
        return BaseMapping.Forward(format, index);
    }

    public override PixelFormat4 Backward(PixelFormat4 format, int index)
    {
        return BaseMapping.Backward(format, index);
    }

    public override string ToString()
    {
        // Each list starts with its own label and gets a separator before every entry but the
        // first, then a ')' at the end. For example, rank 2 with sizes 4 and 3 gives the size
        // label, 4, the separator, 3 and ')'.
        StringBuilder rankText = new StringBuilder(ResourceStrings.ResolveString(1898382284)).Append(Convert.ToString(Rank));
        StringBuilder stridesText = new StringBuilder(ResourceStrings.ResolveString(1898382275));
        StringBuilder sizesText = new StringBuilder(ResourceStrings.ResolveString(1898382315));
        StringBuilder offsetsText = new StringBuilder(ResourceStrings.ResolveString(1898381335));
        // Rank bounds the loop, so Sizes, Offsets and Strides each need at least Rank entries;
        // with rank 0 each list is just its label and ')'.
        for (int i = 0; i < Rank; i++)
        {
            if (i != 0)
            {
                sizesText.Append(ResourceStrings.ResolveString(1898437567));
                offsetsText.Append(ResourceStrings.ResolveString(1898437567));
                stridesText.Append(ResourceStrings.ResolveString(1898437567));
            }
            sizesText.Append(Convert.ToString(Sizes[i]));
            offsetsText.Append(Convert.ToString(Offsets[i]));
            stridesText.Append(Convert.ToString(Strides[i]));
        }
        sizesText.Append(')');
        offsetsText.Append(')');
        stridesText.Append(')');
        // A header comes first, then the rank, then each list on its own line behind the same
        // shared prefix, and a ']' closes the whole text.
        StringBuilder result = new StringBuilder(ResourceStrings.ResolveString(1898381313));
        result.Append(rankText);
        result.Append(ArrayBase.NewLine).Append(ResourceStrings.ResolveString(1898386660)).Append(sizesText);
        result.Append(ArrayBase.NewLine).Append(ResourceStrings.ResolveString(1898386660)).Append(offsetsText);
        result.Append(ArrayBase.NewLine).Append(ResourceStrings.ResolveString(1898386660)).Append(stridesText);
        return result.Append(']').ToString();
    }
}
