/*
 * Defines a radio-button form control. The static constructor registers a factory with
 * TypeRegistry so instances can be built from an ObjectFactoryContext. Its flags live in one
 * ControlState value, which is read through caht and written back through cahu. ahbh tests a
 * single flag, and ahbi returns the state with one flag set or cleared.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal sealed class RadioButtonControl : RadioControlBase
{
	static RadioButtonControl()
	{
		TypeRegistry.bajy(TypeHelper.bpto<RadioButtonControl>(new Func<ObjectFactoryContext, RadioButtonControl>(context => new RadioButtonControl(context))));
	}

	internal RadioButtonControl(ObjectFactoryContext context)
		: base(context)
	{
	}

	internal static RadioButtonControl Create(AnnotationInit init)
	{
		RadioButtonControl control = new RadioButtonControl(ObjectFactoryContext.brsl());
		control.__n5c878553982daa8accda9525(init);
		return control;
	}

	/// <summary>
	/// The base initialization runs first, and then the Radio and NoToggleToOff flags are set on
	/// top of whatever state it produced.
	/// </summary>
	private protected override void __n5c878553982daa8accda9525(AnnotationInit init)
	{
		base.__n5c878553982daa8accda9525(init);
		this.cahu(ControlState.ahbi(this.caht(), ControlFlag.Radio, true));
		this.SetNoToggleToOff(true);
	}

	public override ControlKind GetControlKind()
	{
		return ControlKind.RadioButton;
	}

	public string GroupName
	{
		get
		{
			return this.amng()?.ToString();
		}
		[param: DisallowNull]
		set
		{
			// A null or empty name throws. A name equal to the current one skips the write.
			if (string.IsNullOrEmpty(value))
				throw new ArgumentException(StringDecoder.bfzi(-757201570));

			if (value != this.GroupName)
				this.amnh(ValueConverter.bqub(value));
		}
	}

	public bool GetRadiosInUnison()
	{
		return ControlState.ahbh(this.caht(), ControlFlag.RadiosInUnison);
	}

	public void SetRadiosInUnison(bool value)
	{
		if (this.GetRadiosInUnison() != value)
		{
			this.cahu(ControlState.ahbi(this.caht(), ControlFlag.RadiosInUnison, value));
			// The current amng value is passed back through amnk after the flag change, and only
			// when the flag actually changed.
			this.amnk(this.amng());
		}
	}

	private protected override bool IsSingleSelect()
	{
		// Selection is single unless radios are in unison.
		return !this.GetRadiosInUnison();
	}

	internal bool GetNoToggleToOff()
	{
		return ControlState.ahbh(this.caht(), ControlFlag.NoToggleToOff);
	}

	internal void SetNoToggleToOff(bool value)
	{
		this.cahu(ControlState.ahbi(this.caht(), ControlFlag.NoToggleToOff, value));
	}

	private protected override bool CanDeselect(bool value)
	{
		// With NoToggleToOff set, a false value returns true at once and base is not consulted.
		// Every other case is left to the base class.
		if (this.GetNoToggleToOff() && !value)
			return true;

		return base.CanDeselect(value);
	}

	internal override AnnotationCopy CloneControl(AnnotationInit init)
	{
		return Create(init);
	}
}
