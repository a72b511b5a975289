/*
 * Exposes a line's dash pattern as a sequence of DashStop values over an ICache. A built-in
 * LineDashType maps to a fixed stop array. LineDashType.Custom reads a stop list stored in the
 * cache, and a null type means no stops. Every edit goes through SetData, which switches the type
 * to Custom and first copies the built-in stops of the previous type. An edit therefore applies on
 * top of what was visible before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Caching;
using GemBox.SharedStructures;

namespace GemBox.Presentation {
	
	using IndexedTriplet = Tuple<int, DashStop>;

	internal sealed class DashStopCollection : IEnumerable<DashStop> {

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ICache _cache;
		
		internal DashStopCollection(ICache cache) {
			_cache = cache;
		}

		/// <summary>
		/// Indexed by the integer value of LineDashType, so the rows must follow the enum order of
		/// the built-in types.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly DashStop[][] _lineDashTypeToDashStops = {
			new[] { new DashStop(1, 0) },
			new[] { new DashStop(1, 3) },
			new[] { new DashStop(4, 3) },
			new[] { new DashStop(4, 3), new DashStop(1, 3) },
			new[] { new DashStop(8, 3) },
			new[] { new DashStop(8, 3), new DashStop(1, 3) },
			new[] { new DashStop(8, 3), new DashStop(1, 3), new DashStop(1, 3) },
			new[] { new DashStop(1, 1) },
			new[] { new DashStop(3, 1) },
			new[] { new DashStop(3, 1), new DashStop(1, 1) },
			new[] { new DashStop(3, 1), new DashStop(1, 1), new DashStop(1, 1) },
		};

		public Int32 Count {
			get { return CustomDashStops.Count; }
		}
		
		private DashStop[] ToArray() {
			return Enumerable.ToArray(this);
		}

		internal LineDashType? DashType {
			get { return _cache.LineDashType; }
			private set { _cache.LineDashType = value; }
		}
		
		internal IList<DashStop> CustomDashStops {
			get {
				
				LineDashType? lineDashType = DashType;

				// With no dash type set there are no stops.
				if (lineDashType == null)
					return CollectionsHelper.EmptyArray<DashStop>();
				
				if (lineDashType == LineDashType.Custom) {
					
					IList<DashStop> dashStops = CachingHelper.GetValue<ValueTypeCollection<DashStop>>(_cache);
					// A Custom type with no stored list reads as empty.
					return (dashStops != null) ? dashStops : CollectionsHelper.EmptyArray<DashStop>();
				}
				
				// Built-in types return the shared static array itself.
				return _lineDashTypeToDashStops[(int) lineDashType.Value];
			}
		}

		private void SetData<TValue>(Action<ValueTypeCollection<DashStop>, TValue> operation, TValue value) {

			// The previous type must be read before it is overwritten, because it decides which
			// stops to copy.
			var lineDashType = DashType;

			if (lineDashType != LineDashType.Custom)
				DashType = LineDashType.Custom;

			// Seeds the custom list from the previous built-in pattern. For example, the two-stop
			// row followed by RemoveAt(1) leaves a custom list holding only DashStop(4, 3). When
			// the previous type was null, nothing is seeded.
			if (lineDashType.HasValue && lineDashType != LineDashType.Custom)
				CachingHelper.SetValue(_cache, new ValueTypeCollection<DashStop>(_lineDashTypeToDashStops[(int) lineDashType.Value]));
			
			_cache.SetData(operation, value);
		}

		public void Insert(int index, DashStop dashStop) {
			
			// The cache operation takes one value, so the index and stop travel together in a
			// Tuple.
			SetData((dashStops, indexdDash) => dashStops.Insert(indexdDash.Item1, indexdDash.Item2), new IndexedTriplet(index, dashStop));
		}

		public void RemoveAt(int index) {

			// The range check uses Count from the current view, before any conversion to Custom.
			if (index < 0 || index >= Count)
				throw new ArgumentOutOfRangeException("index", String.Format(SR.Culture, SR.Collection_ArgumentOutOfRange, new Object[] { 0, Count }));
			
			SetData((dashStops, i) => dashStops.RemoveAt(i), index);
		}

		public void Clear() {
			// Leaves the type as Custom with an empty list, which reads as no stops while DashType
			// stays non-null.
			SetData((dashStops, v) => dashStops.Clear(), (Object) null);
		}
		
		public IEnumerator<DashStop> GetEnumerator() {
			return CustomDashStops.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
