/*
 * Builds a bottom-up hierarchical clustering of the given visuals. Each visual starts in its own
 * level-0 cluster, and pairwise cluster distances fill a DistanceMatrix. The closest pair is
 * merged again and again until one root remains. Each merged cluster takes the merge distance as
 * its Level, so the returned tree records the distance at which each group joined.
 */
using System;
using System.Collections.Generic;

namespace External.Fixed.StructureRecognition {
    internal static class ClusteringAlgorithm<T> where T : Visual {
        /// <summary>
        /// Defaults to single linkage.
        /// </summary>
        public static ClusterVisual Action(Func<T, T, double> distanceFunction, ICollection<T> visuals) {
            return ClusteringAlgorithm<T>.Action(ClusteringLinkageMethod.SingleLinkage, distanceFunction, visuals);
        }

        public static ClusterVisual Action(ClusteringLinkageMethod clusteringLinkageMethod, Func<T, T, double> distanceFunction, ICollection<T> visuals) {
            ClusterVisual[] array = new ClusterVisual[visuals.Count];
            {
                int index = 0;
                ClusterVisual clusterVisual = null;
                foreach (T value in visuals) {
                    array[index++] = clusterVisual = new ClusterVisual(0);
                    clusterVisual.Children.Add(value);
                }
            }

            DistanceMatrix distanceMatrix = new DistanceMatrix(array.Length);
            for (int i = 0; i < array.Length - 1; i++)
                for (int j = i + 1; j < array.Length; j++)
                    distanceMatrix[i, j] = array[i].CalculateDistanceTo<T>(array[j], clusteringLinkageMethod, distanceFunction);

            // Each pass merges one pair, so n visuals take n - 1 passes. The merged cluster reuses
            // slot minRow. Slot minColumn is emptied and its matrix entries are set to NaN so the
            // minimum search skips them, while distances to the new cluster are recomputed.
            for (int k = array.Length; k > 1; k--) {
                double level = distanceMatrix.MinValue;
                int minRow = distanceMatrix.MinRow;
                int minColumn = distanceMatrix.MinColumn;
                ClusterVisual clusterVisual2 = new ClusterVisual(level);
                clusterVisual2.Children.Add(array[minRow]);
                clusterVisual2.Children.Add(array[minColumn]);
                array[minRow] = clusterVisual2;
                array[minColumn] = null;
                for (int l = 0; l < array.Length; l++)
                    if (array[l] != null) {
                        if (l != minRow)
                            distanceMatrix[l, minRow] = array[l].CalculateDistanceTo<T>(array[minRow], clusteringLinkageMethod, distanceFunction);

                        if (l != minColumn)
                            distanceMatrix[l, minColumn] = double.NaN;
                    }
            }

            // At most one slot is still non-null after merging; an empty input leaves no slot, so
            // the result is null.
            foreach (ClusterVisual clusterVisual3 in array)
                if (clusterVisual3 != null)
                    return clusterVisual3;

            return null;
        }
    }
}
