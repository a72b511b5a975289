/*
 * Models a PDF exponential interpolation function as a wrapper over its PDF dictionary, with the
 * C0, C1 and N entries read and written there. When compiled, CreateEvaluator first checks that
 * the C0 and C1 lengths agree with Range. It then picks an evaluator by N: a constant one for 0,
 * dedicated linear, square and cube ones for 1 to 3, and Math.Pow for any other exponent. The
 * interpolating evaluators share InterpolationBase, whose readonly fields are set when built, and
 * differ only in how they map the input d.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Functions
{
	public sealed partial class PdfExponentialInterpolationFunction : PdfFunction
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo C0Entry = new("C0", PdfObjectType.Array, 104, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo C1Entry = new("C1", PdfObjectType.Array, 104, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo NEntry = new("N", PdfObjectType.Number, 104, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

		static PdfExponentialInterpolationFunction()
		{
			// Registers a factory so that a dictionary recognized as this function type is wrapped
			// through the private constructor; a static constructor runs once, before the type is
			// first used.
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfExponentialInterpolationFunction>(static dictionary => new PdfExponentialInterpolationFunction(dictionary)));
		}

		private PdfExponentialInterpolationFunction(PdfDictionary dictionary)
			: base(dictionary)
		{
		}

		public PdfExponentialInterpolationFunction()
			: this(PdfDictionary.CreateIndirect(0))
		{
			// The new dictionary starts empty, so the required FunctionType and Domain entries are
			// written here; Domain begins as an empty collection for the caller to fill.
			this.SetFunctionType(PdfFunctionType.ExponentialInterpolation);
			this.Domain = new PdfNumberRangeCollection();
		}

		public override PdfFunctionType FunctionType => PdfFunctionType.ExponentialInterpolation;

		public IList<double>? C0
		{
			set => this.DictionaryItems.SetEntry(C0Entry, ColorValues.Create(value)?.Items.GetWritable(false));
		}

		public IList<double>? C1
		{
			set => this.DictionaryItems.SetEntry(C1Entry, ColorValues.Create(value)?.Items.GetWritable(false));
		}

		public double N
		{
			// N is a required entry, and the cast expects it to be present and numeric.
			get => ((PdfNumber)this.DictionaryItems.GetEntry(NEntry)).Value;
			set => this.DictionaryItems.SetEntry(NEntry, PdfNumber.Create(value));
		}

		/// <summary>
		/// Output count comes from Range, else C0, else C1, else 1; for example, no Range and a
		/// three-item C0 gives 3.
		/// </summary>
		internal override int GetOutputCount() => this.Range?.Count ?? this.C0?.Count ?? this.C1?.Count ?? 1;

		internal override void ValidateArrays()
		{
			var C0 = this.C0;
			var C1 = this.C1;

			// Without Range there is nothing to compare C0 and C1 against, so any lengths pass.
			if (this.Range is not { } range)
				return;

			if (C0 is not null && C0.Count != range.Count)
				throw new InvalidOperationException(ErrorMessages.FormatLength(range.Count, C0.Count));

			if (C1 is not null && C1.Count != range.Count)
				throw new InvalidOperationException(ErrorMessages.FormatPosition(range.Count, C1.Count));
		}

		private protected override FunctionEvaluator CreateEvaluator()
		{
			// Validation runs before an evaluator is chosen, so mismatched arrays fail when
			// compiling rather than on each evaluation.
			this.ValidateArrays();

			// N is compared exactly: 2 selects QuadraticInterpolation, while 2.5 falls to
			// PowerInterpolation, which calls Math.Pow(d, Exponent).
			return this.N switch
			{
				0 => new ConstantInterpolation(this),
				1 => new LinearInterpolation(this),
				2 => new QuadraticInterpolation(this),
				3 => new CubicInterpolation(this),
				_ => new PowerInterpolation(this),
			};
		}

		private sealed class CubicInterpolation : InterpolationBase
		{
			public CubicInterpolation(PdfExponentialInterpolationFunction function) : base(function)
			{
			}

			protected override double Evaluate(double d) => d * d * d;
		}

		private sealed class PowerInterpolation : InterpolationBase
		{
			public PowerInterpolation(PdfExponentialInterpolationFunction function) : base(function)
			{
			}

			protected override double Evaluate(double d) => Math.Pow(d, this.Exponent);
		}

		private sealed class LinearInterpolation : InterpolationBase
		{
			public LinearInterpolation(PdfExponentialInterpolationFunction function) : base(function)
			{
			}

			protected override double Evaluate(double d) => d;
		}

		private sealed class QuadraticInterpolation : InterpolationBase
		{
			public QuadraticInterpolation(PdfExponentialInterpolationFunction function) : base(function)
			{
			}

			protected override double Evaluate(double d) => d * d;
		}

		private sealed partial class ConstantInterpolation : SingleInputBase
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly double[] CachedValues;

			/// <summary>
			/// Returns true with error set when the argument or result length is wrong; otherwise
			/// it copies the precomputed outputs, whatever the input value, and returns false with
			/// a null error.
			/// </summary>
			internal override bool TryEvaluate(Span<double> argument, Span<double> result, [NotNullWhen(true)] out Exception? error)
			{
				if (this.ValidateSingleInput(argument, result, out error))
					return true;

				this.CachedValues.CopyTo(result);
				error = null;
				return false;
			}
		}

		private abstract partial class InterpolationBase : SingleInputBase
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			protected readonly IList<double>? C0Values;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			protected readonly IList<double>? C1Values;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			protected readonly double Exponent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			protected readonly int OutputCount;

			/// <summary>
			/// Maps the single input to the interpolation weight; subclasses supply d, d*d, d*d*d
			/// or Math.Pow(d, Exponent).
			/// </summary>
			protected abstract double Evaluate(double d);

			private bool ValidateOutput(Span<double> argument, Span<double> result, [NotNullWhen(true)] out Exception? error)
			{
				// Result length is checked against OutputCount before the argument and Range
				// checks, so a wrong result size reports this error first.
				if (result.Length != this.OutputCount)
				{
					error = new ArgumentException($"{PdfResourceStrings.GetString(1898123453)}{this.OutputCount}{PdfResourceStrings.GetString(1898442050)}", nameof(result));
					return true;
				}

				return this.ValidateSingleInput(argument, result, out error);
			}
		}
	}
}
