/*
 * Holds a shape, a tag, a name, a cached size and three lists, and computes a byte size from fixed
 * amounts plus caller-supplied lengths. The lists are created once and returned directly, so
 * callers fill them in place, and ComputeSize reads their counts and contents.
 */
using System.Collections.Generic;

internal sealed class EmbeddedObjectInfo {
	private Certificate shape;
	private object tag;
	private int size;
	private readonly IList<Certificate> children = new List<Certificate>();
	private string name = StringTable.bvwc(-1060891263);
	private readonly IList<SignedAttribute> primaryParts = new List<SignedAttribute>();
	private readonly IList<SignedAttribute> secondaryParts = new List<SignedAttribute>();
	public EmbeddedObjectInfo() {
	}
	public Certificate GetShape() {
		return shape;
	}
	public void SetShape(Certificate value) {
		shape = value;
	}
	public IList<Certificate> GetChildren() {
		return children;
	}
	public string GetName() {
		return name;
	}
	public void SetName(string value) {
		name = value;
	}
	public object GetTag() {
		return tag;
	}
	public void SetTag(object value) {
		tag = value;
	}
	public IList<SignedAttribute> GetPrimaryParts() {
		return primaryParts;
	}
	public IList<SignedAttribute> GetSecondaryParts() {
		return secondaryParts;
	}
	/// <summary>
	/// Adds fixed amounts to the caller's lengths. With shortForm, no children, no parts, a
	/// non-matching tag and all lengths zero, the total is 53 + 11 + 4 + 25 + 5 + 13 + 13 = 124.
	/// </summary>
	public int ComputeSize(bool shortForm, int firstLength, int secondLength, int thirdLength, int fourthLength, int extraLength) {
		int total = 4;
		total += 6;
		total += 9;
		total += 4;
		total += 14;
		total++;
		total += 15;
		total += shortForm ? 11 : 35;
		// Four per child plus four more, so an empty child list still adds 4.
		total += 4 * (1 + GetChildren().Count);
		total += firstLength + secondLength;
		total += 4;
		total += 20;
		total++;
		total += 5 + thirdLength + fourthLength;
		total += 13;
		// Each primary part adds 21 plus the length of the first element of its yyv() result. The
		// name term is counted only when primary parts exist.
		if (GetPrimaryParts().Count > 0) {
			total += 11;
			foreach (SignedAttribute part in GetPrimaryParts()) {
				total += 21 + part.yyv()[0].Length;
			}
			total += 24;
			total += 15 + DigestAlgorithm2.oeh(GetName());
		}
		// A null tag compares as null, so it always takes the 13 branch.
		total += GetTag()?.ToString() == StringTable.bvwc(-1060891242) ? 65 : 13;
		total += extraLength;
		if (GetSecondaryParts().Count > 0) {
			total += 11;
			foreach (SignedAttribute part in GetSecondaryParts()) {
				total += 21 + part.yyv()[0].Length;
			}
		}
		return total;
	}
	public int GetSize() {
		return size;
	}
	public void SetSize(int value) {
		size = value;
	}
}
