/// <summary>
/// Sealed exception that carries only a message and has no constructor taking an inner exception.
/// </summary>
[System.Serializable]
internal sealed class ParseException3 : System.Exception
{
    public ParseException3(string message) : base(message)
    {
    }
}
