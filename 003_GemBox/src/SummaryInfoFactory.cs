/*
 * Reads and creates HPSF property sets, turning a generic set into SummaryInformation or
 * DocumentSummaryInformation when it identifies itself as one; every method is static.
 */
using System;
using System.IO;
using External.NPOI.HPSF;

internal sealed class SummaryInfoFactory
{
	public SummaryInfoFactory()
	{
	}

	/// <summary>
	/// Opens the named entry of directory as a stream and parses it; a ProcessingException3 gives
	/// null, and once opened the stream is closed on every path.
	/// </summary>
	public static PropertySet LoadPropertySet(IDirectoryEntry directory, string name)
	{
		Stream stream = null;
		try
		{
			stream = new DocumentStream((IIndexedEntry)directory.GetEntry(name));
			try
			{
				return LoadPropertySet(stream);
			}
			catch (ProcessingException3)
			{
				return null;
			}
		}
		finally
		{
			if (stream != null)
				stream.Close();
		}
	}

	public static PropertySet LoadPropertySet(Stream propertyStream)
	{
		PropertySet set = new PropertySet(propertyStream);
		try
		{
			if (set.IsSummaryInformation)
				return new SummaryInformation(set);
			if (set.IsDocumentSummaryInformation)
				return new DocumentSummaryInformation(set);
		}
		catch (UnsupportedEncodingException e)
		{
			throw new InvalidOperationException(e.Message, e);
		}
		// A set that is neither kind is returned as the plain PropertySet.
		return set;
	}

	public static SummaryInformation CreateSummaryInformation()
	{
		// The first section's data is set from a ResourceMap key before the set is wrapped as
		// SummaryInformation.
		MutablePropertySet mps = new MutablePropertySet();
		((PropertySetStream)mps.GetFirstSection()).SetData(ResourceMap.KeyPrimary);
		try
		{
			return new SummaryInformation(mps);
		}
		catch (UnsupportedEncodingException e)
		{
			// Encoding failures while wrapping are rethrown as WorkbookException.
			throw new WorkbookException(e);
		}
	}

	public static DocumentSummaryInformation CreateDocumentSummaryInformation()
	{
		MutablePropertySet mps = new MutablePropertySet();
		((PropertySetStream)mps.GetFirstSection()).SetData(ResourceMap.KeySecondary);
		try
		{
			return new DocumentSummaryInformation(mps);
		}
		catch (UnsupportedEncodingException e)
		{
			throw new WorkbookException(e);
		}
	}
}
