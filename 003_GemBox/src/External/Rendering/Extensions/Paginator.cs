/*
 * Exposes a page-based renderer to WPF as a DocumentPaginator that is also its own paginator
 * source. Subclasses map page numbers, give page sizes in points and draw pages. GetPage maps the
 * requested page to an internal number, gets its size, draws it into a DrawingVisual through an
 * XGraphics in points, and wraps the visual in a DocumentPage sized in WPF units.
 */
using System;
using System.ComponentModel;
using System.Windows.Documents;
using External.Drawing;
using External.Rendering.DocumentObjectModel;
namespace External.Rendering.Extensions
{
	internal abstract class Paginator : DocumentPaginator, IDocumentPaginatorSource
	{
		/// <summary>
		/// Returned by ToString.
		/// </summary>
		private readonly string name;
		protected Paginator(string name)
		{
			this.name = name;
		}
		/// <summary>
		/// The page count is reported as complete at all times.
		/// </summary>
		public sealed override bool IsPageCountValid
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Uses the first page's size for the whole document, or Size.Empty when there are no
		/// pages; the setter always throws.
		/// </summary>
		public sealed override System.Windows.Size PageSize
		{
			get
			{
				bool flag = this.PageCount <= 0;
				System.Windows.Size result;
				if (flag)
				{
					result = System.Windows.Size.Empty;
				}
				else
				{
					result = Paginator.PointsToDeviceIndependent(this.GetPageSize(this.GetInternalPageNumber(0)));
				}
				return result;
			}
			set
			{
				throw new InvalidOperationException();
			}
		}
		public sealed override IDocumentPaginatorSource Source
		{
			get
			{
				return this;
			}
		}
		public sealed override DocumentPage GetPage(int pageNumber)
		{
			// Page numbers outside 0 to PageCount - 1 yield DocumentPage.Missing instead of an
			// exception.
			bool flag = pageNumber < 0 || pageNumber >= this.PageCount;
			DocumentPage result;
			if (flag)
			{
				result = DocumentPage.Missing;
			}
			else
			{
				int internalPageNumber = this.GetInternalPageNumber(pageNumber);
				System.Windows.Size pageSize = this.GetPageSize(internalPageNumber);
				System.Windows.Size size = Paginator.PointsToDeviceIndependent(pageSize);
				// Rendering gets the size in points, while the DocumentPage, its bleed box and its
				// content box all use the converted full-page size.
				result = new DocumentPage(this.CreatePageVisual(internalPageNumber, pageSize), size, new System.Windows.Rect(size), new System.Windows.Rect(size));
			}
			return result;
		}
		private System.Windows.Media.Visual CreatePageVisual(int internalPageNumber, System.Windows.Size pageSize)
		{
			System.Windows.Media.DrawingVisual drawingVisual = new System.Windows.Media.DrawingVisual();
			using (System.Windows.Media.DrawingContext drawingContext = drawingVisual.RenderOpen())
			{
				// Disposing the context at the end of the using block closes the visual's content,
				// so RenderPage must finish drawing before then.
				XGraphics graphics = XGraphics.FromDrawingContext(drawingContext, XSize.FromSize(pageSize), XGraphicsUnit.Point);
				this.RenderPage(graphics, internalPageNumber);
			}
			return drawingVisual;
		}
		private static System.Windows.Size PointsToDeviceIndependent(System.Windows.Size size)
		{
			// A point is 1/72 inch and a WPF unit 1/96 inch, so the factor is 96/72; a 612 by 792
			// point page becomes 816 by 1056.
			return new System.Windows.Size(size.Width * 1.3333333333333333, size.Height * 1.3333333333333333);
		}
		public sealed override string ToString()
		{
			return this.name;
		}
		public int GetSectionNumber(int pageNumber)
		{
			return this.GetSectionIndex(this.GetInternalPageNumber(pageNumber));
		}
		/// <summary>
		/// These sealed overrides only forward to the base class.
		/// </summary>
		public sealed override void CancelAsync(object userState)
		{
			base.CancelAsync(userState);
		}
		public sealed override void ComputePageCount()
		{
			base.ComputePageCount();
		}
		public sealed override void ComputePageCountAsync()
		{
			base.ComputePageCountAsync();
		}
		public sealed override void ComputePageCountAsync(object userState)
		{
			base.ComputePageCountAsync(userState);
		}
		public sealed override void GetPageAsync(int pageNumber)
		{
			base.GetPageAsync(pageNumber);
		}
		public sealed override void GetPageAsync(int pageNumber, object userState)
		{
			base.GetPageAsync(pageNumber, userState);
		}
		protected sealed override void OnComputePageCountCompleted(AsyncCompletedEventArgs e)
		{
			base.OnComputePageCountCompleted(e);
		}
		protected sealed override void OnGetPageCompleted(GetPageCompletedEventArgs e)
		{
			base.OnGetPageCompleted(e);
		}
		protected sealed override void OnPagesChanged(PagesChangedEventArgs e)
		{
			base.OnPagesChanged(e);
		}
		public sealed override bool Equals(object obj)
		{
			return base.Equals(obj);
		}
		public sealed override int GetHashCode()
		{
			return base.GetHashCode();
		}
		/// <summary>
		/// Turns a zero-based public page number into the subclass's own index, which the other
		/// abstract members take.
		/// </summary>
		protected abstract int GetInternalPageNumber(int pageNumber);
		protected abstract System.Windows.Size GetPageSize(int internalPageNumber);
		protected abstract void RenderPage(XGraphics graphics, int internalPageNumber);
		protected abstract int GetSectionIndex(int internalPageNumber);
		public abstract PageSetup GetPageSetup(int sectionIndex);
		DocumentPaginator IDocumentPaginatorSource.DocumentPaginator
		{
			get
			{
				return this;
			}
		}
	}
}
