// Stand-in for the MYOB AccountRight SDK: version 2 card contracts (customer, supplier, employee, personal).
using System;
using System.Collections.Generic;

namespace MYOB.AccountRight.SDK.Contracts.Version2.Contact
{
    public enum ContactType { Customer, Supplier, Employee, Personal }

    public class Contact
    {
        public Guid UID { get; set; }
        public string DisplayID { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsActive { get; set; }
        public bool IsIndividual { get; set; }
        public ContactType Type { get; set; }
        public IEnumerable<Address> Addresses { get; set; }
        public IEnumerable<Identifier> Identifiers { get; set; }
    }

    public class Customer : Contact
    {
        public CustomerSellingDetails SellingDetails { get; set; }
    }

    public class CustomerSellingDetails
    {
        public string ABN { get; set; }
    }

    public class Supplier : Contact
    {
        public SupplierBuyingDetails BuyingDetails { get; set; }
    }

    public class SupplierBuyingDetails
    {
        public string ABN { get; set; }
    }

    public class Employee : Contact { }

    public class Personal : Contact { }

    public class Address
    {
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostCode { get; set; }
        public string Country { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Phone3 { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        public string ContactName { get; set; }
    }

    public class Identifier
    {
        public string Value { get; set; }
    }
}
