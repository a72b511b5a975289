/*
 * Resolves an image source to a key for its data and may swap in a converted image. Vector
 * formats, negative formats and images at or under the threshold keep their own key. Other images
 * have their stream checked, passed through ayju.bael and re-encoded by the subclass's
 * TranscodeImage, which yields a new key. Results are memoized per key, and streams for the
 * resolved key come from the subclass's CreateStream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

internal abstract class CachedImageResolver<T> : flu
{
	private readonly BestItemMap<T> _n;

	/// <summary>
	/// Threshold checked against a value the image source reports; 0 turns all replacement off.
	/// </summary>
	private readonly double _p;

	/// <summary>
	/// Created on first need; maps each processed key to its result, which is the same key when no
	/// conversion happened, so each key is processed once.
	/// </summary>
	private Dictionary<T, T> _r;

	protected abstract T TranscodeImage(T key, Stream stream, double resampleAbove);

	protected abstract Stream CreateStream(T key);

	public CachedImageResolver(BestItemMap<T> cache, double resampleAbove, EncoderChain refIdsContainer)
		: base(refIdsContainer)
	{
		_n = cache;
		_p = resampleAbove;
	}

	[IndexerName("Item")]
	public T this[ImageSource3 imageResolver]
	{
		get
		{
			T value = (T)imageResolver.DataKey;
			if (_p == 0.0)
			{
				return value;
			}

			ImageFormat2 format = imageResolver.__nec7589a0c5bccbde2a874667();
			// These early returns skip the memo, so such images are never cached.
			if ((int)format < 0 || format == ImageFormat2.Svg || format == ImageFormat2.Wmf || format == ImageFormat2.Emf || imageResolver.__na61fbae9fee7bd9983c76b94() <= _p)
			{
				return value;
			}

			if (_r == null)
			{
				_r = new Dictionary<T, T>();
			}
			else if (_r.TryGetValue(value, out var value2))
			{
				return value2;
			}

			ImageSource3 source = _n[value];

			Stream stream = source.__nd987eeb0bbc55f679523cde9();
			Stream stream2;
			try
			{
				string value3;
				ImageFormat3 detectedFormat = ImageDecoder3.DetectFormat(stream, out value3);
				// The unsigned subtraction folds a range check: 9, 10 and 11 become 0..2 and pass,
				// while lower values wrap around (8 - 9 gives 4294967295) and fail.
				if ((int)detectedFormat == 0 || (uint)((int)detectedFormat - 9) <= 2u)
				{
					stream2 = stream;
				}
				else
				{
					stream2 = ayju.bael(stream, source.__nc4b9d14dbab6598351e501c1(), source.__nfbd340a5b52a96b852d09a12(), _p);
				}
			}
			catch (Exception)
			{
				stream2 = stream;
			}

			// This compares references: TranscodeImage runs only when a new stream object was
			// produced.
			T value4 = ((!(stream2 != stream)) ? value : TranscodeImage(value, stream2, _p));
			_r.Add(value, value4);
			return value4;
		}
	}

	protected sealed override Stream __ndae16a06713e83908c5808ee(ImageSource3 imageResolver)
	{
		// The stream is built for the resolved key, so the base class reads the replacement data
		// whenever one exists.
		return CreateStream(this[imageResolver]);
	}
}
