using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface IIntegerBuffer
    {
        int GetThirdCount();
        int GetFourthCount();
        int GetSeventhCount();
        int GetEighthCount();
        int GetNinthCount();
        int GetTenthCount();
        int GetCountBefore(int index);
        int GetCountAfter(int index);
        int GetCountAbove(int index);
        int GetCountBelow(int index);
        int GetCountAt(int index);
        int GetCountFrom(int index);
        int GetCountRange(int start, int end, int step);
        int GetCountSpan(int start, int end, int step);
        int GetCountBetween(int start, int end);
        int GetCountScale(int value, int scale);
        void SetCountPair(int first, int second);
        void ResetCounts();
        ElementState GetCountState(ElementState state);
        int GetCountMin(int first, int second);
        int GetCountMax(int first, int second);
        int GetCountStart(int index);
        int GetCountEnd(int index);
        ElementState GetTotal(ElementState state);
        int GetTotal();
        ColorSpace GetColorSpace(int first, int second);
    }
}
