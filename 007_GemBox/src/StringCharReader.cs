/*
 * Steps through a non-empty string, keeping the current character in the secondary code and its
 * index in the primary code. The constructor loads the first character.
 */
using System;

internal sealed class StringCharReader : DisposableBase
{
    private string _name;

    public StringCharReader(string name)
    {
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException(StringPool.GetString(-1530346406), StringPool.GetString(-1530346354));

        SetSecondaryCode(name[0]);
        _name = name;
    }

    public string GetText()
    {
	    return _name;
    }

    protected override void ReleaseResources()
    {
        _name = null;
    }

    public override bool Advance()
    {
        if (GetSecondaryCode() < 0)
        {
	        return false;
        }

        SetPrimaryCode(GetPrimaryCode() + 1);

        if (GetPrimaryCode() < _name.Length)
        {
            SetSecondaryCode(_name[GetPrimaryCode()]);
            return true;
        }

        // Past the last character the code becomes -1, and later Advance calls return false
        // without moving.
        SetSecondaryCode(-1);
        return false;
    }
}
