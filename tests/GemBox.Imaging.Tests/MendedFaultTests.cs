using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class MendedFaultTests
{
	[Fact]
	public void EncodingBinaryReader_ReadGuidFromStreamThatReturnsFewerBytes()
	{
		var guid = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e");
		using var reader = new EncodingBinaryReader(new OneByteStream(guid.ToByteArray()));

		Assert.Equal(guid, reader.ReadGuid());
	}

	[Fact]
	public void RunReverser_StartsWithCombiningMark()
	{
		Assert.True(RunReverser.StartsWithStrongRun("  \u0301a"));
		Assert.False(RunReverser.StartsWithStrongRun("a\u0301"));
	}

	[Fact]
	public void ObservableList_ReplaceAllKeepsChecksAndRaisesChange()
	{
		var list = new ObservableList<string>(null);
		var changes = 0;
		list.SubscribeChanged((sender, e) => changes++);

		list.ReplaceAll(new[] { "a", "b" });
		Assert.Equal(1, changes);
		Assert.Equal(2, list.Count);

		Assert.Throws<InvalidOperationException>(() => list.ReplaceAll(new[] { "c", "c" }));
		Assert.Equal(new List<string> { "a", "b" }, new List<string>(list));
	}

	// A stream that hands out at most one byte a read, as network streams may.
	private sealed class OneByteStream : MemoryStream
	{
		public OneByteStream(byte[] data) : base(data) { }

		public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 1));
	}
}
