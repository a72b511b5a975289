/*
 * Abstract base for objects backed by a PdfDictionary, held in PropertyStore, with this wrapper
 * stored back on it as cfcv. Subclasses supply the format, Initialize and CreateEvaluator. The
 * base writes the format, bounds and optional-bounds entries through bikz and builds the
 * VectorOperation evaluator lazily. It caches the evaluator only when the owning PdfDocument has a
 * renderScope guard, which it then notifies through uga. Callers get the evaluator as an Action,
 * or as a Func that either allocates a new output per call or reuses one buffer; nested bases
 * check input and output counts first.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

internal abstract partial class Colorant : ObjectBase, IFillSettings
{
	/// <summary>
	/// GetEvaluator fills this cache; IFillSettings.SetFill can replace or clear it, and a null
	/// value makes the next GetEvaluator call build a new one.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private VectorOperation evaluator;

	/// <summary>
	/// Read and written only through the IFillSettings members.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DocumentGuard outline;

	public abstract InterpolationKind GetFormat();

	private protected abstract VectorOperation CreateEvaluator();

	internal abstract void Initialize();

	private protected Colorant(PdfDictionary dictionary)
	{
		PropertyStore = dictionary;
		PropertyStore.cfcv = this;
	}

	/// <summary>
	/// Key descriptors passed to bikz: the format is a required number, the bounds a required array
	/// and the optional bounds an optional array.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName formatKey = new VersionedName(StringTable.bvwc(-1061110215), PdfObjectType.Number, 101, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName boundsKey = new VersionedName(StringTable.bvwc(-1061097817), PdfObjectType.Array, 101, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName optionalBoundsKey = new VersionedName(StringTable.bvwc(-1060958172), PdfObjectType.Array, 101, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DocumentGuard OwnerGuard => ((PdfDocument)PropertyStore.cftp?.cfcv)?.renderScope;

	internal sealed override ObjectSource Source => PropertyStore;

	internal sealed override PdfDictionary GetSourceDictionary() => PropertyStore;

	internal static Colorant Create(PdfValue value)
	{
		if (value == null)
			return null;

		PdfDictionary dictionary;
		// A stream contributes its own dictionary; any other kind passes null on to bigq.
		switch (value.GetObjectKind())
		{
			case ValueKind.Dictionary:
				dictionary = (PdfDictionary)value;
				break;
			case ValueKind.Stream:
				dictionary = ((PdfStream)value).GetDictionary();
				break;
			default:
				dictionary = null;
				break;
		}

		return bigq(dictionary);
	}

	private protected void SetFormat(InterpolationKind format)
	{
		// Stores the enum's integer value as a PDF integer.
		PropertyStore.bikz(formatKey, PdfInteger.bqgf((int)format));
	}

	public void SetBounds(PointList bounds)
	{
		if (bounds == null)
			throw new ArgumentNullException(StringTable.bvwc(-1061110268));

		PropertyStore.bikz(boundsKey, bounds.storage.blgy(false));
	}

	public PointList OptionalBounds
	{
		get => GetOptionalBounds();
		// A null value is passed through to bikz unchanged.
		set => PropertyStore.bikz(optionalBoundsKey, value != null ? value.storage.blgy(false) : null);
	}

	/// <summary>
	/// Gives the output length for the delegates below; throws SchemaLink when the optional bounds
	/// entry is absent.
	/// </summary>
	internal virtual int GetLength() => (OptionalBounds ?? throw new SchemaLink(StringTable.bvwc(-1061110241), null, null, null)).Count;

	internal VectorOperation GetEvaluator()
	{
		if (evaluator != null)
			return evaluator;

		VectorOperation created = CreateEvaluator();
		DocumentGuard guard = OwnerGuard;
		// Without a guard nothing is cached, so every call runs CreateEvaluator again.
		if (guard != null)
		{
			evaluator = created;
			guard.uga(this);
		}

		return created;
	}

	public Action<double[], double[]> GetDelegate() => GetEvaluator().Apply;

	/// <summary>
	/// Both wrappers capture the evaluator and GetLength once, at creation. The shared form returns
	/// the same array on every call, so the next call overwrites the previous result. The other
	/// form allocates a fresh array of GetLength elements per call.
	/// </summary>
	public Func<double[], double[]> GetDelegate(bool shared)
	{
		if (!shared)
			return new CopyingEvaluator(this).Evaluate;

		return new SharedEvaluator(this).Evaluate;
	}

	VectorOperation IFillSettings.__n354c89723de3baed12d08357() => evaluator;

	void IFillSettings.SetFill(VectorOperation value) => evaluator = value;

	DocumentGuard IFillSettings.GetOutline() => outline;

	void IFillSettings.SetOutline(DocumentGuard value) => outline = value;

	private protected abstract class BinaryEvaluator : EvaluatorBase2
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected readonly BlendMode3 first;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected readonly BlendMode3 second;

		protected BinaryEvaluator(Colorant owner) : base(owner)
		{
			PointList bounds = owner.bigt();
			first = bounds[0];
			second = bounds[1];
		}

		/// <summary>
		/// Returns true on failure with error set, and false with a null error when the check
		/// passes. This class requires two inputs, EvaluatorBase one, TernaryEvaluator three and
		/// ArrayEvaluator inputs.Length.
		/// </summary>
		protected bool ValidateTwoInputs(Span<double> inputs, Span<double> outputs, [NotNullWhen(true)] out Exception error)
		{
			if (inputs.Length != 2)
			{
				error = new ArgumentException(StringTable.bvwc(-1061110372), StringTable.bvwc(-1060714798));
				return true;
			}

			return ValidateSpan(outputs, out error);
		}
	}

	private sealed class CopyingEvaluator
	{
		private readonly VectorOperation operation;
		private readonly int length;

		public CopyingEvaluator(Colorant owner)
		{
			operation = owner.GetEvaluator();
			length = owner.GetLength();
		}

		public double[] Evaluate(double[] input)
		{
			double[] result = new double[length];
			operation.ApplySpan(input, result);
			return result;
		}
	}

	private protected abstract class EvaluatorBase : EvaluatorBase2
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected readonly BlendMode3 input;

		protected EvaluatorBase(Colorant owner) : base(owner)
		{
			input = owner.bigt()[0];
		}

		protected bool ValidateOneInput(Span<double> inputs, Span<double> outputs, [NotNullWhen(true)] out Exception error)
		{
			if (inputs.Length != 1)
			{
				error = new ArgumentException(StringTable.bvwc(-1061110418), StringTable.bvwc(-1060714798));
				return true;
			}

			return ValidateSpan(outputs, out error);
		}
	}

	private protected abstract class TernaryEvaluator : EvaluatorBase2
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected readonly BlendMode3 first;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected readonly BlendMode3 second;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected readonly BlendMode3 third;

		protected TernaryEvaluator(Colorant owner) : base(owner)
		{
			PointList bounds = owner.bigt();
			first = bounds[0];
			second = bounds[1];
			third = bounds[2];
		}

		protected bool ValidateThreeInputs(Span<double> inputs, Span<double> outputs, [NotNullWhen(true)] out Exception error)
		{
			if (inputs.Length != 3)
			{
				error = new ArgumentException(StringTable.bvwc(-1061110446), StringTable.bvwc(-1060714798));
				return true;
			}

			return ValidateSpan(outputs, out error);
		}
	}

	private sealed class SharedEvaluator
	{
		private readonly VectorOperation operation;
		private readonly double[] buffer;

		public SharedEvaluator(Colorant owner)
		{
			operation = owner.GetEvaluator();
			buffer = new double[owner.GetLength()];
		}

		public double[] Evaluate(double[] input)
		{
			operation.ApplySpan(input, buffer);
			return buffer;
		}
	}

	private protected abstract partial class ArrayEvaluator : EvaluatorBase2
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected readonly int inputCount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected readonly BlendMode3[] inputs;

		protected bool ValidateArrayInputs(Span<double> values, Span<double> outputs, [NotNullWhen(true)] out Exception error)
		{
			if (values.Length != inputs.Length)
			{
				error = new ArgumentException(StringTable.bvwc(-1061110336), StringTable.bvwc(-1060714798));
				return true;
			}

			return ValidateSpan(outputs, out error);
		}
	}

	private protected abstract partial class EvaluatorBase2 : VectorOperation
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected readonly BlendMode3[] expectedInputs;

		/// <summary>
		/// The output span is checked only when expectedInputs is set, and its length must then
		/// equal expectedInputs.Length.
		/// </summary>
		protected bool ValidateSpan(Span<double> outputs, [NotNullWhen(true)] out Exception error)
		{
			if (expectedInputs != null && outputs.Length != expectedInputs.Length)
			{
				error = new ArgumentException(StringTable.bvwc(-1061110122), StringTable.bvwc(-1060917981));
				return true;
			}

			error = null;
			return false;
		}
	}
}
