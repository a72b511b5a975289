/// <summary>
/// ConfigException whose message puts source.jgj() between two resource strings.
/// </summary>
internal sealed class AppException : ConfigException
{
    public AppException(CodePointSource source) : base(StringResources.GetString(1104342016) + source.jgj() + StringResources.GetString(1104342097)) { }
}
