
internal interface IRangeProvider
{
    Expression GetRange();
}
