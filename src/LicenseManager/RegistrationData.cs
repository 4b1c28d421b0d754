/*
 * Serializable registration record keyed by product name, version and registry key, which the
 * Obsolete Register overload of the factory takes. Dates default to DateTime.MinValue and USADate
 * defaults to true.
 */
using System;

namespace CYRIVO.Services.LicenseManager
{
	[Serializable]
    [Obsolete("Use RegistrationDataByProduct class instead.")]
	public class RegistrationData
	{
		public string   ProductName;
		public string   ProductVersion;
		public string   ProductInfo;
		public string   RegistryKey;
		public string	CustomerName;
		public string	CompanyName;
		public string	LicenseKey;
		public DateTime Start      = DateTime.MinValue;
		public DateTime Expiration = DateTime.MinValue;
		public int      Users;
		public bool     IsSite;
		public bool     USADate	   = true;
	}
}
