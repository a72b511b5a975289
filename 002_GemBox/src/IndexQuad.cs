/// <summary>
/// Stores four indexes into parameters.ahfo, which FindNearestHit uses to combine up to four lmt
/// queries at point (x, y). The call increments depth once and passes the new value to every query.
/// The fourth and third entries are always queried; the second and first are queried only when
/// neither produced a hit or when the kept Y equals the third entry's lms(). The first hit becomes
/// the kept pair, and each later hit is passed to jw.lmy along with the kept pair by ref. The
/// return value says whether any query hit.
/// </summary>
internal readonly struct IndexQuad
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int firstIndex;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int secondIndex;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int thirdIndex;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int fourthIndex;
    public IndexQuad(int first, int second, int third, int fourth) {
        firstIndex = first;
        secondIndex = second;
        thirdIndex = third;
        fourthIndex = fourth;
    }

    public bool FindNearestHit(double x, double y, in PatchGeometry geometry, PatchParameters parameters, int depth, out double hitX, out double hitY) {
        double nearestX;
        double nearestY;
        depth++;
        ref jw start = ref parameters.ahfo[fourthIndex];
        bool found = start.lmt(x, y, in geometry, parameters, depth, out nearestX, out nearestY);
        ref jw current = ref parameters.ahfo[thirdIndex];
        if (current.lmt(x, y, in geometry, parameters, depth, out double candidateX, out double candidateY)) {
            if (found) {
                jw.lmy(ref nearestX, ref nearestY, candidateX, candidateY);
            } else {
                nearestX = candidateX;
                nearestY = candidateY;
                found = true;
            }
        }

        if (!found || nearestY == current.lms()) {
            current = ref parameters.ahfo[secondIndex];
            if (current.lmt(x, y, in geometry, parameters, depth, out candidateX, out candidateY)) {
                if (found) {
                    jw.lmy(ref nearestX, ref nearestY, candidateX, candidateY);
                } else {
                    nearestX = candidateX;
                    nearestY = candidateY;
                    found = true;
                }
            }

            current = ref parameters.ahfo[firstIndex];
            if (current.lmt(x, y, in geometry, parameters, depth, out candidateX, out candidateY)) {
                if (found) {
                    jw.lmy(ref nearestX, ref nearestY, candidateX, candidateY);
                } else {
                    nearestX = candidateX;
                    nearestY = candidateY;
                    found = true;
                }
            }
        }

        hitX = nearestX;
        hitY = nearestY;
        return found;
    }
}
