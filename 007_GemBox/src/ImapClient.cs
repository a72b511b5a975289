/*
 * Drives an IMAP conversation over the base MailConnection. Commands are tagged with an increasing
 * counter and encoded into a shared 8192-byte buffer, and each received line is parsed into a
 * ScanStep. SendCommandAndRead sends one command and collects steps until one with a non-negative
 * start arrives. IDLE keeps idleState at 0 or 1 under idleSync, and while it runs OnDataReceived
 * feeds incoming lines to the selected folder. Any command first stops IDLE and, if idleActive is
 * set, restarts it afterwards with the stored timeout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Security;
using System.Text;
using System.Threading;
using GemBox.Email;
using GemBox.Email.Imap;
using GemBox.Email.Imap.Protocol;

internal sealed class ImapClient : MailConnection, IImapSession, IChunkReader
{
    /// <summary>
    /// Used as a composite format with the incremented tagCounter as its argument, both for
    /// ordinary commands and, with a pooled suffix, for IDLE.
    /// </summary>
    private static readonly string TagFormat = string.Concat(StringPool.GetString(-1530317289), CommonUtilities.IntToInvariantString(5), StringPool.GetString(-1530320669));

    /// <summary>
    /// Incremented with Interlocked before each tagged command, so the first tag number is 1.
    /// </summary>
    private int tagCounter;
    private Timer idleTimer;
    /// <summary>
    /// 0 when not idling and 1 while an IDLE command is outstanding. It changes only by
    /// CompareExchange in StartIdle and StopIdle, and StartIdle resets it to 0 on failure.
    /// </summary>
    private int idleState;
    private Encoding encoding;
    private ImapFolderStatus selectedFolder;
    /// <summary>
    /// Records whether IDLE should be resumed after commands, separately from idleState, which
    /// tracks whether IDLE is running now.
    /// </summary>
    private bool idleActive;
    private TimeSpan idleTimeout;
    private readonly byte[] buffer = new byte[8192];
    private readonly object idleSync = new object();

    public ImapClient(string host, int port, RemoteCertificateValidationCallback certificateValidationCallback)
        : base(host, port, certificateValidationCallback)
    {
        // ASCII until changed. The encoding applies both to sent commands and to decoded response
        // lines.
        SetEncoding(Encoding.ASCII);
    }

    public Encoding GetEncoding()
    {
        return encoding;
    }

    public void SetEncoding(Encoding value)
    {
        encoding = value;
    }

    public ImapFolderStatus GetSelectedFolder()
    {
        return selectedFolder;
    }

    public void SetSelectedFolder(ImapFolderStatus value)
    {
        selectedFolder = value;
    }

    public bool GetIdleActive()
    {
        return idleActive;
    }

    public void SetIdleActive(bool value)
    {
        idleActive = value;
    }

    public TimeSpan GetIdleTimeout()
    {
        return idleTimeout;
    }

    public void SetIdleTimeout(TimeSpan value)
    {
        idleTimeout = value;
    }

    string IImapSession.GetHost()
    {
        return GetHost();
    }

    string IImapSession.GetServiceName()
    {
        return StringPool.GetString(-1530317269);
    }

    void IImapSession.SendText(string text)
    {
        EnsureConnected();
        // Encoding.GetBytes throws ArgumentException if the encoded text does not fit in the
        // 8192-byte buffer.
        int count = GetEncoding().GetBytes(text, 0, text.Length, buffer, 0);
        SendLine(buffer, 0, count, true);
    }

    string IImapSession.ReadContinuation()
    {
        EnsureConnected();
        ScanStep step = ReadResponse(false);
        // Any other flow, including a tagged completion, raises an exception here.
        if (step.GetFlow() != ImapStatus.Continue)
            throw new InvalidOperationException(StringPool.GetString(-1530317250));
        return step.GetText();
    }

    IScanStep IImapSession.ReadStep()
    {
        EnsureConnected();
        return ReadResponse(false);
    }

    ArraySegment<byte> IChunkReader.ReadChunk(ref int byteCount)
    {
        // A negative count means the literal is consumed. The default segment, with a null array,
        // tells the caller to stop.
        if (byteCount < 0)
            return default(ArraySegment<byte>);

        if (byteCount == 0)
        {
            // At exactly zero, one more chunk is still received and counted. This pushes the count
            // negative, so the next call ends the read.
            byte[] rest = ReceiveBytes(true);
            byteCount -= rest.Length;
            return default(ArraySegment<byte>);
        }

        byte[] chunk = ReceiveBytes(true);
        // The segment is capped at the remaining count, but the whole chunk length is subtracted.
        // For example, 10 remaining and a 6-byte chunk give 6 bytes and 4 left; a following 8-byte
        // chunk then gives 4 bytes and -4.
        ArraySegment<byte> segment = new ArraySegment<byte>(chunk, 0, Math.Min(chunk.Length, byteCount));
        byteCount -= chunk.Length;
        return segment;
    }

    private void OnDataReceived(object sender, DataEventArgs e)
    {
        // Runs while IDLE monitoring is on and applies every parsed line to the selected folder.
        // Nothing is read when no folder is selected.
        int processed = 0;
        ImapFolderStatus folder = GetSelectedFolder();
        if (folder == null)
            return;

        while (processed < e.GetCount())
        {
            int count;
            folder.ApplyResponse(ReadResponse(out count));
            // Counts two extra bytes per line on top of the decoded length, so the loop stops once
            // the event's reported count is covered.
            processed += count + 2;
        }
    }

    public override void Disconnect()
    {
        // IDLE is ended and its timer disposed before the connection closes.
        if (GetIdleActive())
            StopIdle(true);
        base.Disconnect();
    }

    public void SendCommand(ImapCommand? command, string[] arguments)
    {
        EnsureConnected();
        // A command cannot be sent while IDLE is running, so IDLE is ended first;
        // SendCommandAndRead restarts it afterwards.
        if (GetIdleActive())
            StopIdle(true);

        StringBuilder builder = new StringBuilder();
        // Without a command only the arguments are sent, untagged. With one, the line reads like a
        // tag followed by SELECT INBOX.
        if (command.HasValue)
        {
            builder.AppendFormat(CultureInfo.InvariantCulture, TagFormat, Interlocked.Increment(ref tagCounter));
            builder.Append(' ');
            builder.Append(command.ToString().ToUpperInvariant());
        }

        if (arguments != null && arguments.Length != 0)
        {
            foreach (string argument in arguments)
            {
                if (builder.Length > 0)
                    builder.Append(' ');
                builder.Append(argument);
            }
        }

        // The shared buffer is used when the character count fits in it. Longer lines get a buffer
        // sized by GetMaxByteCount.
        byte[] bytes = builder.Length <= buffer.Length ? buffer : new byte[GetEncoding().GetMaxByteCount(builder.Length)];
        int count = GetEncoding().GetBytes(builder.ToString(), 0, builder.Length, bytes, 0);
        SendLine(bytes, 0, count, true);
    }

    public ScanStep ReadResponse(bool applyToFolder)
    {
        EnsureConnected();
        int byteCount;
        ScanStep step = ReadResponse(out byteCount);
        // NO and BAD raise exceptions only for steps with a non-negative start; untagged NO or BAD
        // lines pass through.
        if (step.GetStart() >= 0)
        {
            if (step.GetFlow() == ImapStatus.No || step.GetFlow() == ImapStatus.Bad)
                throw new InvalidOperationException(step.GetText());
        }

        // Only terminal steps are applied here, whereas OnDataReceived applies every step while
        // idling.
        if (applyToFolder && step.IsTerminal() && GetSelectedFolder() != null)
            GetSelectedFolder().ApplyResponse(step);

        return step;
    }

    private ScanStep ReadResponse(out int byteCount)
    {
        // ReceiveBytes(false) yields one response line, which is decoded with the current encoding
        // and parsed character by character.
        byte[] bytes = ReceiveBytes(false);
        byteCount = bytes.Length;
        string line = GetEncoding().GetString(bytes, 0, byteCount);
        int tag = -1;
        int number = 0;
        string text = null;

        using (DisposableBase reader = new StringCharReader(line))
        {
            int first = reader.GetSecondaryCode();
            // Untagged data may carry a leading number. For example, '* 23 EXISTS' gives number
            // 23, status atom EXISTS and tag -1.
            if (first == '*')
            {
                reader.Advance();
                MimeTokens.SkipWhitespace(reader, true);
                if (MimeTokens.IsDigit(reader.GetSecondaryCode()))
                {
                    MimeTokens.ReadInt(reader, true, out number);
                    MimeTokens.SkipWhitespace(reader, true);
                }
            }
            else if (first == '+')
            {
                // A continuation keeps the rest of the line as text, or null if it is empty, and
                // skips status parsing.
                reader.Advance();
                MimeTokens.SkipWhitespace(reader, false);
                if (reader.GetSecondaryCode() >= 0)
                {
                    StringBuilder rest = new StringBuilder();
                    while (reader.GetSecondaryCode() >= 0)
                    {
                        rest.Append((char)reader.GetSecondaryCode());
                        reader.Advance();
                    }
                    text = rest.ToString();
                }
                return new ScanStep(tag, number, ImapStatus.Continue, text);
            }
            else if (first == 'C')
            {
                // Tagged lines start with C followed by the tag number, so 'C12 OK done' gives tag
                // 12.
                reader.Advance();
                MimeTokens.ReadInt(reader, true, out tag);
                MimeTokens.SkipWhitespace(reader, true);
            }
            else
            {
                throw new FormatException(StringPool.GetString(-1530317224));
            }

            StringBuilder builder = new StringBuilder();
            MimeTokens.ReadToken(reader, builder, TokenKind.ImapAtom, false, true, false);
            ImapStatus status = ImapParser.ParseStatus(builder.ToString());
            MimeTokens.SkipWhitespace(reader, true);

            string codeArgument = null;
            ImapResponseCode code;
            // An optional bracketed response code follows the status; its argument, if any, comes
            // back through codeArgument.
            if (reader.GetSecondaryCode() == '[')
            {
                code = ImapParser.ReadResponseCode(reader, out codeArgument);
                MimeTokens.SkipWhitespace(reader, false);
            }
            else
            {
                code = ImapResponseCode.None;
            }

            builder = new StringBuilder();
            while (reader.GetSecondaryCode() >= 0)
            {
                builder.Append((char)reader.GetSecondaryCode());
                reader.Advance();
            }

            // Text stays null when nothing follows the status or code.
            if (builder.Length > 0)
                text = builder.ToString();

            return new ScanStep(tag, number, status, ImapFolderStatus.GetResponseCategory(status), code, codeArgument, text);
        }
    }

    public List<ScanStep> SendCommandAndRead(bool applyToFolder, ImapCommand? command, string[] arguments)
    {
        List<ScanStep> steps = new List<ScanStep>();
        try
        {
            SendCommand(command, arguments);
            ScanStep step;
            // Steps are collected until one with a non-negative start arrives, and that step ends
            // the command.
            do
            {
                step = ReadResponse(applyToFolder);
                steps.Add(step);
            }
            while (step.GetStart() < 0);
        }
        finally
        {
            // Runs even when sending or reading throws, so IDLE resumes with the stored timeout
            // whenever idleActive is set.
            if (GetIdleActive())
                StartIdle(GetIdleTimeout());
        }
        return steps;
    }

    public void CopyLiteral(int length, Stream stream)
    {
        IChunkReader reader = this;
        while (true)
        {
            // Reads chunks until ReadBytes returns a segment with a null array.
            ArraySegment<byte> segment = reader.ReadBytes(ref length);
            if (segment.Array == null)
                break;
            stream.Write(segment.Array, segment.Offset, segment.Count - segment.Offset);
        }
    }

    public byte[] ReadLiteral(int length)
    {
        IChunkReader reader = this;
        byte[] result = new byte[length];
        int position = 0;
        while (true)
        {
            ArraySegment<byte> segment = reader.ReadBytes(ref length);
            if (segment.Array == null)
                break;
            Buffer.BlockCopy(segment.Array, segment.Offset, result, position, segment.Count - segment.Offset);
            // The position advances by the bytes copied, so chunks land back to back in result.
            position += segment.Count - segment.Offset;
        }
        return result;
    }

    public void StartIdle(TimeSpan timeout)
    {
        EnsureConnected();
        // CompareExchange from 0 to 1 makes repeated starts do nothing. The lock is re-entrant, so
        // the timer callback can call StopIdle and StartIdle while holding it.
        lock (idleSync)
        if (Interlocked.CompareExchange(ref idleState, 1, 0) == 0)
        {
            // A zero timeout leaves the timer unchanged; the timer callback relies on this to
            // resend IDLE.
            if (timeout > TimeSpan.Zero)
            {
                SetIdleTimeout(timeout);
                if (idleTimer == null)
                {
                    // Each tick ends and reissues IDLE without disposing the timer. Exceptions are
                    // swallowed, since an unhandled exception on a timer thread would end the
                    // process.
                    idleTimer = new Timer(state =>
                    {
                        try
                        {
                            lock (idleSync)
                            {
                                if (idleState == 1)
                                {
                                    StopIdle(false);
                                    StartIdle(TimeSpan.Zero);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }, null, timeout, timeout);
                }
                else
                {
                    idleTimer.Change(timeout, timeout);
                }
            }

            try
            {
                string command = string.Format(CultureInfo.InvariantCulture, TagFormat + StringPool.GetString(-1530317194), Interlocked.Increment(ref tagCounter));
                int count = Encoding.ASCII.GetBytes(command, 0, command.Length, buffer, 0);
                SendLine(buffer, 0, count, true);
                // Responses before the continuation are applied to the folder. Monitoring starts
                // only after the server has accepted IDLE.
                while (ReadResponse(true).GetFlow() != ImapStatus.Continue)
                {
                }
                GetStreamBuffer().AddDataReceivedHandler(new EventHandler<DataEventArgs>(OnDataReceived));
                GetStreamBuffer().SetMonitoring(true);
            }
            catch
            {
                // Resetting the state lets a later StartIdle try again.
                idleState = 0;
                throw;
            }
        }
    }

    public void StopIdle(bool disposeTimer)
    {
        EnsureConnected();
        // CompareExchange from 1 to 0 makes StopIdle do nothing when not idling.
        lock (idleSync)
        if (Interlocked.CompareExchange(ref idleState, 0, 1) == 1)
        {
            GetStreamBuffer().SetMonitoring(false);
            // A new delegate for the same method and instance compares equal to the registered
            // one, so the removal works.
            GetStreamBuffer().RemoveDataReceivedHandler(new EventHandler<DataEventArgs>(OnDataReceived));
            if (disposeTimer && idleTimer != null)
            {
                idleTimer.Dispose();
                idleTimer = null;
            }

            // Exactly four characters of the pooled string are sent. Responses are then applied
            // until one with a non-negative start completes IDLE.
            int count = Encoding.ASCII.GetBytes(StringPool.GetString(-1530317174), 0, 4, buffer, 0);
            SendLine(buffer, 0, count, true);
            while (ReadResponse(true).GetStart() < 0)
            {
            }
        }
    }
}
