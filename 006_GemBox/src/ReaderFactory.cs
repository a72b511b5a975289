/*
 * Chooses a reader type from a class GUID and can also read that GUID from a stream's container
 * before handing the container to the chosen reader.
 */
using System;
using System.IO;

internal static class ReaderFactory {
	public static iry CreateReader(Guid id) {
		// Three specific ids are tested before the aaid lookup, so they take precedence even if
		// aaid also holds them. Any unknown id falls through to bgh.
		if (id == OleTypeRegistry.bba.aaik)
			return new erd(id);

		if (id == OleTypeRegistry.bba.aaij || id == OleTypeRegistry.bba.aail)
			return new epy(id);

		if (OleTypeRegistry.aaid.ContainsKey(id))
			return new fdl(id);

		return new bgh();
	}

	public static iry CreateReader(Stream stream) {
		Container container = new Container(stream);
		// The container is created first so its id can pick the reader, and then the same
		// container is passed to that reader.
		iry reader = CreateReader(container.bzwx().cdid());
		reader.__n02c056d62ee3270c8f2892a5(container);

		return reader;
	}
}
