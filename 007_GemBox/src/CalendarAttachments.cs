/*
 * Converts between calendar objects and email attachments. A calendar is serialized to bytes and
 * wrapped as a base64 text/calendar entity. Reading goes the other way: the attachment's content
 * is decoded and parsed, and only its identifier can be read if that is all that is needed.
 */
using GemBox.Email;
using GemBox.Email.Calendar;
using GemBox.Email.Mime;
using System;
using System.IO;

internal static class CalendarAttachments
{
	private static byte[] SerializeCalendarToArray(Calendar calendar)
	{
		using (var stream = new MemoryStream())
		{
			CalendarWriter.WriteCalendar(calendar, stream);
			return stream.ToArray();
		}
	}

	/// <summary>
	/// Reads only the calendar identifier from the decoded attachment content, without building a
	/// full Calendar.
	/// </summary>
	public static Guid? GetCalendarUid(Attachment allocatedAttachment)
	{
		using (var stream = new MemoryStream(allocatedAttachment.MimeEntity.DecodeContent()))
			return CalendarReader.ReadCalendarId(stream);
	}

	public static Calendar ReadCalendar(Attachment allocatedAttachment)
	{
		using (var stream = new MemoryStream(allocatedAttachment.MimeEntity.DecodeContent()))
		{
			var calendar = CalendarReader.ReadCalendar(stream);

			// When the parsed calendar reports CreationMethodOptimized, it is serialized again and
			// written back into the attachment as base64, so the attachment then holds the
			// rewritten form.
			if (calendar.CreationMethodOptimized)
				allocatedAttachment.MimeEntity.SetContent(SerializeCalendarToArray(calendar), TransferEncodingType.Base64);

			return calendar;
		}
	}

	public static Attachment CreateAttachment(Calendar calendar)
	{
		var calendarEntity = new ContentEntity(
			MediaTypes.TextCalendar,
			SerializeCalendarToArray(calendar),
			TransferEncodingType.Base64, System.Text.Encoding.UTF8);

		// The method parameter goes into the content type only when a method is set. For an
		// unspecified method, the entity keeps just its default content type.
		if (calendar.Method != CalendarMethod.Unspecified)
		{
			var headerParam = new SizedNode<string>(
				"method=" + CalendarComponentParser.EnumToKey(calendar.Method) +
				";charset=UTF-8");

			calendarEntity.GetContentType().GetOtherParameters().Add(headerParam);
		}

		return new Attachment(calendarEntity);
	}
}
