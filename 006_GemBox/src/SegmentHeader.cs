using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class SegmentHeader {
    private int firstValue;
    private int typeCode;
    private bool flagBit6;
    private bool flagBit4;
    private int secondValue;
    private short[] shortTable;
    private int[] intTable;
    private int countA;
    private int countB;
    public SegmentHeader() {
    }
    public void SetFirstValue(int value) {
        this.firstValue = value;
    }
    public void SetTypeFlags(short value) {
        this.typeCode = value & 63;
        this.flagBit6 = (value & 64) == 64;
        // True only when both the 64 and 16 bits are set. Bit 16 also lies inside the six-bit type
        // code. Example: 0x53 gives type code 19 and both flags set; 0x13 gives type code 19 and
        // neither flag.
        this.flagBit4 = (value & 80) == 80;
    }
    public void SetSecondValue(int value) {
        this.secondValue = value;
    }
    public void SetShortTable(short[] value) {
        this.shortTable = value;
    }
    public void SetIntTable(int[] value) {
        this.intTable = value;
    }
    public int[] GetIntTable() {
        return this.intTable;
    }
    public int GetTypeCode() {
        return this.typeCode;
    }
    public int GetFirstValue() {
        return this.firstValue;
    }
    public bool IsFlagBit6() {
        return this.flagBit6;
    }
    public bool IsFlagBit4Set() {
        return this.flagBit4;
    }
    public int GetSecondValue() {
        return this.secondValue;
    }
    public short[] GetShortTable() {
        return this.shortTable;
    }
    public int GetCountA() {
        return this.countA;
    }
    public void SetCountA(int value) {
        this.countA = value;
    }
    public void SetCountB(int value) {
        this.countB = value;
    }
    public void SetTypeCode(int value) {
        this.typeCode = value;
    }
    public int GetCountB() {
        return this.countB;
    }
}
