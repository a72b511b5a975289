using System;

/// <summary>
/// A colorant built from a PDF dictionary. The static constructor registers its factory with
/// ObjectSource once, before first use. It reports unknown interpolation and throws
/// NotSupportedException from Reject and ResolveUnsupported.
/// </summary>
internal sealed class RegisteredPart : Colorant
{
	static RegisteredPart()
	{
		ObjectSource.Register(PdfObjectFactory.ForDictionary<RegisteredPart>(dictionary => new RegisteredPart(dictionary)));
	}

	private RegisteredPart(PdfDictionary dictionary) : base(dictionary)
	{
	}

	public override InterpolationKind Interpolation => InterpolationKind.Unknown;

	internal override void Reject()
	{
		throw new NotSupportedException();
	}

	private protected override VectorOperation ResolveUnsupported()
	{
		throw new NotSupportedException();
	}
}
