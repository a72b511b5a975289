/*
 * Builds an XML report that concerns no single entity and, unless XML is requested, turns it into
 * the requested format with a stored XSLT. GenerateReport fills fresh metadata and calls the
 * BuildParameters hook before starting the document. Before DoGenerateReport runs, it makes sure a
 * "Tasks" input exists. The XML is saved to a uniquely named temporary file. It is then moved to a
 * ".xml" target, or transformed by the XSLT registered for the output extension. In the transform,
 * the XML is first re-encoded to ASCII and the result is written straight to the output stream
 * using the stylesheet's own output settings.
 */
using Contracts;
using Contracts.Data;
using Contracts.Databases;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using Contracts.Responses;
using System.Xml.Xsl;
using System.IO;
using System.Text;
using System.Reflection;
using SynergyServerScripting.Entities;

namespace SynergyServerScripting.Reports
{
	public abstract class GlobalXSLTReport : IReport
	{
		public abstract string GetName();
		public abstract string GetDescription();
		public abstract System.Guid GetGuid();
		public abstract IEnumerable<Contracts.Data.ScriptInput> GetInputs();
		public abstract bool CanUserAccess(EntityID user_id, IDatabase database);

		public abstract void DoGenerateReport(XmlDocument doc, XmlElement parent_elem, Dictionary<string, Contracts.Data.ScriptInput> inputs, IDatabase db);

		public Contracts.Data.SimpleReportType ReportType { get; private set; }

		public GlobalXSLTReport(Contracts.Data.SimpleReportType type)
		{
			this.ReportType = type;
		}

		/// <summary>
		/// Returns the registered extensions for ReportType plus ".xml", using a connection it
		/// opens and closes itself.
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
		/// Override point for adding input-driven values to Parameters before the document header
		/// is written; the default does nothing.
		/// </summary>
		public virtual void BuildParameters(Dictionary<string, Contracts.Data.ScriptInput> inputs) { }

		public OperationResponse GenerateReport(Dictionary<string, Contracts.Data.ScriptInput> inputs, string output_file, IDatabase db)
		{
			XmlDocument doc = new XmlDocument();

			// Recreated on each call, so no values are left over from an earlier report.
			Parameters = new ReportParameters();

			var app = Parameters.MetaData.Application;
			app.Application = "oblazo Synergy";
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

			// Parameters is serialised into the header here, so everything BuildParameters adds
			// must already be present.
			XmlElement cdata = Contracts.Data.Report.BeginReportDocument(doc, Parameters, Server.GetSetting("HostAddress"));

			try
			{
				// When "Tasks" is missing, an Entity-typed input is built from the name,
				// description and optional flag of "CurrentUser". If "CurrentUser" is also
				// missing, the lookup throws and the catch returns an error. The new entry is
				// added to the caller's own dictionary.
				if (!inputs.ContainsKey("Tasks"))
				{
					PrimitiveScriptInput si_tasks = new PrimitiveScriptInput(inputs["CurrentUser"].name, inputs["CurrentUser"].description,
						inputs["CurrentUser"].is_optional, Contracts.Data.PrimitiveScriptInputType.Entity);

					var si = inputs["CurrentUser"].Clone();

					inputs.Add("Tasks", si_tasks);
				}
				DoGenerateReport(doc, cdata, inputs, db);
			}
			catch (Exception ex)
			{
				return OperationResponse.Error(-1, ex.Message, "D77B44A4");
			}

			// A GUID name keeps parallel runs from overwriting each other's temporary XML.
			string temp = Contracts.IO.Path.Combine(TempPathHelper.Instance.TempPath, Guid.NewGuid().ToString());

			try
			{
				doc.Save(temp);
				// A case-insensitive check, so ".Xml" and ".XML" also return the XML
				// untransformed.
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
				// Save, move and transform failures return the same code as content failures and
				// are not logged.
				return OperationResponse.Error(-1, ex.Message, "D77B44A4");
			}
			finally
			{
				Contracts.IO.File.Delete(temp, false);
			}
			return new OperationResponse();
		}

		public ReportParameters Parameters { get; private set; }

		/// <summary>
		/// Matches the output extension case-insensitively against the registered formats and
		/// throws when none matches. If the stored XSLT is blank, nothing is written and the call
		/// still succeeds.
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
				{
					// Reads the whole saved XML into memory before re-encoding it.
					string out_xml = System.IO.File.ReadAllText(xml_file);

					// Transcode UTF-8 to ASCII, dropping any characters that ASCII cannot represent
					using (Stream transform_in = new MemoryStream(Encoding.Convert(
						Encoding.UTF8,
						Encoding.GetEncoding(Encoding.ASCII.EncodingName,
							new EncoderReplacementFallback(string.Empty),
							new DecoderExceptionFallback()),
						Encoding.UTF8.GetBytes(out_xml))))
					using (XmlReader input = XmlReader.Create(transform_in))
					using (XmlReader xml_reader = XmlReader.Create(new StringReader(xslt), new XmlReaderSettings() { DtdProcessing = DtdProcessing.Parse, XmlResolver = null }))
					{
						// Lets the stylesheet use document() and embedded scripts, with external
						// references resolved by a ReportXSLTResolver tied to this report.
						var settings = new XsltSettings();
						settings.EnableDocumentFunction = true;
						settings.EnableScript = true;

						using (var r = new ReportXSLTResolver(this))
						{
							doc.Load(xml_reader, settings, r);

							XsltArgumentList args = new XsltArgumentList();

							// Registers the helper functions under their namespace and passes
							// use_functions as "1" and working_dir as the helpers' assembly path.
							args.AddExtensionObject("http://www.oblazo.com/schema/xml12dSynergy-1.0/Functions", new XSLTHelperFunctions());
							args.AddParam("use_functions", "", "1");

							var func = new XSLTHelperFunctions();
							args.AddParam("working_dir", "", func.AssemblyPath);

							// The current directory is set for the whole process so that relative
							// paths resolve beside the helpers; the finally block puts it back
							// even if the transform fails.
							string currdir = Environment.CurrentDirectory;
							Environment.CurrentDirectory = func.AssemblyPath;

							try
							{
								doc.Transform(input, args, io);
							}
							finally
							{
								Environment.CurrentDirectory = currdir;
							}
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
		/// Logs the message and the exception's message, separated by " - ", at Error level.
		/// </summary>
		public void LogException(string message, Exception ex)
		{
			Server.LogMessage(message + " - " + ex.Message, Contracts.Data.LogLevel.Error);
		}

		public void LogException(Exception ex)
		{
			LogException("An unhandled exception occurred!", ex);
		}
	}
}
