/*
 * Image source whose content is drawing recorded through SkiaSharp. BeginRecording returns a
 * canvas that records onto a new SKPictureRecorder sized to source. Closing that canvas stores the
 * finished SKPicture on the owner and disposes the recorder, and Dispose releases the picture. The
 * data key, codec and stream accessors throw, and the resolution is reported as 72.
 */
using System;
using System.IO;
using System.Diagnostics;

using SkiaSharp;

sealed class PictureDrawing : ImageSource, IDisposable {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly ImageSize source;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RenderOptions3 options;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SKPicture picture;

	public PictureDrawing(ImageSize size, RenderOptions3 options) {
		source = size;
		this.options = options;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public SKPicture Picture {
		get => picture;
		private set => picture = value;
	}

	public DrawingContext2 BeginRecording() => new PictureRecordingCanvas(this, new SKPictureRecorder());

	public void Dispose() {
		if (Picture != null) {
			Picture.Dispose();
			Picture = null;
		}
	}

	object ImageSource.DataKey => throw new NotSupportedException();
	ImageCodec ImageSource.__n59ced1bab6c71a52dfd04537() => throw new NotSupportedException();
	Stream ImageSource.__nccf6b25b4385b0fe88954e46() => throw new NotSupportedException();
	double ImageSource.__n8f46ca9a91c880aa6d72f76f() => source.anzn();
	double ImageSource.__nc0b8d37c6f2aec5ff772d7c5() => source.anzp();
	double ImageSource.__ndd495fe1d2237bce0b8f6032() => 72;
	private sealed class PictureRecordingCanvas : ijn {
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PictureDrawing owner;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private SKPictureRecorder recorder;

		/// <summary>
		/// The recording rectangle runs from the origin to source's two dimensions.
		/// </summary>
		public PictureRecordingCanvas(PictureDrawing image, SKPictureRecorder recorder) : base(recorder.BeginRecording(new SKRect(0, 0, (float)image.source.anzn(), (float)image.source.anzp())), image.options) {
			owner = image;
			this.recorder = recorder;

			// The clip is set before Push, so the pushed state includes it; Close pops that state
			// before ending the recording.
			IntersectClip(new ClipRegion(image.source));
			Push();
		}

		public override void Close() {
			Pop();

			// Replaces Picture with the newly finished recording.
			owner.Picture = recorder.EndRecording();
			recorder.Dispose();
			recorder = null;
		}
	}
}
