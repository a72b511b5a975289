/*
 * Is an abstract receiver that takes CompanyInfo objects through AddCompany and has a separate
 * Finish step for subclasses to implement.
 */
using Newtonsoft.Json;

namespace Contracts.Data
{
	public abstract class CompanyGatherer
	{
		public abstract void AddCompany(CompanyInfo c);
		public abstract void Finish();
	}
}
