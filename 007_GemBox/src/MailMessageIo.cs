/*
 * Saves a MailMessage by preparing it and writing its MIME entity, and loads one by parsing an
 * entity from a reader.
 */
using System;
using System.IO;
using GemBox.Email;
using GemBox.Email.Mime;

static class MailMessageIo
{
	public static void WriteMessage(MailMessage item, Stream stream, Func<byte[], byte[]> cmsSigAct,
		bool includeAllCertsInCmsSig)
	{
		item.PrepareForSave();
		MimeHelper.WriteMessage(item.MimeEntity, stream, cmsSigAct, includeAllCertsInCmsSig, false);
	}

	public static MailMessage ReadMessage(DisposableBase reader)
	{
		Entity entity = MimeHelper.ParseEntity(reader, true);
		MailMessage message = new MailMessage(entity);
		// For an opaque-signed message, a clone of the content entity is parsed again as an
		// embedded entity and becomes InnerMessage. If that parse yields nothing,
		// InvalidDataException is thrown.
		if (message.MessageSecurity == MessageSecurityType.OpaqueSigned)
		{
			ContentEntity contentEntity = entity as ContentEntity;
			if (contentEntity != null)
			{
				Entity innerEntity = MimeHelper.ParseEmbeddedEntity(contentEntity.Clone() as ContentEntity, false);
				if (innerEntity == null)
					throw new InvalidDataException(StringPool.GetString(-1530322952));
				innerEntity.SetIsEmbedded(true);
				message.InnerMessage = new MailMessage(innerEntity);
			}
		}
		return message;
	}
}
