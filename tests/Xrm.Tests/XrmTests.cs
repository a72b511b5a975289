using System;
using System.Collections.Generic;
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
using Xunit;

public class XrmTests
{
	[Fact]
	public void TypedRecordStoresSdkValuesAndReadsThemBack()
	{
		var changed = new List<string>();
		var invoice = new Invoice();
		invoice.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
		var id = Guid.NewGuid();
		invoice.Id = id;
		invoice.DiscountAmount = 12.5m;
		invoice.PaymentTermsCode = 2;
		invoice.CustomerId = new CrmEntityReference("account", id);
		Assert.Equal(id, invoice.InvoiceId);
		Assert.Equal(12.5m, ((Money)invoice["discountamount"]).Value);
		Assert.Equal(2, ((OptionSetValue)invoice["paymenttermscode"]).Value);
		Assert.Equal(new[] { "InvoiceId", "DiscountAmount", "PaymentTermsCode", "CustomerId" }, changed);

		var stream = new MemoryStream();
		new DataContractSerializer(typeof(Invoice)).WriteObject(stream, invoice);
		stream.Position = 0;
		var copy = (Invoice)new DataContractSerializer(typeof(Invoice)).ReadObject(stream);
		Assert.Equal(12.5m, copy.DiscountAmount);
		Assert.Equal(2, copy.PaymentTermsCode);
		Assert.Equal("account", copy.CustomerId.LogicalName);

		var late = new Entity("adx_webfile");
		late["adx_name"] = "logo.png";
		Assert.Equal("logo.png", late.ToEntity<Adx_webfile>().Adx_name);
	}

	[Fact]
	public void RelationshipRolesKeepBothSidesOfASelfRelationshipApart()
	{
		var tv = new Product();
		tv.Referencingproductsubstitute_association = new[] { new Product { Name = "Radio" } };
		Assert.Equal("Radio", tv.Referencingproductsubstitute_association.Single().Name);
		Assert.Null(tv.Referencedproductsubstitute_association);
	}

	[Fact]
	public void ServiceContextSavesAndQueries()
	{
		var service = new InMemoryOrganizationService();
		var context = new XrmServiceContext(service);
		context.AddObject(new Invoice { Id = Guid.NewGuid(), Name = "A", DiscountAmount = 5m, PaymentTermsCode = 2 });
		context.AddObject(new Invoice { Id = Guid.NewGuid(), Name = "B", DiscountAmount = 50m, PaymentTermsCode = 2 });
		context.SaveChanges();
		var names = new XrmServiceContext(service).InvoiceSet.Where(i => i.DiscountAmount > 10m && i.PaymentTermsCode == 2).Select(i => i.Name).ToList();
		Assert.Equal(new[] { "B" }, names);
		var read = new XrmServiceContext(service);
		Assert.Equal(new[] { "B", "A" }, read.InvoiceSet.OrderByDescending(i => i.DiscountAmount).Select(i => i.Name).ToList());
		read.DeleteObject(read.InvoiceSet.Where(i => i.Name == "A").Single());
		read.SaveChanges();
		Assert.Equal(new[] { "B" }, new XrmServiceContext(service).InvoiceSet.Select(i => i.Name).ToList());
	}

	[Fact]
	public void DataServiceShowsActiveRecordsAndLetsOnlySignedInUsersChangeThem()
	{
		var service = new InMemoryOrganizationService();
		var closed = new Invoice { Id = Guid.NewGuid(), Name = "closed" };
		closed["statecode"] = new OptionSetValue(2);
		service.Create(closed);
		var open = new Invoice { Id = Guid.NewGuid(), Name = "open" };
		service.Create(open);
		var dataService = new XrmCmsDataService<XrmServiceContext>();
		Assert.Equal(new[] { "open" }, new XrmServiceContext(service).InvoiceSet.Where(dataService.InterceptQueryOnInvoiceSet()).Select(i => i.Name).ToList());

		var before = Thread.CurrentPrincipal;
		try
		{
			Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(""), new string[0]);
			Assert.Equal(403, Assert.Throws<DataServiceException>(() => dataService.InterceptChangeOnInvoiceSet(open, UpdateOperations.Change)).StatusCode);
			Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("editor"), new string[0]);
			dataService.InterceptChangeOnInvoiceSet(open, UpdateOperations.Change);
			Assert.Throws<DataServiceException>(() => dataService.InterceptChangeOnInvoiceSet(closed, UpdateOperations.Delete));
		}
		finally
		{
			Thread.CurrentPrincipal = before;
		}
	}

	[Fact] // harmless mistake: a record of another entity is not read as an invoice
	public void AccountIsNotConvertedToInvoice()
	{
		Assert.Throws<NotSupportedException>(() => new Entity("account").ToEntity<Invoice>());
	}
}
