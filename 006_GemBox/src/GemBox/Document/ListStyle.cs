/*
 * LevelAccessor ties a ListStyle to one level index and exposes that level's ListLevelStyle,
 * paragraph properties and text style through the format-holder interfaces. Reads use owner.cllj
 * when it is set and the owner's own cllh array otherwise. Writes go to cllh or pass through
 * NodeHelpers.InvokeAndDetach with a lambda for each setter.
 */
using System;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a document list style.
	/// A list is a sequence of paragraphs, and is used to visually structure information in a document.
	/// </summary>
	public sealed partial class ListStyle : Style, IListLevelSource
	{
		#region ListStyle implementation

		internal sealed class LevelAccessor : IFormatHolder<ListLevelStyle>, IFormatHolder<ParagraphProperties>, IFormatHolder<TextStyle>, IFormatSource<ParagraphProperties>, IFormatSource<TextStyle>
		{
			private readonly ListStyle owner;
			private readonly int levelIndex;

			public LevelAccessor(ListStyle owner, int levelIndex)
			{
				this.owner = owner;
				this.levelIndex = levelIndex;
			}

			public object GetOwner()
			{
				return owner;
			}

			public int GetLevelIndex()
			{
				return levelIndex;
			}

			public void SetStartValue(int? value)
			{
				NodeHelpers.InvokeAndDetach<ListLevelStyle>(this, level => level.SetStartAt(value));
			}

			public int? GetUnsetStart()
			{
				return null;
			}

			public IFormatSource<ParagraphProperties> AsFormatSource()
			{
				return this;
			}

			public IFormatSource<TextStyle> AsPatternSource()
			{
				return this;
			}

			public bool TryGetLevel<U>(Func<ListLevelStyle, U> reader, out U value)
			{
				// The level comes from the owner when BaseStyle is null and from cllj otherwise.
				// The result is false if the slot is null or the reader returns null.
				ListLevelStyle level = (owner.BaseStyle == null ? owner : owner.cllj).cllh[GetLevelIndex()];
				if (level != null)
				{
					value = reader(level);
					return value != null;
				}

				value = default(U);
				return false;
			}

			public ListLevelStyle GetLevel()
			{
				ListLevelStyle level = owner.cllj != null ? owner.cllj.clly(GetLevelIndex()) : owner.cllh[GetLevelIndex()];
				// When no level is stored, cmpu supplies the result, so GetLevel does not return a
				// null from the array.
				if (level == null)
					level = owner.cmpu();
				return level;
			}

			public void SetLevel(ListLevelStyle level)
			{
				owner.cllh[GetLevelIndex()] = level;
				// Storing a non-null level while cllj is set copies every other index from cllj
				// into cllh, then clears cllj. For example, setting index 2 copies 0, 1, 3 and
				// onward, so later reads find all levels in cllh.
				if (level != null && owner.cllj != null)
				{
					for (int i = 0; i < owner.cllj.cllh.Length; i++)
					{
						if (i != GetLevelIndex())
							owner.cllh[i] = owner.cllj.clly(i);
					}
					owner.cllj = null;
				}
			}

			public StyleDescriptor<ListLevelStyle> LevelChanges
			{
				get
				{
					// Returns null when clli is null.
					if (owner.clli != null)
						return owner.clli.cjzt().bxxp();
					return null;
				}
			}

			void IFormatHolder<ParagraphProperties>.SetLevel(ParagraphProperties value)
			{
				NodeHelpers.InvokeAndDetach<ListLevelStyle>(this, level => level.SetIndentation(value));
			}

			StyleDescriptor<ParagraphProperties> IFormatHolder<ParagraphProperties>.LevelChanges
			{
				get
				{
					if (owner.clli != null)
						return owner.clli.cjzt().bxxf();
					return null;
				}
			}

			void IFormatHolder<TextStyle>.SetLevel(TextStyle value)
			{
				NodeHelpers.InvokeAndDetach<ListLevelStyle>(this, level => level.SetShading(value));
			}

			StyleDescriptor<TextStyle> IFormatHolder<TextStyle>.LevelChanges
			{
				get
				{
					if (owner.clli != null)
						return owner.clli.cjzt().bxxd();
					return null;
				}
			}
		}
		#endregion
	}
}
