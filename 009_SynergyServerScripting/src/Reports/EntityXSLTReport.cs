/*
 * Builds an XML report about one entity and, unless XML itself is requested, turns it into the
 * requested format with a stored XSLT. GenerateReport fills a fresh ReportParameters with
 * application metadata and lets the subclass add its own values through BuildParameters. It then
 * starts the document with BeginReportDocument and has the subclass's DoGenerateReport write
 * content under the returned element. The XML is saved to a uniquely named temporary file. A
 * ".xml" target receives that file directly; any other extension is matched to a registered format
 * for ReportType and transformed. Failures come back as an OperationResponse rather than an
 * exception, and the temporary file is deleted whatever the outcome.
 */
using Contracts;
using Contracts.Data;
using Contracts.Databases;
using Contracts.Responses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SynergyServerScripting.Entities;
using Contracts.IO;
using System.Xml.Xsl;
using System.IO;
using System.Text;
using System.Reflection;

namespace SynergyServerScripting.Reports
{
	public abstract class EntityXSLTReport : IEntityReport
	{
		/// <summary>
		/// Set once by the constructor and exposed read-only through EntityType.
		/// </summary>
		private Contracts.Data.EntityType _entity_type;

		public abstract string GetName();
		public abstract string GetDescription();
		public abstract System.Guid GetGuid();
		public abstract IEnumerable<Contracts.Data.ScriptInput> GetInputs();
		public abstract bool CanUserAccess(EntityID user_id, IDatabase database);
		public abstract void DoGenerateReport(EntityID id, XmlDocument doc, XmlElement parent_elem, Dictionary<string, Contracts.Data.ScriptInput> inputs, IDatabase db);
		public abstract bool CanUserAccess(EntityID reporting_on_id, EntityID reporter_id, IDatabase database);

		/// <summary>
		/// Chooses which registered simple report formats, and so which XSLTs, this report can
		/// produce.
		/// </summary>
		public Contracts.Data.SimpleReportType ReportType { get; private set; }

		public EntityXSLTReport(Contracts.Data.EntityType entity_type, Contracts.Data.SimpleReportType type)
		{
			this.ReportType = type;
			this._entity_type = entity_type;
		}

		/// <summary>
		/// Lists the registered format extensions for ReportType plus ".xml", which is always
		/// offered because it needs no transform; opens its own database connection since none is
		/// passed in.
		/// </summary>
		public List<string> GetExtensions()
		{
			using (IDatabase db = Databases.Create())
			{
				List<string> extensions = Server.GetSimpleReportFormats(null, ReportType, db).Select(x => x.extension).ToList<string>();
				extensions.Add(".xml");
				return extensions;
			}
		}

		/// <summary>
		/// Runs after the metadata is set and before the document header is written, so subclasses
		/// can add input-driven values to Parameters; the default adds nothing.
		/// </summary>
		public virtual void BuildParameters(Dictionary<string, Contracts.Data.ScriptInput> inputs) { }

		public OperationResponse GenerateReport(EntityID entity_id, Dictionary<string, Contracts.Data.ScriptInput> inputs, string output_file, IDatabase db)
		{
			XmlDocument doc = new XmlDocument();

			// Replaced on every call, so values from an earlier run never carry over into this
			// report.
			Parameters = new ReportParameters();

			var app = Parameters.MetaData.Application;
			app.Application = "oblazo Synergy";
			// The build and date come from the assembly that defines IReport; the date is that
			// file's last write time, converted to UTC.
			Assembly currass = typeof(IReport).Assembly;
			string assver = currass.GetName().Version.ToString();
			DateTime lastw = Contracts.IO.File.GetLastWriteTime(currass.Location);
			app.ApplicationBuild = assver;
			app.ApplicationDateUTC = lastw.ToUniversalTime();
			app.ApplicationPath = Environment.CommandLine;
			app.Manufacturer = "oblazo Synergy Pty Ltd";
			app.ManufacturerURL = new Uri("https://www.12dsynergy.com/");
			app.Name = "oblazo Synergy";

			BuildParameters(inputs);

			// Parameters is written into the document header here, which is why BuildParameters
			// has to run first.
			XmlElement cdata = Contracts.Data.Report.BeginReportDocument(doc, Parameters, Server.GetSetting("HostAddress"));

			try
			{
				DoGenerateReport(entity_id, doc, cdata, inputs, db);
			}
			catch (Exception ex)
			{
				// A failure while building content returns before anything is written to disk.
				return OperationResponse.Error(-1, ex.Message, "F005A16B");
			}

			// A new GUID as the file name keeps concurrent reports from sharing a temporary file.
			string temp = Contracts.IO.Path.Combine(TempPathHelper.Instance.TempPath, Guid.NewGuid().ToString());

			try
			{
				doc.Save(temp);
				// The comparison ignores case, so ".XML" also skips the transform.
				if (String.Compare(Contracts.IO.Path.GetExtension(output_file), ".xml", true) == 0)
				{
					Contracts.IO.File.Move(temp, output_file, false);
					return new OperationResponse();
				}
				else
				{
					PerformTransform(output_file, temp, db);
				}
			}
			catch (Exception ex)
			{
				// Any failure while saving, moving or transforming is logged and reported as a
				// save error, separately from content failures.
				string msg = "oblazo Synergy was able to generate the report, but it could not be saved due to an XSLT error: " + ex.Message;
				LogMessage(msg, Contracts.Data.LogLevel.Error);
				return OperationResponse.Error(-1, msg, "25399009");
			}
			finally
			{
				Contracts.IO.File.Delete(temp, false);
			}
			return new OperationResponse();
		}

		public ReportParameters Parameters { get; private set; }

		/// <summary>
		/// Finds the format by a case-insensitive extension match and throws if none exists;
		/// GenerateReport turns that into an error response. A blank XSLT writes nothing and still
		/// counts as success.
		/// </summary>
		private void PerformTransform(string output_file, string xml_file, IDatabase db)
		{
			string ext = Contracts.IO.Path.GetExtension(output_file);
			SimpleReportFormat rppt = Server.GetSimpleReportFormats(null, ReportType, db).FirstOrDefault(x => string.Compare(ext, x.extension, true) == 0);
			if (rppt == null)
			{
				throw new Exception("No XSLT found for extension " + ext);
			}
			string xslt = Server.GetSimpleReportXSLT(rppt.format_id, db);
			if (!string.IsNullOrWhiteSpace(xslt))
			{
				XslCompiledTransform doc = new XslCompiledTransform();

				using (Stream io = System.IO.File.OpenWrite(output_file))

				using (Stream input = System.IO.File.OpenRead(xml_file))

				using (XmlReader xml_reader = System.Xml.XmlReader.Create(input))

				using (XmlReader xslt_reader = XmlReader.Create(new StringReader(xslt), new XmlReaderSettings() { DtdProcessing = DtdProcessing.Parse, XmlResolver = null }))
				{
					// Allows the document() function and embedded scripts; external references
					// resolve through a ReportXSLTResolver bound to this report.
					var xslt_settings = new XsltSettings();
					xslt_settings.EnableDocumentFunction = true;
					xslt_settings.EnableScript = true;

					using (ReportXSLTResolver xslt_resolver = new ReportXSLTResolver(this))
					{
						doc.Load(xslt_reader, xslt_settings, xslt_resolver);

						XsltArgumentList args = new XsltArgumentList();

						// Registers the helper functions under their namespace and sets the
						// use_functions parameter to "1" for the stylesheet.
						args.AddExtensionObject("http://www.oblazo.com/schema/xml12dSynergy-1.0/Functions", new XSLTHelperFunctions());
						args.AddParam("use_functions", "", "1");

						var func = new XSLTHelperFunctions();
						args.AddParam("working_dir", "", func.AssemblyPath);

						// Changes the process-wide current directory to the helpers' assembly path
						// so relative paths in the stylesheet resolve there; the finally block
						// restores it even when the transform throws.
						string currdir = Environment.CurrentDirectory;
						Environment.CurrentDirectory = func.AssemblyPath;

						try
						{
							// Uses the stylesheet's own output settings, but replaces an ASCII
							// encoding with UTF-8.
							var settings = doc.OutputSettings.Clone() ?? new XmlWriterSettings();

							if (settings.Encoding == Encoding.ASCII)
								settings.Encoding = Encoding.UTF8;

							using (XmlWriter writer = XmlWriter.Create(io, settings))
							{
								doc.Transform(xml_reader, args, writer);
							}
						}
						finally
						{
							Environment.CurrentDirectory = currdir;
						}
					}
				}
			}
		}

		public void Dispose() { }

		public void LogMessage(string message, Contracts.Data.LogLevel level)
		{
			Server.LogMessage(message, level);
		}

		/// <summary>
		/// Joins the message and the exception's message with " - " and logs them at Error level.
		/// </summary>
		public void LogException(string message, Exception ex)
		{
			Server.LogMessage(message + " - " + ex.Message, Contracts.Data.LogLevel.Error);
		}

		public void LogException(Exception ex)
		{
			LogException("An unhandled exception occurred!", ex);
		}

		public Contracts.Data.EntityType EntityType => _entity_type;
	}
}
