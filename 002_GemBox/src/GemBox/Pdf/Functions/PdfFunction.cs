/*
 * Base for PDF function wrappers: each wraps a PDF dictionary holding FunctionType, Domain and an
 * optional Range, and turns it into a FunctionEvaluator through the subclass's CreateEvaluator.
 * GetOrCreateCompiled keeps that evaluator in compiledFunction only when the function sits inside
 * a document that has a function cache, and then registers itself with that cache. The public
 * Compile overloads wrap the evaluator as delegates that either fill caller arrays, allocate a new
 * result each call, or reuse one result array. Nested evaluator bases validate argument and result
 * lengths by input count, reporting a failure as a true return with an exception rather than by
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Functions
{
	public abstract partial class PdfFunction : PdfObject, IStyleHolder
	{
		/// <summary>
		/// Evaluator kept once compiled; it is also read and replaced through the IStyleHolder
		/// members.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private FunctionEvaluator? compiledFunction;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private FunctionCache? functionSignature;

		public abstract PdfFunctionType FunctionType { get; }

		private protected abstract FunctionEvaluator CreateEvaluator();

		internal abstract void ValidateArrays();

		private protected PdfFunction(PdfDictionary dictionary)
		{
			this.DictionaryItems = dictionary;
			// State links the dictionary to its wrapper; DocumentCache reads the same property on
			// the containing dictionary, expecting the document there.
			this.DictionaryItems.State = this;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo FunctionTypeEntry = new("FunctionType", PdfObjectType.Number, 101, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo DomainEntry = new("Domain", PdfObjectType.Array, 101, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo RangeEntry = new("Range", PdfObjectType.Array, 101, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		/// <summary>
		/// Null when the dictionary has no containing dictionary or when that dictionary's State is
		/// null.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private FunctionCache? DocumentCache => ((PdfDocument?)this.DictionaryItems.ContainingDictionary?.State)?.FunctionCache;

		internal sealed override PdfBasicCollection Source => this.DictionaryItems;

		internal sealed override PdfDictionary GetDictionary() => this.DictionaryItems;

		/// <summary>
		/// A null value returns null at once; a dictionary is used directly and a stream
		/// contributes its dictionary, while any other object type passes null on to
		/// CreateFromDictionary.
		/// </summary>
		internal static PdfFunction? CreateFunction(PdfBasicObject? value)
		{
			if (value == null)
				return null;

			PdfDictionary? dictionary;
			switch (value.ObjectType)
			{
				case PdfBasicObjectType.Dictionary:
					dictionary = (PdfDictionary)value;
					break;
				case PdfBasicObjectType.Stream:
					dictionary = ((PdfStream)value).Dictionary;
					break;
				default:
					dictionary = null;
					break;
			}

			return CreateFromDictionary(dictionary);
		}

		private protected void SetFunctionType(PdfFunctionType functionType) => this.DictionaryItems.SetEntry(FunctionTypeEntry, PdfInteger.Create((int) functionType));

		/// <summary>
		/// Domain is required, so a null value is rejected with ArgumentNullException.
		/// </summary>
		public PdfNumberRangeCollection Domain { set => this.DictionaryItems.SetEntry(DomainEntry, (value ?? throw new ArgumentNullException(nameof(value))).items.GetWritable(false)); }
		
		public PdfNumberRangeCollection? Range { set => this.DictionaryItems.SetEntry(RangeEntry, value?.items.GetWritable(false)); }

		/// <summary>
		/// The base output count needs Range; the exponential function overrides this with
		/// fallbacks to C0, C1 and 1.
		/// </summary>
		internal virtual int GetOutputCount() => (this.Range ?? throw new InvalidPdfDictionaryEntryException("Invalid `Domain` dictionary entry.", null, null, null)).Count;

		internal FunctionEvaluator GetOrCreateCompiled()
		{
			if (this.compiledFunction is { } function)
				return function;

			function = this.CreateEvaluator();

			// Without a document cache the new evaluator is returned but not stored, so each call
			// outside a document builds a fresh one; inside a document it is stored and the
			// function is added to the cache.
			if (this.DocumentCache is { } cache)
			{
				this.compiledFunction = function;
				cache.Add(this);
			}

			return function;
		}

		/// <summary>
		/// Compiles and returns a <see cref="PdfFunction"/> as a <see cref="Action{T1, T2}"/> delegate
		/// without heap allocations for its result.
		/// </summary>
		/// <returns>The function represented as a .NET function delegate.</returns>
		public Action<double[], double[]> Compile() => this.GetOrCreateCompiled().Invoke;

		/// <summary>
		/// Compiles and returns a <see cref="PdfFunction"/> as a <see cref="Func{T, TResult}"/> delegate,
		/// using the output caching method as specified by the <paramref name="cacheOutput"/> parameter.
		/// </summary>
		/// <returns>The function represented as a .NET function delegate.</returns>
		public Func<double[], double[]> Compile(bool cacheOutput) => cacheOutput ? new CachedEvaluator(this).Invoke : new UncachedEvaluator(this).Invoke;

		/// <summary>
		/// Explicit IStyleHolder members expose compiledFunction as the stroke slot and
		/// functionSignature as the fill slot, so code holding the function through that interface
		/// can read or replace them.
		/// </summary>
		FunctionEvaluator? IStyleHolder.GetStroke() => this.compiledFunction;

		void IStyleHolder.SetStroke(FunctionEvaluator? evaluator) => this.compiledFunction = evaluator;

		FunctionCache? IStyleHolder.GetFill() => this.functionSignature;

		void IStyleHolder.SetFill(FunctionCache? cache) => this.functionSignature = cache;

		/// <summary>
		/// Allocates a new result array on every call, sized once from GetOutputCount, so callers
		/// may keep each result.
		/// </summary>
		private sealed class UncachedEvaluator
		{
			private readonly FunctionEvaluator function;
			private readonly int resultSize;

			public UncachedEvaluator(PdfFunction function)
			{
				this.function = function.GetOrCreateCompiled();
				this.resultSize = function.GetOutputCount();
			}

			public double[] Invoke(double[] arguments)
			{
				var result = new double[this.resultSize];
				this.function.Evaluate(arguments, result);
				return result;
			}
		}

		/// <summary>
		/// Returns the same array from every call, overwriting it, so a caller that keeps a result
		/// must copy it before the next call.
		/// </summary>
		private sealed class CachedEvaluator
		{
			private readonly FunctionEvaluator function;
			private readonly double[] CachedResult;

			public CachedEvaluator(PdfFunction function)
			{
				this.function = function.GetOrCreateCompiled();
				this.CachedResult = new double[function.GetOutputCount()];
			}

			public double[] Invoke(double[] argument)
			{
				this.function.Evaluate(argument, this.CachedResult);
				return this.CachedResult;
			}
		}

		private protected abstract class TripleInputBase : RangeCheckedBase
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			protected readonly PdfNumberRange FirstDomain;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			protected readonly PdfNumberRange SecondDomain;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			protected readonly PdfNumberRange ThirdDomain;

			protected TripleInputBase(PdfFunction function) : base(function)
			{
				// Reads the first three Domain ranges once, so evaluation need not go back to the
				// dictionary.
				var domain = function.Domain;
				this.FirstDomain = domain[0];
				this.SecondDomain = domain[1];
				this.ThirdDomain = domain[2];
			}

			/// <summary>
			/// Returns true with error when argument does not hold exactly three values or result
			/// fails the Range check; otherwise it returns false with a null error.
			/// </summary>
			protected bool ValidateThreeInputs(Span<double> argument, Span<double> result, [NotNullWhen(true)] out Exception? error)
			{
				if (argument.Length != 3)
				{
					error = new ArgumentException($"Invalid `{nameof(argument)}` length passed to compiled function, must be 3.", nameof(argument));
					return true;
				}

				return this.ValidateRanges(result, out error);
			}
		}

		private protected abstract class SingleInputBase : RangeCheckedBase
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			protected readonly PdfNumberRange InputDomain;

			protected SingleInputBase(PdfFunction function) : base(function)
			{
				// Only the first Domain range is kept, matching the single input.
				this.InputDomain = function.Domain[0];
			}

			protected bool ValidateSingleInput(Span<double> argument, Span<double> result, [NotNullWhen(true)] out Exception? error)
			{
				if (argument.Length != 1)
				{
					error = new ArgumentException($"Invalid `{nameof(argument)}` length passed to compiled function, must be 1.", nameof(argument));
					return true;
				}

				return this.ValidateRanges(result, out error);
			}
		}

		private protected abstract partial class RangeCheckedBase : FunctionEvaluator
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			protected readonly PdfNumberRange[]? Ranges;

			/// <summary>
			/// Result length is checked only when Ranges is set: for example, two ranges and a
			/// result of length 3 fail, while with no Ranges any length passes here.
			/// </summary>
			protected bool ValidateRanges(Span<double> result, [NotNullWhen(true)] out Exception? error)
			{
				if (this.Ranges is { } ranges && result.Length != ranges.Length)
				{
					error = new ArgumentException($"Invalid `{nameof(result)}` length passed to compiled function, must match the length of the `Range` entry in the function.", nameof(result));
					return true;
				}

				error = null;
				return false;
			}
		}

		private protected abstract class DoubleInputBase : RangeCheckedBase
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			protected readonly PdfNumberRange FirstDomain;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			protected readonly PdfNumberRange SecondDomain;

			protected DoubleInputBase(PdfFunction function) : base(function)
			{
				// Reads the first two Domain ranges once, for the two inputs.
				var domain = function.Domain;
				this.FirstDomain = domain[0];
				this.SecondDomain = domain[1];
			}

			protected bool ValidateTwoInputs(Span<double> argument, Span<double> result, [NotNullWhen(true)] out Exception? error)
			{
				if (argument.Length != 2)
				{
					error = new ArgumentException($"Invalid `{nameof(argument)}` length passed to compiled function, must be 2.", nameof(argument));
					return true;
				}

				return this.ValidateRanges(result, out error);
			}
		}

		private protected abstract partial class MultiOutputBase : RangeCheckedBase
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			protected readonly int OutputCount;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			protected readonly PdfNumberRange[] OutputRanges;

			/// <summary>
			/// Argument length is compared with OutputRanges.Length; a mismatch returns true with
			/// error, and otherwise the Range check on result decides.
			/// </summary>
			protected bool ValidateMultiInput(Span<double> argument, Span<double> result, [NotNullWhen(true)] out Exception? error)
			{
				if (argument.Length != this.OutputRanges.Length)
				{
					error = new ArgumentException($"Invalid `{nameof(argument)}` length passed to compiled function, must match the length of the `Domain` entry in the function.", nameof(argument));
					return true;
				}

				return this.ValidateRanges(result, out error);
			}
		}
	}
}
