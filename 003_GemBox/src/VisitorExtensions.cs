/// <summary>
/// ApplyVisitor wraps the operation, configuration and options in an ElementVisitor and registers
/// it with the encoder host through CodecExtensions.Register; the visitor only stores these three
/// values.
/// </summary>
internal static class VisitorExtensions
{
    public static void ApplyVisitor(this Operation a, Configuration b, EncoderHost c, RenderOptions d)
    {
        CodecExtensions.Register(c, new ElementVisitor(b, a, d));
    }

    private sealed class ElementVisitor : Part
    {
        private readonly Configuration configuration;
        private readonly Operation operation;
        private readonly RenderOptions options;

        public ElementVisitor(Configuration a, Operation b, RenderOptions c)
        {
            configuration = a;
            operation = b;
            options = c;
        }
    }
}
