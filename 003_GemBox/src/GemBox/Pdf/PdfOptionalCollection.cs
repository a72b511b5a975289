/*
 * Base for collections backed by an array that may be absent, reached through an array provider.
 * Reads treat a missing array as empty, while writes get an editable array from the provider.
 * Removing the last item, or clearing, calls OnItemsCleared, which by default sets the provider's
 * array to null. Derived types hook in through VerifyItem, AttachItem and DetachItem, which run
 * before the array is changed.
 */
namespace GemBox.Pdf
{
    using System;
    using GemBox.Pdf.Objects;

    internal abstract class PdfOptionalCollection<T> : PdfCollection<T>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly IPdfArrayProvider arrayProvider;
        #region Constructors

        private protected PdfOptionalCollection(IPdfArrayProvider arrayProvider, PdfArrayItemInfo itemInfo) : base(itemInfo)
        {
            this.arrayProvider = arrayProvider;
        }
        #endregion

        #region Properties
        #region Object

        /// <summary>
        /// A missing array counts as zero items, and its version as zero.
        /// </summary>
        private protected override int ItemCount => arrayProvider.Array?.Count ?? 0;

        private protected sealed override int ItemsVersion => arrayProvider.Array?.Version ?? 0;

        internal sealed override IPdfArrayProvider ArrayProvider => arrayProvider;

        /// <summary>
        /// No fixed underlying collection exists, so Source is unsupported; callers reach the data
        /// through ArrayProvider or Items.
        /// </summary>
        internal sealed override PdfBasicCollection Source => throw new NotSupportedException();

        internal override PdfArray? Items => arrayProvider.Array;
        #endregion
        #endregion

        #region Methods
        #region Object

        private protected override T GetItem(int index)
        {
            if ((uint)index >= ItemCount)
                throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, ItemCount - 1));

            return ConvertItem(arrayProvider.Array?[index, itemInfo]);
        }

        // @virtual-protected
        private protected override void SetItem(int index, T item)
        {
            if ((uint)index >= ItemCount)
                throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, ItemCount - 1));

            // VerifyItem runs first, so a rejected item leaves the collection unchanged. The old
            // item is then detached before the new one is attached and written.
            VerifyItem(index, item, replace: true);

            DetachItem(this[index]); // @virtual
            AttachItem(item); // @virtual

            this.GetProviderEditableArray()[index, itemInfo] = ConvertBack(item);
        }

        // @virtual-protected
        private protected override void InsertItem(int index, T item)
        {
            if ((uint)index > ItemCount)
                throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, ItemCount));

            // The index may equal ItemCount, which appends. Verification and attaching both happen
            // before the array is written.
            VerifyItem(index, item, replace: false);

            AttachItem(item); // @virtual

            this.GetProviderEditableArray().InsertValue(index, itemInfo, ConvertBack(item));
        }

        private protected override void RemoveItem(int index)
        {
            var array = arrayProvider.Array;

            if (array is not null)
            {
                // The item is detached while it can still be read, before its array element is
                // removed.
                DetachItem(this[index]); // @virtual

                array.RemoveAt(index);

                // Emptying the array by removal is handled the same way as a clear.
                if (array.Count == 0)
                    OnItemsCleared();
            }
        }

        private protected override void ClearItems()
        {
            var array = arrayProvider.Array;

            if (array is not null)
            {
                // Each item is detached by enumerating the collection before the array is cleared,
                // since the items can no longer be read afterwards.
                foreach (var item in this)
                    DetachItem(item); // @virtual

                array.Clear();

                OnItemsCleared();
            }
        }

        /// <summary>
        /// Searches the raw array for the converted-back object, and returns -1 when the array is
        /// absent.
        /// </summary>
        private protected override int IndexOfItem(T item) =>
            arrayProvider.Array?.IndexOf(ConvertBack(item)) ?? -1;

        // @virtual-protected
        private protected virtual void VerifyItem(int index, T item, bool replace)
        {
        }

        // @virtual-protected
        private protected virtual void AttachItem(T item)
        {
        }

        // @virtual-protected
        private protected virtual void DetachItem(T item)
        {
        }

        // @virtual-protected
        private protected virtual void OnItemsCleared() => arrayProvider.Array = null;
        #endregion
        #endregion
    }
}
