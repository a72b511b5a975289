/*
 * Fills ranges of rows for an unmanaged element type. The context kept here is what
 * TryGetSourceItem reads, and both job structs take a range through jfu: one fills a fixed slice
 * of each row with one value, and the other hands the range to crhc.
 */
using System.Security;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Buffers;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Charts;
using System.Runtime;
using GemBox.Spreadsheet.DrawingCore;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using static System.Math;
using static System.Linq.Enumerable;
using static System.BitConverter;
using static System.Linq.Expressions.Expression;
using static GemBox.Spreadsheet.FormulaHelperMethods;
using sy = System;
using bp = GemBox.Spreadsheet.FormulaHelperMethods;
internal sealed partial class FillSystem<T0>:ta<T0>where T0: unmanaged,fex<T0>{
public FillSystem(uc owner,dvo context,jjh<T0> values,bn layout):base(owner,values,layout){
this.context=context;}
/// <summary>
/// Gives false, with item null, when arbz() is not a dyx; otherwise the result is exn.axos applied
/// to the context's apvn() and the item's asam().
/// </summary>
private bool TryGetSourceItem(out dyx item){
item=context.arbz()as dyx;
if(item==null){
return false;}
return exn.axos(context.arca().apvn(),item.asam());}
private readonly partial struct FloatBufferJob: jfu{
[MethodImpl(MethodImplOptions.AggressiveInlining)]
public FloatBufferJob(bn layout,cua<T0> target,Memory<float> buffer){
this.layout=layout;
this.target=target;
this.buffer=buffer;}
void jfu.__n97cb0b21b421f4308621f230(in dqt range){
crhc(in range);}}
private readonly partial struct SpanFillJob: jfu{
[MethodImpl(MethodImplOptions.AggressiveInlining)]
public SpanFillJob(bn layout,hxy<T0> buffers,T0 fillValue){
this.layout=layout;
this.buffers=buffers;
this.fillValue=fillValue;}
[MethodImpl(MethodImplOptions.AggressiveInlining)]
public void FillSlices(in dqt range){
// The loop runs from apzu() up to but not including apzv(), so equal bounds fill nothing.
for(int index=range.apzu();index<range.apzv();index++){
Span<T0> row=buffers.ddrx.afpj(index);
// Every row gets the same window, from nbq() for nbu() elements; start 2 and length 3 writes
// elements 2 to 4, and Slice throws if the window passes the row's end.
row.Slice(layout.nbq(),layout.nbu()).Fill(fillValue);}}
void jfu.__n97cb0b21b421f4308621f230(in dqt range){
FillSlices(in range);}}}
