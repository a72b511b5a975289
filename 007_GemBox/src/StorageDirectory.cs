using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
// Represents a storage directory that holds streams and nested directories.
internal sealed class StorageDirectory : ContentPartBase, IEnumerable {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ArrayList children = new ArrayList();

	internal StorageDirectory(string name)
		: base(name)
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ContentPartBase this[string name] {
		get {
			foreach(ContentPartBase child in this.children) {
				if(child.GetName() == name) {
					return child;
				}
			}
			return null;
		}
		set {
			for(int i = 0; i < this.children.Count; i++) {
				if(((ContentPartBase)this.children[i]).GetName() == name) {
					this.children[i] = value;
					return;
				}
			}
			this.children.Add(value);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ContentPartBase this[int index] {
		get {
			return (ContentPartBase)this.children[index];
		}
	}

	public void RemoveNamed(string name) {
		if(!this.TryRemoveChild(name)) {
			throw new CompoundFileException(StringPool.GetString(-1530273080));
		}
	}

	public bool TryRemoveChild(string name) {
		for(int i = 0; i < this.children.Count; i++) {
			if(((ContentPartBase)this.children[i]).GetName() == name) {
				this.RemoveChildAt(i);
				return true;
			}
		}
		return false;
	}

	public void RemoveChildAt(int index) {
		this.children.RemoveAt(index);
	}

	public int GetChildCount() {
		return this.children.Count;
	}

	public IEnumerator GetEnumerator() {
		return this.children.GetEnumerator();
	}

	public StorageDirectory AddDirectory(string name) {
		var directory = new StorageDirectory(name);
		this.children.Add(directory);
		return directory;
	}

	public StorageDirectory AddOrReplaceDirectory(string name) {
		var directory = new StorageDirectory(name);
		this[name] = directory;
		return directory;
	}

	public MimePartBase AddStream(string name, byte[] data) {
		var stream = new MimePartBase(name, data);
		this.children.Add(stream);
		return stream;
	}

	public MimePartBase AddOrReplaceStream(string name, byte[] data) {
		var stream = new MimePartBase(name, data);
		this[name] = stream;
		return stream;
	}

	public MimePartBase AddLazyStream(string name, int length, ContentDelegate content) {
		var stream = new MimePartBase(name, length, content);
		this.children.Add(stream);
		return stream;
	}

	public void Visit(VisitCallback callback) {
		this.VisitWithState(callback, null);
	}

	public void VisitWithState(VisitCallback callback, object state) {
		var stack = new ArrayList();
		stack.Add(state);
		stack.Add(null);
		this.VisitEntries(1, callback, stack);
	}

	public void WriteTo(StorageDirectory source, bool keepContent) {
		if(source == null) {
			throw new CompoundFileException(StringPool.GetString(-1530273056));
		}
		source.VisitWithState(new VisitCallback(CopyEntry), this);
		if(!keepContent) {
			this.Flush();
		}
	}

	public void Flush() {
		this.Visit(new VisitCallback(MaterializeEntry));
	}

	internal void AddEntry(ContentPartBase entry) {
		this.children.Add(entry);
	}

	internal bool VisitEntries(int depth, VisitCallback callback, ArrayList stack) {
		foreach(ContentPartBase entry in this) {
			var context = new VisitContext(entry, this, depth, true, true, true, ArrayList.FixedSize(stack));
			callback(context);
			if(!context.GetContinueWalk()) {
				return false;
			}
			if(context.GetDescend()) {
				var directory = entry as StorageDirectory;
				if(directory != null) {
					stack.Add(null);
					bool result = directory.VisitEntries(depth + 1, callback, stack);
					stack.RemoveAt(stack.Count - 1);
					if(!result) {
						return false;
					}
				}
			}
			if(!context.GetContinueSiblings()) {
				break;
			}
		}
		return true;
	}

	private static void MaterializeEntry(VisitContext context) {
		var stream = context.GetEntry() as MimePartBase;
		if(stream != null) {
			stream.Materialize();
		}
	}

	private static void CopyEntry(VisitContext context) {
		var target = (StorageDirectory)context.GetSiblings()[context.GetDepth() - 1];
		var stream = context.GetEntry() as MimePartBase;
		if(stream != null) {
			var source = new StreamContentSource(stream);
			target.AddLazyStream(stream.GetName(), stream.GetLength(), new ContentDelegate(source.GetContent));
			return;
		}
		var directory = context.GetEntry() as StorageDirectory;
		context.GetSiblings()[context.GetDepth()] = target.AddDirectory(directory.GetName());
	}

	public void SaveToFile(string path) {
		var stream = new FileStream(path, FileMode.Create);
		try {
			this.SaveToStream((Stream)stream);
		}
		finally {
			((IDisposable)stream).Dispose();
		}
	}

	public void SaveToStream(Stream stream) {
		var file = new CompoundFile();
		try {
			file.GetRoot().WriteTo(this, true);
			file.SaveToStream(stream);
		}
		finally {
			((IDisposable)file).Dispose();
		}
	}

	// Supplies the data of a stream on demand.
	private sealed class StreamContentSource {
		private MimePartBase part;

		public StreamContentSource(MimePartBase part) {
			this.part = part;
		}

		public byte[] GetContent(MimePartBase owner) {
			return this.part.GetData();
		}
	}
}
