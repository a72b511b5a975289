/*
 * Holds the settings of one GIF frame (delay, disposal, colour table, transparency index and
 * user-input flag) and converts them to and from CImGifFrameMetadata. Outgoing colours are mapped
 * through each Color's `_` member, and incoming ones through the Color constructor. Clone copies
 * every field and gives the copy its own colour-table array.
 */
namespace GemBox.Imaging.Gif
{
	using System;
	using System.Linq;

	public sealed class GifFrameMetadata : ICloneable
	{
		private Color[] globalColorTable;
		internal GifColorTableMode ColorTableMode { get; set; }
		internal Color[] GlobalColorTable
		{
			get => this.globalColorTable;
			set => this.globalColorTable = value;
		}
		public TimeSpan FrameDelay { get; set; }
		internal GifDisposalMethod DisposalMethod { get; set; }
		private bool userInputFlag;
		internal bool UserInputFlag
		{
			get => this.userInputFlag;
			set => this.userInputFlag = value;
		}
		internal byte TransparentColorIndex { get; set; }

		internal CImGifFrameMetadata GetCs()
		{
			GifFrameMetadata @this = this;

			return new CImGifFrameMetadata
			{
				ColorTableMode = @this.ColorTableMode,
				DisposalMethod = @this.DisposalMethod,
				FrameDelay = @this.FrameDelay,
				UserInputFlag = @this.UserInputFlag,
				GlobalColorTable = @this.GlobalColorTable?.Select(c => c._).ToArray(),
				TransparentColorIndex = @this.TransparentColorIndex,
			};
		}

		/// <summary>
		/// A null input returns null instead of default metadata, so callers must handle a missing
		/// result. A null colour table stays null and does not become an empty array.
		/// </summary>
		internal static GifFrameMetadata FromCs(CImGifFrameMetadata value)
		{
			if (value != null)
			{
				return new GifFrameMetadata()
				{
					ColorTableMode = value.ColorTableMode,
					DisposalMethod = value.DisposalMethod,
					FrameDelay = value.FrameDelay,
					UserInputFlag = value.UserInputFlag,
					GlobalColorTable = value.GlobalColorTable?.Select(c => new Color(c)).ToArray(),
					TransparentColorIndex = value.TransparentColorIndex,
				};
			}
			else
			{
				return null;
			}
		}

		public GifFrameMetadata Clone()
		{
			// MemberwiseClone alone would leave both objects sharing one colour-table array.
			// Replacing it with a new array keeps later changes to one table's slots out of the
			// other.
			var clone = (GifFrameMetadata) this.MemberwiseClone();
			clone.globalColorTable = this.globalColorTable?.ToArray();
			return clone;
		}
		object ICloneable.Clone() => this.Clone();
	}
}
