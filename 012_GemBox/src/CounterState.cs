/// <summary>
/// A mutable pair of an int value and a bool flag, read and written only through its get and set
/// methods.
/// </summary>
internal sealed class CounterState
{
  private int value;
  private bool flag;

  public int GetValue() => this.value;

  public void SetValue(int value) => this.value = value;

  public bool GetFlag() => this.flag;

  public void SetFlag(bool value) => this.flag = value;
}
