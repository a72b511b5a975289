using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using GemBox.Email;
using GemBox.Email.Mime;
internal abstract class MimePart
{
    private ParentNode parent;
    private MediaType mediaType;
    private string contentId;
    private ContentDispositionType? disposition;
    private string description;

    protected MimePart()
    {
    }

    public ParentNode GetParent()
    {
        return parent;
    }

    public void SetParent(ParentNode value)
    {
        parent = value;
    }

    public MediaType GetMediaType()
    {
        return mediaType;
    }

    public void SetMediaType(MediaType value)
    {
        mediaType = value;
    }

    public string GetContentId()
    {
        return contentId;
    }

    public void SetContentId(string value)
    {
        contentId = value;
    }

    public ContentDispositionType? GetDisposition()
    {
        return disposition;
    }

    public void SetDisposition(ContentDispositionType? value)
    {
        disposition = value;
    }

    public string GetDescription()
    {
        return description;
    }

    public void SetDescription(string value)
    {
        description = value;
    }

    public string Location
    {
        get
        {
            string location = null;
            if (GetParent() != null)
            {
                if (GetParent().Location != null)
                {
                    location = GetParent().Location + StringPool.GetString(-1530292807);
                }

                // Numbers are 1-based; a part missing from its parent's children gives 0.
                location += (GetParent().GetChildren().IndexOf(this) + 1).ToString(CultureInfo.InvariantCulture);
            }

            return location;
        }
    }
}
