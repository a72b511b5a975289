/*
 * Extension methods that combine a Canvas with other canvases. Every overload ends in Clip(a,
 * options, others). In intersection mode that method first tries a bounding-box shortcut;
 * otherwise it loads the subject and the clips into chq and wraps the result in iun. Intersect
 * sets intersection mode with non-zero fill.
 */
using System.Collections.Generic;

internal static class PolygonClipExtensions
{
	public static Canvas Clip(this Canvas a, Canvas[] b)
	{
		return Clip(a, (IEnumerable<Canvas>)b);
	}

	public static Canvas Intersect(this Canvas a, Canvas[] b)
	{
		return Intersect(a, (IEnumerable<Canvas>)b);
	}

	public static Canvas Clip(this Canvas a, Properties options, Canvas[] b)
	{
		return Clip(a, options, (IEnumerable<Canvas>)b);
	}

	public static Canvas Clip(this Canvas a, IEnumerable<Canvas> b)
	{
		return Clip(a, new Properties(), b);
	}

	public static Canvas Intersect(this Canvas a, IEnumerable<Canvas> b)
	{
		Canvas canvas = a;
		Properties properties = new Properties();
		properties.auoh(RegionCombineMode.Intersection);
		properties.auoj(FillMode3.NonZero);
		return Clip(canvas, properties, b);
	}

	public static Canvas Clip(this Canvas a, Properties options, IEnumerable<Canvas> others)
	{
		// An array is used as it is; any other sequence is copied once into an array.
		Canvas[] array = others as Canvas[] ?? new List<Canvas>(others).ToArray();
		Canvas result;
		if (options.auog() == RegionCombineMode.Intersection && TryClipTrivially(a, options.auoi(), array, out result))
		{
			return result;
		}
		chq clipper = new chq();
		clipper.ahcd(a, ClipOperand.Subject);
		clipper.ahcc(array, ClipOperand.Clip);
		result = new iun(clipper.ahcb(options.auog(), options.auoi()));
		return result;
	}

	/// <summary>
	/// Answers without clipping where it can. No clips, or no clip whose bounds meet the subject's
	/// bounds, gives chx.aheh(). A single clip whose bounds contain the subject's, and that is a
	/// dje_zUGMQBX4FEL4HNT7ZCW2UDF5X9NR8DTUH23ZYN2NZLAC725Q_ejd or covers the subject per
	/// GeometryExtensions.Covers, gives the subject itself.
	/// </summary>
	private static bool TryClipTrivially(Canvas subject, FillMode3 fillMode, Canvas[] clips, out Canvas result)
	{
		result = null;
		if (clips.Length == 0)
		{
			result = chx.aheh();
			return true;
		}
		FloatRect bounds = subject.__n50eedc9c05c86273183d5958();
		bool flag = false;
		for (int i = 0; i < clips.Length; i++)
		{
			Canvas clip = clips[i];
			FloatRect clipBounds = clip.__n50eedc9c05c86273183d5958();
			if (clipBounds.IntersectsWith(bounds))
			{
				flag = true;
				if (clips.Length == 1 && clipBounds.Contains(bounds))
				{
					if (clip is dje_zUGMQBX4FEL4HNT7ZCW2UDF5X9NR8DTUH23ZYN2NZLAC725Q_ejd || GeometryExtensions.Covers(clip, subject))
					{
						result = subject;
						return true;
					}
				}
			}
		}
		if (!flag)
		{
			result = chx.aheh();
			return true;
		}
		return false;
	}
}
