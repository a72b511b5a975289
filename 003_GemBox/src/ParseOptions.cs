/// <summary>
/// Configuration built from one new EncodingOptions passed twice to the base, with fixed flag
/// values.
/// </summary>
internal sealed class ParseOptions : ConfigBase
{
internal ParseOptions() : this(new EncodingOptions()) {}
private ParseOptions(EncodingOptions options) : base(options,options,true,true,true,false,false,null){}
}
