/// <summary>
/// Shading kinds valued 1 to 7, as PDF numbers its shading types; no member is 0.
/// </summary>
internal enum ShadingType
{
    FunctionBased = 1,
    Axial,
    Radial,
    FreeTriangleMesh,
    LatticeTriangleMesh,
    CoonsPatchMesh,
    TensorPatchMesh
}
