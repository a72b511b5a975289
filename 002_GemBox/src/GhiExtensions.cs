/// <summary>
/// Extension methods that add a dgs made from a float to a graphics builder through CloneWith or,
/// when options are given, CloneWithOptions.
/// </summary>
internal static class GhiExtensions
{
    public static IGraphicsBuilder AddFloatCommand(this IGraphicsBuilder builder, float value) {
        return builder.CloneWith(new dgs(value));
    }

    public static IGraphicsBuilder AddFloatCommand(this IGraphicsBuilder builder, float value, ProcessingOptions options) {
        return builder.CloneWithOptions(new dgs(value), options);
    }
}
