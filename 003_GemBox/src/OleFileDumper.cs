/*
 * Prints the storage and stream tree of an OLE compound file to the console using NPOI's
 * POIFSFileSystem. Each directory line is followed by its children at a deeper indent, with
 * subdirectories handled recursively.
 */
using System;
using System.Collections;
using System.IO;
using External.NPOI.POIFS.FileSystem;

internal sealed class OleFileDumper
{
	// Writes the tree of storages and streams of a compound file to the console.
	public static void DumpFile(string filePath)
	{
		// FileMode.Open throws if the file does not exist. The stream stays open for the whole
		// recursive walk, because the walk runs inside the using block.
		using (Stream fileStream = new FileStream(filePath, FileMode.Open))
		{
			POIFSFileSystem fileSystem = new POIFSFileSystem(fileStream);
			DumpDirectory(fileSystem.GetRoot(), string.Empty);
		}
	}

	public static void DumpDirectory(DirectoryNode directory, string indent)
	{
		Console.WriteLine(indent + directory.GetName() + StringTable.GetLabel(-535710081));
		string childIndent = indent + StringTable.GetLabel(-535569822);

		IEnumerator entries = directory.GetEntries();
		while (entries.MoveNext())
		{
			object entry = entries.Current;
			if (entry is DirectoryNode childDirectory)
				DumpDirectory(childDirectory, childIndent);
			else
			{
				string name = ((DocumentEntryNode)entry).GetName();
				// Names whose first character code is below 10 are printed without that character,
				// followed by a form that shows the code as a number. For example, a leading
				// character with code 5 appears as 5.
				if (name[0] < '\n')
				{
					int code = name[0];
					string escapedName = StringTable.GetLabel(-535710104) + code.ToString() + StringTable.GetLabel(-535621368) + name.Substring(1);
					name = name.Substring(1) + StringTable.GetLabel(-535710109) + escapedName + StringTable.GetLabel(-535745726);
				}

				Console.WriteLine(childIndent + name);
			}
		}
	}
}
