/*
 * Holds the point of a WMF META_MOVETO record as two shorts, read and written Y first, then X.
 * When played on a DrawingContext2, it passes the point to the raw path builder and makes it the
 * context's origin.
 */
using System;
using System.Drawing;
using System.IO;
using System.Numerics;
using System.Text;
using External.Wmf;

[WmfRecord(Type = WmfRecordType.META_MOVETO, Size = 5)]
internal sealed class MoveToRecord : WmfRecord2
{
private short _x;
private short _y;
public MoveToRecord()
            {
            }
public short GetX() => _x;
public void SetX(short x) { _x = x; }
public short GetY() => _y;
public void SetY(short y) { _y = y; }
/// <summary>
/// Convert.ToInt16 rounds to the nearest integer, with halves going to even, and throws
/// OverflowException outside -32768..32767.
/// </summary>
public void SetPoint(Vector2 p)
            {
                SetX(Convert.ToInt16(p.X));
                SetY(Convert.ToInt16(p.Y));
            }

public Vector2 GetPoint() => new Vector2(GetX(), GetY());
public override void Read(BinaryReader reader)
{
                // The record stores Y before X; Write keeps that order after the base output.
                SetY(reader.ReadInt16());
                SetX(reader.ReadInt16());
}
public override void Write(BinaryWriter writer)
            {
                base.Write(writer);
                writer.Write((short)GetY());
                writer.Write((short)GetX());
            }
protected override void AppendDescription(StringBuilder sb)
        {
            base.AppendDescription(sb);
            sb.Append("X = " + GetX().ToString());
            sb.Append("Y = " + GetY().ToString());
        }
public override void __nea8dcac322bcebc51ac1b747(DrawingContext2 r)
{
                Vector2 p = new Vector2(GetX(), GetY());
                r.GetPathBuilderRaw().__nb6828f4e9d8819b461cbab4f(p, false, false);
                r.SetOrigin(p);
            }
}
