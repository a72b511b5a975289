using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;


internal sealed class AxisOptions : PageSetupOptions
{
  private int? minValue;
  private int? maxValue;
  private int? stepValue;
  private bool? enabled;
  private string label;
  private bool? visible;

  public AxisOptions()
  {
  }

  public int? GetMinValue() => this.minValue;

  public void SetMinValue(int? value) => this.minValue = value;

  public int? GetMaxValue() => this.maxValue;

  public void SetMaxValue(int? value) => this.maxValue = value;

  public int? GetStepValue() => this.stepValue;

  public void SetStepValue(int? value) => this.stepValue = value;

  public bool? GetEnabled() => this.enabled;

  public void SetEnabled(bool? value) => this.enabled = value;

  public string GetLabel() => this.label;

  public void SetLabel(string value) => this.label = value;

  public bool? GetVisible() => this.visible;

  public void SetVisible(bool? value) => this.visible = value;

  /// <summary>
  /// This reports default whatever values have been set.
  /// </summary>
  public override bool IsDefault() => true;
}
