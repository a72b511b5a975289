/*
 * Converts a value held by a ServiceHost to and from a two-element PdfArray, and compares such
 * arrays. ReadDestination builds the array from GetShapes().ciih. WriteDestination unpacks it,
 * expecting an IndirectObject first and a number second, and passes both back through ciii.
 * Equality and hashing compare the first element by reference and the number through
 * StopMarker.Sentinel.
 */
using System;

internal sealed class DestinationSerializer : ComparerBase
	{
	public DestinationSerializer()
	{
	}

	    [System.Runtime.CompilerServices.SpecialName]
	    public PdfKeyDescriptor ElementKind()
		{
			return DefaultValueSource.cgwj;
		}

public void DrawAt(CacheItem writer, DefaultValueSource data)
		{
FontObject model;
double resolution;
data.cgyc(out model, out resolution);
ColorFactory.brhu(writer, model, resolution, true);
		}

		public Operand ReadDestination(ServiceHost cc)
		{
			var imageModel = cc.GetShapes().ciih(out var resolution);

			// With no model the method returns null, so callers must handle a null Operand.
			if (imageModel != null)
			{
				var jsonObject = PdfArray.cdkw(2);
				jsonObject.Add(imageModel.bzlm().srt());
				jsonObject.Add(NumericObject.Create(resolution));

				return jsonObject;
			}

			return default;
		}

		public void WriteDestination(ServiceHost cc, Operand jsonData)
		{
			// The casts are unchecked; a non-array or wrongly typed elements throw
			// InvalidCastException.
			var jsonObject = (PdfArray)jsonData;
			cc.GetShapes().ciii(FontObject.arjc((PdfDictionary)((IndirectObject)jsonObject[0]).GetValue()), ((NumericObject)jsonObject[1].srs()).GetValue());
		}

		public bool AreValuesEqual(Operand previousValue, Operand value)
		{
			return AreValuesEqual((PdfArray)previousValue, (PdfArray)value);
		}

		public int GetValueHashCode(Operand value)
		{
			var o = (PdfArray)value;
			return HashCombiner.Of(o[0].GetHashCode(), StopMarker.Sentinel.GetHashCode(((NumericObject)(o[1])).GetValue()));
		}

		private static bool AreValuesEqual(PdfArray previousValue, PdfArray value)
		{
			return ReferenceEquals(previousValue[0], value[0]) && StopMarker.Sentinel.Equals(((NumericObject)previousValue[1]).GetValue(), ((NumericObject)value[1]).GetValue());
		}
	}
