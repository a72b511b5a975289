internal class CurveBase2
{
    public CurveBase2() { }

    public virtual double GetValueAt(int index)
    {
        return 0d;
    }
}
