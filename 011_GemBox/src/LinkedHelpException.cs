/// <summary>
/// DocumentException with no inner exception, whose HelpLink comes from
/// MessageFormatter2.GetHelpLink for the given topic number.
/// </summary>
internal sealed class LinkedHelpException : DocumentException
{
    internal LinkedHelpException(string message, int helpTopic) : base(message, null)
    {
        this.HelpLink = MessageFormatter2.GetHelpLink(helpTopic, false);
    }
}
