/*
 * Registration fields a caller fills in before submitting a product registration. Registration
 * implements the Obsolete name, version and registry key members by returning empty strings and
 * ignoring assignments.
 */
using System;

namespace CYRIVO.Services.LicenseManager
{
	public interface IRegistration
	{
        [Obsolete]
        string ProductName { get; set; }

        [Obsolete]
        string ProductVersion { get; set; }

        string ProductInfo { get; set; }

        [Obsolete]
        string RegistryKey { get; set; }

        string	CustomerName { get; set; }
		string	CompanyName  { get; set; }
		string	LicenseKey { get; set; }

		DateTime Start      { get; set; }
		DateTime Expiration { get; set; }
		int      Users      { get; set; }

		bool     IsSite     { get; set; }
		bool     USADate    { get; set; }
	}
}
