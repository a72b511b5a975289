/*
 * Pools native allocations in a stack-like array with timer-driven trimming, walks the boxes of a
 * boxed image stream to record where its data sections lie, holds TIFF encoding options and hands
 * them to an encoder, presents a tree of PDF page nodes as one flat page list, and applies a scale
 * in a layout. All trimmable pools share static state: one weak list that a single timer sweeps.
 * Blocks and batches rented from a pool give their allocators back on release and free them if the
 * pool refuses.
 */
using System;
/// <summary>
/// Keeps buffers as a stack. Slots below rentedCount are out with callers and hold placeholders,
/// and slots from rentedCount upward hold idle allocators. The trim and release loops stop at the
/// first slot that is not allocated, so idle allocations are expected to sit contiguously from
/// rentedCount.
/// </summary>
internal sealed class NativeBufferPool:System.Runtime.ConstrainedExecution.CriticalFinalizerObject{
/// <summary>
/// One timer serves every registered pool. The first Register creates it, and a later registration
/// with a shorter idle timeout reschedules it.
/// </summary>
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private static System.Threading.Timer trimTimer;
/// <summary>
/// Starts at int.MaxValue so the first registration replaces it. Math.Min only ever lowers it
/// afterwards, and Register compares against it to decide whether to reschedule.
/// </summary>
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private static int shortestIdleTimeoutMs=2147483647;
/// <summary>
/// Weak references let registered pools still be collected, and TrimAll drops the dead entries.
/// Register and TrimAll both lock this list.
/// </summary>
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private static readonly System.Collections.Generic.List<System.WeakReference<NativeBufferPool>>pools=new System.Collections.Generic.List<System.WeakReference<NativeBufferPool>>();
/// <summary>
/// Monotonic clock shared by all pools for their idle-time comparisons.
/// </summary>
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private static readonly System.Diagnostics.Stopwatch clock=System.Diagnostics.Stopwatch.StartNew();
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly NativeBufferPool.PoolOptions options;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly NativeAllocator[]buffers;
/// <summary>
/// Counts the slots handed out and is also the index of the next slot to rent. Return decrements it
/// before storing the returned allocator.
/// </summary>
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private int rentedCount;
/// <summary>
/// Clock time of registration or of the last TrimExcess pass. Trim does nothing until more than
/// IdleTimeoutMs has passed since then.
/// </summary>
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private long lastTrimMs;
/// <summary>
/// Holds 0 or 1. The finalizer sets it to 1, after which Rent, Return and Trim refuse to work.
/// </summary>
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private int disposed;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly int poolId;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly int capacity;
/// <summary>
/// Rent checks the limit both before and inside the lock, so a full or finalized pool returns
/// NativeAllocator.Empty without locking; if the popped slot is empty it allocates a new one
/// outside the lock. Rent(n) returns null unless n slots remain: with capacity 8 and 6 rented, n=2
/// passes (8 &lt; 9) and n=3 fails. Return pushes onto the stack and reports false when disposed or
/// nothing is rented. The span overload refuses when fewer than a.Length are rented and walks
/// backwards, so a[0] lands in the lowest slot, mirroring Rent(n).
/// </summary>
public NativeBufferPool(int a,int b):this(a,b,NativeBufferPool.PoolOptions.Default()){}public NativeBufferPool(int a,int b,NativeBufferPool.PoolOptions c){options=c;capacity=b;poolId=a;buffers=new NativeAllocator[b];if(c.IsTrimEnabled()){Register(c,this);lastTrimMs=clock.ElapsedMilliseconds;}}~NativeBufferPool(){System.Threading.Interlocked.Exchange(ref disposed,1);ReleaseAll(buffers);}public int PoolId()=>poolId;public int Capacity()=>capacity;private bool IsDisposed()=>disposed==1;public NativeAllocator Rent(){NativeAllocator[]a=buffers;if(rentedCount==a.Length||IsDisposed())return NativeAllocator.Empty;NativeAllocator b;lock(a){if(rentedCount==a.Length||IsDisposed())return NativeAllocator.Empty;b=a[rentedCount];a[rentedCount++]=default(NativeAllocator);}if(b.IsEmpty())b=NativeAllocator.Allocate(PoolId());return b;}public NativeAllocator[]Rent(int a){NativeAllocator[]b=buffers;if(rentedCount+a>=b.Length+1||IsDisposed())return null;NativeAllocator[]c;lock(b){if(rentedCount+a>=b.Length+1||IsDisposed())return null;c=new NativeAllocator[a];for(int e=0;e<a;e++){c[e]=b[rentedCount];b[rentedCount++]=NativeAllocator.Empty;}}for(int d=0;d<c.Length;d++)if(c[d].IsEmpty())c[d]=NativeAllocator.Allocate(PoolId());return c;}public bool Return(NativeAllocator a){Guard.IsTrue(a.IsAllocated(),ResourceStrings.GetString(-1865284135),ResourceStrings.GetString(-1865284554));lock(buffers){if(IsDisposed()||rentedCount==0)return false;buffers[--rentedCount]=a;}return true;}public bool Return(System.Span<NativeAllocator>a){lock(buffers){if(IsDisposed()||rentedCount-a.Length+1<=0)return false;for(int b=a.Length-1;b>=0;b--){ref NativeAllocator d=ref a[b];Guard.IsTrue(d.IsAllocated(),ResourceStrings.GetString(-1865284593),ResourceStrings.GetString(-1865284554));buffers[--rentedCount]=d;}}return true;}public void ReleaseUnused(){lock(buffers)for(int c=rentedCount;c<buffers.Length;c++){ref NativeAllocator d=ref buffers[c];if(d.IsEmpty())break;d.Free();}}
/// <summary>
/// The timer period is a quarter of the idle timeout, 15000 ms for the default 60000. TrimAll first
/// prunes collected pools, iterating backwards so RemoveAt keeps indices valid, then trims the live
/// ones under the same lock. TrimExcess counts the allocated idle slots above rentedCount and frees
/// the top ceil(count × TrimFraction). With 5 idle slots at 0.5 it frees ceil(2.5)=3, the highest
/// three, and keeps the two nearest rentedCount for the next Rent. Trimming registers only when
/// TrimFraction is above zero.
/// </summary>
private static void Register(NativeBufferPool.PoolOptions a,NativeBufferPool b){lock(pools){pools.Add(new System.WeakReference<NativeBufferPool>(b));int e=a.IdleTimeoutMs()/4;if(trimTimer==null)trimTimer=new System.Threading.Timer(_=>TrimAll(),null,e,e);else if(a.IdleTimeoutMs()<shortestIdleTimeoutMs)trimTimer.Change(e,e);shortestIdleTimeoutMs=System.Math.Min(shortestIdleTimeoutMs,a.IdleTimeoutMs());}}private static void TrimAll(){lock(pools){for(int a=pools.Count-1;a>=0;a--){NativeBufferPool f;if(!pools[a].TryGetTarget(out f))pools.RemoveAt(a);}foreach(System.WeakReference<NativeBufferPool>g in pools){if(g.TryGetTarget(out NativeBufferPool e))e.Trim();}}}private bool Trim(){if(IsDisposed())return false;NativeAllocator[]a=buffers;if(IsMemoryPressureHigh()){ReleaseAll(a);return true;}return(clock.ElapsedMilliseconds-lastTrimMs)<=options.IdleTimeoutMs()?true:TrimExcess(a);}private void ReleaseAll(NativeAllocator[]a){lock(a)for(int d=rentedCount;d<a.Length&&a[d].IsAllocated();d++)a[d].Free();}private bool TrimExcess(NativeAllocator[]a){lock(a){int b=0;for(int c=rentedCount;c<a.Length&&a[c].IsAllocated();c++)b++;int g=(int)System.Math.Ceiling((double)(b*options.TrimFraction()));for(int d=rentedCount+b-1;d>=rentedCount+b-g;d--)a[d].Free();lastTrimMs=clock.ElapsedMilliseconds;}return true;}private bool IsMemoryPressureHigh()=>default;public NativeMemoryManager<T>RentBuffer<T>(NativeAllocator a,int b,bool c)where T:struct{NativeMemoryManager<T>d=new NativeMemoryManager<T>(b,new NativeBufferPool.PooledBlock(this,a));if(c)MemoryHelper.Clear(d);return d;}public PoolBatchOwner CreateReturner(NativeAllocator[]a)=>new NativeBufferPool.PooledBatch(this,a);internal sealed class PoolOptions{private int idleTimeoutMs=60000;private float trimFraction=0.5f;private unsafe float retainRatio=(sizeof(System.IntPtr))==8?0.9f:0.6f;public unsafe PoolOptions(){}public int IdleTimeoutMs()=>idleTimeoutMs;public void SetIdleTimeoutMs(int a){idleTimeoutMs=a;}public float TrimFraction()=>trimFraction;public void SetTrimFraction(float a){trimFraction=a;}public float RetainRatio()=>retainRatio;public void SetRetainRatio(float a){retainRatio=a;}public bool IsTrimEnabled()=>TrimFraction()>0;public static NativeBufferPool.PoolOptions Default()=>new NativeBufferPool.PoolOptions();}private sealed class PooledBlock:MemoryBlock{[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly NativeBufferPool pool;public PooledBlock(NativeBufferPool a,NativeAllocator b):base(b){pool=a;}protected override void Release(){if(!pool.Return(GetAllocator()))GetAllocator().Free();}}private sealed class PooledBatch:PoolBatchOwner{[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly NativeBufferPool pool;[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly NativeAllocator[]buffers;public PooledBatch(NativeBufferPool a,NativeAllocator[]b){pool=a;buffers=b;}protected override void Release(){if(!pool.Return(buffers)){ foreach(NativeAllocator c in buffers)c.Free();}}}}internal sealed class Jp2BoxReader{
/// <summary>
/// hasValidHeader records whether the stream began with the signature box. The offsets and lengths
/// lists stay null until a data box is recorded.
/// </summary>
private IBufferedStream stream;private System.Collections.Generic.List<int>offsets;private System.Collections.Generic.List<int>lengths;public bool hasValidHeader;public Jp2BoxReader(IBufferedStream a){stream=a;}
/// <summary>
/// Copies the recorded offsets widened to long. Like FirstOffset and FirstLength, it needs
/// ReadStream to have succeeded, since only that guarantees the lists exist and are non-empty.
/// </summary>
public long[]GetOffsets(){int a=offsets.Count;long[]b=new long[a];for(int c=0;c<a;c++)b[c]=offsets[c];return b;}public int FirstOffset()=>offsets[0];
public int FirstLength()=>lengths[0];
/// <summary>
/// Checks the three 32-bit words of a signature box. On a mismatch it rewinds and accepts a stream
/// that starts with the 16-bit value -177 as unboxed, leaving hasValidHeader false and the position
/// at 0. Otherwise each pass reads a length and type from start d. Length 0 extends the box to the
/// end, and length 1 reads a 64-bit value and then throws. A data box before the begin box, or a
/// second begin box, throws. After each box the position jumps to d+b whatever the handler read,
/// and the loop stops once d+b equals GetOffset().
/// </summary>
public void ReadStream(){int a,b;long c=0;int d;bool e=false,f=false;try{if((stream.ReadInt32()!=12||stream.ReadInt32()!=1783636000||stream.ReadInt32()!=218793738)){stream.SetOffset(0);if(stream.ReadInt16()!=-177)throw new System.InvalidOperationException(ResourceStrings.GetString(-1865203556));else{hasValidHeader=false;stream.SetOffset(0);return;}}else hasValidHeader=true;if(!ValidateHeader())throw new System.InvalidOperationException(ResourceStrings.GetString(-1865203496));while(true){d=stream.GetCapacity();b=stream.ReadInt32();if((d+b)==stream.GetOffset())f=true;a=stream.ReadInt32();if(b==0){f=true;b=stream.GetOffset()-stream.GetCapacity();}else if(b==1){c=stream.ReadInt64();throw new System.IO.IOException(ResourceStrings.GetString(-1865201878));}else c=0;switch(a){case 1785737827:if(!e)throw new System.InvalidOperationException(ResourceStrings.GetString(-1865201915));HandleSectionData(d,b,c);break;case 1785737832:if(e)throw new System.InvalidOperationException(ResourceStrings.GetString(-1865201741));HandleSectionBegin(d,b,c);e=true;break;case 1685074537:IgnoreBlockA(b);break;case 2020437024:IgnoreBlockB(b);break;case 1970628964:IgnoreBlockC(b);break;case 1969843814:IgnoreBlockD(b);break;case 1920099697:IgnoreBlockE(b);break;default:Diagnostics2.Current().Log(2,ResourceStrings.GetString(-1865201780)+System.Convert.ToString(a,16));break;}if(!f)stream.SetOffset(d+b);if(f)break;}}catch(System.IO.EndOfStreamException){throw new System.InvalidOperationException(ResourceStrings.GetString(-1865201695));}if(offsets==null||offsets.Count==0)throw new System.InvalidOperationException(ResourceStrings.GetString(-1865202138));}
/// <summary>
/// A length of 0 throws, a wrong type returns false (which makes ReadStream throw), and a length of
/// 1 reads a 64-bit value and throws. After skipping two 32-bit fields it scans (length−16)/4
/// trailing entries for one required value; a 24-byte box gives two entries.
/// </summary>
public bool ValidateHeader(){int a;bool b=false;stream.GetCapacity();a=stream.ReadInt32();if(a==0)throw new System.InvalidOperationException(ResourceStrings.GetString(-1865202052));if(stream.ReadInt32()!=1718909296)return false;if(a==1){stream.ReadInt64();throw new System.IO.IOException(ResourceStrings.GetString(-1865201878));}stream.ReadInt32();stream.ReadInt32();for(int c=(a-16)/4;c>0;c--){if(stream.ReadInt32()==1785737760)b=true;}if(!b)return false;return true;}
/// <summary>
/// Rejects only a zero length. On success ReadStream marks the begin section as seen.
/// </summary>
public bool HandleSectionBegin(long a,int b,long c){if(b==0)throw new System.InvalidOperationException(ResourceStrings.GetString(-1865202085));return true;}
/// <summary>
/// Records the value GetCapacity returns after the box length and type were read as the section
/// offset, paired with the box length. Both lists start with room for 10 and grow as needed.
/// </summary>
public bool HandleSectionData(long a,int b,long c){int d=stream.GetCapacity();if(offsets==null)offsets=new System.Collections.Generic.List<int>(10);offsets.Add(d);if(lengths==null)lengths=new System.Collections.Generic.List<int>(10);lengths.Add(b);return true;}
/// <summary>
/// These no-op handlers let ReadStream pass over known box types without logging them as unknown;
/// the seek to d+b then reaches the next box.
/// </summary>
public void IgnoreBlockA(int a){}
public void IgnoreBlockB(int a){}
public void IgnoreBlockC(int a){}
public void IgnoreBlockD(int a){}
/// <summary>
/// Each TIFF option is nullable, so an option left unset stays null and distinct from any chosen
/// value. Encode hands this whole instance to every new TiffImageEncoder.
/// </summary>
public void IgnoreBlockE(int a){}}internal sealed class TiffEncoder:EncoderBase2,ITiffEncoderOptions{
private System.Nullable<BitDepth2>firstOption;private System.Nullable<ImageFormat>secondOption;private System.Nullable<TiffCompression>thirdOption;private System.Nullable<PhotometricMode>fourthOption;private System.Nullable<ImagePlacement>fifthOption;private ColorSpace4 extraSettings;public TiffEncoder(){}[System.Runtime.CompilerServices.SpecialName]
public System.Nullable<BitDepth2> FirstOption()=>firstOption;public void SetFirstOption(System.Nullable<BitDepth2>a){firstOption=a;}[System.Runtime.CompilerServices.SpecialName]
public System.Nullable<ImageFormat> SecondOption()=>secondOption;public void SetSecondOption(System.Nullable<ImageFormat>a){secondOption=a;}[System.Runtime.CompilerServices.SpecialName]
public System.Nullable<TiffCompression> ThirdOption()=>thirdOption;public void SetThirdOption(System.Nullable<TiffCompression>a){thirdOption=a;}[System.Runtime.CompilerServices.SpecialName]
public System.Nullable<PhotometricMode> FourthOption()=>fourthOption;public void SetFourthOption(System.Nullable<PhotometricMode>a){fourthOption=a;}[System.Runtime.CompilerServices.SpecialName]
public System.Nullable<ImagePlacement> FifthOption()=>fifthOption;public void SetFifthOption(System.Nullable<ImagePlacement>a){fifthOption=a;}[System.Runtime.CompilerServices.SpecialName]
public ColorSpace4 ExtraSettings()=>extraSettings;public void SetExtraSettings(ColorSpace4 a){extraSettings=a;}
/// <summary>
/// Builds a fresh TiffImageEncoder for each call, using the image's own configuration, and lets
/// AsyncStreamCopy.Write drive it.
/// </summary>
public void Encode<TPixel>(Image<TPixel>a,System.IO.Stream b)where TPixel:unmanaged,IPixel<TPixel> =>AsyncStreamCopy.Write<TPixel>(new TiffImageEncoder(this,DocumentExtensions.GetConfiguration<TPixel>(a)),a,b);
/// <summary>
/// Same as Encode, but returns the task from WriteAsync and forwards the cancellation token.
/// PdfPageTreeNode, next, lists the pages under a node and all nested nodes as one zero-based
/// sequence. Removing a page detaches it from its own parent, and RemoveIfEmpty then climbs,
/// detaching each node left empty up to the root. RemoveRange turns b into an end index
/// (int.MaxValue on overflow), removes pages from the end down to it, and then removes those before
/// a: with Count 10, a=2 and b=3, the pages at 2, 3 and 4 remain.
/// </summary>
public System.Threading.Tasks.Task EncodeAsync<TPixel>(Image<TPixel>a,System.IO.Stream b,System.Threading.CancellationToken c)where TPixel:unmanaged,IPixel<TPixel> =>AsyncStreamCopy.WriteAsync<TPixel>(new TiffImageEncoder(this,DocumentExtensions.GetConfiguration<TPixel>(a)),a,b,c);}internal sealed partial class PdfPageTreeNode:PageBase,System.Collections.Generic.IList<PdfPage>{
/// <summary>
/// Count lives in the dictionary under countKey, and AddCountToAncestors adds a delta to this node
/// and every parent. GetPage counts direct pages and skips whole subtrees by their Count: with
/// children [page, node of 3, page], index 2 descends into the node as index 1. If Count equals the
/// direct child count and FlatCache finds no subnodes, it indexes directly. FindInsertPosition
/// descends only when the index lies strictly inside a child's range, so index 0 or a boundary
/// index inserts into this node's own list. MovePage interprets b after the removal.
/// </summary>
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private static readonly PdfKeyDescriptor kidsKey=new PdfKeyDescriptor(ResourceStrings.GetString(-1864715627),PdfObjectType2.Array,84,PdfVersion.PDF_1_0,PdfRequirement.Required);[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private static readonly PdfKeyDescriptor countKey=new PdfKeyDescriptor(ResourceStrings.GetString(-1864737442),PdfObjectType2.Number,84,PdfVersion.PDF_1_0,PdfRequirement.Required);[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private PageCollection children;[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private PdfPageTreeNode.FlatCache flatCache;static PdfPageTreeNode(){DataSource2.Register(TypeFactory.Create<PdfPageTreeNode>(a=>new PdfPageTreeNode(a)));}private PdfPageTreeNode(PdfDictionary a):base(a){}internal static PdfPageTreeNode Create(){PdfPageTreeNode a=new PdfPageTreeNode(PdfDictionary.Create());a.Initialize();return a;}internal override void Initialize(){SetPageKind(AccessFlags.Pages);SetKidsArray(PdfArray.Create());Count=0;}internal override PageBase CreateEmpty()=>Create();internal override void CopyFrom(PageBase a){base.CopyFrom(a);CopyFrom((PdfPageTreeNode)a);}[System.Runtime.CompilerServices.SpecialName]
internal override AccessFlags GetPageKind()=>AnnotationExtensions.GetFlagValue(this,true,AccessFlags.Pages);[System.Runtime.CompilerServices.SpecialName]
internal override void SetPageKind(AccessFlags a){AnnotationExtensions.SetFlagValue(this,a,true,AccessFlags.Pages);}[System.Runtime.CompilerServices.SpecialName]
internal override int GetLeafCount()=>Count;internal PdfArray GetKidsArray()=>(PdfArray)ObjectStore.GetInheritableValue(kidsKey);internal void SetKidsArray(PdfArray a){ObjectStore.SetInheritableValue(kidsKey,a);}public PageCollection Children(){if(children==null)children=new PageCollection(this);return children;}public int Count{get=>ReadCount();private set{if(value<0)throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864739989),value,ResourceStrings.GetString(-1864961970));ObjectStore.SetInheritableValue(countKey,CachedNumber.FromInt32(value));}}internal void AddCountToAncestors(int a){for(PdfPageTreeNode b=this;b!=null;b=b.Parent)b.Count+=a;}public PdfPage this[int a]{get{if(a<0||a>=Count)throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864740016),a,StringFormatter.FormatRange(0,Count-1));return GetPage(a);}set{if(a<0||a>=Count)throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864740027),a,StringFormatter.FormatRange(0,Count-1));SetPage(a,value);}}bool System.Collections.Generic.ICollection<PdfPage>.IsReadOnly=>Children().GetIsReadOnly();void System.Collections.Generic.ICollection<PdfPage>.Add(PdfPage a){AddPage(a);}void System.Collections.Generic.IList<PdfPage>.Insert(int a,PdfPage b){InsertPage(a,b);}public PdfPage AddPage()=>InsertPage(Count);internal void AddPage(PdfPage a)=>InsertPage(Count, a);public PdfPage InsertPage(int a){if(a<0||a>Count)throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864740022),a,StringFormatter.FormatRange(0,Count));PdfPage b=PdfPage.Create();InsertPageAt(a,b);return b;}internal void InsertPage(int a,PdfPage b){if(a<0||a>Count)throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864739905),a,StringFormatter.FormatRange(0,Count));ArgumentValidator.NotNull(b,ResourceStrings.GetString(-1865392708));InsertPageAt(a,b);}public PdfPage Append(PdfPage a)=>InsertAt(Count,a);public PdfPageTreeNode Append(PdfPageTreeNode a)=>(PdfPageTreeNode)Children().AppendItem(a);public PdfPage InsertAt(int a,PdfPage b){FindInsertPosition(a,out PageCollection c,out int d);return(PdfPage)c.InsertItem(d,b);}public PdfPageTreeNode InsertAt(int a,PdfPageTreeNode b){FindInsertPosition(a,out PageCollection c,out int d);return(PdfPageTreeNode)c.InsertItem(d,b);}public bool Remove(PdfPage a){ArgumentValidator.NotNull(a,ResourceStrings.GetString(-1865392708));int b=IndexOfPage(a);if(b>=0){RemovePageAt(b);return true;}return false;}public void RemoveAt(int a)=>RemovePageAt(a);internal void RemoveRange(int a,int b){if(b<=0)return;a=System.Math.Max(a,0);b+=a;if(b<0)b=int.MaxValue;int c=Count;while(c>b)RemoveAt(--c);a=System.Math.Min(a,c);while(a>0)RemoveAt(--a);}public void Clear()=>ClearChildren();public int IndexOf(PdfPage a){ArgumentValidator.NotNull(a,ResourceStrings.GetString(-1865392708));return IndexOfPage(a);}public bool Contains(PdfPage a){ArgumentValidator.NotNull(a,ResourceStrings.GetString(-1865392708));if(a.Parent==null)return false;return IndexOf(a)>=0;}public void CopyTo(PdfPage[]a,int b){ArrayGuard.ValidateCopyTo(a,b,Count);using(PdfPageTreeNode.Enumerator c=GetEnumerator()){while(c.MoveNext()){PdfPage d=c.Current;a[b++]=d;}}}public PdfPageTreeNode.Enumerator GetEnumerator()=>new PdfPageTreeNode.Enumerator(this);System.Collections.Generic.IEnumerator<PdfPage> System.Collections.Generic.IEnumerable<PdfPage>.GetEnumerator()=>GetEnumerator();System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator(){return GetEnumerator();}public void MovePage(int a,int b){if(a<0||a>=Count)throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864739932),a,StringFormatter.FormatRange(0,Count-1));if(b<0||b>Count)throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864739927),b,StringFormatter.FormatRange(0,Count));PdfPage c=GetPage(a);RemovePageAt(a);InsertPageAt(b,c);}private PdfPage GetPage(int a){PageCollection c=Children();if(c.Count==Count&&flatCache.IsFlatCached(c))return(PdfPage)c[a];int b=0;foreach(PageBase d in c){if(!(d is PdfPageTreeNode f)){if(!(d is PdfPage g))continue;else{if(a==b)return g;b++;continue;}}if(a<(b+f.Count))return f.GetPage(a-b);b+=f.Count;}return null;}private void SetPage(int a,PdfPage b){PdfPage c=GetPage(a);PageCollection d=c.Parent.Children();int e=d.IndexOf(c);d[e]=b;}private void InsertPageAt(int a,PdfPage b){FindInsertPosition(a,out var c,out int d);c.Insert(d,b);}private void FindInsertPosition(int a,out PageCollection b,out int c){int d=0;for(c=0;c<Children().Count;c++){PageBase e=Children()[c];if(a<=d){b=Children();return;}else if((a>d)&&(a<(d+e.GetLeafCount()))){((PdfPageTreeNode)e).FindInsertPosition(a-d,out b,out c);return;}d+=e.GetLeafCount();}b=Children();}private void RemovePageAt(int a){PdfPage b=GetPage(a);PdfPageTreeNode c=b.Parent;b.Parent.Children().Remove(b);c.RemoveIfEmpty();}private void RemoveIfEmpty(){if((Children().Count==0)&&(Parent!=null)){PdfPageTreeNode a=Parent;a.Children().Remove(this);a.RemoveIfEmpty();}}private void ClearChildren()=>Children().Clear();private int IndexOfPage(PdfPage a){int b=0;using(PdfPageTreeNode.Enumerator c=GetEnumerator()){while(c.MoveNext()){if(c.Current==a)return b;b++;}}return -1;}public struct Enumerator:System.Collections.Generic.IEnumerator<PdfPage>{[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly PdfPageTreeNode owner;[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private PdfPageTreeNode.Enumerator.Frame frame;[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private PdfPage current;internal Enumerator(PdfPageTreeNode a){owner=a;frame=new PdfPageTreeNode.Enumerator.Frame(null,owner.Children().GetEnumerator());current=null;}public PdfPage Current=>current;public bool MoveNext(){while(true){if(frame.enumerator.MoveNext()){PageBase a=frame.enumerator.Current;if(!(a is PdfPage b)){ if(!(a is PdfPageTreeNode c))continue;else frame=new PdfPageTreeNode.Enumerator.Frame(frame,c.Children().GetEnumerator());}else{current=b;return true;}}else {if(frame.parent==null)break;frame=frame.parent;}}current=null;return false;}public void Dispose(){}object System.Collections.IEnumerator.Current=>current;void System.Collections.IEnumerator.Reset(){frame=new PdfPageTreeNode.Enumerator.Frame(null,owner.Children().GetEnumerator());current=null;}
/// <summary>
/// The Enumerator walks depth-first. A node child pushes a Frame whose parent is the current one,
/// an exhausted frame pops back to its parent, and the walk ends when the root frame runs out.
/// Entries that are neither page nor node are skipped. Each Frame keeps its level's position, so
/// popping resumes where that level stopped. Reset rebuilds only the root frame. IndexOfPage and
/// CopyTo count positions in this order.
/// </summary>
internal sealed class Frame{
/// <summary>
/// FlatCache remembers whether a child list holds any subnode and recomputes when nothing is cached
/// or the list's version has changed. It is a mutable struct, so its update persists only because
/// GetPage calls it on the field itself.
/// </summary>
internal readonly PdfPageTreeNode.Enumerator.Frame parent;internal EntryCollectionBase<PageBase>.SequenceEnumerator enumerator;internal Frame(PdfPageTreeNode.Enumerator.Frame a,EntryCollectionBase<PageBase>.SequenceEnumerator b){parent=a;enumerator=b;}}}private struct FlatCache{[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private int version;[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private System.Nullable<bool>isFlat;public bool IsFlatCached(PageCollection a){int b=a.GetChildList().GetVersion();if(!(isFlat.HasValue)||version!=b){version=b;isFlat=new System.Nullable<bool>(ComputeIsFlat(a));}return isFlat.GetValueOrDefault();}private static bool ComputeIsFlat(PageCollection a){foreach(PageBase b in a){if(b is PdfPageTreeNode)return false;}return true;}}}internal sealed class ScaledLayout:LayoutBase2{
/// <summary>
/// Stores the scale; the vector and settings go to LayoutBase2, and all three take part in Equals
/// and GetHashCode.
/// </summary>
private readonly float scale;public ScaledLayout(float a,FloatVector3 b,LayoutSettings2 c):base(b,c){scale=a;}
public float Scale()=>scale;
/// <summary>
/// Maps a value through ScaleMath.Apply with this layout's scale; InverseTransform passes the same
/// scale to ScaleMath.Revert.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
public override float Transform(float a)=>ScaleMath.Apply(a,Scale());
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
public override float InverseTransform(float a)=>ScaleMath.Revert(a,Scale());
/// <summary>
/// Equal only when scale, vector and settings all match, checked in that order, with false returned
/// at the first mismatch. GetHashCode combines the same three, so equal layouts hash alike. Scale
/// uses float.Equals, under which NaN equals NaN.
/// </summary>
public override bool Equals(object a){if(a==null)return false;if(this==a)return true;if(a is ScaledLayout b){if(Scale().Equals(b.Scale()))if(GetVector().Equals(b.GetVector()))return GetSettings().Equals(b.GetSettings());else return false;else return false;}else return false;}public override int GetHashCode()=>HashCombiner.Combine(GetVector(),GetSettings(),Scale());}
