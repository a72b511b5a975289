/*
 * Writes text to one of two auto-flushing writers, a console writer and a process error writer,
 * and sends each write through one TextWrapper sized by gslMapSize. WriteTagged picks the writer
 * and prefix from a stream id, WriteSpan writes a caller-given range to the console writer, and
 * FlushPrimary flushes that writer.
 */
using System;
using System.IO;
using System.Text;

internal abstract class DualStreamLogger : LogSinkBase {
	#region Fields

	private StreamWriter _consoleOutput;
	private readonly StreamWriter _processErrorOutput;
	private readonly TextWrapper _map;

	#endregion

	#region Constructors

	protected DualStreamLogger(System.IO.Stream consoleOutputStream, System.IO.Stream processErrorStream, int gslMapSize) {
		this._consoleOutput = new StreamWriter(consoleOutputStream, Encoding.UTF8) { AutoFlush = true };
		this._processErrorOutput = new StreamWriter(processErrorStream, Encoding.UTF8) { AutoFlush = true };
		this._map = new TextWrapper(gslMapSize);
	}

	protected DualStreamLogger(StreamWriter consoleOutput, StreamWriter processErrorOutput, int gslMapSize) {
		// Builds new auto-flushing writers over the given writers' base streams and encodings
		// instead of keeping the passed writer objects.
		this._consoleOutput = new StreamWriter(consoleOutput.BaseStream, consoleOutput.Encoding) { AutoFlush = true };
		this._processErrorOutput = new StreamWriter(processErrorOutput.BaseStream, processErrorOutput.Encoding) { AutoFlush = true };
		this._map = new TextWrapper(gslMapSize);
	}

	#endregion

	#region Methods

	public virtual void WriteTagged(int streamId, string text) {
		StreamWriter output;
		string prefix;

		switch (streamId) {
			case 0:
				prefix = ResourceStrings.ResolveString(1898339756);
				output = this._consoleOutput;
				break;
			case 1:
				prefix = ResourceStrings.ResolveString(1898339746);
				output = this._consoleOutput;
				break;
			case 2:
				prefix = ResourceStrings.ResolveString(1898339793);
				output = this._processErrorOutput;
				break;
			case 3:
				prefix = ResourceStrings.ResolveString(1898339779);
				output = this._processErrorOutput;
				break;
			default:
				// Ids 0 and 1 go to the console writer and 2 and 3 to the error writer; any other
				// id throws, with the id placed between two resource strings in the message.
				throw new ArgumentException(ResourceStrings.ResolveString(1898339827) + streamId.ToString() + ResourceStrings.ResolveString(1898339811));
		}

		// Offset 0 and the prefix length go with the joined prefix and text, in the same argument
		// order WriteSpan uses.
		this._map.TryWrite(output, 0, prefix.Length, prefix + text);
		output.Flush();
	}

	public virtual void WriteSpan(string path, int offset, int count) {
		this._map.TryWrite(this._consoleOutput, offset, count, path);
	}

	public virtual void FlushPrimary() {
		this._consoleOutput.Flush();
	}
	#endregion
}
