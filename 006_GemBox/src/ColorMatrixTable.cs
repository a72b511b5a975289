/*
 * Holds fixed 3×3 color matrices, each stored in the upper-left of a Matrix4x4 with M44 set to 1
 * and every other cell zero. Each matrix is written row by row and then transposed, because
 * System.Numerics multiplies row vectors. As a result, Vector3.Transform(v, m) gives the written
 * matrix times the column vector v. For example, transforming (1, 0, 0) by CamMatrixA gives its
 * written first column, (0.8951, -0.7502, 0.0389).
 */
using System.Numerics;

internal static class ColorMatrixTable
{
    public static readonly Matrix4x4 BradfordMatrix = Matrix4x4.Transpose(new Matrix4x4 { M11 = +0.40024f, M12 = +0.70760f, M13 = -0.08081f, M21 = -0.22630f, M22 = +1.16532f, M23 = +0.04570f, M31 = +0.00000f, M32 = +0.00000f, M33 = +0.91822f, M44 = 1f });

    public static readonly Matrix4x4 CieCatMatrix = Matrix4x4.Transpose(new Matrix4x4 { M11 = +0.38970f, M12 = +0.68900f, M13 = -0.07870f, M21 = -0.22980f, M22 = +1.18340f, M23 = +0.04640f, M31 = +0.00000f, M32 = +0.00000f, M33 = +1.00000f, M44 = 1f });
    /// <summary>
    /// Transposing the identity changes nothing, so this equals Matrix4x4.Identity.
    /// </summary>
    public static readonly Matrix4x4 IdentityMatrix = Matrix4x4.Transpose(Matrix4x4.Identity);

    public static readonly Matrix4x4 CamMatrixA = Matrix4x4.Transpose(new Matrix4x4 { M11 = +0.89510f, M12 = +0.26640f, M13 = -0.16140f, M21 = -0.75020f, M22 = +1.71350f, M23 = +0.03670f, M31 = +0.03890f, M32 = -0.06850f, M33 = +1.02960f, M44 = 1f });

    public static readonly Matrix4x4 CamMatrixB = Matrix4x4.Transpose(new Matrix4x4 { M11 = +1.26940f, M12 = -0.09880f, M13 = -0.17060f, M21 = -0.83640f, M22 = +1.80060f, M23 = +0.03570f, M31 = +0.02970f, M32 = -0.03150f, M33 = +1.00180f, M44 = 1f });

    public static readonly Matrix4x4 CamMatrixC = Matrix4x4.Transpose(new Matrix4x4 { M11 = +0.7982000f, M12 = +0.33890000f, M13 = -0.1371000f, M21 = -0.5918000f, M22 = +1.55120000f, M23 = +0.0406000f, M31 = +0.0008000f, M32 = +0.23900000f, M33 = +0.97530000f, M44 = 1f });

    public static readonly Matrix4x4 CamMatrixD = Matrix4x4.Transpose(new Matrix4x4 { M11 = +0.73280f, M12 = +0.42960f, M13 = -0.16240f, M21 = -0.70360f, M22 = +1.69750f, M23 = +0.00610f, M31 = +0.00300f, M32 = +0.01360f, M33 = +0.98340f, M44 = 1f });
}
