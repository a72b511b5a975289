using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;
using External;
using DebuggerBrowsable = System.Diagnostics.DebuggerBrowsableAttribute;
using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

namespace External.Fixed.StructureRecognition
{
    /// <summary>
    /// Specifies the partition of <seealso cref="List{T}"/> instances with a value assigned to it.
    /// </summary>
    /// <typeparam name="T">Type of item in list.</typeparam>
    /// <typeparam name="P">Type of partition.</typeparam> 
    internal abstract partial class Partition<T, P>
        where P : Partition<T, P>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly FixedSizeListSegment<T> items;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double? value;

        /// <summary>
        /// Initializes a new instance of the <see cref="Partition{T,P}" /> class.
        /// </summary>
        /// <param name="items">The items.</param>
        protected Partition(IList<T> items)
        {
            this.items = new FixedSizeListSegment<T>(items);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Partition{T,P}"/> class using partition data.
        /// </summary>
        /// <param name="partition">The partition.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        protected Partition(P partition, int offset, int count)
        {
            // Offset is absolute in the shared list, not relative to the parent partition.
            this.items = new FixedSizeListSegment<T>(partition.items.List, offset, count);
        }

        public IList<T> Items
        {
            get { return this.items; }
        }

        public T FirstItem
        {
            get { return this.items.Count > 0 ? this.Items[0] : default(T); }
        }

        public T LastItem
        {
            get { return this.items.Count > 0 ? this.Items[this.items.Count - 1] : default(T); }
        }

        public int Offset
        {
            get { return this.items.Offset; }
        }

        public int Count
        {
            get { return this.items.Count; }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public double Value
        {
            get
            {
                // Value is computed once and cached; the partition's fields set during the
                // calculation are only valid after Value has been read.
                if (!this.value.HasValue)
                {
                    this.value = CalculateValue();
                }

                return this.value.GetValueOrDefault();
            }
        }
        
        /// <summary>
        /// Partitions the specified partition into the specified number of parts.
        /// </summary>
        /// <param name="partsCount">The parts count.</param>
        /// <returns>An enumerable sequence of partitions.</returns>
        public IEnumerable<P> CreateChildPartitions(int partsCount)
        {
            // Yields every window of partsCount consecutive items, sliding by one; nothing is
            // yielded when partsCount exceeds Count.
            for (int i = 0; i + partsCount <= this.items.Count; ++i)
                yield return CreateChildPartition(this.items.Offset + i, partsCount);
        }

        /// <summary>
        /// Creates a child partition.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        /// <returns></returns>
        public abstract P CreateChildPartition(int offset, int count);

        protected abstract double CalculateValue();

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{{ Offset = {0}, LastIndex = {1} }}",
				this.items.Offset, this.items.Offset + this.items.Count - 1);
		}
    }
}
