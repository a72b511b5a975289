/// <summary>
/// Wraps a builder with a filter built from render settings, using a default RenderSettings when
/// none is given, and returns what CloneWith returns.
/// </summary>
internal static class ConfigureExtensions
{
    public static IGraphicsBuilder Configure(this IGraphicsBuilder builder) => Configure(builder, new RenderSettings());

    public static IGraphicsBuilder Configure(this IGraphicsBuilder builder, RenderSettings settings) => builder.CloneWith((ContentOperator)FilterSettingsBase.Create(settings));
}
