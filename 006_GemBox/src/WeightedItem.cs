/// <summary>
/// A Collection2 of table items that carries a fixed weight and always reports Cluster kind.
/// </summary>
internal sealed class WeightedItem: Collection2<ITableItem>
{
private double weight;
public WeightedItem(
double weight)
{
SetWeight(weight);
}


public double GetWeight()
{
return weight;
}


private void SetWeight(double weight)
{
this.weight=weight;
}


public override MarkerKind Kind()
{
return MarkerKind.Cluster;
}
}
