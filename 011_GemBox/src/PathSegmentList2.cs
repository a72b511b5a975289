/*
 * Presents a path's curve segments as an IList backed by a List, and calls the owning
 * PathSegment's anaq after each public mutation that changes the contents. The internal helpers
 * AddRectangle, AddSegment, AddCurve and Transform change the list without making that call.
 * TryGetRectangle recognises the three-segment shape that AddRectangle produces. LinkSegments
 * walks the segments in order and passes the point each one returns from azlg as the next one's
 * start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<CurveSegment>))]
internal sealed class PathSegmentList2 : System.Collections.Generic.IList<CurveSegment>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly PathSegment _ownerPath;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly System.Collections.Generic.List<CurveSegment> _pathSegments;

    internal PathSegmentList2(PathSegment ownerPath)
        : this(ownerPath, new List<CurveSegment>())
    {
        _ownerPath = ownerPath;
    }


    /// <summary>
    /// The given list is stored as is, not copied, so later changes made through either reference
    /// are seen by both.
    /// </summary>
    internal PathSegmentList2(PathSegment ownerPath, System.Collections.Generic.List<CurveSegment> pathSegments)
    {
        _ownerPath = ownerPath;
        _pathSegments = pathSegments;
    }


    #region ICollection
    public int Count
    {
        get { return _pathSegments.Count; }
    }

    bool System.Collections.Generic.ICollection<CurveSegment>.IsReadOnly
    {
        get { return false; }
    }
    #endregion


    #region IList
    public CurveSegment this[int index]
    {
        get
        {
            return _pathSegments[index];
        }
        set
        {
            // Assigning an equal segment does nothing and makes no change call.
            if (!_pathSegments[index].Equals(value))
            {
                _pathSegments[index] = value;
                OnPortionsChanged();
            }
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }


    public void Add(CurveSegment item)
    {
        _pathSegments.Add(item);
        OnPortionsChanged();
    }
    #endregion

    /// <summary>
    /// Adds the three corners after start, using start's second coordinate and then its first:
    /// start (1, 2) with x 4 and y 6 gives (4, 2), (4, 6), (1, 6).
    /// </summary>
    internal void AddRectangle(Point4 start, double x, double y)
    {
        _pathSegments.Add(new CurveSegment(new Point4(x, start.bsli())));
        _pathSegments.Add(new CurveSegment(new Point4(x, y)));
        _pathSegments.Add(new CurveSegment(new Point4(start.bslh(), y)));
    }

    internal void AddSegment(Point4 p)
    {
        _pathSegments.Add(new CurveSegment(p));
    }

    internal void AddCurve(Point4 start, Point4 control, Point4 end)
    {
        _pathSegments.Add(new CurveSegment(start, control, end));
    }

    #region IList
    public void Insert(int index, CurveSegment item)
    {
        _pathSegments.Insert(index, item);
        OnPortionsChanged();
    }


    public void RemoveAt(int index)
    {
        _pathSegments.RemoveAt(index);
        OnPortionsChanged();
    }


    public bool Remove(CurveSegment item)
    {
        int index = IndexOf(item);
        if (index >= 0)
        {
            // Going through RemoveAt gives one change call per successful removal; a missing item
            // returns false and makes no call.
            RemoveAt(index);
            return true;
        }
        return false;
    }


    public void Clear()
    {
        // Clearing an empty list makes no change call.
        if (_pathSegments.Count > 0)
        {
            _pathSegments.Clear();
            OnPortionsChanged();
        }
    }


    public bool Contains(CurveSegment item)
    {
        return _pathSegments.Contains(item);
    }


    public int IndexOf(CurveSegment item)
    {
        return _pathSegments.IndexOf(item);
    }


    public void CopyTo(CurveSegment[] array, int arrayIndex)
    {
        _pathSegments.CopyTo(array, arrayIndex);
    }


    public System.Collections.Generic.IEnumerator<CurveSegment> GetEnumerator()
    {
        return _pathSegments.GetEnumerator();
    }
    #endregion

    internal static List<CurveSegment> FromPoints(System.Collections.Generic.IList<Point4> points, int startIndex)
    {
        // Capacity is Count minus startIndex, so 5 points from index 1 give 4 segments; a
        // startIndex above Count makes the capacity negative and the List constructor throws.
        List<CurveSegment> result = new List<CurveSegment>(points.Count - startIndex);
        for (int i = startIndex, count = points.Count; i < count; i++)
            result.Add(new CurveSegment(points[i]));
        return result;
    }

    internal void Transform(in AffineTransform2 matrix)
    {
        // Each segment is replaced by the transformed copy that azll returns, and the owner is not
        // notified.
        for (int i = 0, count = _pathSegments.Count; i < count; i++)
            _pathSegments[i] = _pathSegments[i].azll(in matrix);
    }

    void OnPortionsChanged()
    {
        _ownerPath.anaq();
    }

    internal bool HasClosed()
    {
        return _pathSegments.Exists(p => p.azlk());
    }


    internal bool AllEndAt(Point4 p)
    {
        // TrueForAll returns true for an empty list.
        return _pathSegments.TrueForAll(v => v.azlm(p));
    }


    internal bool TryGetRectangle(Point4 start, out double dx, out double dy)
    {
        // Checks for the AddRectangle pattern: three azlj segments whose points match start and
        // each other on alternating coordinates. For the AddRectangle example, dx = 4 - 1 = 3 and
        // dy = 6 - 2 = 4, which are offsets from start rather than the absolute x and y.
        if (_pathSegments.Count == 3)
        {
            CurveSegment v0 = _pathSegments[0];
            if (v0.azlj() && DoubleComparer.lvc.Equals(start.bsli(), v0.azlg().bsli()))
            {
                CurveSegment v1 = _pathSegments[1];
                if (v1.azlj() && DoubleComparer.lvc.Equals(v0.azlg().bslh(), v1.azlg().bslh()))
                {
                    CurveSegment v2 = _pathSegments[2];
                    if (v2.azlj())
                    {
                        if (DoubleComparer.lvc.Equals(v1.azlg().bsli(), v2.azlg().bsli()) && DoubleComparer.lvc.Equals(v2.azlg().bslh(), start.bslh()))
                        {
                            dx = v0.azlg().bslh() - start.bslh();
                            dy = v2.azlg().bsli() - start.bsli();
                            return true;
                        }
                    }
                }
            }
        }

        // On any mismatch both outputs are NaN.
        dx = dy = double.NaN;
        return false;
    }

    internal void LinkSegments(IGraphicsContext context, Point4 start)
    {
        for (int i = 0; i < _pathSegments.Count; i++)
        {
            CurveSegment portion = _pathSegments[i];
            portion.azln(context, start);
            // The point azlg returns for this segment becomes the start passed to the next
            // segment.
            start = portion.azlg();
        }
    }
}
