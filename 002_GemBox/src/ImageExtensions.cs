/// <summary>
/// Extension overloads that derive a builder from an IGraphicsBuilder by cloning it with a
/// FilterWrapper around an AffineMatrix, with or without ProcessingOptions. The overloads that take
/// no matrix get one from Providers.GetPrimaryProvider() and forward to the matrix overloads.
/// </summary>
internal static class ImageExtensions
{
    public static IGraphicsBuilder Apply(this IGraphicsBuilder source)
    {
        return Apply(source, Providers.GetPrimaryProvider());
    }

    public static IGraphicsBuilder Apply(this IGraphicsBuilder source, AffineMatrix matrix)
    {
        return source.CloneWith(new FilterWrapper(matrix));
    }

    public static IGraphicsBuilder Apply(this IGraphicsBuilder source, ProcessingOptions options)
    {
        return Apply(source, Providers.GetPrimaryProvider(), options);
    }

    public static IGraphicsBuilder Apply(this IGraphicsBuilder source, AffineMatrix matrix, ProcessingOptions options)
    {
        return source.CloneWithOptions(new FilterWrapper(matrix), options);
    }
}
