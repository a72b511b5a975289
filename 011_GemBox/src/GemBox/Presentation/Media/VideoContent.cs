/*
 * Video media content that reports Video, encodes a VideoContentType for SetContent, and clones by
 * passing the current Content to a new instance and copying trim, fade and bookmarks through
 * CloneMedia.
 */
using System.IO;

namespace GemBox.Presentation.Media
{
	public sealed class VideoContent : MediaContent
	{
		internal VideoContent(MediaFileKind mediaKind)
			: base(mediaKind)
		{
		}

		internal VideoContent(MediaFileKind mediaKind, Content content)
			: base(mediaKind, content)
		{
		}

		public override MediaType MediaType => MediaType.Video;

		public Content SetContent(VideoContentType contentType, Stream stream)
			=> this.SetContent(contentType.Encode(), stream);

		internal VideoContent CloneVideo()
		{
			var result = new VideoContent(this.GetMediaKind(), this.Content);
			result.CloneMedia(this);

			return result;
		}

		protected override MediaObject CloneCore() => this.CloneVideo();
	}
}
