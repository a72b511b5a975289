/*
 * Writes zip entries through caller-supplied stream callbacks. In Update mode each entry is
 * written at once. In Create mode entries are queued, and only the call that finds the queue empty
 * drains it in order. An entry added from inside a write callback is therefore deferred until the
 * current entry's stream has closed.
 */
using System.IO.Compression;

internal struct ZipEntryQueue
{
	private readonly Queue<PendingEntry>? _queue;

	public ZipEntryQueue(ZipArchiveMode mode)
	{
		// Modes other than Create and Update throw.
		_queue = mode switch
		{
			ZipArchiveMode.Create => new Queue<PendingEntry>(),
			ZipArchiveMode.Update => null,
			_ => throw new InvalidOperationException(),
		};
	}

	/// <summary>
	/// A default-constructed value or Update mode has no queue and reports 0.
	/// </summary>
	public int GetPendingCount() => _queue switch
	{
		null => 0,
		_ => _queue.Count,
	};

	public void AddEntry(ZipArchive archive, string entryName, CompressionLevel? compressionLevel, Action<Stream> writeEntryAction)
	{
		var item = new PendingEntry(entryName, compressionLevel, writeEntryAction);

		if (archive.Mode == ZipArchiveMode.Create)
		{
			_queue!.Enqueue(item);

			// A count above 1 means a drain is already running further up the stack, so this call
			// only enqueues.
			if (_queue.Count == 1)
			{
				while (_queue.Count > 0)
				{
					_queue.Peek().WriteEntry(archive);
					// Peek comes before Dequeue so the item in progress still counts while its
					// callback runs.
					_queue.Dequeue();
				}
			}
		}
		else
		{
			item.WriteEntry(archive);
		}
	}

	private readonly struct PendingEntry
	{
		private readonly string _entryName;
		private readonly CompressionLevel? _compressionLevel;
		private readonly Action<Stream> _writeEntryAction;

		public PendingEntry(string entryName, CompressionLevel? compressionLevel, Action<Stream> writeEntryAction)
		{
			_entryName = entryName;
			_compressionLevel = compressionLevel;
			_writeEntryAction = writeEntryAction;
		}

		public void WriteEntry(ZipArchive archive)
		{
			var entry = _compressionLevel is null
				? archive.CreateEntry(_entryName)
				: archive.CreateEntry(_entryName, _compressionLevel.Value);

			// Disposing the stream closes the entry before the next queued one is created.
			using var stream = entry.Open();

			_writeEntryAction(stream);
		}
	}
}
