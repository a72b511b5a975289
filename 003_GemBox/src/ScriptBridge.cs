/*
 * COM-visible bridge that creates dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd objects from source text,
 * optionally with a context, sets a value on one, and copies its items into an ArrayList. Targets
 * arrive as object, pass through ArgumentGuard.ThrowIfNull and are then cast, so an object of
 * another type throws InvalidCastException.
 */
using System.Runtime.InteropServices;
using System.Collections;
[ComVisible(true)]
internal sealed class ScriptBridge
{
public ScriptBridge(){}
public dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd Create(string source)
{
return dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd.czyl(source);
}
public dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd CreateWithArgument(string source,object context)
{
// The context argument must be a ScriptContext, or this cast throws.
return dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd.czyl(source,(ScriptContext)context);
}
public void SetProperty(object target,string value)
{
ArgumentGuard.ThrowIfNull(target, StringTable.GetLabel(-535799845));
((dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd)target).czys(value);
}
public ArrayList GetItems(object target)
{
ArgumentGuard.ThrowIfNull(target, StringTable.GetLabel(-535799845));
ArrayList items=new ArrayList();
// The using block disposes the enumerator even if adding an item throws; items are copied in
// enumeration order.
using(var enumerator=((dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd)target).czxe().agkk().cuqg())
while(enumerator.MoveNext())
items.Add(enumerator.Current);
return items;
}
}
