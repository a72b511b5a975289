/*
 * JSON body for sending a message: Create converts a MailMessage to an EmailMessage, with no
 * id-value pairs, and records the save-to-sent-items choice.
 */
using System.Text.Json.Serialization;
using GemBox.Email;

internal sealed class SendMailRequest
{
	public static SendMailRequest Create(MailMessage mailMessage, bool saveToSentItems)
	{
		return new SendMailRequest
		{
			message = EmailMessage.FromMailMessage(mailMessage, new IdValuePair[0]),
			saveToSentItems = new bool?(saveToSentItems)
		};
	}

	public SendMailRequest()
	{
	}

	[JsonPropertyName("message")]
	public EmailMessage Message
	{
		get
		{
			return this.message;
		}
		set
		{
			this.message = value;
		}
	}

	[JsonPropertyName("saveToSentItems")]
	public bool? SaveToSentItems
	{
		get
		{
			// A stored true is reported as null, so only false serializes as a value, and true
			// looks the same as unset.
			if (this.saveToSentItems == true)
			{
				return null;
			}
			return this.saveToSentItems;
		}
		set
		{
			this.saveToSentItems = value;
		}
	}

	private bool? saveToSentItems;

	private EmailMessage message;
}
