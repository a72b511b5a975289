/*
 * Pairs a text token with an optional callback that writes XML through an XmlWriter; WriteAction
 * returns null when no callback was given.
 */
#nullable disable

internal
sealed class XmlPayload
{
	private readonly string token;
	private readonly System.Action<System.Xml.XmlWriter> tokenAction;


	public XmlPayload(string token, System.Action<System.Xml.XmlWriter> tokenAction = null)
	{
		this.token = token;
		this.tokenAction = tokenAction;
	}


	public string Text()
	{
		return this.token;
	}

	public System.Action<System.Xml.XmlWriter> WriteAction()
	{
		return this.tokenAction;
	}
}
