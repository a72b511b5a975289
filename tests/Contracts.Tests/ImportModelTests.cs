using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Contracts.Data;
using Contracts.Data.ImportModel;
using Task = Contracts.Data.ImportModel.Task;
using TaskState = Contracts.Data.ImportModel.TaskState;
using Xunit;

namespace Contracts.Tests
{
    public class ImportModelTests
    {
        [Fact]
        public void EntityID_IsEqualByValueAndWorksAsDictionaryKey()
        {
            var guid = Guid.NewGuid();
            var map = new Dictionary<EntityID, string> { { new EntityID(5, 1, guid), "five" } };
            Assert.Equal("five", map[new EntityID(5, 1, guid)]);
            Assert.True(new EntityID(5, 1, guid) == new EntityID(5, 1, guid));
            Assert.False(new EntityID(5, 2, guid) == new EntityID(5, 1, guid));
        }

        [Fact]
        public void ModelRoot_SkipsUnmappedAttributesAndSurvivesDataContractRoundTrip()
        {
            var attr_id = new EntityID(9, 1, Guid.Empty);
            var contact = new Contact { FirstName = "Ann", LastName = "Lee", Attributes = AttributeList.Create(new[] { new Data.ImportModel.Attribute(attr_id, "C-1"), null }) };
            contact.IdentifyByAttribute(contact.Attributes[0]);
            var company = new Company { Name = "Acme" };
            company.StaffContacts.Add(contact);
            var state = new TaskState { Name = "Not Started", TaskTypeName = "Generic" };
            state.IdentifyByProperty("Name|TaskTypeName");
            var project = new Project { Name = "Demo", Tasks = { new Task { Name = "Job 1", Description = "", CreatedBy = contact, State = state } } };
            var root = new ModelRoot { Contacts = { contact }, Companies = { company }, Projects = { project } };

            Assert.Single(contact.Attributes);
            Assert.Equal("Not Started|Generic", state.Identity.UniqueID);

            var ser = new DataContractSerializer(typeof(ModelRoot));
            var ms = new MemoryStream();
            ser.WriteObject(ms, root);
            ms.Position = 0;
            var back = (ModelRoot)ser.ReadObject(ms);
            Assert.Same(back.Contacts[0], back.Companies[0].StaffContacts[0]);
            Assert.Equal("C-1", back.Contacts[0].Attributes[0].Value);
            Assert.Equal(contact.Identity.UniqueID, back.Contacts[0].Identity.UniqueID);
        }

        [Fact]
        public void MissingRequiredField_FailsValidation()
        {
            var ex = Assert.Throws<InvalidOperationException>(() => new Task { Name = "Job 1", Description = "d" }.Validate(ImportAction.Create));
            Assert.Contains("CreatedBy", ex.Message);
        }
    }
}
