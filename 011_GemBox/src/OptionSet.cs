/*
 * A plain bag of optional settings with one getter and setter per field and no validation or
 * defaults. Nullable numbers and flags, together with null strings and lists, mean "not set",
 * because the constructor assigns nothing. Callers fill in only the values they need and read them
 * back unchanged. Setters store list references as given, so later changes to a list are seen by
 * every holder of that reference.
 */
using System.Collections.Generic;

internal sealed class OptionSet
{
    /// <summary>
    /// Starts as the default value of OptionTarget until SetTarget is called.
    /// </summary>
    private OptionTarget target;
    private string text1;
    private string text2;
    private string text3;
    /// <summary>
    /// The int? fields start as null, which lets a reader tell a value that was never set apart
    /// from an explicit zero.
    /// </summary>
    private int? number1;
    private int? number2;
    private int? number3;
    private string text4;
    private int? number4;
    private int? number5;
    private int? number6;
    private int? number7;
    private int? number8;
    private int? number9;
    private int? number10;
    /// <summary>
    /// The bool? flags have three states, null, true and false, so an unset flag is not the same as
    /// false.
    /// </summary>
    private bool? flag1;
    /// <summary>
    /// The list fields hold whatever reference the setter was given. Nothing is copied or checked
    /// for null.
    /// </summary>
    private IList<object> objects1;
    private IList<string> names1;
    private bool? flag2;
    private int? number11;
    private bool? flag3;
    private string text5;
    private IList<object> objects2;
    private bool? flag4;
    private string text6;
    private string text7;
    private int? number12;
    /// <summary>
    /// Leaves every field at its default. Numbers, flags, strings and lists are null, and the
    /// target keeps its type's default.
    /// </summary>
    public OptionSet()
    {
    }
    public string GetText1()
    {
        return text1;
    }
    public void SetText1(string value)
    {
        text1 = value;
    }
    public string GetText2()
    {
        return text2;
    }
    public void SetText2(string value)
    {
        text2 = value;
    }
    public string GetText3()
    {
        return text3;
    }
    public void SetText3(string value)
    {
        text3 = value;
    }
    public int? GetNumber1()
    {
        return number1;
    }
    public void SetNumber1(int? value)
    {
        number1 = value;
    }
    public int? GetNumber2()
    {
        return number2;
    }
    public void SetNumber2(int? value)
    {
        number2 = value;
    }
    public int? GetNumber3()
    {
        return number3;
    }
    public void SetNumber3(int? value)
    {
        number3 = value;
    }
    public string GetText4()
    {
        return text4;
    }
    public void SetText4(string value)
    {
        text4 = value;
    }
    public int? GetNumber4()
    {
        return number4;
    }
    public void SetNumber4(int? value)
    {
        number4 = value;
    }
    public int? GetNumber5()
    {
        return number5;
    }
    public void SetNumber5(int? value)
    {
        number5 = value;
    }
    public int? GetNumber6()
    {
        return number6;
    }
    public void SetNumber6(int? value)
    {
        number6 = value;
    }
    public int? GetNumber7()
    {
        return number7;
    }
    public void SetNumber7(int? value)
    {
        number7 = value;
    }
    public int? GetNumber8()
    {
        return number8;
    }
    public void SetNumber8(int? value)
    {
        number8 = value;
    }
    public int? GetNumber9()
    {
        return number9;
    }
    public void SetNumber9(int? value)
    {
        number9 = value;
    }
    public int? GetNumber10()
    {
        return number10;
    }
    public void SetNumber10(int? value)
    {
        number10 = value;
    }
    public bool? GetFlag1()
    {
        return flag1;
    }
    public void SetFlag1(bool? value)
    {
        flag1 = value;
    }
    /// <summary>
    /// Returns the stored list itself, so adding to it changes this OptionSet too.
    /// </summary>
    public IList<object> GetObjects1()
    {
        return objects1;
    }
    public void SetObjects1(IList<object> value)
    {
        objects1 = value;
    }
    public IList<string> GetNames1()
    {
        return names1;
    }
    public void SetNames1(IList<string> value)
    {
        names1 = value;
    }
    public bool? GetFlag2()
    {
        return flag2;
    }
    public void SetFlag2(bool? value)
    {
        flag2 = value;
    }
    public int? GetNumber11()
    {
        return number11;
    }
    public void SetNumber11(int? value)
    {
        number11 = value;
    }
    public bool? GetFlag3()
    {
        return flag3;
    }
    public void SetFlag3(bool? value)
    {
        flag3 = value;
    }
    public string GetText5()
    {
        return text5;
    }
    public void SetText5(string value)
    {
        text5 = value;
    }
    public IList<object> GetObjects2()
    {
        return objects2;
    }
    public void SetObjects2(IList<object> value)
    {
        objects2 = value;
    }
    public bool? GetFlag4()
    {
        return flag4;
    }
    public void SetFlag4(bool? value)
    {
        flag4 = value;
    }
    /// <summary>
    /// Target is the one field that is not nullable, so it always has a value, even before
    /// SetTarget is called.
    /// </summary>
    public OptionTarget GetTarget()
    {
        return target;
    }
    public void SetTarget(OptionTarget value)
    {
        target = value;
    }
    public string GetText6()
    {
        return text6;
    }
    public void SetText6(string value)
    {
        text6 = value;
    }
    public string GetText7()
    {
        return text7;
    }
    public void SetText7(string value)
    {
        text7 = value;
    }
    public int? GetNumber12()
    {
        return number12;
    }
    public void SetNumber12(int? value)
    {
        number12 = value;
    }
}
