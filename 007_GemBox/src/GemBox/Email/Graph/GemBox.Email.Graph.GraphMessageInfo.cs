using GemBox.Email.Graph;
using System;

namespace GemBox.Email.Graph
{
	/// <summary>
	/// Gets information about a message.
	/// </summary>
	public class GraphMessageInfo
	{
		/// <summary>
		/// A read-only snapshot of a message's summary, filled through the internal setters.
		/// </summary>
		string? messageId;
		string? changeKey;
		string? subject;
		int size;
		bool hasAttachments;
		MailAddress? from;
		bool isRead;
		/// <summary>
		/// Stays DateTime's default value unless SetReceivedDateTime is called.
		/// </summary>
		DateTime receivedDateTime;

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphMessageInfo"/> class.
		/// </summary>
		public GraphMessageInfo() { }

		/// <summary>
		/// Gets a <see cref="String"/> value that indicates the id of the message.
		/// </summary>
		public string? MessageId
		{
			get => this.messageId;
		}

		/// <summary>
		/// This ID is what the mark, move, copy and delete operations take.
		/// </summary>
		internal void SetMessageId(string? value) { this.messageId = value; }

		/// <summary>
		/// Gets a <see cref="String"/> value that contains an opaque string identifying the message version.
		/// </summary>
		public string? ChangeKey
		{
			get => this.changeKey;
		}

		internal void SetChangeKey(string? value) { this.changeKey = value; }

		/// <summary>
		/// Gets a <see cref="String"/> value that contains the subject of the message, up to 255 characters.
		/// </summary>
		public string? Subject
		{
			get => this.subject;
		}

		internal void SetSubject(string? value) { this.subject = value; }

		/// <summary>
		/// Gets the size, in bytes, of the message.
		/// </summary>
		public int Size
		{
			get => this.size;
		}

		/// <summary>
		/// Size is an int, so sizes above Int32.MaxValue bytes cannot be held.
		/// </summary>
		internal void SetSize(int value) { this.size = value; }

		/// <summary>
		/// Gets a <see cref="Boolean"/> value that indicates whether the message has attachments.
		/// </summary>
		public bool HasAttachments
		{
			get => this.hasAttachments;
		}

		internal void SetHasAttachments(bool value) { this.hasAttachments = value; }

		/// <summary>
		/// Gets a <see cref="MailAddress"/> instance representing the sender of the message.
		/// </summary>
		public MailAddress? From
		{
			get => this.from;
		}

		internal void SetFrom(MailAddress? value) { this.from = value; }

		/// <summary>
		/// Gets a <see cref="Boolean"/> value that indicates whether the message has been read.
		/// </summary>
		public bool IsRead
		{
			get => this.isRead;
		}

		internal void SetIsRead(bool value) { this.isRead = value; }

		/// <summary>
		/// Gets a <see cref="DateTime"/> value indicating when the message was received.
		/// </summary>
		public DateTime ReceivedDateTime
		{
			get => this.receivedDateTime;
		}

		internal void SetReceivedDateTime(DateTime value) { this.receivedDateTime = value; }

		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="GraphMessageInfo"/>.
		/// </summary>
		public override string ToString() => this.Subject;
	}
}
