/*
 * Integer point with an extra Z tag. The constructors round double or scaled coordinates to the
 * nearest long. Equality compares only X and Y, so points that differ only in Z count as equal.
 */
using System;
using System.Runtime.CompilerServices;

namespace External.Clipper2Lib.Internal {

	internal struct Point64 {
		public long X;
		public long Y;
		public long Z;

		public Point64(Point64 pt) {
			X = pt.X;
			Y = pt.Y;
			Z = pt.Z;
		}
		/// <summary>
		/// Each coordinate, Z included, is multiplied by scale and rounded with Math.Round, which
		/// rounds halves to even. For example, (3,4,1) with scale 2.5 gives 7.5→8, 10 and 2.5→2.
		/// </summary>
		public Point64(Point64 pt, double scale) {
			X = (long)Math.Round(pt.X * scale);
			Y = (long)Math.Round(pt.Y * scale);
			Z = (long)Math.Round(pt.Z * scale);
		}
		public Point64(long x, long y, long z = 0) {
			this.X = x; this.Y = y; this.Z = z;
		}
		public Point64(double x, double y, double z = 0) {
			X = (long)Math.Round(x);
			Y = (long)Math.Round(y);
			Z = (long)Math.Round(z);
		}
		public Point64(PointD pt) {
			X = (long)Math.Round(pt.x);
			Y = (long)Math.Round(pt.y);
			Z = pt.z;
		}
		/// <summary>
		/// Only x and y are scaled and rounded; Z is copied as is, unlike the Point64 overload
		/// above, which scales Z too.
		/// </summary>
		public Point64(PointD pt, double scale) {
			X = (long)Math.Round(pt.x * scale);
			Y = (long)Math.Round(pt.y * scale);
			Z = pt.z;
		}

		/// <summary>
		/// Z is ignored here, so (1,2,5) == (1,2,9) is true, while + and - below do combine Z.
		/// </summary>
		public static bool operator ==(Point64 lhs, Point64 rhs) {
			return lhs.X == rhs.X && lhs.Y == rhs.Y;
		}
		public static bool operator !=(Point64 lhs, Point64 rhs) {
			return lhs.X != rhs.X || lhs.Y != rhs.Y;
		}
		public static Point64 operator +(Point64 lhs, Point64 rhs) {
			return new Point64(lhs.X + rhs.X, lhs.Y + rhs.Y, lhs.Z + rhs.Z);
		}
		public static Point64 operator -(Point64 lhs, Point64 rhs) {
			return new Point64(lhs.X - rhs.X, lhs.Y - rhs.Y, lhs.Z - rhs.Z);
		}
		public override string ToString() => $"{X},{Y},{Z} ";

		public override bool Equals(object? obj) {
			if (obj == null || !(obj is Point64)) return false;
			Point64 other = (Point64)obj;
			return this == other;
		}


		public override int GetHashCode() {
			return 0; // i.e. don't use - there are better options!
		}

	}
}
