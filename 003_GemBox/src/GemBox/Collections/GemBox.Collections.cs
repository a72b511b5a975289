/*
 * Defines a three-way change kind and a comparer that takes struct operands by reference.
 */
namespace GemBox.Collections {
    using System.ComponentModel;
    using Microsoft.CSharp.RuntimeBinder;

    internal enum CollectionChangeAction {

        // Fields.
        Add,
        Remove,
        Refresh,
    }

    internal interface IComparerRef<T, V>

        where T : struct
        where V : struct {

        /// <summary>
        /// Both operands are passed by ref, so the struct values are not copied for each
        /// comparison.
        /// </summary>
        int Compare(ref T item, ref V value);

    }
}
