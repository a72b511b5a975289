/*
 * A node of a clustering tree whose children are either leaf visuals or nested clusters, with
 * Level holding the distance at which the node was formed. GetItems flattens a subtree to its
 * leaves. CalculateDistanceTo combines the pairwise distances between the leaves of two clusters
 * using the chosen linkage rule.
 */
using System;
using System.Collections.Generic;

namespace External.Fixed.StructureRecognition {
    internal sealed class ClusterVisual : ContainerVisual<Visual> {
        private double level;

        public ClusterVisual(double level) {
            SetLevel(level);
        }

        public double Level {
            get {
                return level;
            }
        }

        private void SetLevel(double value) {
            level = value;
        }

        public override VisualType VisualType {
            get {
                return VisualType.Cluster;
            }
        }

        /// <summary>
        /// Walks the subtree depth-first in child order and yields leaves lazily. A leaf that is
        /// not a TItem makes the cast throw InvalidCastException when it is reached.
        /// </summary>
        public IEnumerable<TItem> GetItems<TItem>() where TItem : Visual {
            foreach (Visual child in Children) {
                ClusterVisual cluster = child as ClusterVisual;
                if (cluster != null) {
                    foreach (TItem item in cluster.GetItems<TItem>()) {
                        yield return item;
                    }
                } else
                    yield return (TItem)child;
            }
        }

        /// <summary>
        /// Example: with leaves a and b here, leaf c in the other cluster, d(a,c)=2 and d(b,c)=4,
        /// single linkage gives 2, complete linkage 4 and average linkage 3. Any linkage value not
        /// handled below yields 0.
        /// </summary>
        public double CalculateDistanceTo<TItem>(ClusterVisual cluster, ClusteringLinkageMethod clusteringLinkageMethod, Func<TItem, TItem, double> distanceFunction) where TItem : Visual {
            switch (clusteringLinkageMethod) {
                default:
                    return 0;
                case ClusteringLinkageMethod.SingleLinkage:
                    // Starts at positive infinity so the first pair always sets it; if either
                    // cluster has no leaves, the result stays infinite.
                    double minDistance = double.PositiveInfinity;
                    foreach (TItem first in this.GetItems<TItem>()) {
                        foreach (TItem item in cluster.GetItems<TItem>()) {
                            double distance = distanceFunction(first, item);
                            if (distance < minDistance)
                                minDistance = distance;
                        }
                    }
                    return minDistance;
                case ClusteringLinkageMethod.CompleteLinkage:
                    double maxDistance = 0;
                    foreach (TItem first in this.GetItems<TItem>()) {
                        foreach (TItem item in cluster.GetItems<TItem>()) {
                            double distance = distanceFunction(first, item);
                            if (distance > maxDistance)
                                maxDistance = distance;
                        }
                    }
                    return maxDistance;
                case ClusteringLinkageMethod.AverageLinkage:
                    double sum = 0;
                    int count = 0;
                    using (IEnumerator<TItem> enumerator = this.GetItems<TItem>().GetEnumerator())
                        while (enumerator.MoveNext()) {
                            TItem current = enumerator.Current;
                            foreach (TItem element in cluster.GetItems<TItem>()) {
                                sum += distanceFunction.Invoke(current, element);
                                count++;
                            }
                        }

                    // If either side has no leaves, count is 0 and the result is NaN (0/0).
                    return sum / count;
            }
        }
    }
}
