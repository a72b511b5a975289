/*
 * Clusters per-tile entropy histograms so that tiles with similar statistics share one histogram.
 * Quantize runs the steps in order. AccumulateCommands counts commands per tile. PrepareHistograms
 * nulls tiles whose dirty flags are all unset and copies the rest into the caller's list. An
 * optional bucket pass merges similar copies, then StochasticMerge merges sampled pairs, and
 * GreedyMerge finishes exhaustively once the count is low enough. AssignToClusters maps tiles to
 * their cheapest cluster and rebuilds the clusters. The symbols array is carried through every
 * step: it starts as per-tile copy indices, with ushort.MaxValue for nulled tiles, and ends as
 * cluster numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class ColorQuantizer
{
	public ColorQuantizer()
	{
	}

	/// <summary>
	/// The histograms list and the symbols array must already hold one slot per tile, because
	/// PrepareHistograms writes them by tile index instead of appending.
	/// </summary>
	public static void Quantize(int width, int height, OrderedItemList commands, int quality, int bits, int cacheBits, List<EntropyHistogram> histograms, EntropyHistogram scratch, ushort[] symbols)
	{
		int tilesX = ((bits > 0) ? MathHelper.bfmd(width, bits) : 1);
		int tilesY = ((bits > 0) ? MathHelper.bfmd(height, bits) : 1);
		int tileCount = tilesX * tilesY;
		int binCount = 64;
		ushort[] binMap = new ushort[tileCount];
		ushort[] mapping = new ushort[tileCount];
		List<EntropyHistogram> tileHistograms = new List<EntropyHistogram>(tileCount);

		for (int index = 0; index < tileCount; index++)
		{
			tileHistograms.Add(new EntropyHistogram(cacheBits));
		}

		AccumulateCommands(width, bits, commands, tileHistograms);
		int nonEmptyCount = PrepareHistograms(tileHistograms, histograms, symbols);

		// Bucket merging needs more than 128 live tiles and a quality below 100; for example, 200
		// live tiles at quality 75 qualify.
		if (nonEmptyCount > binCount * 2 && quality < 100)
		{
			// The bins array is the same array as binMap: AssignBuckets fills it with bucket
			// numbers, and RemapIndices later clears it and reuses it as its renumbering table.
			ushort[] bins = binMap;
			int mappingCount = nonEmptyCount;
			double contrastImportance = GetCombineThreshold(tileCount, quality);
			AssignBuckets(histograms, bins);
			CombineByBucket(histograms, symbols, mapping, scratch, bins, binCount, contrastImportance);
			RemapIndices(mapping, mappingCount, binMap, symbols);
		}

		float factor = (float)quality / 100f;
		// The threshold grows with the cube of quality: 75 gives 1 + 0.421875 * 99 = 42.77,
		// truncated to 42, while 100 gives 100 and 0 gives 1.
		int threshold = (int)(1f + factor * factor * factor * 99f);

		// GreedyMerge runs only after StochasticMerge brings the count to the threshold or below,
		// and it needs compaction first because it scans only the first count slots.
		if (StochasticMerge(histograms, threshold))
		{
			CompactNonNull(histograms);
			GreedyMerge(histograms);
		}

		CompactNonNull(histograms);
		AssignToClusters(tileHistograms, histograms, symbols);
	}

	private static void CompactNonNull(List<EntropyHistogram> histograms)
	{
		int count = 0;

		for (int i = 0; i < histograms.Count; i++)
		{
			if (histograms[i] != null)
			{
				histograms[count++] = histograms[i];
			}
		}

		histograms.RemoveRange(count, histograms.Count - count);
	}

	/// <summary>
	/// Tracks the pixel where each command starts, counts the command in that pixel's tile, then
	/// advances by the command's length with row wrap. For example, width 10, x 8 and length 25
	/// give x 33, which wraps to 3 while y rises by 3.
	/// </summary>
	private static void AccumulateCommands(int width, int bits, OrderedItemList commands, List<EntropyHistogram> histograms)
	{
		int x = 0;
		int y = 0;
		int tilesPerRow = MathHelper.bfmd(width, bits);
		foreach (CompressionToken item in commands.Items())
		{
			int index = (bits > 0) ? (y >> bits) * tilesPerRow + (x >> bits) : 0;
			histograms[index].CountCommand(item, false, 0);
			x += item.GetLength();
			while (x >= width)
			{
				x -= width;
				y++;
			}
		}
	}

	/// <summary>
	/// First grows one bounds over all live histograms, then places each live histogram in a bucket
	/// of those bounds; slots belonging to null histograms keep their old values.
	/// </summary>
	private static void AssignBuckets(List<EntropyHistogram> histograms, ushort[] bins)
	{
		int count = histograms.Count;
		ColorBounds3D bounds = new ColorBounds3D();

		for (int i = 0; i < count; i++)
		{
			if (histograms[i] != null)
			{
				bounds.Include(histograms[i]);
			}
		}

		for (int j = 0; j < count; j++)
		{
			if (histograms[j] != null)
			{
				bins[j] = (ushort)bounds.GetBucketIndex(histograms[j], 4);
			}
		}
	}

	/// <summary>
	/// Scores each tile. A tile with all five dirty flags unset is nulled in both lists and gets
	/// symbol ushort.MaxValue; any other tile is copied into target and numbered from 0 in tile
	/// order. Returns how many symbols differ from ushort.MaxValue.
	/// </summary>
	private static int PrepareHistograms(List<EntropyHistogram> source, List<EntropyHistogram> target, ushort[] symbols)
	{
		ScoreAccumulator accumulator = new ScoreAccumulator();
		TrendSmoother smoother = new TrendSmoother();
		int next = 0;

		for (int i = 0; i < source.Count; i++)
		{
			EntropyHistogram histogram = source[i];
			histogram.ComputeCosts(accumulator, smoother);
			if (!histogram.GetDirtyFlags()[0] && !histogram.GetDirtyFlags()[1] && !histogram.GetDirtyFlags()[2] && !histogram.GetDirtyFlags()[3] && !histogram.GetDirtyFlags()[4])
			{
				source[i] = null;
				target[i] = null;
				symbols[i] = ushort.MaxValue;
			}
			else
			{
				target[i] = (EntropyHistogram)histogram.__nb2332646ceda3a97f383f964();
				symbols[i] = (ushort)next++;
			}
		}

		return symbols.Count((ushort i) => i != ushort.MaxValue);
	}

	/// <summary>
	/// Each bucket claims the first live histogram it sees, with aemc -1 meaning unclaimed, and
	/// later histograms in that bucket try to merge into it. MergeWithCost must return less than
	/// minus combineThreshold times the newcomer's cost: a cost of 1000 at 0.16 needs less than
	/// -160. The counter aemd tracks signature rejections, and once it reaches 32 the signature
	/// check is skipped.
	/// </summary>
	private static void CombineByBucket(List<EntropyHistogram> histograms, ushort[] symbols, ushort[] mapping, EntropyHistogram scratch, ushort[] bins, int binCount, double combineThreshold)
	{
		ShortPair3[] slots = new ShortPair3[64];

		for (int j = 0; j < binCount; j++)
		{
			slots[j].aemc = -1;
			slots[j].aemd = 0;
		}

		for (int k = 0; k < histograms.Count; k++)
		{
			mapping[k] = (ushort)k;
		}

		List<int> removed = new List<int>();
		ScoreAccumulator accumulator = new ScoreAccumulator();
		TrendSmoother smoother = new TrendSmoother();

		for (int l = 0; l < histograms.Count; l++)
		{
			if (histograms[l] == null)
			{
				continue;
			}

			int bin = bins[l];
			int first = slots[bin].aemc;

			if (first == -1)
			{
				slots[bin].aemc = (short)l;
				continue;
			}

			double threshold = (0.0 - histograms[l].GetTotalCost()) * combineThreshold;
			if (histograms[first].MergeWithCost(histograms[l], accumulator, smoother, threshold, scratch) >= threshold)
			{
				continue;
			}

			bool accept = scratch.GetPackedSignature() != uint.MaxValue || (histograms[l].GetPackedSignature() == uint.MaxValue && histograms[first].GetPackedSignature() == uint.MaxValue);
			int maxTries = 32;

			if (accept || slots[bin].aemd >= maxTries)
			{
				EntropyHistogram swap = scratch;
				scratch = histograms[first];
				histograms[first] = swap;
				histograms[l] = null;
				removed.Add(l);
				mapping[symbols[l]] = symbols[first];
			}
			else
			{
				slots[bin].aemd++;
			}
		}
		foreach (int index in removed.OrderByDescending(w => w))
		{
			histograms.RemoveAt(index);
		}
	}

	/// <summary>
	/// First rewrites mapping until every entry names its root directly, repeating until a full
	/// pass changes nothing. Then it renumbers the live symbols: root 0 stays 0, and each other
	/// root takes the next number from 1 in order of first appearance, so roots 0,3,3,5 become
	/// 0,1,1,2. Entries equal to ushort.MaxValue are left unchanged.
	/// </summary>
	private static void RemapIndices(ushort[] mapping, int count, ushort[] remap, ushort[] symbols)
	{
		bool changed = true;

		while (changed)
		{
			changed = false;
			for (int i = 0; i < count; i++)
			{
				int root = mapping[i];

				while (root != mapping[root])
				{
					mapping[root] = mapping[mapping[root]];
					root = mapping[root];
				}

				if (root != mapping[i])
				{
					changed = true;
					mapping[i] = (ushort)root;
				}
			}
		}

		int next = 0;
		remap.AsSpan().Clear();

		for (int j = 0; j < symbols.Length; j++)
		{
			if (symbols[j] != ushort.MaxValue)
			{
				int root = mapping[symbols[j]];

				if (root > 0 && remap[root] == 0)
				{
					next++;
					remap[root] = (ushort)next;
				}

				symbols[j] = remap[root];
			}
		}
	}

	/// <summary>
	/// Each round samples count/2 random pairs of distinct live histograms. It keeps up to nine
	/// pairs that beat the best score so far, with the best at index 0, and then merges that best
	/// pair. Rounds stop after the starting count of rounds, when fewer than minClusterSize remain,
	/// or after maxTries rounds without a merge. Returns whether the count ended at or below
	/// minClusterSize.
	/// </summary>
	private static bool StochasticMerge(List<EntropyHistogram> histograms, int minClusterSize)
	{
		int triesWithoutSuccess = 0;
		int count = histograms.Count((EntropyHistogram h) => h != null);
		int outerIterations = count;
		int maxTries = outerIterations / 2;
		ScoreAccumulator accumulator = new ScoreAccumulator();
		TrendSmoother smoother = new TrendSmoother();

		if (count < minClusterSize)
		{
			return true;
		}

		List<ViewportState> pairs = new List<ViewportState>();
		int maxPairs = 9;
		int[] indices = new int[histograms.Count];
		int indexCount = 0;

		for (int i = 0; i < histograms.Count; i++)
		{
			if (histograms[i] != null)
			{
				indices[indexCount++] = i;
			}
		}

		int iteration = 0;
		uint seed = 1u;

		while (iteration < outerIterations && count >= minClusterSize && ++triesWithoutSuccess < maxTries)
		{
			double bestCost = ((pairs.Count == 0) ? 0.0 : pairs[0].GetScale());
			int samples = count / 2;
			// With count 5 the range is 20; a random value of 7 yields first 1 and second 3, and
			// second is then bumped to 4, so the two indices never coincide.
			uint range = (uint)((count - 1) * count);

			for (int k = 0; count >= 2 && k < samples; k++)
			{
				uint random = NextRandom(ref seed) % range;
				int first = (int)((long)random / (count - 1));
				int second = (int)((long)random % (count - 1));
				if (second >= first)
				{
					second++;
				}
				first = indices[first];
				second = indices[second];
				double cost = TryAddPair(pairs, maxPairs, histograms, first, second, bestCost, accumulator, smoother);

				if (cost < 0.0)
				{
					bestCost = cost;
					if (pairs.Count == maxPairs)
					{
						break;
					}
				}
			}

			if (pairs.Count != 0)
			{
				int kept = pairs[0].GetWidth();
				int dropped = pairs[0].GetHeight();
				int position = Array.IndexOf(indices, dropped);
				indices.AsSpan(position + 1, count - position - 1).CopyTo(indices.AsSpan(position));
				MergeHistograms(histograms[dropped], histograms[kept], histograms[kept]);
				histograms.ElementAt(kept).SetTotalCost(pairs[0].GetOffset());
				histograms[dropped] = null;
				count--;
				int p = 0;

				// Drops the merged pair and points any pair sharing one side at kept, lower index
				// first. Those pairs are rescored and dropped if their score is no longer
				// negative. Every survivor goes through UpdateBestPair, because swap-removal
				// disturbs the order.
				while (p < pairs.Count)
				{
					ViewportState pair = pairs[p];
					bool firstTouched = pair.GetWidth() == kept || pair.GetWidth() == dropped;
					bool secondTouched = pair.GetHeight() == kept || pair.GetHeight() == dropped;
					bool changed = false;

					if (firstTouched && secondTouched)
					{
						pairs[p] = pairs[pairs.Count - 1];
						pairs.RemoveAt(pairs.Count - 1);
						continue;
					}

					if (firstTouched)
					{
						pair.SetWidth(kept);
						changed = true;
					}
					else if (secondTouched)
					{
						pair.SetHeight(kept);
						changed = true;
					}

					if (pair.GetWidth() > pair.GetHeight())
					{
						int swap = pair.GetHeight();
						pair.SetHeight(pair.GetWidth());
						pair.SetWidth(swap);
					}

					if (changed)
					{
						ComputePairCost(histograms[pair.GetWidth()], histograms[pair.GetHeight()], accumulator, smoother, 0.0, pair);

						if (pair.GetScale() >= 0.0)
						{
							pairs[p] = pairs[pairs.Count - 1];
							pairs.RemoveAt(pairs.Count - 1);
							continue;
						}
					}

					UpdateBestPair(pairs, pair);
					p++;
				}

				triesWithoutSuccess = 0;
			}

			iteration++;
		}

		return count <= minClusterSize;
	}

	/// <summary>
	/// Scores every pair among the first count entries, which is fewer than the count*count cap. It
	/// then repeatedly merges the best pair, drops every pair touching either side, and scores kept
	/// against each other live histogram. With threshold 0 only cost-lowering pairs are kept, so
	/// merging stops when none remain.
	/// </summary>
	private static void GreedyMerge(List<EntropyHistogram> histograms)
	{
		int count = histograms.Count((EntropyHistogram h) => h != null);
		List<ViewportState> pairs = new List<ViewportState>();
		int maxPairs = count * count;
		ScoreAccumulator accumulator = new ScoreAccumulator();
		TrendSmoother smoother = new TrendSmoother();

		for (int i = 0; i < count; i++)
		{
			if (histograms[i] == null)
			{
				continue;
			}

			for (int j = i + 1; j < count; j++)
			{
				if (histograms[j] != null)
				{
					TryAddPair(pairs, maxPairs, histograms, i, j, 0.0, accumulator, smoother);
				}
			}
		}

		while (pairs.Count > 0)
		{
			int kept = pairs[0].GetWidth();
			int dropped = pairs[0].GetHeight();
			MergeHistograms(histograms[dropped], histograms[kept], histograms[kept]);
			histograms[kept].SetTotalCost(pairs[0].GetOffset());
			histograms[dropped] = null;
			int p = 0;

			while (p < pairs.Count)
			{
				ViewportState pair = pairs.ElementAt(p);
				if (pair.GetWidth() == kept || pair.GetHeight() == kept || pair.GetWidth() == dropped || pair.GetHeight() == dropped)
				{
					pairs[p] = pairs[pairs.Count - 1];
					pairs.RemoveAt(pairs.Count - 1);
				}
				else
				{
					UpdateBestPair(pairs, pair);
					p++;
				}
			}

			for (int k = 0; k < count; k++)
			{
				if (k != kept && histograms[k] != null)
				{
					TryAddPair(pairs, maxPairs, histograms, kept, k, 0.0, accumulator, smoother);
				}
			}
		}
	}

	/// <summary>
	/// When there are several clusters, each live tile takes the cluster with the lowest
	/// EstimateMergedCost, passing the running best as a bound, and each nulled tile copies the
	/// previous tile's symbol. The clusters are then replaced by fresh histograms and refilled from
	/// live tile counts. At least one cluster must remain, because First() throws on an empty list.
	/// </summary>
	private static void AssignToClusters(List<EntropyHistogram> tiles, List<EntropyHistogram> clusters, ushort[] symbols)
	{
		int tileCount = tiles.Count;
		int clusterCount = clusters.Count;
		ScoreAccumulator accumulator = new ScoreAccumulator();
		TrendSmoother smoother = new TrendSmoother();

		if (clusterCount > 1)
		{
			for (int i = 0; i < tileCount; i++)
			{
				if (tiles[i] == null)
				{
					symbols[i] = symbols[i - 1];
					continue;
				}

				int best = 0;
				double bestCost = double.MaxValue;

				for (int j = 0; j < clusterCount; j++)
				{
					double cost = clusters[j].EstimateMergedCost(tiles[i], accumulator, smoother, bestCost);

					if (j == 0 || cost < bestCost)
					{
						bestCost = cost;
						best = j;
					}
				}

				symbols[i] = (ushort)best;
			}
		}
		else
		{
			for (int k = 0; k < tileCount; k++)
			{
				symbols[k] = 0;
			}
		}

		int distance = clusters.First().GetLastDistance();
		clusters.Clear();

		for (int l = 0; l < clusterCount; l++)
		{
			clusters.Add(new EntropyHistogram(distance));
		}

		for (int m = 0; m < tileCount; m++)
		{
			if (tiles[m] != null)
			{
				int cluster = symbols[m];
				tiles[m].MergeCounts(clusters[cluster], clusters[cluster]);
			}
		}
	}

	/// <summary>
	/// Returns 0 without adding anything when the list is full or the score is not below threshold.
	/// Otherwise it appends the pair with the lower index first, promotes it if it beats the head,
	/// and returns its score, which is negative for every threshold passed here.
	/// </summary>
	private static double TryAddPair(List<ViewportState> pairs, int maxPairs, List<EntropyHistogram> histograms, int first, int second, double threshold, ScoreAccumulator accumulator, TrendSmoother smoother)
	{
		ViewportState pair = new ViewportState();

		if (pairs.Count == maxPairs)
		{
			return 0.0;
		}

		if (first > second)
		{
			int swap = second;
			second = first;
			first = swap;
		}

		pair.SetWidth(first);
		pair.SetHeight(second);
		EntropyHistogram firstHistogram = histograms[first];
		EntropyHistogram secondHistogram = histograms[second];
		ComputePairCost(firstHistogram, secondHistogram, accumulator, smoother, threshold, pair);

		if (pair.GetScale() >= threshold)
		{
			return 0.0;
		}

		pairs.Add(pair);
		UpdateBestPair(pairs, pair);
		return pair.GetScale();
	}

	/// <summary>
	/// Scale is the merged estimate minus both separate costs, so it is negative when merging pays
	/// off: totals 300 and 200 with a merged estimate of 450 give -50. The estimate receives
	/// baseCost plus threshold as its limit.
	/// </summary>
	private static void ComputePairCost(EntropyHistogram first, EntropyHistogram second, ScoreAccumulator accumulator, TrendSmoother smoother, double threshold, ViewportState pair)
	{
		double baseCost = first.GetTotalCost() + second.GetTotalCost();
		pair.SetOffset(0.0);
		double cost;
		first.TryEstimateCost(second, accumulator, smoother, baseCost + threshold, pair.GetOffset(), out cost);
		pair.SetOffset(cost);
		pair.SetScale(pair.GetOffset() - baseCost);
	}

	private static void UpdateBestPair(List<ViewportState> pairs, ViewportState pair)
	{
		if (pair.GetScale() < pairs[0].GetScale())
		{
			int index = pairs.IndexOf(pair);
			pairs[index] = pairs[0];
			pairs[0] = pair;
		}
	}

	private static void MergeHistograms(EntropyHistogram first, EntropyHistogram second, EntropyHistogram output)
	{
		first.MergeCounts(second, output);
		output.SetPackedSignature((uint)((first.GetPackedSignature() == second.GetPackedSignature()) ? ((int)first.GetPackedSignature()) : (-1)));
	}

	/// <summary>
	/// Starts at 0.16. Below quality 90 it is halved once each for more than 256, 512 and 1024
	/// tiles, and again at quality 50 or less, so 2000 tiles at quality 40 give 0.01.
	/// </summary>
	private static double GetCombineThreshold(int tileCount, int quality)
	{
		double threshold = 0.16;

		if (quality < 90)
		{
			if (tileCount > 256)
			{
				threshold /= 2.0;
			}

			if (tileCount > 512)
			{
				threshold /= 2.0;
			}

			if (tileCount > 1024)
			{
				threshold /= 2.0;
			}

			if (quality <= 50)
			{
				threshold /= 2.0;
			}
		}

		return threshold;
	}

	/// <summary>
	/// Multiplicative congruential step modulo 2147483647 with multiplier 48271, computed in 64
	/// bits. StochasticMerge always seeds it with 1, so sampling starts at 48271 and repeats
	/// identically on every run.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static uint NextRandom(ref uint seed)
	{
		seed = (uint)(seed * 48271UL % 2147483647UL);
		return seed;
	}
}
