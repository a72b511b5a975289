using Contracts.Databases;
using Contracts.DocManagement;
using Contracts.Entities;
using Contracts.Responses;
using Contracts.IO;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Contracts.Data.WebForms;

public class ResolvedFileVariables
{
    public EntityID FileId { get; set; }
    public EntityID FolderId { get; set; }
    /// <summary>
    /// Takes the name of the folder directly above the file in GeneralStoreRelPath, so the store
    /// path must put each upload inside a folder named after the question.
    /// </summary>
    public string FullyQualifiedQuestionName => IO.Path.GetFileName(IO.Path.GetDirectoryName(GeneralStoreRelPath));

    public string GeneralStoreRelPath { get; set; }
    public string FileTempPath { get; set; }

    public string UploadName { get; set; }

    public string UploadZipFileName { get; set; }

    public AttachmentMode AttachmentMode { get; set; }
}

public sealed class SubstitutionData
{
    public List<OfficeDoc> SubformTemplates { get; }
    public EntityID JobId { get; }
    public EntityID FormFillId { get; }
    public bool ShrinkImages { get; }
    public List<ResolvedFileVariables> FilesToUpload { get; }
    public IDatabase Db { get; }
    public string MaxImageWidth { get; }
    public string MaxImageHeight { get; }

    public SubstitutionData(List<OfficeDoc> subform_templates, EntityID job_id, EntityID form_fill_id, bool shrink_images, List<ResolvedFileVariables> files_to_upload, string max_image_width, string max_image_height, IDatabase db)
    {
        SubformTemplates = subform_templates;
        JobId = job_id;
        FormFillId = form_fill_id;
        ShrinkImages = shrink_images;
        FilesToUpload = files_to_upload;
        Db = db;
        MaxImageWidth = max_image_width;
        MaxImageHeight = max_image_height;
    }

    /// <summary>
    /// Width wins over height: if a width is set, only its unit is returned, even when it has none
    /// and height does.
    /// </summary>
    public string GetMaxSizeUnit()
    {
        if (!MaxImageWidth.IsNullOrEmpty())
        {
            // Returns the first unit found anywhere in the string, so "50%" gives "%" and "10 px"
            // gives "px"; a value with no listed unit gives null.
            var unit = Regex.Match(MaxImageWidth ?? "", "cm|px|mm|%").Value;
            if (!unit.IsNullOrEmpty())
            {
                return unit;
            }
            return null;
        }
        if (!MaxImageHeight.IsNullOrEmpty())
        {
            var unit = Regex.Match(MaxImageHeight ?? "", "cm|px|mm|%").Value;
            if (!unit.IsNullOrEmpty())
            {
                return unit;
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Reads only the leading number, so "12.5cm" gives 12.5; an unset width gives 0.
    /// </summary>
    public double GetMaxWidthNumber()
    {
        if (MaxImageWidth.IsNullOrEmpty())
        {
            return 0;
        }
        // A value that does not start with a digit or dot matches an empty string, which
        // double.Parse rejects with an exception.
        return double.Parse(Regex.Match(MaxImageWidth ?? "", @"^\d*\.?\d*").Value);

    }
    public double GetMaxHeightNumber()
    {
        if (MaxImageHeight.IsNullOrEmpty())
        {
            return 0;
        }
        return double.Parse(Regex.Match(MaxImageHeight ?? "", @"^\d*\.?\d*").Value);
    }
}

//Context doc used in embedding requests
public sealed class OfficeDoc : IDisposable
{
    public readonly string location;
    public IDocManager doc;
    public readonly List<string> placeholders;
    public readonly string originating_placeholder;
    public readonly string original_file;//Note: this is because excel docs save over the template file itself, meaning if two subforms use the same excel doc we break

    public readonly bool is_base_document;

    /// <summary>
    /// Wraps construction so file or open failures come back as an error response instead of an
    /// exception.
    /// </summary>
    public static DataOperationResponse<OfficeDoc> Create(Func<string, IDocManager> create_func, string location, string originating_placeholder = null, OfficeDoc copy_from = null)
    {
        try
        {
            return new(new OfficeDoc(create_func, location, originating_placeholder, copy_from));
        }
        catch (Exception e)
        {
            return new("OfficeDoc.Create failed with error :- " + e.Message, "EC37519C");
        }
    }

    /// <summary>
    /// The copy shares the same doc manager and placeholder list, so disposing either copy disposes
    /// the shared doc manager.
    /// </summary>
    public OfficeDoc ShallowCopy(string new_originating_placeholder)
    {
        return new OfficeDoc(this, new_originating_placeholder);
    }
    private readonly object _init_lock = new();
    private Task _init_task;
    private OfficeDoc(OfficeDoc shallow_src, string new_originating_placeholder)
    {
        doc = shallow_src.doc;
        location = shallow_src.location;
        originating_placeholder = new_originating_placeholder;
        is_base_document = shallow_src.is_base_document;
        original_file = shallow_src.original_file;
        placeholders = shallow_src.placeholders;
    }
    private OfficeDoc(Func<string, IDocManager> create_func, string location, string originating_placeholder, OfficeDoc copy_from)
    {
        this.location = location;
        this.originating_placeholder = originating_placeholder;
        // Only a document built without an originating placeholder counts as the base document,
        // and only non-base documents delete their file on Dispose.
        is_base_document = originating_placeholder == null;
        // A copy is made from the source's untouched original rather than from its working file,
        // because the working file may already have been saved over.
        if (copy_from != null)
        {
            original_file = copy_from.original_file;
            File.Copy(original_file, location);
        }
        else
        {
            // The first document keeps an "original_" copy beside the template, e.g.
            // "a/report.xlsx" is kept as "a/report.xlsx" plus "a/original_report.xlsx"; File.Copy
            // fails if that copy already exists.
            original_file = IO.Path.Combine(IO.Path.GetDirectoryName(location), "original_" + IO.Path.GetFileName(location));
            File.Copy(location, original_file);
        }
        doc = create_func(location);
        // An empty file cannot be opened as a document, so a new one is created, saved and
        // reloaded before Open.
        if (new IO.FileInfo(location).Length == 0)
        {// blank file (often cdn copy fails to a different directory if the file is being updated externally causing empty file), create something manually
            if (!doc.CreateFile(location, out string createFileError))
            {
                throw new Exception("CreateFile failed with error :- " + createFileError + ". \n(your template is appears to be blank, which will not generate an output anyway)");
            }
            doc.BeginSave();
            doc.EndSave(location);
            doc.Dispose();
            doc = create_func(location);// now should be a valid docx file
        }
        var open_response = doc.Open("unused", location, false, false);
        if (!open_response.Ok)
        {
            throw new Exception("Open failed with error :- " + open_response.Message);
        }
        // Copies reuse the source's placeholder list instead of scanning the document again.
        placeholders = copy_from?.placeholders ?? doc.GetPlaceHolders();
        //Excel files are SUPER slow to do the initial regex on placeholders for some reason
        if (copy_from != null && doc.GetType().ToString().ContainsIgnoreCase("Excel"))
        {//Kick off the slow part before we start actually using things
            // The background scan is kept as a task, so WaitTillReady blocks until it finishes,
            // even if the scan has not yet started running.
            _init_task = Task.Run(() => { lock (_init_lock) { doc.GetPlaceHolders(); } });
        }
    }


    /// <summary>
    /// Waits out any background placeholder scan started in the constructor.
    /// </summary>
    public void WaitTillReady()
    {
        lock (_init_lock) { }
        (_init_task as IAsyncResult)?.AsyncWaitHandle.WaitOne();
    }

    public void Dispose()
    {
        DisposeDocManager();
        if (!is_base_document)
        {
            File.SafeDeleteWithRetry(location);
        }
    }

    bool has_docmanager_been_disposed;
    /// <summary>
    /// Safe to call more than once; the doc manager is disposed only the first time.
    /// </summary>
    public void DisposeDocManager()
    {
        if (!has_docmanager_been_disposed)
        {// Ensure docmanager is disposed at end of loop
            doc.Dispose();
        }
        has_docmanager_been_disposed = true;
    }
}
