
internal interface IStyleContext
{
    Configuration GetConfiguration();

    System.Collections.Generic.IDictionary<object, object> GetProperties();

    Header GetFormat();

    IStyleContext WithStyle(Operation operation, RenderOptions options);

    IStyleContext WithOptions(Operation operation);
}
