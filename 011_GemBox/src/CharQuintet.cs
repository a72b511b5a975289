using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

class CharQuintet {
    char first;
    char second;
    char third;
    char fourth;
    char fifth;
    public CharQuintet(char unicodeKey, char scaleX, char scaleY, char offsetX, char offsetY)
    {
        SetFirstChar(unicodeKey);
        SetSecondChar(scaleX);
        SetThirdChar(scaleY);
        SetFourthChar(offsetX);
        SetFifthChar(offsetY);
    }
    public char GetFirstChar()
    {
        return first;
    }
    public void SetFirstChar(char value)
    {
        first = value;
    }
    public char GetSecondChar()
    {
        return second;
    }
    public void SetSecondChar(char value)
    {
        second = value;
    }
    public char GetThirdChar()
    {
        return third;
    }
    public void SetThirdChar(char value)
    {
        third = value;
    }
    public char GetFourthChar()
    {
        return fourth;
    }
    public void SetFourthChar(char value)
    {
        fourth = value;
    }
    public char GetFifthChar()
    {
        return fifth;
    }
    public void SetFifthChar(char value)
    {
        fifth = value;
    }
}
