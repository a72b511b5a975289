/*
 * Holds read settings (name, enabled flag, level, limit, flag) and a validation event, with one
 * shared static instance and a memberwise Clone. Validate first gives handlers the data, then
 * falls back to an EncryptionHandler's authentication, and throws for the invalid states. Other
 * members build ConfigOptions from the defaults plus the caller's writers, check a stream for a
 * start cross-reference while keeping its position, and load a document whose first section is
 * cloned for a target.
 */
using System;
using System.IO;
using System.Threading;

internal sealed class ReadContext : AssetLoader
{
	/// <summary>
	/// Created once in the static constructor. Callers who need separate settings use Clone.
	/// </summary>
	private static readonly ReadContext instance;

	private string name;

	private bool enabled;

	private int level;

	private int limit;

	private bool flagged;

	private EventHandler<ValidationEventArgs> validating;

	public ReadContext()
	{
		name = string.Empty;
		// The name starts empty and SetName rejects null, so GetName never returns null. The limit
		// starts at int.MaxValue.
		limit = int.MaxValue;
	}

	static ReadContext()
	{
		instance = new ReadContext();
	}

	public static ReadContext GetInstance()
	{
		return instance;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public int GetLevel()
	{
		return level;
	}

	public void SetLevel(int value)
	{
		level = value;
	}

	public int GetLimit()
	{
		return limit;
	}

	public void SetLimit(int value)
	{
		limit = value;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864737202));
	}

	public bool IsFlagged()
	{
		return flagged;
	}

	public void SetFlagged(bool value)
	{
		flagged = value;
	}

	public void AddHandler(EventHandler<ValidationEventArgs> value)
	{
		EventHandler<ValidationEventArgs> original;
		EventHandler<ValidationEventArgs> comparand;
		// Lock-free add: read the current delegate, combine it with the new one, and
		// CompareExchange it in. If another thread changed the field in between, the comparand
		// differs and the loop retries with the fresh value.
		do
		{
			original = validating;
			EventHandler<ValidationEventArgs> combined = (EventHandler<ValidationEventArgs>)Delegate.Combine(original, value);
			comparand = Interlocked.CompareExchange(ref validating, combined, original);
		}
		while ((object)comparand != original);
	}

	public void RemoveHandler(EventHandler<ValidationEventArgs> value)
	{
		EventHandler<ValidationEventArgs> original;
		EventHandler<ValidationEventArgs> comparand;
		// This mirrors AddHandler but removes the delegate. Removing a handler that was never
		// added leaves the list unchanged.
		do
		{
			original = validating;
			EventHandler<ValidationEventArgs> remaining = (EventHandler<ValidationEventArgs>)Delegate.Remove(original, value);
			comparand = Interlocked.CompareExchange(ref validating, remaining, original);
		}
		while ((object)comparand != original);
	}

	internal void Validate(ByteSequence data, ProtectionInfo protection)
	{
		ValidationState state = ValidationState.NotSet;
		bool isHandlerValidation = true;
		// The handler list is read once into a local, so a concurrent RemoveHandler cannot empty
		// it between the null check and the call.
		EventHandler<ValidationEventArgs> handler = validating;
		if (handler != null)
		{
			ValidationEventArgs args = new ValidationEventArgs(data, protection);
			handler(this, args);
			state = args.GetState();
		}
		// A handler's decision wins. Authentication runs only when the state is still NotSet and
		// the protection is an EncryptionHandler, and isHandlerValidation then switches the error
		// text to that source.
		if (state == ValidationState.NotSet && protection is EncryptionHandler encryptionHandler)
		{
			state = encryptionHandler.AuthenticateDocument(GetName(), data);
			isHandlerValidation = false;
		}
		// Only Invalid and InvalidEncoding throw. Any other state, including NotSet when nothing
		// decided, returns normally.
		switch (state)
		{
			case ValidationState.Invalid:
				throw new TextNode(ErrorMessages2.GetMessage(isHandlerValidation ? ResourceStrings.GetString(-1864737124) : ResourceStrings.GetString(-1864737101)));
			case ValidationState.InvalidEncoding:
				throw new TextNode(ErrorMessages2.GetDetailedMessage(ResourceStrings.GetString(-1864737066) + ((isHandlerValidation ? ResourceStrings.GetString(-1864737124) : ResourceStrings.GetString(-1864737101)) + ResourceStrings.GetString(-1865221033))));
		}
	}

	internal ReadContext Clone()
	{
		// The copy shares the current delegate and strings. Delegates are immutable, so later
		// AddHandler calls on the clone replace only the clone's field.
		return (ReadContext)MemberwiseClone();
	}

	internal ConfigOptions CreateSettings(DataSource? defaultSource, ProtectionInfo protection, ByteWriter primaryWriter, ByteWriter secondaryWriter)
	{
		ConfigOptions options = ConfigOptions.GetDefault().Clone();
		// The caller's defaultSource is used only when the default options do not already have
		// one.
		if (!options.DefaultSource.HasValue)
		{
			options.DefaultSource = defaultSource;
		}

		options.Protection = protection;
		options.PrimaryWriter = primaryWriter;
		options.SecondaryWriter = secondaryWriter;
		return options;
	}

	internal static TrackedDrawingBase CreateDefaultOptions()
	{
		return new TrackedDrawingBase(new ByteWriter(), new ByteWriter(), true, true, false, true, true, null);
	}

	internal bool CheckStreamFormat(Stream stream)
	{
		// The caller's position is restored in the finally block even if the search throws, and
		// the stream must support seeking both ways.
		long position = stream.Position;
		bool result;
		try
		{
			stream.Position = 0L;
			// The search starts from the beginning of the stream.
			result = CrossReferenceParser.TryFindStartXref(stream, true, out long _);
		}
		finally
		{
			stream.Position = position;
		}
		return result;
	}

	internal override PdfDocument2 CreateReader(string partName, Stream stream, Uri baseUri, bool addMarkupExtensionFallbacks)
	{
		return PdfDocument2.Create(partName, stream, baseUri, this, addMarkupExtensionFallbacks);
	}

	internal override PdfObjectBase ReadDocument(PdfDocument2 target, string partName, Stream stream, Uri baseUri, bool addMarkupExtensionFallbacks)
	{
		// The source document is disposed when the block exits, so only the section cloned for the
		// target survives.
		using (PdfDocument2 document = OpenSource(partName, stream, baseUri, addMarkupExtensionFallbacks))
		{
			document.Load(addMarkupExtensionFallbacks);
			// A document with no sections gives null. Otherwise only the first section is
			// returned.
			if (document.GetSections().Count <= 0)
			{
				return null;
			}
			FormXObject clonedSection = document.GetSections()[0].CloneFor(target);
			string prefixes = document.Options.Prefixes;
			// Prefixes are copied only when present, so the clone keeps its own value when the
			// source has none.
			if (prefixes != null)
			{
				clonedSection.Options.Prefixes = prefixes;
			}
			return clonedSection;
		}
	}
}
