/// <summary>
/// A chart component holding a label set at construction, a weight that starts at 0 and a Shape
/// style that starts null. GetNode casts ccsc() to dqq.
/// </summary>
internal sealed class LabeledValue : ChartComponent
{
  private string label;
  private double weight;
  private Shape style;

  public LabeledValue(string label) => this.SetLabel(label);

  public dqq GetNode() => (dqq) this.ccsc();

  public string GetLabel() => this.label;

  public void SetLabel(string value) => this.label = value;

  public double GetWeight() => this.weight;

  public void SetWeight(double value) => this.weight = value;

  public Shape Style
  {
    get => this.style;
    set => this.style = value;
  }
}
