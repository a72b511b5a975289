/*
 * Implements the PDF stitching function, which splits a one-input domain at the Bounds values and
 * hands each piece to its own subfunction. Before that call, the input is remapped through the
 * matching Encode range. Functions, Bounds and Encode are kept as arrays in the function
 * dictionary, with collection wrappers attached to those arrays. CompileCore checks the entry
 * counts, then builds CompiledStiching, which precomputes the subranges and interpolations used on
 * every evaluation.
 */
using GemBox.Collections;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Pdf.Functions
{
	sealed internal class PdfStitchingFunction : PdfFunction
	{
		private static readonly PdfDictionaryEntryInfo FunctionsEntryInfo;

		private static readonly PdfDictionaryEntryInfo BoundsEntryInfo;

		private static readonly PdfDictionaryEntryInfo EncodeEntryInfo;

		/// <summary>
		/// All three entries are required arrays. The registered factory lets a plain dictionary be
		/// wrapped as this type.
		/// </summary>
		static PdfStitchingFunction()
		{
		    FunctionsEntryInfo = new PdfDictionaryEntryInfo("Functions", PdfValueTypes.Array, 105, PdfVersion.PDF_1_0, PdfValueOptions.Required, default(PdfValueOptions?));
		    BoundsEntryInfo = new PdfDictionaryEntryInfo("Bounds", PdfValueTypes.Array, 105, PdfVersion.PDF_1_0, PdfValueOptions.Required, default(PdfValueOptions?));
		    EncodeEntryInfo = new PdfDictionaryEntryInfo("Encode", PdfValueTypes.Array, 105, PdfVersion.PDF_1_0, PdfValueOptions.Required, default(PdfValueOptions?));
		    
		    PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary((PdfDictionary dictionary) =>
				{
					return new PdfStitchingFunction(dictionary);
				}));
		}

		private PdfStitchingFunction(PdfDictionary dictionary) : base(dictionary)
		{
		}

		/// <summary>
		/// Creates a new indirect dictionary and fills each required entry with an empty
		/// collection.
		/// </summary>
		public PdfStitchingFunction() : this(PdfDictionary.CreateIndirect())
		{
			SetFunctionType(PdfFunctionType.Stitching);
			Domain = new PdfNumberRangeCollection();
			Functions = new PdfFunctionCollection();
			Bounds = new PdfNumberCollection();
			Encode = new PdfNumberRangeCollection();
		}

		public override PdfFunctionType FunctionType => PdfFunctionType.Stitching;

		public IList<PdfFunction> Functions
		{
			get
			{
				PdfArray array = dictionary.GetValue<PdfArray>(FunctionsEntryInfo);
				return array.GetOrCreateAttachedObject<PdfFunctionCollection>();
			}
			set
			{
				// Null throws. Otherwise the dictionary entry takes the array that backs the
				// collection obtained for the given list.
				dictionary[FunctionsEntryInfo] = PdfFunctionCollection.GetOrCreate(value ?? throw new ArgumentNullException(nameof(value))).items.AsSettable(false);
			}
		}

		public IList<double> Bounds
		{
			get
			{
				PdfArray array = dictionary.GetValue<PdfArray>(BoundsEntryInfo);
				return array.GetOrCreateAttachedObject<PdfNumberCollection>();
			}
			set
			{
				dictionary[BoundsEntryInfo] = PdfNumberCollection.GetOrCreate(value ?? throw new ArgumentNullException(nameof(value))).items.AsSettable(false);
			}
		}

		public PdfNumberRangeCollection Encode
		{
			get
			{
				PdfArray array = dictionary.GetValue<PdfArray>(EncodeEntryInfo);
				return array.GetOrCreateAttachedObject<PdfNumberRangeCollection>();
			}
			set
			{
				dictionary[EncodeEntryInfo] = (value ?? throw new ArgumentNullException(nameof(value))).items.AsSettable(false);
			}
		}

		internal override int OutputDimensionality
		{
			get 
			{
				// Uses the Range count when Range is present, then the first subfunction's
				// dimensionality, and throws only when there is no subfunction either.
				return Range?.Count ?? Functions.FirstOrDefault()?.OutputDimensionality ?? throw new InvalidOperationException("There is no any function.");
			}
		}

		/// <summary>
		/// Requires exactly one domain range (a single input), one bound fewer than the number of
		/// functions, and one encode range per function. For example, 3 functions need 2 bounds and
		/// 3 encode ranges.
		/// </summary>
		internal override void Verify()
		{
			if (Domain.Count != 1)
				throw new InvalidOperationException(Messages.InvalidDomainCount(1, Domain.Count));

			var functions = this.Functions;
			int functionsCount = functions.Count;
			if (Bounds.Count != functionsCount - 1)
				throw new InvalidOperationException(Messages.InvalidBoundsCount(functionsCount - 1, Bounds.Count));
			if (Encode.Count != functionsCount)
				throw new InvalidOperationException(Messages.InvalidEncodeCount(functionsCount, Encode.Count));
		}

		private protected override Action<double[], double[]> CompileCore()
		{
			Verify();
			var compiled = new CompiledStiching(this);
			return compiled.Calculate;
		}

		sealed class CompiledStiching : PdfFunction.CompiledSingle
		{
			private readonly Action<double[], double[]>[] functions;
			private readonly PdfNumberRange[] bounds;
			private readonly PdfNumberInterpolation[] boundsEncodeInterpolations;

			/// <summary>
			/// With domain [0, 1] and bounds 0.3 and 0.6, three functions get subranges [0, 0.3],
			/// [0.3, 0.6] and [0.6, 1]. Each middle range starts at the previous range's Last, and
			/// a single function takes the whole domain.
			/// </summary>
			public CompiledStiching(PdfStitchingFunction function) : base(function)
			{
				functions = function.Functions.ToArray(f => f.Compile());
				PdfNumberRange pdfNumberRange = function.Domain[0];
				IList<double> bounds = function.Bounds;
				this.bounds = new PdfNumberRange[functions.Length];
				if (this.bounds.Length == 1)
				{
					this.bounds[0] = new PdfNumberRange(pdfNumberRange.First, pdfNumberRange.Last);
				}
				else
				{
					this.bounds[0] = new PdfNumberRange(pdfNumberRange.First, bounds[0]);
					int num = this.bounds.Length - 1;
					this.bounds[num] = new PdfNumberRange(bounds[bounds.Count - 1], pdfNumberRange.Last);
					for (int i = 1; i < num; i++)
					{
						this.bounds[i] = new PdfNumberRange(this.bounds[i - 1].Last, bounds[i]);
					}
				}
				// One interpolation per subrange, mapping it onto its Encode range.
				boundsEncodeInterpolations = function.Encode.ToInterpolation(this.bounds);
			}

			/// <summary>
			/// Clamps input[0] into the domain, finds the subrange holding it, encodes it in place
			/// and calls that subfunction. A value equal to the domain end, such as 1 above,
			/// matches no half-open range, so the search comes back negative and the last
			/// subfunction is used. input[0] is restored afterwards so the caller's array is
			/// unchanged.
			/// </summary>
			protected override void CalculateInternal(double[] input, double[] output)
			{
				double originalInput = input[0];
				ref double newInput = ref input[0];
				PdfNumberRange domainRange = domain;
				domainRange.Coerce(ref newInput);
				int num = bounds.BinarySearch(ref newInput, BoundsComparer.Instance);
				if (num < 0)
				{
					num = bounds.Length - 1;
				}
				boundsEncodeInterpolations[num].Interpolate(ref newInput);
				functions[num](input, output);
				input[0] = originalInput;
			}

			/// <summary>
			/// Empty override, so the per-call checks in the base are skipped.
			/// </summary>
			protected override void Verify(double[] input, double[] output)
			{
			}
		}

		/// <summary>
		/// Treats each range as half-open: 0 when First &lt;= value &lt; Last, 1 when the range
		/// lies above the value, -1 when it lies below. A shared boundary such as 0.3 therefore
		/// selects the upper subrange.
		/// </summary>
		private class BoundsComparer : IComparerRef<PdfNumberRange, double>
		{
			private static BoundsComparer instance;

			public static BoundsComparer Instance => instance ?? (instance = new BoundsComparer());

			public int Compare(ref PdfNumberRange item, ref double value)
			{
				if (item.First > value)
				{
					return 1;
				}
				if (item.Last <= value)
				{
					return -1;
				}
				return 0;
			}
		}
	}
}
