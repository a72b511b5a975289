/*
 * Tracks the axis ids used while charts are written, and pairs each axis with the axis it crosses.
 * Register takes a chart's two axes. If that pair of ids was already seen, it changes nothing.
 * Otherwise any id already registered for another pair gets a hidden clone axis with a fresh id,
 * so each id maps to one AxisInfo. Enumeration yields the registered AxisInfo entries.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet.Charts;

namespace GemBox.Spreadsheet.OpenXml.Drawing {

	#region ChartWriterAxisRegistry

	internal sealed class ChartWriterAxisRegistry : IEnumerable<ChartWriterAxisRegistry.AxisInfo> {

		private long lastAxisId;
		private readonly HashSet<long> hashes = new HashSet<long>();
		private readonly Dictionary<long, AxisInfo> axes = new Dictionary<long, AxisInfo>();

		// Axis should have CrossAxis set, but GemBox.Spreadsheet doesn't require that,
		// so we need to write CrossAxis property ourselves.

		public AxisInfo this[long id] => axes[id];

		public ChartWriterAxisRegistry() {
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
		public IEnumerator<AxisInfo> GetEnumerator() => axes.Values.GetEnumerator();

		private long GetNextAxisId(ChartAxisCollection axisCollection) {

			// Increments until the id is free in both the chart's axes and the registry; for
			// example, with lastAxisId at 2 and id 3 taken by the chart, the result is 4.
			do
				lastAxisId++;
			while (axisCollection.ContainsId(lastAxisId) || axes.ContainsKey(lastAxisId));

			return lastAxisId;
		}

		private ChartAxis CloneAxis(ChartAxis axis, ExcelChart chart) {

			// The clone starts from the chart's default axis for the same orientation and is
			// hidden, so it only gives a free id to cross.
			ChartAxis clone = axis.Position.IsHorizontal() ? chart.CreateDefaultHorizontalAxis() : chart.CreateDefaultVerticalAxis();

			clone.Id = GetNextAxisId(chart.AxisCollectionCore);
			clone.IsVisible = false;
			clone.Position = axis.Position;

			return clone;
		}

		private static long GetAxisPairHash(long a, long b) {

			unchecked {
				// The smaller id is hashed first, so the order does not matter: (1, 2) and (2, 1)
				// both give (527 + 1) * 31 + 2 = 16370.
				return ((17 * 31) + (a > b ? b : a)) * 31 + (a > b ? a : b);
			}
		}

		public void Register(ExcelChart chart, out long firstId, out long secondId) {

			firstId = chart.FirstAxis.Id;
			secondId = chart.SecondAxis.Id;

			// No need to clone axis if whole pair has already been seen.
			if (!hashes.Add(GetAxisPairHash(firstId, secondId)))
				return;

			ChartAxis cloneA, cloneB;
			bool changed = false;

			if (axes.ContainsKey(firstId)) {
				cloneA = CloneAxis(chart.FirstAxis, chart);
				firstId = cloneA.Id;
				changed = true;
			}
			else {
				cloneA = chart.FirstAxis;
			}

			if (axes.ContainsKey(secondId)) {
				cloneB = CloneAxis(chart.SecondAxis, chart);
				secondId = cloneB.Id;
				changed = true;
			}
			else {
				cloneB = chart.SecondAxis;
			}

			if (changed)
				hashes.Add(firstId ^ secondId);

			// Each axis is stored with its partner's id, which becomes its CrossAxis when written.
			axes.Add(firstId, new AxisInfo(cloneA, secondId));
			axes.Add(secondId, new AxisInfo(cloneB, firstId));
		}

		internal sealed class AxisInfo {

			public ChartAxis Axis { get; }
			public long CrossAxisId { get; }

			public AxisInfo(ChartAxis axis, long crossAxisId) {
				this.Axis = axis;
				this.CrossAxisId = crossAxisId;
			}
		}
	}

	#endregion

}
