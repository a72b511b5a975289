/// <summary>
/// Exception type carrying only a message, which is passed to System.Exception.
/// </summary>
internal class NameBaseType : System.Exception
{
    public NameBaseType(string message) : base(message)
    {
    }
}
