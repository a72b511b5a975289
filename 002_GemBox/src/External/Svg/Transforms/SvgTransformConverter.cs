namespace External.Svg.Transforms
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Linq;
	using External.Svg;

	/// <summary>
	/// Converts a string to a transform. 
	/// </summary>
	/// <example>
	/// Sample code:
	/// <code>
	/// [TypeConverter(typeof(SvgTransformConverter))]
	/// public ISvgTransform OnMyObject { get ; set; }
	/// </code>
	/// </example>
	internal class SvgTransformConverter : TypeConverter
	{
		/// <summary>
		/// Initializes a new instance of the SvgTransformConverter class.
		/// </summary>
		public SvgTransformConverter()
		{
		}

		/// <summary>
		/// Splits the transforms in the SVG string.
		/// </summary>
		/// <remarks>
		///    transform-list:
		///      wsp* transforms? wsp*
		///    transforms:
		///      transform
		///      | transform comma-wsp+ transforms
		///    transform:
		///      matrix
		///      | translate
		///      | scale
		///      | rotate
		///      | skewX
		///      | skewY
		///    matrix:
		///      "matrix" wsp* "(" number comma-wsp number comma-wsp number comma-wsp number comma-wsp number comma-wsp number wsp* ")"
		///    translate:
		///      "translate" wsp* "(" number ( comma-wsp number )? wsp* ")"
		///    scale:
		///      "scale" wsp* "(" number ( comma-wsp number )? wsp* ")"
		///    rotate:
		///      "rotate" wsp* "(" number ( comma-wsp number comma-wsp number )? wsp* ")"
		///    skewX:
		///      "skewX" wsp* "(" number wsp* ")"
		///    skewY:
		///      "skewY" wsp* "(" number wsp* ")"
		///    number:
		///      sign? integer-constant
		///      | sign? floating-point-constant
		///    comma-wsp:
		///      (wsp+ comma? wsp*) | (comma wsp*)
		///    comma:
		///      ","
		///    integer-constant:
		///      digit-sequence
		///    floating-point-constant:
		///      fractional-constant exponent?
		///      | digit-sequence exponent
		///    fractional-constant:
		///      digit-sequence? "." digit-sequence
		///      | digit-sequence "."
		///    exponent:
		///      ( "e" | "E" ) sign? digit-sequence
		///    sign:
		///      "+" | "-"
		///    digit-sequence:
		///      digit
		///      | digit digit-sequence
		///    digit:
		///      "0" | "1" | "2" | "3" | "4" | "5" | "6" | "7" | "8" | "9"
		///    wsp:
		///      (#x20 | #x9 | #xD | #xA)
		/// </remarks>
		private static IEnumerable<string> SplitTransforms(string transforms)
		{
			// Commas become spaces so every argument list splits on spaces alone:
			// "translate(10,20)" becomes "translate(10 20)".
			transforms = transforms.Replace(',', ' ');

			// Each ')' closes one transform. Text after the last ')' is never yielded, and the
			// separator before a transform is cut by TrimStart.
			int prevIndex = 0;
			for (int index = 0; index < transforms.Length; index++)
			{
				if (transforms[index] == ')')
				{
					// For "translate(1 2) scale(3)" this yields "translate(1 2)" and then
					// "scale(3)".
					yield return transforms.Substring(prevIndex, index + 1 - prevIndex).TrimStart();
					prevIndex = index + 1;
				}
			}
		}

		/// <summary>
		/// Converts the given object to a transform type.
		/// </summary>
		/// <param name="context">An <see cref='T:System.ComponentModel.ITypeDescriptorContext' />  that provides a format context.</param>
		/// <param name="culture">A <see cref='T:System.Globalization.CultureInfo' />  that specifies the culture to represent the transform.</param>
		/// <param name="value">The <see cref='T:System.Object' />  to convert.</param>
		/// <exception cref='T:System.NotSupportedException'> The conversion cannot be performed.</exception>
		/// <returns>An <see cref='T:System.Object' />  that represents the converted transform collection.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string stringValue)
			{
				var transforms = new SvgTransformCollection();

				var transformValues = SplitTransforms(stringValue);
				foreach (string transform in transformValues)
				{
					if (string.IsNullOrEmpty(transform))
						continue;

					// Splitting on '(' and ')' gives the name, the arguments and an empty tail.
					// TrimEnd allows spaces before '(' as the grammar does.
					var transformProps = transform.Split('(', ')');
					string transformName = transformProps[0].TrimEnd();
					string transformValue = transformProps[1].Trim();

					// Names match case-sensitively. Unknown names fall to the default case and are
					// dropped without an error.
					switch (transformName)
					{
						case "translate":
							string[] coords = transformValue.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

							// One or two numbers are allowed. A missing y uses the one-argument
							// constructor, which sets y to 0.
							if (coords.Length == 0 || coords.Length > 2)
								throw new FormatException("Attribute 'translate' of Transform is not specified in the correct format().");

							// NumberStyles.Float accepts a sign, a decimal point and an exponent
							// but no thousands separator. Any other text makes Parse throw
							// FormatException.
							float x = float.Parse(coords[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
							if (coords.Length > 1)
							{
								float y = float.Parse(coords[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
								transforms.Add(new SvgTranslate(x, y));
							}
							else
								transforms.Add(new SvgTranslate(x));

							break;

						case "rotate":
							string[] rotateArgs = transformValue.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
							// The angle stands alone or comes with both centre coordinates;
							// exactly two numbers are rejected.
							if (rotateArgs.Length != 1 && rotateArgs.Length != 3)
								throw new FormatException("Attribute 'rotate' of Transform is not specified in the correct format()");

							float angle = float.Parse(rotateArgs[0], NumberStyles.Float, CultureInfo.InvariantCulture);
							if (rotateArgs.Length == 1)
							{
								transforms.Add(new SvgRotate(angle));
							}
							else
							{
								float cx = float.Parse(rotateArgs[1], NumberStyles.Float, CultureInfo.InvariantCulture);
								float cy = float.Parse(rotateArgs[2], NumberStyles.Float, CultureInfo.InvariantCulture);
								transforms.Add(new SvgRotate(angle, cx, cy));
							}
							break;

						case "scale":
							string[] scaleArgs = transformValue.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
							if (scaleArgs.Length == 0 || scaleArgs.Length > 2)
								throw new FormatException("Attribute 'scale' of Transform is not specified in the correct format().");

							float sx = float.Parse(scaleArgs[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
							if (scaleArgs.Length > 1)
							{
								float sy = float.Parse(scaleArgs[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
								transforms.Add(new SvgScale(sx, sy));
							}
							else
								transforms.Add(new SvgScale(sx));
							break;

						case "matrix":
							string[] matrixArgs = transformValue.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

							// Exactly six numbers, kept in their written order.
							if (matrixArgs.Length != 6)
								throw new FormatException("Attribute 'matrix' of Transform is not specified in the correct format().");

							var matrixElements = new List<float>(6);
							foreach (string matrixElement in matrixArgs)
								matrixElements.Add(float.Parse(matrixElement.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture));

							transforms.Add(new SvgMatrix(matrixElements));
							break;

						// Not in the grammar above; it takes one or two numbers the same way as
						// scale.
						case "shear":
							string[] shearArgs = transformValue.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
							if (shearArgs.Length == 0 || shearArgs.Length > 2)
								throw new FormatException("Not a valid Transform specified in attribute 'shear'.");

							float shx = float.Parse(shearArgs[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
							if (shearArgs.Length > 1)
							{
								float shy = float.Parse(shearArgs[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
								transforms.Add(new SvgShear(shx, shy));
							}
							else
								transforms.Add(new SvgShear(shx));
							break;

						case "skewX":
							// Exactly one number. Extra arguments stay in the text and make Parse
							// throw.
							float skewX = float.Parse(transformValue, NumberStyles.Float, CultureInfo.InvariantCulture);
							// A skewX is stored as a skew with a zero vertical angle; skewY
							// mirrors this.
							transforms.Add(new SvgSkew(skewX, 0f));
							break;

						case "skewY":
							float skewY = float.Parse(transformValue, NumberStyles.Float, CultureInfo.InvariantCulture);
							transforms.Add(new SvgSkew(0f, skewY));
							break;

						default:
							break;
					}
				}

				return transforms;
			}

			// Non-string input goes to the base converter, which throws NotSupportedException.
			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Returns whether this converter can convert an instance of a type to a string,
		/// using the specified context.
		/// </summary>
		/// <param name="context">An <see cref='T:System.ComponentModel.ITypeDescriptorContext' />  that provides a format context that can be used to extract additional information about the environment from which this converter is invoked.
		///    This parameter or properties of this parameter can be <see langword='null' />.</param>
		/// <param name="sourceType">A <see cref='T:System.Type' />  that represents the type you wish to convert from.</param>
		/// <returns> <see langword='true' />  if this converter can perform the conversion; otherwise, <see langword='false' />.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
		{
			// Only strings are parsed here; other source types use the base converter's answer.
			if (sourceType == typeof(string))
				return true;

			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref='T:System.ComponentModel.ITypeDescriptorContext' />  that provides a format context that can be used to extract additional information about the environment from which this converter is invoked.
		///    This parameter or properties of this parameter can be <see langword='null' />.</param>
		/// <param name="destinationType">A <see cref='T:System.Type' />  that represents the type you wish to convert to.</param>
		/// <returns> <see langword='true' />  if this converter can perform the conversion; otherwise, <see langword='false' />.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
		{
			// Only the transform list is written as a string; other target types use the base
			// converter's answer.
			if (destinationType == typeof(string))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given object to the specified type.
		/// </summary>
		/// <param name="context">An <see cref='T:System.ComponentModel.ITypeDescriptorContext' />  that provides a format context.</param>
		/// <param name="culture">A <see cref='T:System.Globalization.CultureInfo' />  that specifies the culture to represent the transform.</param>
		/// <param name="value">The <see cref='T:System.Object' />  to convert.</param>
		/// <param name="destinationType">The <see cref='T:System.Type' />  to convert the <paramref name='value' />  parameter to.</param>
		/// <exception cref='T:System.NotSupportedException'> The conversion cannot be performed.</exception>
		/// <returns>An <see cref='T:System.Object' />  that represents the converted <paramref name="value" />.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
		{
			if (destinationType == typeof(string) && value is SvgTransformCollection transformCollection)
				return string.Join(" ", transformCollection.Select(t => t.WriteToString()).ToArray());

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
