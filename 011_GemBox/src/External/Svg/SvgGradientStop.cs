/*
 * Models a gradient stop with offset, stop-color and stop-opacity attributes. The offset setter
 * clamps the value and stores it in two forms: the clamped value as the attribute, and a
 * percentage in _offset that the getter returns. GetColor accepts only a plain colour server, and
 * DeepCopy carries _offset over explicitly.
 */
namespace External.Svg
{
	using System;

	[SvgElement("stop")]
	internal class SvgGradientStop : SvgElement
	{
		private SvgUnit _offset;

		public SvgGradientStop()
		{
			// The default offset is zero in user units, held directly in the field without writing
			// an attribute.
			_offset = new SvgUnit(0f);
		}

		public SvgGradientStop(SvgUnit offset, BackgroundType color)
		{
			Offset = offset;
			StopColor = new SvgColourServer(color);

			// Opacity is written only when alpha is not 1, so opaque stops keep the attribute
			// default.
			double alpha = color.GetAlpha();
			if (alpha != 1)
			{
				StopOpacity = (float)alpha;
			}
		}

		[SvgAttribute("offset")]
		public SvgUnit Offset
		{
			get => _offset;
			set
			{
				var currOffset = value;
				if (currOffset.Type == SvgUnitType.Percentage)
				{
					// Percentages are clamped to 0–100 and user units to 0–1, for example 150%
					// becomes 100% and 1.5 becomes 1; other unit types pass through unclamped.
					currOffset = new SvgUnit(currOffset.Type, Math.Min(Math.Max(currOffset.Value, 0.0f), 100.0f));
				}
				else if (currOffset.Type == SvgUnitType.User)
				{
					currOffset = new SvgUnit(currOffset.Type, Math.Min(Math.Max(currOffset.Value, 0.0f), 1.0f));
				}
				_offset = currOffset.ToPercentage();
				this.Attributes["offset"] = currOffset;
			}
		}

		[System.ComponentModel.TypeConverter(typeof(SvgPaintServerFactory))]
		[SvgAttribute("stop-color")]
		public SvgPaintServer StopColor
		{
			// Falls back to black when no stop-color is set; the true argument is passed for the
			// lookup.
			get => GetAttribute("stop-color", true, (SvgPaintServer)new SvgColourServer(NamedColors.Black));
			set => this.Attributes["stop-color"] = value;
		}

		[SvgAttribute("stop-opacity")]
		public float StopOpacity
		{
			get => GetAttribute("stop-opacity", true, 1f);
			set => this.Attributes["stop-opacity"] = FixOpacityValue(value);
		}

		public BackgroundType GetColor(SvgElement parent)
		{
			var colorServer = SvgDeferredPaintServer.TryGet<SvgColourServer>(StopColor, parent);
			if (colorServer == null)
			{
				// Gradient or other non-colour paint servers cannot define a stop colour and raise
				// an error.
				throw new InvalidOperationException("GradientStop colors cannot be specified with gradient server.");
			}
			return colorServer.Colour;
		}

		public override SvgElement DeepCopy()
		{
			return DeepCopy<SvgGradientStop>();
		}

		public override SvgElement DeepCopy<T>()
		{
			var newObj = base.DeepCopy<T>() as SvgGradientStop;
			// _offset is a plain field, so it is copied here in addition to what the base copy
			// handles.
			newObj._offset = _offset;
			return newObj;
		}
	}
}
