/*
 * Audio media content with a Name that can be set only for WAV files, and a typed SetContent that
 * encodes an AudioContentType before calling the base SetContent.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace GemBox.Presentation.Media
{
	public sealed class AudioContent : MediaContent
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string name = string.Empty;

		internal AudioContent(MediaFileKind mediaKind)
			: base(mediaKind)
		{
		}

		internal AudioContent(MediaFileKind mediaKind, Content content)
			: base(mediaKind, content)
		{
		}

		public override MediaType MediaType => MediaType.Audio;

		public string Name
		{
			get => this.name;
			[param: AllowNull]
			set
			{
				// Name is valid only for WAV audio files.
				if (this.GetMediaKind() != MediaFileKind.WavAudioFile)
					throw new InvalidOperationException(LocalizedText.Get(-1326448338));

				// Null is stored as an empty string, so the getter never returns null.
				this.name = value ?? string.Empty;
			}
		}

		public Content SetContent(AudioContentType contentType, Stream stream)
			=> this.SetContent(contentType.Encode(), stream);

		internal AudioContent CloneAudio()
		{
			// The current Content goes to the new instance's constructor, and the name is copied
			// into the field, so the setter's WAV check is not run. CloneMedia then copies trim,
			// fade and bookmarks.
			var result = new AudioContent(this.GetMediaKind(), this.Content)
			{
				name = this.name,
			};

			result.CloneMedia(this);

			return result;
		}

		protected override MediaObject CloneCore() => this.CloneAudio();
	}
}
