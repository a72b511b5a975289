/*
 * Holds image-wide GIF settings (repeat count, colour table mode, global colour table, background
 * index and comment strings) and converts them to and from CImGifMetadata. The public RepeatCount
 * accepts any int. It is forced into ushort range only when GetCs reads RepeatCountCs. Clone gives
 * the copy its own colour table and comment collection, while the other fields are copied by
 * value.
 */
namespace GemBox.Imaging.Gif
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;

	public sealed class GifMetadata : ICloneable
	{
		public GifMetadata()
		{
			// A new instance starts with a repeat count of 1 rather than the int default of 0.
			this.repeatCount = 1;
		}

		internal ushort RepeatCountCs
		{
			get
			{
				// Clamps the stored count into ushort range. For example, -5 gives 1 (not 0),
				// 70000 gives 65535, and 10 passes through unchanged.
				if (this.repeatCount < 0)
				{
					return 1;
				}
				else if (this.repeatCount > ushort.MaxValue)
				{
					return ushort.MaxValue;
				}
				else
				{
					return (ushort) this.repeatCount;
				}
			}
		}

		private int repeatCount;
		public int RepeatCount
		{
			get => this.repeatCount;
			set => this.repeatCount = value;
		}
		

		private GifColorTableMode colorTableMode;
		internal GifColorTableMode ColorTableMode
		{
			get => this.colorTableMode;
			set => this.colorTableMode = value;
		}

		private Color[] globalColorTable;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Color[] GlobalColorTable
		{
			get => this.globalColorTable;
			set => this.globalColorTable = value;
		}
		
		private byte backgroundColorIndex;
		internal byte BackgroundColorIndex
		{
			get => this.backgroundColorIndex;
			set => this.backgroundColorIndex = value;
		}

		private IList<string> commentExtensions;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal IList<string> CommentExtensions
		{
			get => this.commentExtensions;
			set => this.commentExtensions = value;
		}

		/// <summary>
		/// The colour table is rebuilt as a new array. CommentExtensions passes the same list
		/// reference, so changes made through either object appear in both.
		/// </summary>
		internal CImGifMetadata GetCs()
		{
			GifMetadata @this = this;

			return new CImGifMetadata()
			{
				BackgroundColorIndex = @this.BackgroundColorIndex,
				ColorTableMode = @this.ColorTableMode,
				CommentExtensions = @this.CommentExtensions,
				GlobalColorTable = @this.GlobalColorTable?.Select(c => c._).ToArray(),
				RepeatCount = @this.RepeatCountCs
			};
		}

		/// <summary>
		/// A null input returns null. The comment list is shared by reference here too, and
		/// RepeatCount is taken as-is with no clamping.
		/// </summary>
		internal static GifMetadata FromCs(CImGifMetadata value)
		{
			if (value != null)
			{
				return new GifMetadata()
				{
					BackgroundColorIndex = value.BackgroundColorIndex,
					ColorTableMode = value.ColorTableMode,
					CommentExtensions = value.CommentExtensions,
					GlobalColorTable = value.GlobalColorTable?.Select(c => new Color(c)).ToArray(),
					RepeatCount = value.RepeatCount
				};
			}
			else
			{
				return null;
			}
		}

		public GifMetadata Clone()
		{
			var clone = (GifMetadata) this.MemberwiseClone();
			clone.GlobalColorTable = this.GlobalColorTable?.ToArray();
			// The clone gets a separate array holding the same strings. Because it is an array,
			// its length is fixed.
			clone.CommentExtensions = this.CommentExtensions?.ToArray();
			return clone;
		}
		object ICloneable.Clone() => this.Clone();
	}
}
