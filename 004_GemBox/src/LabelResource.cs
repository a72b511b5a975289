/*
 * Three NamedResource subclasses each hold one string from their constructor; two return it from
 * __ndf74c1f8d1bc18526337edfd, KeyedResource instead returns ai.lt with a fixed argument, and
 * TempFileResource deletes the file at its path on Dispose.
 */
using System.IO;

#pragma warning disable

sealed class LabelResource : NamedResource
{
	private readonly string label;

	public LabelResource(string label)
	{
		this.label = label;
	}

	public string GetLabel()
	{
		return label;
	}

	public override string __ndf74c1f8d1bc18526337edfd()
	{
		return GetLabel();
	}
}

sealed class TempFileResource : NamedResource
{
	private readonly string path;

	public TempFileResource(string path)
	{
		this.path = path;
	}

	public string GetPath()
	{
		return path;
	}

	public override string __ndf74c1f8d1bc18526337edfd()
	{
		return GetPath();
	}

	public override void Dispose()
	{
		// Any exception from the check or delete is swallowed, so Dispose never throws; a file
		// already gone is skipped.
		try
		{
			if (File.Exists(GetPath()))
			{
				File.Delete(GetPath());
			}
		}
		catch
		{
		}
	}
}

sealed class KeyedResource : NamedResource
{
	private readonly string key;

	public KeyedResource(string key)
	{
		this.key = key;
	}

	public string GetText()
	{
		return key;
	}

	public override string __ndf74c1f8d1bc18526337edfd()
	{
		return ai.lt(-1775326678);
	}
}
