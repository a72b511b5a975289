/*
 * A mutable record of six short values and one flag, all starting at zero and false. The values
 * have public getters, while every setter and both flag accessors are internal.
 */
#nullable restore

internal sealed class ShortValueSet : IContractObject
{
    #region Fields

    /// <summary>
    /// The six values are independent: no setter checks or changes another field.
    /// </summary>
    private short value1;
    private short value2;
    private short value3;
    private short value4;
    private short value5;
    private short value6;
    /// <summary>
    /// The flag is kept apart from the six values and is read and written only through GetFlag and
    /// SetFlag.
    /// </summary>
    private bool flag;

    #endregion

    #region Methods

    public short GetValue1()
    {
        return this.value1;
    }

    /// <summary>
    /// Stores the value as given, with no range check beyond what short itself allows.
    /// </summary>
    internal void SetValue1(short value)
    {
        this.value1 = value;
    }

    public short GetValue2()
    {
        return this.value2;
    }

    internal void SetValue2(short value)
    {
        this.value2 = value;
    }

    public short GetValue3()
    {
        return this.value3;
    }

    internal void SetValue3(short value)
    {
        this.value3 = value;
    }

    public short GetValue4()
    {
        return this.value4;
    }

    internal void SetValue4(short value)
    {
        this.value4 = value;
    }

    public short GetValue5()
    {
        return this.value5;
    }

    internal void SetValue5(short value)
    {
        this.value5 = value;
    }

    public short GetValue6()
    {
        return this.value6;
    }

    internal void SetValue6(short value)
    {
        this.value6 = value;
    }

    internal bool GetFlag()
    {
        return this.flag;
    }

    internal void SetFlag(bool value)
    {
        this.flag = value;
    }

    #endregion
}
