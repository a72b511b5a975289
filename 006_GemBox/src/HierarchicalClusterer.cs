/// <summary>
/// Agglomerative clustering that turns each item into a leaf of weight 0 and fills the upper
/// triangle of a distance matrix using the chosen linkage. On each round, the matrix supplies a
/// weight and two slot indices. A new node holding both clusters replaces the first slot, and the
/// second slot is cleared. Distances to the merged node are then recomputed. After n−1 merges, the
/// one remaining cluster is returned. The overload without a linkage uses single linkage.
/// </summary>
internal static class HierarchicalClusterer<T> where T : ITableItem
{
	public static WeightedItem Cluster(System.Func<T, T, double> distance, System.Collections.Generic.ICollection<T> items)
	{
		return Cluster(ClusterLinkage.SingleLinkage, distance, items);
	}

	public static WeightedItem Cluster(ClusterLinkage linkage, System.Func<T, T, double> distance, System.Collections.Generic.ICollection<T> items)
	{
		WeightedItem[] clusters = new WeightedItem[items.Count];
		int count = 0;
		WeightedItem cluster = null;
		foreach (T item in items)
		{
			clusters[count++] = cluster = new WeightedItem(0.0);
			cluster.crsb().Add(item);
		}
		DistanceMatrix distances = new DistanceMatrix(clusters.Length);
		for (int i = 0; i < clusters.Length - 1; i++)
		{
			for (int j = i + 1; j < clusters.Length; j++)
			{
				distances[i, j] = clusters[i].ctoz(clusters[j], linkage, distance);
			}
		}
		for (int remaining = clusters.Length; remaining > 1; remaining--)
		{
			double weight = distances.bwmb();
			int first = distances.bwmc();
			int second = distances.bwmd();
			cluster = new WeightedItem(weight);
			cluster.crsb().Add(clusters[first]);
			cluster.crsb().Add(clusters[second]);
			clusters[first] = cluster;
			// The merged node stays at index first, so later rounds keep referring to it by that
			// slot.
			clusters[second] = null;
			for (int k = 0; k < clusters.Length; k++)
			{
				if (clusters[k] == null)
				{
					continue;
				}
				if (k != first)
				{
					distances[k, first] = clusters[k].ctoz(clusters[first], linkage, distance);
				}
				if (k != second)
				{
					// The removed slot's distances are set to NaN for every live cluster.
					distances[k, second] = double.NaN;
				}
			}
		}
		// A single item needs no merge and is returned as its own leaf. An empty collection
		// returns null.
		foreach (WeightedItem root in clusters)
		{
			if (root != null)
			{
				return root;
			}
		}
		return null;
	}
}
