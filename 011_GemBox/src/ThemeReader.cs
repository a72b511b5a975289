/*
 * Reads a theme part. The root element must have the expected name, or the method throws. The id
 * attribute is stored on a new ThemeData object and replaced by a new Guid when it is empty. Then
 * the method collects one attribute from each matching item inside the first matching child
 * element.
 */
using System;

internal sealed class ThemeReader : ElementReader
{
	private readonly PartContext context;
	private ThemeData theme;

	public ThemeReader(PartContext context, PartReference part)
		: base(part)
	{
		this.context = context;
	}

	protected override DocumentPart __n95dedcf96685a24786a27496()
	{
		return this.context;
	}

	public override object GetThemeData()
	{
		return this.theme;
	}

	protected override void ReadElement(RenderContext element)
	{
		// Any other root name throws InvalidOperationException, with that name appended to the
		// message.
		if ((string)element.nxt() != StringDecoder.bfzi(-757207135))
			throw new InvalidOperationException(StringDecoder.bfzi(-757207115) + (string)element.nxt());

		this.theme = new ThemeData();
		this.theme.bldj(element[StringDecoder.bfzi(-757207088), StringDecoder.bfzi(-757148858)]);

		// A missing or empty id gets a fresh Guid, so the stored id is never empty.
		if (string.IsNullOrEmpty(this.theme.bldi()))
			this.theme.bldj(Guid.NewGuid().ToString(StringDecoder.bfzi(-757374477)));

		using (ChildElementEnumerator children = element.nyd())
		{
			while (children.MoveNext())
			{
				RenderContext child = children.Current;
				if ((string)child.nxt() != StringDecoder.bfzi(-757207069))
					continue;

				using (ChildElementEnumerator items = child.nyd())
				{
					while (items.MoveNext())
					{
						RenderContext item = items.Current;
						if ((string)item.nxt() == StringDecoder.bfzi(-757207054))
							this.theme.bldk().Add(item[StringDecoder.bfzi(-757511148), StringDecoder.bfzi(-757148858)]);
					}
				}

				// Returns after the first matching child, so any later matching children are
				// ignored.
				return;
			}
		}
	}
}
