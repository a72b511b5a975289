using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GemBox.Pdf.Functions
{
	/// <summary>
	/// Represents a PDF Type 3 function, also known as stitching function.
	/// </summary>
	/// <remarks>
	/// <b>[NOTE] This class represents a low-level PDF object.
	///   Before using this class, read <a href="PDF_Objects.htm" target="_top">Working with PDF Objects</a>.</b>
	/// </remarks>
	public sealed partial class PdfStitchingFunction : PdfFunction
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo functionsProperty;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo boundsProperty;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo encodeProperty;

		/// <summary>
		/// Registers the entry descriptors and a factory, so a parsed dictionary of this function
		/// type is wrapped as a PdfStitchingFunction.
		/// </summary>
		static PdfStitchingFunction()
		{
			functionsProperty = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898121504), PdfObjectType.Array, 105, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
			boundsProperty = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898124196), PdfObjectType.Array, 105, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
			encodeProperty = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898121343), PdfObjectType.Array, 105, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfStitchingFunction>(dictionary => new PdfStitchingFunction(dictionary)));
		}

		/// <summary>
		/// Wraps an existing dictionary and writes nothing to it. The registered factory uses this,
		/// so loaded documents keep their entries as read.
		/// </summary>
		private PdfStitchingFunction(PdfDictionary dictionary)
			: base(dictionary)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfStitchingFunction" /> class.
		/// </summary>
		public PdfStitchingFunction()
			: this(PdfDictionary.CreateIndirect(0))
		{
			// The function type is written first so the new dictionary is recognised as a
			// stitching function. The required arrays start empty, so ValidateArrays throws until
			// they are filled in.
			SetFunctionType(PdfFunctionType.Stitching);
			Domain = new PdfNumberRangeCollection();
			this.Functions = new FunctionEvaluatorFactory();
			Bounds = new ColorValues();
			Encode = new PdfNumberRangeCollection();
		}

		/// <summary>
		/// Gets the type of PDF function.
		/// </summary>
		public override PdfFunctionType FunctionType
		{
			get
			{
				return PdfFunctionType.Stitching;
			}
		}

		/// <summary>
		/// Gets or sets the collection of 1-input functions used for each subdomain of a Type 3 function.
		/// </summary>
		public IList<PdfFunction> Functions
		{
			set
			{
				var dictionary = this.dictionary;

				var key = functionsProperty;

				// Functions is a required entry, so null is rejected instead of removing it.
				if (value == null)
				{
					throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898121552));
				}
				else
				{
					dictionary.SetEntry(key, FunctionEvaluatorFactory.FromList(value).Array.GetWritable(false));
				}
			}
		}

		/// <summary>
		/// Gets or sets the array of numbers that represent the values or bounds of the input subdomains 
		/// corresponds to the contained functions.
		/// </summary>
		public IList<double> Bounds
		{
			set
			{
				var dictionary = this.dictionary;

				var key = boundsProperty;

				// Bounds is a required entry, so null is rejected instead of removing it.
				if (value == null)
				{
					throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898121547));
				}
				else
				{
					dictionary.SetEntry(key, ColorValues.FromList(value).Array.GetWritable(false));
				}
			}
		}

		/// <summary>
		/// Gets or sets the array of pairs of numbers that represent
		/// the linear mapping of input values into the domains of the contained functions.
		/// </summary>
		public PdfNumberRangeCollection Encode
		{
			set
			{
				var dictionary = this.dictionary;

				var key = encodeProperty;

				// Encode is a required entry, so null is rejected instead of removing it.
				if (value == null)
				{
					throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898121598));
				}
				else
				{
					dictionary.SetEntry(key, value.items.GetWritable(false));
				}
			}
		}

		internal override int GetOutputCount()
		{
			// Uses the Range count when Range is present, otherwise the output count of the first
			// sub-function. With no Range and no functions there is nothing to derive it from, so
			// it throws.
			return Range?.Count ?? (this.Functions.FirstOrDefault() ?? throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898121585))).GetOutputCount();
		}

		/// <summary>
		/// Checks that the arrays agree in size before an evaluator is built. Example: three
		/// functions need a one-entry Domain, two Bounds and three Encode pairs.
		/// </summary>
		internal override void ValidateArrays()
		{
			// Check domain size.
			if (Domain.Count != 1)
			{
				throw new InvalidOperationException(ErrorMessages.FormatIndex(1, Domain.Count));
			}

			var functions = this.Functions;
			var functionCountMinusOne = functions.Count;

			// Check bounds size.
			if (Bounds.Count != functionCountMinusOne - 1)
			{
				throw new InvalidOperationException(ErrorMessages.FormatOffset(functionCountMinusOne - 1, Bounds.Count));
			}

			// Check encode size.
			if (Encode.Count != functionCountMinusOne)
			{
				throw new InvalidOperationException(ErrorMessages.FormatCount(functionCountMinusOne, Encode.Count));
			}

			// Every sub-function must give the same number of outputs as the whole function, so
			// one shared output buffer fits whichever function is picked.
			var rangeCount = GetOutputCount();
			for (int i = 0; i < functions.Count; i++)
			{
				var currRangeCount = functions[i].GetOutputCount();
				// Check range size.
				if (currRangeCount != rangeCount)
				{
					throw new InvalidOperationException(ErrorMessages.FormatPair(rangeCount, currRangeCount));
				}
			}
		}

		private protected override FunctionEvaluator CreateFunctionEvaluator()
		{
			// Validation runs here so malformed arrays fail when the evaluator is created, not in
			// the middle of evaluation.
			ValidateArrays();
			return new StitchingEvaluator(this);
		}

		private sealed partial class StitchingEvaluator : PdfFunction.SingleInputBase
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly FunctionEvaluator[] functionsEvaluators;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfNumberRange[] boundDomains;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly RangeMapping[] encodeRanges;

			/// <summary>
			/// Returns true when evaluation failed, with exception set. Returns false on success.
			/// </summary>
			internal override bool Evaluate(Span<double> inputs, Span<double> outputsBuffer, [NotNullWhen(true)] out Exception? exception)
			{
				if (ValidateSingleInput(inputs, outputsBuffer, out exception))
				{
					return true;
				}

				ref double input = ref inputs[0];

				// Clamping first keeps the input inside the domain, so it falls in one subdomain
				// or on the domain's upper end.
				InputDomain.Clamp(ref input);

				// Each subdomain is searched as a half-open interval [First, Last). An input equal
				// to the domain's upper end matches none, and the negative result then selects the
				// last function. Example: with domain [0, 1] and bounds [0.5], 0.5 goes to the
				// second function, and 1.0 also goes to the last one.
				var funcIndex = ArrayExtensions.BinarySearch<PdfNumberRange, double>(boundDomains, in input, RangeComparer.GetInstance());
				if (funcIndex < 0) funcIndex = boundDomains.Length - 1;

				// The input is rescaled in place from its subdomain to that function's Encode
				// range before it is passed on.
				encodeRanges[funcIndex].Map(ref input);

				if (functionsEvaluators[funcIndex].Evaluate(inputs, outputsBuffer, out exception))
				{
					return true;
				}

				// Cleared on success to satisfy the NotNullWhen(true) contract.
				exception = null;
				return false;
			}
		}

		private sealed class RangeComparer : IStructComparer<PdfNumberRange, double>
		{
			private static RangeComparer? instance;

			/// <summary>
			/// Created lazily. The comparer holds no state, so if concurrent callers create two
			/// instances, both behave the same.
			/// </summary>
			public static RangeComparer GetInstance()
			{
				return instance ?? (instance = new RangeComparer());
			}

			/// <summary>
			/// Returns 1 when the range lies above the key, -1 when the key is at or past Last, and
			/// 0 when the key is within [First, Last).
			/// </summary>
			public int CompareRange(in PdfNumberRange searchOverRange, in double searchKey)
			{
				if (searchOverRange.First > searchKey) return 1;
				if (searchOverRange.Last <= searchKey) return -1;
				return 0;
			}

			int IStructComparer<PdfNumberRange, double>.Compare(in PdfNumberRange searchOverRange, in double searchKey)
			{
				return CompareRange(in searchOverRange, in searchKey);
			}
		}
	}
}
