/*
 * Wrapper over an IShapeFormat whose accessor names do not match what they forward to, e.g.
 * GetWidth reads GetRotation and GetHidden reads GetWrapText, so check the format member before
 * changing one. Double setters pass values through NumericLiteral.Validate first. The static
 * Assign overloads copy a source's reflection state onto a target, translating it when their
 * anchors differ and resetting it to GraphicsState.wnb for a null source.
 */
using System;
using System.Diagnostics;

internal sealed class StyleWrapper
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IShapeFormat format;

	internal StyleWrapper(IShapeFormat format)
	{
		this.format = format;
	}

	public bool GetEnabled()
	{
		return format.GetSoftEdge();
	}

	public void SetEnabled(bool value)
	{
		format.SetSoftEdge(value);
	}

	public bool GetVisible()
	{
		return format.GetBevel();
	}

	public void SetVisible(bool value)
	{
		format.SetBevel(value);
	}

	public bool GetLocked()
	{
		return format.GetCompound();
	}

	public void SetLocked(bool value)
	{
		format.SetCompound(value);
	}

	public ShapeBounds2 Brush => format.Bounds;

	public CellReference2 GetPoint(out double value)
	{
		return format.TryGetScale(out value);
	}

	public void SetPoint(CellReference2 reference, double value)
	{
		IShapeFormat target = format;
		// A null reference throws before anything is written to the format.
		if (reference == null)
		{
			throw new ArgumentNullException(StringTable.GetLabel(-535442175));
		}
		// The reference is resolved against this format's own anchor before the value is stored.
		dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd anchor = reference.chel(format.__nd4841bba5957b4fc0acf4f4f());
		target.__n5c20d9447d6afce0d6e1d5b4(anchor, NumericLiteral.Validate(value));
	}

	public double GetWidth()
	{
		return format.GetRotation();
	}

	public void SetWidth(double value)
	{
		format.SetRotation(NumericLiteral.Validate(value));
	}

	public double GetHeight()
	{
		return format.GetOffsetX();
	}

	public void SetHeight(double value)
	{
		format.__nf74289ffb4ef7a11ceef5320(NumericLiteral.Validate(value));
	}

	public double GetOpacity()
	{
		return format.GetOffsetY();
	}

	public void SetOpacity(double value)
	{
		format.SetOffsetY(NumericLiteral.Validate(value));
	}

	public double GetRotation()
	{
		return format.GetInsetLeft();
	}

	public void SetRotation(double value)
	{
		format.SetInsetLeft(NumericLiteral.Validate(value));
	}

	public double GetScale()
	{
		return format.GetInsetTop();
	}

	public void SetScale(double value)
	{
		format.SetInsetTop(NumericLiteral.Validate(value));
	}

	public bool GetHidden()
	{
		return format.GetWrapText();
	}

	public void SetHidden(bool value)
	{
		format.SetWrapText(value);
	}

	internal static void Assign(IShapeFormat target, IShapeFormat source)
	{
		GraphicsState state;
		if (source != null)
		{
			dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd targetAnchor = target.__nd4841bba5957b4fc0acf4f4f();
			dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd sourceAnchor = source.__nd4841bba5957b4fc0acf4f4f();
			// Reference comparison: distinct anchor objects get the source colour state translated
			// via targetAnchor.czyw(sourceAnchor); the same object goes through EntryApplier.aafp.
			if (!ReferenceEquals(targetAnchor, sourceAnchor))
			{
				state = source.GetColor().cmuo().Transform(targetAnchor.czyw(sourceAnchor));
			}
			else
			{
				state = EntryApplier.aafp(source);
			}
		}
		else
		{
			state = GraphicsState.wnb;
		}
		target.SetReflection(state);
	}

	internal static void Assign(IShapeFormat target, StyleWrapper source)
	{
		// A null wrapper forwards a null format, so the target is reset to GraphicsState.wnb.
		Assign(target, source?.format);
	}
}
