/*
 * Keeps a forward and a reverse dictionary in step so each pair can be found from either side. Add
 * writes to both, so a key repeated on either side makes Dictionary.Add throw.
 */
using System.Collections.Generic;

sealed class BidirectionalMap<T0, T1>
{
 public Dictionary<T0, T1> forward = new Dictionary<T0, T1>();
 public Dictionary<T1, T0> reverse = new Dictionary<T1, T0>();

 public void Clear()
 {
  forward.Clear();
  reverse.Clear();
 }

 public void Add(T0 first, T1 second)
 {
  forward.Add(first, second);
  reverse.Add(second, first);
 }

 public bool TryGetFirst(T0 first, out T1 second)
 {
  return forward.TryGetValue(first, out second);
 }

 public bool TryGetSecond(T1 second, out T0 first)
 {
  return reverse.TryGetValue(second, out first);
 }

 public bool ContainsFirst(T0 first)
 {
  return forward.ContainsKey(first);
 }

 public bool ContainsSecond(T1 second)
 {
  return reverse.ContainsKey(second);
 }
}
