using System;
using System.ComponentModel;
using System.Data.Services;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Threading;
using CrmOrganizationService;
using Microsoft.Xrm.Client;
using Microsoft.Xrm.Sdk;
using Xrm;

// Runs the Xrm part's jobs on records made here, against the in-memory organization service stand-in.
internal static class Program
{
	private static int Main()
	{
		var service = new InMemoryOrganizationService();
		TypedRecords();
		QueryAndSave(service);
		DataServiceInterceptors(service);
		HarmlessMistake();
		return 0;
	}

	// Typed records.
	private static void TypedRecords()
	{
		Console.WriteLine("X1 typed records");
		var changed = new System.Collections.Generic.List<string>();
		var customer = Guid.NewGuid();
		var invoice = new Invoice();
		invoice.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
		invoice.Id = Guid.NewGuid();
		invoice.Name = "INV-1001";
		invoice.DiscountAmount = 12.50m;
		invoice.PaymentTermsCode = 2;
		invoice.CustomerId = new CrmEntityReference("account", customer) { Name = "Contoso" };
		Console.WriteLine("  key: Id {0} = invoiceid {1}", invoice.Id, invoice.InvoiceId);
		Console.WriteLine("  stored as: {0}", string.Join(", ", invoice.Attributes.Select(a => a.Key + "=" + a.Value.GetType().Name)));
		Console.WriteLine("  read back: name {0}, discount {1}, payment terms {2}, customer {3} {4}", invoice.Name, invoice.DiscountAmount, invoice.PaymentTermsCode, invoice.CustomerId.LogicalName, invoice.CustomerId.Name);
		Console.WriteLine("  change events: {0}", string.Join(", ", changed));

		var serializer = new DataContractSerializer(typeof(Invoice));
		var stream = new MemoryStream();
		serializer.WriteObject(stream, invoice);
		stream.Position = 0;
		var copy = (Invoice)serializer.ReadObject(stream);
		Console.WriteLine("  DataContract round trip ({0} bytes): {1} {2} {3} {4}", stream.Length, copy.Name, copy.DiscountAmount, copy.PaymentTermsCode, copy.CustomerId.Id == customer);

		var tv = new Product { Name = "TV" };
		var radio = new Product { Name = "Radio" };
		tv.Referencingproductsubstitute_association = new[] { radio };
		invoice.price_level_invoices = new PriceLevel { Id = Guid.NewGuid() };
		Console.WriteLine("  related: {0} substitutes {1}; price list of invoice {2}", tv.Name, tv.Referencingproductsubstitute_association.Single().Name, invoice.price_level_invoices.Id);
		Console.WriteLine("  other role of the same relationship: {0} records", tv.Referencedproductsubstitute_association == null ? 0 : tv.Referencedproductsubstitute_association.Count());

		var late = new Entity("adx_webfile") { Id = Guid.NewGuid() };
		late["adx_name"] = "logo.png";
		var file = late.ToEntity<Adx_webfile>();
		Console.WriteLine("  late-bound to typed: {0} {1}", file.GetType().Name, file.Adx_name);
	}

	// Query and save through XrmServiceContext.
	private static void QueryAndSave(IOrganizationService service)
	{
		Console.WriteLine("X2 query and save through XrmServiceContext");
		var context = new XrmServiceContext(service);
		// Each new record gets its Id here: the SDK would make one through Windows' rpcrt4, which Mono lacks.
		context.AddObject(new Invoice { Id = Guid.NewGuid(), Name = "INV-1", DiscountAmount = 5m, PaymentTermsCode = 1 });
		context.AddObject(new Invoice { Id = Guid.NewGuid(), Name = "INV-2", DiscountAmount = 50m, PaymentTermsCode = 2 });
		context.AddObject(new Invoice { Id = Guid.NewGuid(), Name = "INV-3", DiscountAmount = 75m, PaymentTermsCode = 2 });
		var saved = context.SaveChanges();
		Console.WriteLine("  saved {0} invoices", saved.Count);

		var reader = new XrmServiceContext(service);
		var big = reader.InvoiceSet.Where(i => i.DiscountAmount > 10m && i.PaymentTermsCode == 2).Select(i => new { i.Name, i.DiscountAmount }).ToList();
		Console.WriteLine("  discount > 10 and terms 2: {0}", string.Join(", ", big.Select(b => b.Name + " " + b.DiscountAmount)));
		var first = reader.InvoiceSet.Where(i => i.Name == "INV-1").Single();
		first.Name = "INV-1 paid";
		reader.UpdateObject(first);
		reader.SaveChanges();
		Console.WriteLine("  after update: {0}", new XrmServiceContext(service).InvoiceSet.Where(i => i.InvoiceId == first.Id).Single().Name);
	}

	// The data service's interceptors, called as WCF Data Services would (its hosting does not run on Mono).
	private static void DataServiceInterceptors(IOrganizationService service)
	{
		Console.WriteLine("X3 data service interceptors");
		var dataService = new XrmCmsDataService<XrmServiceContext>();
		var active = new Invoice { Id = Guid.NewGuid(), Name = "open" };
		var closed = new Invoice { Id = Guid.NewGuid(), Name = "closed" };
		closed["statecode"] = new OptionSetValue(2);
		service.Create(active);
		service.Create(closed);
		var filter = dataService.InterceptQueryOnInvoiceSet();
		var names = new XrmServiceContext(service).InvoiceSet.Where(filter).Select(i => i.Name).ToList();
		Console.WriteLine("  InvoiceSet through query interceptor {0}: {1}", filter, string.Join(", ", names));

		Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(""), new string[0]);
		Console.WriteLine("  anonymous change: {0}", Change(() => dataService.InterceptChangeOnInvoiceSet(active, UpdateOperations.Change)));
		Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("editor"), new string[0]);
		Console.WriteLine("  signed-in change: {0}", Change(() => dataService.InterceptChangeOnInvoiceSet(active, UpdateOperations.Change)));
		Console.WriteLine("  signed-in change of a closed invoice: {0}", Change(() => dataService.InterceptChangeOnInvoiceSet(closed, UpdateOperations.Delete)));
	}

	private static string Change(Action intercept)
	{
		try
		{
			intercept();
			return "accepted";
		}
		catch (DataServiceException e)
		{
			return "refused " + e.StatusCode + " " + e.Message;
		}
	}

	// Harmless mistake: a late-bound account read as an invoice is refused, nothing is converted.
	private static void HarmlessMistake()
	{
		Console.WriteLine("Harmless mistake");
		var account = new Entity("account") { Id = Guid.NewGuid() };
		try
		{
			account.ToEntity<Invoice>();
			Console.WriteLine("  account read as invoice: converted (unexpected)");
		}
		catch (Exception e)
		{
			Console.WriteLine("  account read as invoice: {0}: {1}", e.GetType().Name, e.Message);
		}
	}
}
