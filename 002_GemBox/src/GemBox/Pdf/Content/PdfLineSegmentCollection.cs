/*
 * Keeps the ordered segments of one PdfSubpath in a list and tells that subpath when a public edit
 * changes it. The public IList members call OnChanged after a real change. The internal builders
 * (AddLineTo, AddCurveTo, AddRectangleCorners, TransformSegments) write the list without
 * notifying. A segment holds only its end point, plus control points for a curve; its start is the
 * previous segment's end. WriteSegments therefore threads the subpath's start point through the
 * list, and TryGetRectangleSize checks three corners against the opening point.
 */
using GemBox.Pdf;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Content {
	[DebuggerDisplay("Count = {Count}")]
	[DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<PdfLineSegment>))]
	public sealed class PdfLineSegmentCollection : IList<PdfLineSegment>, ICollection<PdfLineSegment>, IEnumerable<PdfLineSegment>, IEnumerable {
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfSubpath subpath;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<PdfLineSegment> segments;
		public int Count {
			get {
				return this.segments.Count;
			}
		}
		public PdfLineSegment this[int index] {
			get {
				return this.segments[index];
			}
			set {
				// Assigning a segment equal to the current one changes nothing and raises no
				// notification.
				if (!this.segments[index].Equals(value)) {
					this.segments[index] = value;
					this.OnChanged();
				}
			}
		}
		public void Add(PdfLineSegment lineSegment) {
			this.segments.Add(lineSegment);
			this.OnChanged();
		}
		/// <summary>
		/// Appends three corners after the opening point: opening (0,0) with x=10, y=5 adds (10,0),
		/// (10,5) and (0,5). No segment back to the opening point is added here.
		/// </summary>
		internal void AddRectangleCorners(PdfPoint openingPavement, double x, double y) {
			this.segments.Add(new PdfLineSegment(new PdfPoint(x, openingPavement.Y)));
			this.segments.Add(new PdfLineSegment(new PdfPoint(x, y)));
			this.segments.Add(new PdfLineSegment(new PdfPoint(openingPavement.X, y)));
		}
		internal void AddLineTo(PdfPoint endPoint) {
			this.segments.Add(new PdfLineSegment(endPoint));
		}
		internal void AddCurveTo(PdfPoint firstControlPoint, PdfPoint secondControlPoint, PdfPoint endPoint) {
			this.segments.Add(new PdfLineSegment(firstControlPoint, secondControlPoint, endPoint));
		}
		public void Insert(int index, PdfLineSegment lineSegment) {
			this.segments.Insert(index, lineSegment);
			this.OnChanged();
		}
		public void RemoveAt(int index) {
			this.segments.RemoveAt(index);
			this.OnChanged();
		}
		public bool Remove(PdfLineSegment lineSegment) {
			int num = this.IndexOf(lineSegment);
			bool result;
			if (num >= 0) {
				// Going through RemoveAt means a successful removal notifies exactly once.
				this.RemoveAt(num);
				result = true;
			} else {
				result = false;
			}
			return result;
		}
		public void Clear() {
			// Clearing an already empty collection raises no notification.
			if (this.segments.Count > 0) {
				this.segments.Clear();
				this.OnChanged();
			}
		}
		public bool Contains(PdfLineSegment lineSegment) {
			return this.segments.Contains(lineSegment);
		}
		public int IndexOf(PdfLineSegment lineSegment) {
			return this.segments.IndexOf(lineSegment);
		}
		public void CopyTo(PdfLineSegment[] array, int arrayIndex) {
			this.segments.CopyTo(array, arrayIndex);
		}
		public IEnumerator<PdfLineSegment> GetEnumerator() {
			return this.segments.GetEnumerator();
		}
		/// <summary>
		/// Builds one straight segment per point from index start onward. start equal to Count
		/// gives an empty list; a larger start gives a negative capacity, which List rejects with
		/// an exception.
		/// </summary>
		internal static List<PdfLineSegment> FromPoints(IList<PdfPoint> points, int start) {
			List<PdfLineSegment> result = new List<PdfLineSegment>(points.Count - start);
			int i = start;
			int num = points.Count;
			while (i < num) {
				result.Add(new PdfLineSegment(points[i]));
				i++;
			}
			return result;
		}
		internal void TransformSegments(in PdfMatrix matrix) {
			int i = 0;
			int num = this.segments.Count;
			while (i < num) {
				// Each element is replaced with the value Transform returns, and no change
				// notification is raised.
				this.segments[i] = this.segments[i].Transform(in matrix);
				i++;
			}
		}
		private void OnChanged() {
			this.subpath.NotifyChanged();
		}
		internal bool HasCurves() {
			return this.segments.Exists((PdfLineSegment lineSegment) => lineSegment.IsCurve);
		}
		internal bool AllEndingAt(PdfPoint start) {
			// TrueForAll returns true for an empty list, so a subpath with no segments passes.
			return this.segments.TrueForAll((PdfLineSegment lineSegment) => lineSegment.IsDegenerateAt(start));
		}
		/// <summary>
		/// Matches the shape AddRectangleCorners writes. With opening (0,0) and ends (10,0),
		/// (10,5), (0,5), width is 10 and height is 5. A rectangle drawn leftward or downward gives
		/// a negative size. Any other shape returns false with both outputs NaN.
		/// </summary>
		internal bool TryGetRectangleSize(PdfPoint openingPavement, out double width, out double height) {
			if (this.segments.Count == 3) {
				PdfLineSegment lineSegment = this.segments[0];
				if (lineSegment.IsStraight && DoubleComparison.Default.Equals(openingPavement.Y, lineSegment.EndPoint.Y)) {
					PdfLineSegment lineSegment2 = this.segments[1];
					if (lineSegment2.IsStraight && DoubleComparison.Default.Equals(lineSegment.EndPoint.X, lineSegment2.EndPoint.X)) {
						PdfLineSegment lineSegment3 = this.segments[2];
						if (lineSegment3.IsStraight && DoubleComparison.Default.Equals(lineSegment2.EndPoint.Y, lineSegment3.EndPoint.Y) && DoubleComparison.Default.Equals(lineSegment3.EndPoint.X, openingPavement.X)) {
							width = lineSegment.EndPoint.X - openingPavement.X;
							height = lineSegment3.EndPoint.Y - openingPavement.Y;
							return true;
						}
					}
				}
			}
			width = (height = double.NaN);
			return false;
		}
		internal void WriteSegments(IPathVisitor commands, PdfPoint start) {
			int i = 0;
			while (i < this.segments.Count) {
				PdfLineSegment lineSegment = this.segments[i];
				lineSegment.Visit(commands, start);
				// The next segment starts where this one ends, so each Visit call receives the
				// previous end point.
				start = lineSegment.EndPoint;
				i++;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool ICollection<PdfLineSegment>.IsReadOnly {
			get {
				return false;
			}
		}
		/// <summary>
		/// Chains to the list-taking constructor with a fresh empty list.
		/// </summary>
		internal PdfLineSegmentCollection(PdfSubpath subpath) : this(subpath, new List<PdfLineSegment>()) {
			this.subpath = subpath;
		}
		internal PdfLineSegmentCollection(PdfSubpath subpath, List<PdfLineSegment> lineSegments) {
			this.subpath = subpath;
			this.segments = lineSegments;
		}
		IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
	}
}
