/// <summary>
/// Clips a list of polygons against the clipping box held in the base zg type and returns the
/// pieces as point lists. Each polygon with at least two points whose qbw value from huc.bqcq
/// intersects the box is fed to ClipPolygon, which emits points through qca. BuildPolygon then
/// walks each ring left in qbx into a list. qbx and the eight qby lists are shared base state and
/// are cleared after every polygon.
/// </summary>
internal sealed class RegionClipper : zg {

	internal RegionClipper(BoundingBox2 bounds) : base(bounds) {
	}

	public fyh ClipPolygons(fyh polygons) {
		fyh result = new fyh(0);
		if (this.qbt.IsEmpty()) {
			return result;
		}
		foreach (ItemList polygon in polygons) {
			if (polygon.Count >= 2) {
				this.qbw = huc.bqcq(polygon);
				if (this.qbt.Intersects(this.qbw)) {
					this.ClipPolygon(polygon);
					foreach (LayoutNode node in this.qbx) {
						ItemList list = this.BuildPolygon(node);
						if (list.Count > 0) {
							result.Add(list);
						}
					}
					this.qbx.Clear();
					for (int i = 0; i < 8; i++) {
						this.qby[i].Clear();
					}
				}
			}
		}
		return result;
	}

	private ItemList BuildPolygon(LayoutNode node) {
		ItemList result = new ItemList(0);
		// A null or self-linked node gives an empty list. Otherwise the walk starts at the
		// successor and follows azaf round the ring; a ring A→B→C→A read from A gives B, C, A.
		if (node == null || node == node.azaf) {
			return result;
		}
		node = node.azaf;
		result.Add(node.Payload);
		LayoutNode current = node.azaf;
		while (current != node) {
			result.Add(current.Payload);
			current = current.azaf;
		}
		return result;
	}

	private void ClipPolygon(ItemList polygon) {
		this.qbx.Clear();
		if (polygon.Count < 2 || this.qbt.IsEmpty()) {
			return;
		}
		zg.zh lastPosition = zg.zh.inside;
		int index = 1;
		int lastIndex = polygon.Count - 1;
		zg.zh position;
		// If qcq rejects the first point, later points are scanned until one is accepted; when
		// none is, every point goes to qca unchanged. An accepted inside point marks the start as
		// inside, and the walk restarts at index 1.
		if (!zg.qcq(this.qbt, polygon[0], out position)) {
			while (index <= lastIndex && !zg.qcq(this.qbt, polygon[index], out lastPosition)) {
				index++;
			}
			if (index > lastIndex) {
				foreach (BrushValue point in polygon)
                {
                    this.qca(point, false);
                }
				return;
			}
			if (lastPosition == zg.zh.inside) {
				position = zg.zh.inside;
			}
			index = 1;
		}
		if (position == zg.zh.inside) {
			this.qca(polygon[0], false);
		}
		while (index <= lastIndex) {
			lastPosition = position;
			this.qcu(polygon, ref position, ref index, lastIndex);
			if (index > lastIndex) {
				break;
			}
			BrushValue previous = polygon[index - 1];
			zg.zh crossing = position;
			BrushValue intersection;
			// When no crossing is found, the point is skipped. An inside position emits the
			// crossing flagged true, and a segment between two outside positions emits both of its
			// crossings, each computed from one end.
			if (!zg.qct(this.qbv, polygon[index], previous, ref crossing, out intersection)) {
				index++;
			}
			else if (position == zg.zh.inside) {
				this.qca(intersection, true);
			}
			else if (lastPosition != zg.zh.inside) {
				crossing = lastPosition;
				BrushValue entry;
				zg.qct(this.qbv, previous, polygon[index], ref crossing, out entry);
				this.qca(entry, false);
				this.qca(intersection, false);
			}
			else {
				this.qca(intersection, false);
			}
		}
	}
}
