/*
 * Mutable holder of descriptive text fields, a numeric minimum and maximum, a coefficient array
 * and a LayoutOptions2 matrix. Every value is read and written through plain getters and setters
 * that do not validate anything.
 */
using System;

internal sealed class DocumentInfo
{
    private string title;
    private string author;
    private string subject;
    private string keywords;
    private string creator;
    private string producer;
    private double minValue;
    private double maxValue;
    private LayoutOptions2 matrix;
    /// <summary>
    /// Starts as an empty array rather than null, so readers can loop over it at once; the setter
    /// does accept null.
    /// </summary>
    private double[] coefficients = Array.Empty<double>();

    public DocumentInfo()
    {
        // A new instance always has a non-null Matrix; assigning null later is not prevented.
        Matrix = new LayoutOptions2();
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public string GetAuthor()
    {
        return author;
    }

    public void SetAuthor(string value)
    {
        author = value;
    }

    public string GetSubject()
    {
        return subject;
    }

    public void SetSubject(string value)
    {
        subject = value;
    }

    public string GetKeywords()
    {
        return keywords;
    }

    public void SetKeywords(string value)
    {
        keywords = value;
    }

    public string GetCreator()
    {
        return creator;
    }

    public void SetCreator(string value)
    {
        creator = value;
    }

    public string GetProducer()
    {
        return producer;
    }

    public void SetProducer(string value)
    {
        producer = value;
    }

    public double GetMinValue()
    {
        return minValue;
    }

    public void SetMinValue(double value)
    {
        minValue = value;
    }

    public double GetMaxValue()
    {
        return maxValue;
    }

    public void SetMaxValue(double value)
    {
        maxValue = value;
    }

    /// <summary>
    /// The array is stored and returned by reference, so later changes made by the caller through
    /// that array are visible here too.
    /// </summary>
    public double[] Coefficients
    {
        get
        {
            return coefficients;
        }

        set
        {
            coefficients = value;
        }
    }

    public LayoutOptions2 Matrix
    {
        get
        {
            return matrix;
        }

        set
        {
            matrix = value;
        }
    }
}
