/*
 * Holds a mutable set of page layout settings: four margins, header and footer distances,
 * orientation and mirroring flags, an optional page gap, line spacing and three values of other
 * types. Each field has a plain getter and setter with no validation and no link to any other
 * field, so any Double, including a negative or NaN value, is stored as given.
 */
using System;

internal sealed class LayoutOptions{

    private Double leftMargin;
    private Double rightMargin;
    private Boolean landscape;
    private Boolean mirrored;
    private Double topMargin;
    private Double bottomMargin;
    private Double headerDistance;
    private Double footerDistance;
    /// <summary>
    /// Nullable, so an unset gap (null) stays distinct from a gap of zero.
    /// </summary>
    private Double? pageGap;
    private ScalarBase borderStyle;
    private TextDirection4 shading;
    private BreakType pageSize;
    private Double lineSpacing;

    /// <summary>
    /// The constructor assigns nothing, so until set the numeric fields are 0, the Boolean fields
    /// false and the page gap null.
    /// </summary>
    public LayoutOptions (){}public Double GetLeftMargin() { 
            return this.leftMargin; 
    }
    public void SetLeftMargin(Double a) { 
            this.leftMargin = a; 
    }
    public Double GetRightMargin() { 
            return this.rightMargin; 
    }
    public void SetRightMargin(Double a) { 
            this.rightMargin = a; 
    }
    public Boolean GetLandscape() { 
            return this.landscape; 
    }
    public void SetLandscape(Boolean a) { 
            this.landscape = a; 
    }
    public Boolean GetMirrored() { 
            return this.mirrored; 
    }
    public void SetMirrored(Boolean a) { 
            this.mirrored = a; 
    }
    public Double GetTopMargin() { 
            return this.topMargin; 
    }
    public void SetTopMargin(Double a) { 
            this.topMargin = a; 
    }
    public Double GetBottomMargin() { 
            return this.bottomMargin; 
    }
    public void SetBottomMargin(Double a) { 
            this.bottomMargin = a; 
    }
    public Double GetHeaderDistance() { 
            return this.headerDistance; 
    }
    public void SetHeaderDistance(Double a) { 
            this.headerDistance = a; 
    }
    public Double GetFooterDistance() { 
            return this.footerDistance; 
    }
    public void SetFooterDistance(Double a) { 
            this.footerDistance = a; 
    }
    public Double? GetPageGap() { 
            return this.pageGap; 
    }
    /// <summary>
    /// Passing null clears the gap again.
    /// </summary>
    public void SetPageGap(Double? a) { 
            this.pageGap = a; 
    }
    public ScalarBase GetBorderStyle() { 
            return this.borderStyle; 
    }
    public void SetBorderStyle(ScalarBase a) { 
            this.borderStyle = a; 
    }
    public TextDirection4 GetShading() { 
            return this.shading; 
    }
    public void SetShading(TextDirection4 a) { 
            this.shading = a; 
    }
    public BreakType GetPageSize() { 
            return this.pageSize; 
    }
    /// <summary>
    /// Only stores the value; nothing here ties it to the margins or orientation.
    /// </summary>
    public void SetPageSize(BreakType a) { 
            this.pageSize = a; 
    }
    public Double GetLineSpacing() { 
            return this.lineSpacing; 
    }
    public void SetLineSpacing(Double a) { 
            this.lineSpacing = a; 
    }
}
