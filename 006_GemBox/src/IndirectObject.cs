/*
 * Wraps one direct Operand as an indirect object, loading it on demand and tracking a layout
 * parent and a cached length. GetValue calls EnsureValueLoaded, which asks the document to load
 * the value when none is stored. SetValue and Initialize reject indirect values and pass the new
 * value to cptp. SetParent and InitializeFrom fill the length cache from the parent's table or
 * from a source object.
 */
using System;

[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Pdf.Objects.PdfIndirectObjectDebugView))]
internal sealed class IndirectObject : ContainerObject
{
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private Operand storedValue;

[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
internal OwnedItemCollection2 CacheEntry;

private LayoutInfo2 parent;

/// <summary>
/// Any negative value means no cached length, since HasCachedLength tests &gt;= 0.
/// ClearCachedLength uses -1, while SetLengthUnknown uses int.MinValue, which additionally makes
/// IsEmpty return false.
/// </summary>
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private int knownLength = -1;

internal IndirectObject()
{
}

[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
internal LayoutInfo2 Parent
{
get => this.parent;
private set => this.parent = value;
}

public static IndirectObject Create()
{
return Create(Operand.srr());
}

public static IndirectObject Create(Operand value)
{
var newInstance = new IndirectObject();
newInstance.Initialize(value);

return newInstance;
}

[System.Runtime.CompilerServices.SpecialName]
public override PdfObjectType GetObjectType()
{
return PdfObjectType.IndirectObject;
}

[System.Runtime.CompilerServices.SpecialName]
internal override bool IsContainer()
{
return false;
}

[System.Runtime.CompilerServices.SpecialName]
internal override bool IsIndirect()
{
return true;
}

public ContentToken GetParentDataOrEmpty()
{
// Falls back to ContentToken.bhtp when there is no parent.
return Parent?.afkd() ?? ContentToken.bhtp;
}

internal bool HasNoParent()
{
return Parent == null;
}

internal bool HasValue()
{
return storedValue != null;
}

[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
internal Operand Value => storedValue;

internal override ContainerObject Container
{
get => base.Container;
private protected set
{
base.Container = value;

// After the base container is set, a stored value whose __n46f3db3eaa5403f91cd21425 returns true
// is cast to ContainerObject and passed to cpto. A null value is skipped through the ?? false.
if (storedValue?.__n46f3db3eaa5403f91cd21425() ?? false)
{
this.cpto((ContainerObject)storedValue);
}
}
}

public Operand GetValue()
{
this.EnsureValueLoaded();
return storedValue;
}

public void SetValue(Operand value)
{
// The old value is handled before it is replaced: a stream gets UpdateStreamState(false), and the
// value is passed to cptq. Only then is the new value stored, passed to cptp, and cptk called.
this.cptn();
this.ValidateValue(value);

if (storedValue != null)
{
this.UpdateStreamState(false);
this.cptq(storedValue);
}

storedValue = value;

this.cptp(value);
this.cptk();
}

[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
internal override string DebuggerDisplayValue => GetParentDataOrEmpty().ToString() +
(storedValue != null ? ResourceStrings.GetString(-1865220374) + storedValue.DebuggerDisplayValue : string.Empty);

[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
internal PdfDocument Document => czfk?.cyty?.cyfa;

internal int GetLength()
{
// A stored stream, or a parent token whose bhtt() is positive, gives 0 before the cache is
// consulted.
if (storedValue?.GetObjectType() == PdfObjectType.Stream || GetParentDataOrEmpty().bhtt() > 0)
{
return 0;
}

if (this.HasCachedLength())
{
return knownLength;
}

// Without a cache, the length comes from the parent's table entry at index afkh(). A missing
// parent (index -1), a negative index or a null entry gives 0.
var cosOffsetRef = Parent?.afkh() ?? -1;

gsv cosXref;
if (cosOffsetRef >= 0 &&
(cosXref = Parent.cyiw.comh()[cosOffsetRef]) != null)
{
return cosXref.blkb();
}

return 0;
}

internal void SetCachedLength(int value)
{
knownLength = value;
}

internal bool HasCachedLength()
{
return knownLength >= 0;
}

internal bool IsEmpty()
{
// int.MinValue marks an unknown length, so IsEmpty is false then even when GetLength returns 0.
return knownLength != int.MinValue && GetLength() == 0;
}

/// <summary>
/// With true, the length is marked unknown only when nothing is cached, so a cached 0 or 5 stays.
/// With false, any value of zero or less becomes int.MinValue; for example, 0 and -1 both change,
/// while 5 stays.
/// </summary>
internal void SetLengthUnknown(bool value)
{
if (value)
{
if (knownLength < 0)
knownLength = int.MinValue;
}
else if (knownLength <= 0)
{
knownLength = int.MinValue;
}
}

internal void SetParent(LayoutInfo2 value)
{
// Detaching: the stream state is updated with true. If no length is cached and the current
// parent's afke() is false, the length is copied from that parent's table before the link is
// dropped, or cleared when there is no entry. This branch dereferences the current Parent.
if (value == null)
{
this.UpdateStreamState(true);

if (!this.HasCachedLength() && !Parent.afke())
{
var cosOffset = Parent.afkh();

gsv xref;
if (cosOffset >= 0 &&
(xref = Parent.cyiw.comh()[cosOffset]) != null)
{
knownLength = xref.blkb();
}
else
{
this.ClearCachedLength();
}
}
}
else if (!value.afke())
{
this.ClearCachedLength();
}

Parent = value;
}

internal void ClearCachedLength()
{
knownLength = -1;
}

internal void EnsureValueLoaded()
{
// Only a missing value triggers Document.czfr.comk. GetValue returns whatever storedValue holds
// afterwards.
if (storedValue == null)
{
Document.czfr.comk(this);
}
}

private void UpdateStreamState(bool value)
{
// Only a stored stream is affected; its czha receives the stream and the flag.
var content = storedValue;

if (content != null && content.GetObjectType() == PdfObjectType.Stream)
{
var contentStream = (DecodeContext2)content;
contentStream.czha.aebd(contentStream, value);
}
}

internal void Initialize(Operand value)
{
this.ValidateValue(value);

storedValue = value;
this.cptp(value);
}

private protected override void ValidateValue([System.Diagnostics.CodeAnalysis.NotNull] Operand value)
{
base.ValidateValue(value);

// After base validation, an indirect value throws ArgumentException, so indirect objects never
// nest.
if (value.IsIndirect())
{
throw new ArgumentException(ResourceStrings.GetString(-1864733258), ResourceStrings.GetString(-1864733201));
}
}

private protected override System.Collections.Generic.IEnumerator<Operand> __nedeccdf34c2b35bfde35c5d1(bool deep)
{
// Deep enumeration forces loading through GetValue. Shallow enumeration yields the value only when
// it is already stored and never loads it.
if (deep)
{
yield return this.GetValue();
}
else
{
if (storedValue != null)
yield return storedValue;
}
}

public IndirectObject CreateTransformed(System.Func<IndirectObject, Operand> callback)
{
ArgumentValidator.NotNull(callback, ResourceStrings.GetString(-1864733228));

var clone = new IndirectObject();
clone.InitializeFrom(this, callback);

return clone;
}

internal void InitializeFrom(IndirectObject other, System.Func<IndirectObject, Operand> callback)
{
// The source length is copied into the clone's cache. A positive length is remapped when the
// callback's target implements IIndexMapper, and a length of 0 is stored as a cached 0. The value
// is transformed by cpui before Initialize validates and stores it.
var cachedLength = other.GetLength();

if (cachedLength > 0 &&
callback.Target is IIndexMapper cloneCache)
{
cachedLength = cloneCache.__n80e669881839f1d90e1eef81(cachedLength);
}

knownLength = cachedLength;
this.Initialize(this.cpui(other.GetValue(), callback));
}

public IndirectObject CreateWithOption(bool forceDirect)
{
// With forceDirect, the callback returns the IndirectObject itself; otherwise the callback from
// ContainerObject.cpug() is used.
return this.CreateTransformed(forceDirect
? (IndirectObject value) => value
: (System.Func<IndirectObject, Operand>)(ContainerObject.cpug()));
}

private protected override ContainerObject __n33633349820faaca984f5057(System.Func<IndirectObject, Operand> callback)
{
return this.CreateTransformed(callback);
}

public override string ToString()
{
return storedValue?.ToString() ?? string.Empty;
}
}
