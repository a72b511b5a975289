/*
 * Interns formatting records so that equal formats share one sealed instance, with one dictionary
 * per format kind plus one for whole content formats. Providers are queued, and once the queue
 * fills, the oldest is handed to PdfFormatHelper.CacheFormatData. Each dictionary is emptied on
 * its own once it grows past a limit.
 */
using System.Collections.Generic;
using GemBox.Pdf.Content.Colors;

// <summary>
// Represents a cache of <see cref="PdfFormatData{T}"/> objects in order to keep only one instance of equal formats.
// </summary>
namespace GemBox.Pdf.Content
{
	internal sealed class PdfFormatDataCache
	{
		private const int queueCapacity = 5000;
		private const int dictionaryCapacity = 4861;
		private const int maxDictionaryCount = 62851;

		private readonly Queue<IPdfContentFormatDataProvider> queue = new Queue<IPdfContentFormatDataProvider>(queueCapacity);
		private readonly IDictionary<PdfContentFormatData, PdfContentFormatData> content = new Dictionary<PdfContentFormatData, PdfContentFormatData>(dictionaryCapacity);
		private readonly IDictionary<PdfFillFormatData, PdfFillFormatData> fill = new Dictionary<PdfFillFormatData, PdfFillFormatData>(dictionaryCapacity);
		private readonly IDictionary<PdfStrokeFormatData, PdfStrokeFormatData> stroke = new Dictionary<PdfStrokeFormatData, PdfStrokeFormatData>(dictionaryCapacity);
		private readonly IDictionary<PdfTextFormatData, PdfTextFormatData> text = new Dictionary<PdfTextFormatData, PdfTextFormatData>(dictionaryCapacity);
		private readonly IDictionary<PdfDeviceIndependentFormatData, PdfDeviceIndependentFormatData> deviceIndependent = new Dictionary<PdfDeviceIndependentFormatData, PdfDeviceIndependentFormatData>(dictionaryCapacity);
		private readonly IDictionary<PdfDeviceDependentFormatData, PdfDeviceDependentFormatData> deviceDependent = new Dictionary<PdfDeviceDependentFormatData, PdfDeviceDependentFormatData>(dictionaryCapacity);

		private IPdfContentFormatDataProvider lastEnqueued;
		private readonly PdfDocument document;

		internal PdfFormatDataCache(PdfDocument document)
		{
			this.document = document;
		}

		public void Enqueue(IPdfContentFormatDataProvider provider)
		{
			// Back-to-back enqueues of the same provider are dropped, though it can still reappear
			// later in the queue after another provider.
			if (ReferenceEquals(provider, this.lastEnqueued)) return;
			this.queue.Enqueue(this.lastEnqueued = provider);

			// On the 5000th queued item the oldest is dequeued and cached, so the queue holds at
			// most 4999 afterwards.
			if (this.queue.Count >= queueCapacity)
				PdfFormatHelper.CacheFormatData(this.queue.Dequeue());
		}

		internal void ClearIfNeeded()
		{
			// Each dictionary is cleared wholesale, not trimmed, once it reaches 62851 entries,
			// and the others are left intact.
			this.Clear(maxCount: maxDictionaryCount);
		}

		internal void Clear(int maxCount)
		{
			Clear(this.content, maxCount);
			Clear(this.fill, maxCount);
			Clear(this.stroke, maxCount);
			Clear(this.text, maxCount);
			Clear(this.deviceIndependent, maxCount);
			Clear(this.deviceDependent, maxCount);
		}

		public PdfContentFormatData GetOrAdd(PdfContentFormatData value)
		{
			// On a miss the five parts are interned first, so the stored record points at shared
			// part instances. It is sealed only after these references are swapped in, so nothing
			// on it changes once its hash is fixed.
			if (!this.content.TryGetValue(value, out var existingValue))
			{
				value.Fill = GetOrAdd(value.Fill, this.fill);
				value.Stroke = GetOrAdd(value.Stroke, this.stroke);
				value.Text = GetOrAdd(value.Text, this.text);
				value.DeviceIndependent = GetOrAdd(value.DeviceIndependent, this.deviceIndependent);
				value.DeviceDependent = GetOrAdd(value.DeviceDependent, this.deviceDependent);
				value.Seal();

				this.content.Add(value, existingValue = value);
			}

			// On a hit the caller's instance is discarded and the stored one is returned, so
			// callers must use the result.
			return existingValue;
		}

		public PdfFillFormatData GetOrAdd(PdfFillFormatData value)
		{
			return GetOrAdd(value, this.fill);
		}

		public PdfStrokeFormatData GetOrAdd(PdfStrokeFormatData value)
		{
			return GetOrAdd(value, this.stroke);
		}

		public PdfTextFormatData GetOrAdd(PdfTextFormatData value)
		{
			return GetOrAdd(value, this.text);
		}

		public PdfDeviceIndependentFormatData GetOrAdd(PdfDeviceIndependentFormatData value)
		{
			return GetOrAdd(value, this.deviceIndependent);
		}

		public PdfDeviceDependentFormatData GetOrAdd(PdfDeviceDependentFormatData value)
		{
			return GetOrAdd(value, this.deviceDependent);
		}

		private static T GetOrAdd<T>(T value, IDictionary<T, T> dictionary) where T : PdfFormatData<T>
		{
			// An already sealed instance is returned as it is.
			if (value.IsSealed) return value;

			// A miss seals the value before adding it, which fixes its hash while it is a key. The
			// value itself then becomes the shared instance.
			if (!dictionary.TryGetValue(value, out var existingValue))
			{
				value.Seal();
				dictionary.Add(value, existingValue = value);
			}

			return existingValue;
		}

		private static void Clear<T>(IDictionary<T, T> dictionary, int maxCount)
		{
			// Reaching maxCount empties the whole dictionary, so later lookups start fresh and
			// earlier instances are no longer shared.
			if (dictionary.Count >= maxCount)
				dictionary.Clear();
		}
	}
}
