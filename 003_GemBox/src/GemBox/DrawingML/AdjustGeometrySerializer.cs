/*
 * Turns a DrawingML custom-geometry XML stream into an AdjustGeometry. Deserialize reads the
 * stream and passes the root node to ReadAdjustGeometry, which hands each child list to its own
 * reader. Those readers build guides, handles, connection sites, the text rectangle and paths from
 * attributes and nested point elements. At every level, elements outside the DrawingML main
 * namespace or with unhandled names are skipped. Path commands are replayed on an AdjustPath
 * builder in document order.
 */
namespace GemBox.DrawingML;

using GemBox.Xml;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal static class AdjustGeometrySerializer
{
    /// <summary>
    /// Every call shares one read-only name table built from the names in NsNames.
    /// </summary>
    public static AdjustGeometry Deserialize(Stream stream) => XNode.Read(stream, ReadAdjustGeometry, new XmlReaderSettings { NameTable = nameTable });

    private static AdjustGeometry ReadAdjustGeometry(XNode custGeom)
    {
        AdjustGuide[] values = null!;
        AdjustGuide[] guides = null!;
        AdjustHandle[] handles = null!;
        AdjustConnectionSite[] connectionSites = null!;

        AdjustRect textRectangle = default;

        AdjustPath[] paths = null!;

        // Children are dispatched by local name; a repeated list element replaces the earlier
        // result, and the AdjustGeometry constructor turns value, guide, handle and connection
        // lists that stay null into empty arrays.
        foreach (var x in custGeom)
        {
            if (x.Name.Namespace != NsNames.Namespace)
                continue;
            switch (x.Name.Value)
            {
                case NsNames.avLst:
                    values = ReadAdjustGuides(x);
                    break;
                case NsNames.gdLst:
                    guides = ReadAdjustGuides(x);
                    break;
                case NsNames.ahLst:
                    handles = ReadAdjustHandles(x);
                    break;
                case NsNames.cxnLst:
                    connectionSites = ReadAdjustConnectionSites(x);
                    break;
                case NsNames.rect:
                    textRectangle = ReadAdjustRect(x);
                    break;
                case NsNames.pathLst:
                    paths = ReadAdjustPaths(x);
                    break;
            }
        }

        return new(paths, values, guides, handles, connectionSites, textRectangle);
    }

    private static AdjustGuide[] ReadAdjustGuides(XNode gdLst)
    {
        var list = new List<AdjustGuide>();

        // Guides keep document order, which matters because AdjustContext.Set calculates them in
        // array order and a formula may use only earlier names.
        foreach (var x in gdLst)
        {
            if (x.Name.Value != NsNames.gd)
                continue;
            if (x.Name.Namespace != NsNames.Namespace)
                continue;
            list.Add(ReadAdjustGuide(x));
        }

        return list.ToArray();
    }

    /// <summary>
    /// The name attribute becomes the guide name, and the fmla text is parsed into the formula.
    /// </summary>
    private static AdjustGuide ReadAdjustGuide(XNode gd)
        => new(gd[NsNames.name]!, AdjustGuideFormula.Parse(gd[NsNames.fmla]!));

    private static AdjustHandle[] ReadAdjustHandles(XNode ahLst)
    {
        var list = new List<AdjustHandle>();

        // ahXY and ahPolar handles are kept in document order; any other child is ignored.
        foreach (var x in ahLst)
        {
            if (x.Name.Namespace != NsNames.Namespace)
                continue;
            switch (x.Name.Value)
            {
                case NsNames.ahXY:
                    list.Add(ReadXYAdjustHandle(x));
                    break;
                case NsNames.ahPolar:
                    list.Add(ReadPolarAdjustHandle(x));
                    break;
            }
        }

        return list.ToArray();
    }
    
    private static AdjustHandle ReadXYAdjustHandle(XNode ahXY)
    {
        // Each axis pairs the name of the guide it drives with its parsed minimum and maximum.
        var x = new AdjustHandleComponent(ahXY[NsNames.gdRefX]!, AdjustValue.Parse(ahXY[NsNames.minX]!), AdjustValue.Parse(ahXY[NsNames.maxX]!));
        var y = new AdjustHandleComponent(ahXY[NsNames.gdRefY]!, AdjustValue.Parse(ahXY[NsNames.minY]!), AdjustValue.Parse(ahXY[NsNames.maxY]!));

        var position = default(AdjustPoint);

        // Only the first pos child is used; without one the handle keeps the default point.
        foreach (var node in ahXY)
	        if (node.Name.Value == NsNames.pos && node.Name.Namespace == NsNames.Namespace)
	        {
                position = ReadAdjustPoint(node);
                break;
	        }

        return new(AdjustHandleType.XY, x, y, position);
    }

    private static AdjustHandle ReadPolarAdjustHandle(XNode ahPolar)
    {
        // Radius and angle go into the same two slots an XY handle uses for x and y, told apart
        // only by AdjustHandleType.Polar.
        var r = new AdjustHandleComponent(ahPolar[NsNames.gdRefR]!, AdjustValue.Parse(ahPolar[NsNames.minR]!), AdjustValue.Parse(ahPolar[NsNames.maxR]!));
        var ang = new AdjustHandleComponent(ahPolar[NsNames.gdRefAng]!, AdjustValue.Parse(ahPolar[NsNames.minAng]!), AdjustValue.Parse(ahPolar[NsNames.maxAng]!));

        var position = default(AdjustPoint);

        foreach (var node in ahPolar)
			if (node.Name.Value == NsNames.pos && node.Name.Namespace == NsNames.Namespace)
			{
				position = ReadAdjustPoint(node);
                break;
			}

        return new(AdjustHandleType.Polar, r, ang, position);
    }
    
    private static AdjustConnectionSite[] ReadAdjustConnectionSites(XNode cxnLst)
    {
        var list = new List<AdjustConnectionSite>();

        foreach (var x in cxnLst)
        {
            if (x.Name.Value != NsNames.cxn)
                continue;
            if (x.Name.Namespace != NsNames.Namespace)
                continue;
            list.Add(ReadAdjustConnectionSite(x));
        }

        return list.ToArray();
    }

    private static AdjustConnectionSite ReadAdjustConnectionSite(XNode cxn)
    {
        // The angle comes from the ang attribute, and the position from the first pos child, as
        // for handles.
        var angle = AdjustValue.Parse(cxn[NsNames.ang]!);
        var position = default(AdjustPoint);

        foreach (var node in cxn)
			if (node.Name.Value == NsNames.pos && node.Name.Namespace == NsNames.Namespace)
			{
				position = ReadAdjustPoint(node);
                break;
			}

        return new(angle, position);
    }
    
    /// <summary>
    /// Attributes are read as l, t, r, b to match the constructor's parameter order.
    /// </summary>
    private static AdjustRect ReadAdjustRect(XNode rect) => new(AdjustValue.Parse(rect[NsNames.l]!), AdjustValue.Parse(rect[NsNames.t]!), AdjustValue.Parse(rect[NsNames.r]!), AdjustValue.Parse(rect[NsNames.b]!));

    private static AdjustPath[] ReadAdjustPaths(XNode pathLst)
    {
        var list = new List<AdjustPath>();

        foreach (var x in pathLst)
        {
	        if (x.Name.Value != NsNames.path)
		        continue;
	        if (x.Name.Namespace != NsNames.Namespace)
		        continue;
	        list.Add(ReadAdjustPath(x));
        }

        return list.ToArray();
    }

	private static AdjustPath ReadAdjustPath(XNode path)
	{
		// Open starts a builder that receives every setting and command below; Close at the end
		// produces the finished path.
		var c = new AdjustPath().Open();

		// Only attributes with no namespace count: w and h are read as long, fill as
		// AdjustPathFillMode, stroke and extrusionOk as booleans, and an absent attribute leaves
		// that builder setting untouched.
		foreach (var x in path.Attributes)
		{
			if (x.Name.Namespace != null)
				continue;
			switch (x.Name.Value)
			{
				case NsNames.w:
					c.SetWidth(x.GetValue<long>());
					break;
				case NsNames.h:
					c.SetHeight(x.GetValue<long>());
					break;
				case NsNames.fill:
					c.SetFill(x.GetValue<AdjustPathFillMode>());
					break;
				case NsNames.stroke:
					c.SetStroke(x.GetValue<bool>());
					break;
				case NsNames.extrusionOk:
					c.SetExtrusionAllowed(x.GetValue<bool>());
					break;
			}
		}

		// One three-slot buffer serves every command: moveTo and lnTo read slot 0, quadBezTo slots
		// 0 and 1, cubicBezTo all three.
		var points = new AdjustPoint[3];

		foreach (var x in path)
		{
			if (x.Name.Namespace != NsNames.Namespace)
				continue;
			switch (x.Name.Value)
			{
				case NsNames.moveTo:
					ReadAdjustPoints(x, points);
					c.BeginFigure(points[0]);
					break;
				case NsNames.lnTo:
					ReadAdjustPoints(x, points);
					c.LineTo(points[0]);
					break;
				case NsNames.quadBezTo:
					ReadAdjustPoints(x, points);
					c.QuadraticBezierTo(points[0], points[1]);
					break;
				case NsNames.cubicBezTo:
					ReadAdjustPoints(x, points);
					c.BezierTo(points[0], points[1], points[2]);
					break;
				case NsNames.arcTo:
					// arcTo has no pt children; its width radius, height radius, start angle and
					// sweep angle come from attributes.
					c.ArcTo(AdjustValue.Parse(x[NsNames.wR]!), AdjustValue.Parse(x[NsNames.hR]!), AdjustValue.Parse(x[NsNames.stAng]!), AdjustValue.Parse(x[NsNames.swAng]!));
					break;
				case NsNames.close:
					// close ends the current figure; a following moveTo begins the next one.
					c.CloseFigure();
					break;
			}
		}

		return c.Close();
	}

	private static void ReadAdjustPoints(XNode parent, AdjustPoint[] points)
	{
		// Slots fill from 0 in the order of the pt children, so a fourth pt throws
		// IndexOutOfRangeException, and slots not reached keep the previous command's points.
		var index = 0;

		foreach (var x in parent)
		{
			if (x.Name.Value != NsNames.pt)
				continue;
			if (x.Name.Namespace != NsNames.Namespace)
				continue;
			points[index++] = ReadAdjustPoint(x);
		}
	}

	/// <summary>
	/// The x and y attributes are parsed separately as adjust values.
	/// </summary>
	private static AdjustPoint ReadAdjustPoint(XNode pt) => new(AdjustValue.Parse(pt[NsNames.x]!), AdjustValue.Parse(pt[NsNames.y]!));


	/// <summary>
	/// Built once from NsNames.All and shared by every Deserialize call.
	/// </summary>
	private static readonly XNameTable nameTable = XNameTable.CreateReadOnly(NsNames.All);

	private static class NsNames
    {
        /// <summary>
        /// Compared with each element's namespace; attributes on path elements are compared against
        /// no namespace instead.
        /// </summary>
        public const string Namespace = "http://schemas.openxmlformats.org/drawingml/2006/main";
        /// <summary>
        /// nameof makes each value equal its identifier, so avLst is the string "avLst", used as
        /// both element and attribute local names.
        /// </summary>
        public const string custGeom = nameof(custGeom);
        public const string avLst = nameof(avLst);
        public const string gdLst = nameof(gdLst);
        public const string ahLst = nameof(ahLst);
        public const string cxnLst = nameof(cxnLst);
        public const string rect = nameof(rect);
        public const string pathLst = nameof(pathLst);
        public const string gd = nameof(gd);
        public const string ahXY = nameof(ahXY);
        public const string ahPolar = nameof(ahPolar);
        public const string cxn = nameof(cxn);
        public const string path = nameof(path);
        public const string pos = nameof(pos);
        public const string close = nameof(close);
        public const string moveTo = nameof(moveTo);
        public const string lnTo = nameof(lnTo);
        public const string arcTo = nameof(arcTo);
        public const string quadBezTo = nameof(quadBezTo);
        public const string cubicBezTo = nameof(cubicBezTo);
        public const string pt = nameof(pt);
        public const string name = nameof(name);
        public const string fmla = nameof(fmla);
        public const string gdRefX = nameof(gdRefX);
        public const string minX = nameof(minX);
        public const string maxX = nameof(maxX);
        public const string gdRefY = nameof(gdRefY);
        public const string minY = nameof(minY);
        public const string maxY = nameof(maxY);
        public const string gdRefR = nameof(gdRefR);
        public const string minR = nameof(minR);
        public const string maxR = nameof(maxR);
        public const string gdRefAng = nameof(gdRefAng);
        public const string minAng = nameof(minAng);
        public const string maxAng = nameof(maxAng);
        public const string ang = nameof(ang);
        public const string l = nameof(l);
        public const string t = nameof(t);
        public const string r = nameof(r);
        public const string b = nameof(b);
        public const string w = nameof(w);
        public const string h = nameof(h);
        public const string fill = nameof(fill);
        public const string stroke = nameof(stroke);
        public const string extrusionOk = nameof(extrusionOk);
        public const string wR = nameof(wR);
        public const string hR = nameof(hR);
        public const string stAng = nameof(stAng);
        public const string swAng = nameof(swAng);
        public const string x = nameof(x);
        public const string y = nameof(y);

        /// <summary>
        /// Passes the namespace and every local name to the helper whose result seeds the read-only
        /// name table.
        /// </summary>
        public static readonly IEnumerable<string> All = XExtensions.GetConstStringFields(typeof(NsNames), Namespace, custGeom, avLst, gdLst, ahLst, cxnLst, rect, pathLst, gd, ahXY, ahPolar, cxn, path, pos, close, moveTo, lnTo, arcTo, quadBezTo, cubicBezTo, pt, name, fmla, gdRefX, minX, maxX, gdRefY, minY, maxY, gdRefR, minR, maxR, gdRefAng, minAng, maxAng, ang, l, t, r, b, w, h, fill, stroke, extrusionOk, wR, hR, stAng, swAng, x, y);
    }
}
