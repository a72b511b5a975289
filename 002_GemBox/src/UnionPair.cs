/*
 * Holds two regions as items 0 and 1 and answers each query from both: the boolean check is true
 * if either side's is, and each set query passes both sides' sets to bcv.wvm.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

sealed class UnionPair : ISetBase, IRegion, CopyResult, IEnumerable<CopyResult>
{
 public UnionPair(IRegion first, IRegion second)
 {
  bcqk().Add(first);
  bcqk().Add(second);
 }

 public IRegion First()
 {
  return (IRegion)this[0];
 }

 public IRegion Second()
 {
  return (IRegion)this[1];
 }

 public override bool __ncbd8c04b4aaf585d5db24c2c()
 {
  return First().__ncbd8c04b4aaf585d5db24c2c() || Second().__ncbd8c04b4aaf585d5db24c2c();
 }

 public HashSet<CopyResult> __n66627f7db51dd14956f42c37()
 {
  return bcv.wvm(First().__n66627f7db51dd14956f42c37(), Second().__n66627f7db51dd14956f42c37());
 }

 public HashSet<CopyResult> __n574358d4b5c99d46af403d21()
 {
  return bcv.wvm(First().__n574358d4b5c99d46af403d21(), Second().__n574358d4b5c99d46af403d21());
 }

 /// <summary>
 /// Copies each side and pairs the copies in a new UnionPair.
 /// </summary>
 public override CopyResult __nbdbc28b417148ca5136d2610()
 {
  return new UnionPair((IRegion)First().__nbdbc28b417148ca5136d2610(), (IRegion)Second().__nbdbc28b417148ca5136d2610());
 }
}
