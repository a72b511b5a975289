/*
 * Holds a DrawingVisual produced by recording. CreateRecorder returns a recorder whose Complete
 * finishes the base recording, renders the closed group into a new DrawingVisual and stores it on
 * the host, replacing the previous one.
 */
using System.Diagnostics;
using SWMDV = System.Windows.Media.DrawingVisual;

internal sealed class VisualHost
{
	private SWMDV visual;

	public VisualHost() { }

	public SWMDV GetVisual() => visual;

	internal void SetVisual(SWMDV value) => visual = value;

	public DrawingContext2 CreateRecorder(RenderOptions2 options) => new VisualHostRecorder(this, options);

	private sealed class VisualHostRecorder : DrawingRecorder
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly VisualHost host;

		public VisualHostRecorder(VisualHost host, RenderOptions2 options) : base(options, true)
		{
			this.host = host;
		}

		public override void Complete()
		{
			base.Complete();

			var visual = new SWMDV();

			using (var dc = visual.RenderOpen())
				DrawingWriter.wro(dc, CurrentGroup, true);

			host.SetVisual(visual);
		}
	}
}
