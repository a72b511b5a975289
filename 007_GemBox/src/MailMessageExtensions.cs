/// <summary>
/// Adds, removes and tests one fixed header on the message's MIME entity. HasMarkerHeader is true
/// only when the header exists and its body equals the pooled value; the right name with another
/// value does not count.
/// </summary>
internal static class MailMessageExtensions
{
	public static void AddMarkerHeader(this GemBox.Email.MailMessage message)
	{
		message.MimeEntity.Headers.Add(new GemBox.Email.Mime.Header(StringPool.GetString(-1530315018), StringPool.GetString(-1530320061)));
	}

	public static void RemoveMarkerHeader(this GemBox.Email.MailMessage message)
	{
		message.MimeEntity.Headers.Remove(StringPool.GetString(-1530315018));
	}

	public static bool HasMarkerHeader(this GemBox.Email.MailMessage message)
	{
		if (message.MimeEntity.Headers.TryGetHeader(StringPool.GetString(-1530315018), out var header) && header.Body == StringPool.GetString(-1530320061))
		{
			return true;
		}
		return false;
	}
}
