/*
 * Base for images sized in points, exposing Size; the Disposed guard makes sure Dispose(bool) runs
 * at most once.
 */
using System;

namespace GemBox.Drawing.Imaging
{
	internal abstract class Image : IDisposable
	{
		public abstract double PointWidth { get; }

		public abstract double PointHeight { get; }

		protected bool Disposed { get; private set; }

		public Size Size => new Size(PointWidth, PointHeight);

		public void Dispose()
		{
			if (!Disposed)
			{
				Dispose(true);
				Disposed = true;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
