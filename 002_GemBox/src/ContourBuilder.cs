/// <summary>
/// Turns each input path of two or more points into polygons. For each path, bgsx is set from
/// emd.aqxn, and the path is processed only when bgsu.oci accepts it. ClipPath then walks the
/// points and records nodes in the shared bgsy list through bgtb. BuildPolygon reads one polygon
/// from each node by following Parent links. bgsy and the eight bgsz lists are cleared after every
/// path, and an empty bml is returned at once when bgsu.ocf() is true.
/// </summary>
internal sealed class ContourBuilder : ContourBase
{
	internal ContourBuilder(Brush5 brush) : base(brush) { }

	public bml ExtractContours(bml paths)
	{
		int i;
		bml result = new bml(0);
		
		if (bgsu.ocf()) return result;

		foreach (PointList3 path in paths)
		{
			if (path.Count >= 2)
			{
				bgsx = emd.aqxn(path);
				
				if (bgsu.oci(bgsx))
				{
					ClipPath(path);

					foreach (TreeNode node in bgsy)
					{
						PointList3 polygon = BuildPolygon(node);
						if (polygon.Count > 0) result.Add(polygon);
					}

					bgsy.Clear();
					// ClipPath clears only bgsy at its start, so the bgsz lists must be emptied
					// here or they would carry over into the next path.
					for (i = 0; i < 8; i++) bgsz[i].Clear();
				}
			}
		}

		return result;
	}

	private PointList3 BuildPolygon(TreeNode node)
	{
		PointList3 polygon = new PointList3(0);
		// Returns empty for a null node or one that is its own Parent. Otherwise it starts at the
		// parent and follows Parent links until it returns to that node, so it relies on the links
		// forming a ring through it.
		if (node == null || node == node.Parent) return polygon;
		node = node.Parent;
		polygon.Add(node.Item);
		for (TreeNode current = node.Parent; current != node; current = current.Parent) polygon.Add(current.Item);
		return polygon;
	}

	private void ClipPath(PointList3 path)
	{
		int index, last;
		hac previous, current;

		bgsy.Clear();
		if (path.Count < 2 || bgsu.ocf()) return;

		previous = hac.inside;
		index = 1;
		last = path.Count - 1;

		// If bgtr fails for the first point, the later points are tried in order. If none
		// succeeds, every point goes to bgtb unflagged and the method ends.
		if (bgtr(bgsu, path[0], out current) == false)
		{
			for (; index <= last && bgtr(bgsu, path[index], out previous) == false; index++) ;
			
			if (index > last)
			{
				foreach (ItemValue point in path) bgtb(point, false);
				return;
			}

			// If the first point bgtr accepts is hac.inside, the start is treated as inside too,
			// and the walk restarts from index 1.
			if (previous == hac.inside) current = hac.inside;
			index = 1;
		}

		if (current == hac.inside) bgtb(path[0], false);

		while (index <= last)
		{
			previous = current;
			bgtv(path, ref current, ref index, last);
			if (index > last) return;
			
			ItemValue prior = path[index - 1];
			hac state = current;
			ItemValue intersection;
			
			// With no intersection, the walk just advances. When current is inside, the
			// intersection is added flagged true. When both previous and current are outside, bgtu
			// runs again from prior to the current point to get a second point, and both points
			// are added unflagged.
			if (bgtu(bgsw, path[index], prior, ref state, out intersection) == false )
				index++;
			else if (current == hac.inside)
				bgtb(intersection, true);
			else if (previous != hac.inside)
			{
				state = previous;
				ItemValue entry;
				bgtu(bgsw, prior, path[index], ref state, out entry);
				bgtb(entry, false);
				bgtb(intersection, false);
			}
			else
				bgtb(intersection, false);
		}
	}
}
