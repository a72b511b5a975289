/*
 * Base for audio and video media: holds optional trim, fade and bookmark settings and the drawing
 * shown for the media. Trim, Fade and Bookmarks are created on first read, so the Has methods
 * check the fields directly and tell unused settings apart without creating them. Clone calls the
 * subclass CloneCore, which uses CloneMedia to copy these settings.
 */
using System.Diagnostics;

namespace GemBox.Presentation.Media
{
	public abstract class MediaObject
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private MediaSegment? trim;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private MediaSegment? fade;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private MediaBookmarkCollection? bookmarks;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private VisualDrawing? picture;

		public abstract MediaType MediaType { get; }

		public abstract bool IsFile { get; }

		internal abstract MediaFileKind GetMediaKind();

		protected abstract MediaObject CloneCore();

		internal MediaObject()
		{
		}

		internal VisualDrawing? GetDrawing() => this.picture;

		internal void SetDrawing(VisualDrawing picture) => this.picture = picture;

		/// <summary>
		/// Null when there is no drawing or it is not a Picture.
		/// </summary>
		public Picture? Picture => this.GetDrawing() as Picture;

		public MediaSegment Trim => this.trim ??= new MediaSegment();

		public MediaSegment Fade => this.fade ??= new MediaSegment();

		public MediaBookmarkCollection Bookmarks => this.bookmarks ??= new MediaBookmarkCollection();

		/// <summary>
		/// A segment with both ends at their default counts as no trim, for example after Trim has
		/// been read but never set.
		/// </summary>
		internal bool HasTrim() => (this.trim is not null) && ((this.trim.Start != default) || (this.trim.End != default));

		internal bool HasFade() => (this.fade is not null) && ((this.fade.Start != default) || (this.fade.End != default));

		internal bool HasBookmarks() => (this.bookmarks is not null) && (this.bookmarks.Count > 0);

		protected void CloneMedia(MediaObject source)
		{
			ArgumentGuard.NotNull(source, LocalizedText.Get(-1326002534));

			// Null settings stay null in the copy; the picture drawing is not copied.
			this.trim = source.trim?.Clone();
			this.fade = source.fade?.Clone();
			this.bookmarks = source.bookmarks?.Clone();
		}

		internal MediaObject Clone() => this.CloneCore();
	}
}
