/*
 * Line-based client over MailConnection that sends commands and reads numbered replies, also
 * exposed through IImapSession. Commands and text are encoded with the current encoding, ASCII
 * unless changed, into one 8192-byte buffer and sent by SendLine. Replies are collected by
 * ReadReply, which throws for codes of 400 and above. The shared buffer means only one send can
 * run at a time.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Security;
using System.Text;
using GemBox.Email;
using GemBox.Email.Smtp.Protocol;

internal sealed class SmtpClientConnection : MailConnection, IImapSession
{
	public SmtpClientConnection(string host, int port, RemoteCertificateValidationCallback certificateValidationCallback) : base(host, port, certificateValidationCallback)
	{
		this.SetEncoding(Encoding.ASCII);
	}

	public Encoding GetEncoding()
	{
		return this.encoding;
	}

	public void SetEncoding(Encoding value)
	{
		this.encoding = value;
	}

	string IImapSession.GetHost()
	{
		return this.GetHost();
	}

	string IImapSession.GetServiceName()
	{
		return StringPool.GetString(-1530323933);
	}

	public byte[] GetBuffer()
	{
		return this.buffer;
	}

	void IImapSession.SendText(string line)
	{
		this.EnsureConnected();
		// The encoded text must fit the 8192-byte buffer, otherwise Encoding.GetBytes throws
		// ArgumentException.
		int byteCount = this.GetEncoding().GetBytes(line, 0, line.Length, this.buffer, 0);
		this.SendLine(this.buffer, 0, byteCount, true);
	}

	string IImapSession.ReadContinuation()
	{
		return this.ReadResponse();
	}

	IScanStep IImapSession.ReadStep()
	{
		this.EnsureConnected();
		return this.ReadReply();
	}

	public void SendBytes(byte[] data, int offset, int count)
	{
		this.SendBytes(data, offset, count, false);
	}

	private RedirectResponse ReadReply()
	{
		// The code is taken once, from the first three bytes of the first line, so every line
		// needs at least 3 bytes; a line of exactly 3 bytes ends the reply with no text.
		int code = -1;
		bool isLastLine = false;
		List<string> lines = new List<string>();
		while (!isLastLine)
		{
			byte[] line = this.ReceiveBytes(false);
			int length = line.Length;
			if (code < 0)
			{
				code = CommonUtilities.ParseInt(this.GetEncoding().GetString(line, 0, 3));
			}
			if (length == 3)
			{
				break;
			}
			// Text starts after the fourth byte. A space there marks the last line, and any other
			// byte keeps reading: "250-a" then "250 b" gives code 250 and lines a, b.
			lines.Add(this.GetEncoding().GetString(line, 4, length - 4));
			isLastLine = line[3] == (byte)' ';
		}
		if (code < 400)
		{
			return new RedirectResponse(code, lines);
		}
		// Codes of 400 and up throw ErrorCodeException carrying the code and the lines joined with
		// the pooled separator.
		throw new ErrorCodeException(code, CommonUtilities.JoinWithSeparator(StringPool.GetString(-1530272190), lines));
	}

	public List<string> ReadReplyLines()
	{
		this.EnsureConnected();
		return this.ReadReply().GetHeaders();
	}

	public string ReadResponse()
	{
		List<string> lines = this.ReadReplyLines();
		int count = lines.Count;
		// No lines give an empty string, one line is returned as is, and more lines are joined
		// with the same pooled separator used for errors.
		switch (count)
		{
		case 0:
			return string.Empty;
		case 1:
			return lines[0];
		default:
			return CommonUtilities.JoinWithSeparator(StringPool.GetString(-1530272190), lines);
		}
	}

	public string ReadResponse(int timeout)
	{
		int previousTimeout = this.GetReadTimeout();
		string result;
		try
		{
			// The old timeout is restored in finally, even when the read throws.
			this.SetReadTimeout(timeout);
			result = this.ReadResponse();
		}
		finally
		{
			this.SetReadTimeout(previousTimeout);
		}
		return result;
	}

	public void SendCommand(SmtpCommand command, string[] arguments)
	{
		this.EnsureConnected();
		// The command's enum name, upper-cased invariantly, is the verb, and arguments follow,
		// each after one space; null or empty arguments send the verb alone.
		StringBuilder stringBuilder = new StringBuilder(command.ToString().ToUpperInvariant());
		if (arguments != null && arguments.Length != 0)
		{
			foreach (string value in arguments)
			{
				stringBuilder.Append(' ');
				stringBuilder.Append(value);
			}
		}
		int byteCount = this.GetEncoding().GetBytes(stringBuilder.ToString(), 0, stringBuilder.Length, this.buffer, 0);
		this.SendLine(this.buffer, 0, byteCount, true);
	}

	public string SendCommandForResponse(SmtpCommand command, string[] arguments)
	{
		this.SendCommand(command, arguments);
		return this.ReadResponse();
	}

	public string SendCommandForResponse(SmtpCommand command, int timeout, string[] arguments)
	{
		this.SendCommand(command, arguments);
		return this.ReadResponse(timeout);
	}

	public List<string> SendCommandForReplyLines(SmtpCommand command, string[] arguments)
	{
		this.SendCommand(command, arguments);
		return this.ReadReplyLines();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Encoding encoding;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] buffer = new byte[8192];
}
