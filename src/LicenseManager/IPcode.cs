/*
 * Read-only view of a license code as Pcode exposes it: license flags, user, core and CPU counts,
 * validity window, two byte arrays and customer details.
 */
using System;
using System.Xml.Serialization;

namespace CYRIVO.Services.LicenseManager
{
	public interface IPcode
	{
		bool IsSite  {get;}
		bool IsTrial {get;}
        bool IsUnlimitedUsers { get; }
		bool IsValid {get;}
		int  Users   {get;}
        int  Cores   {get;}
        int  CPUs    {get;}
		DateTime Start		{get;}
		DateTime Expiration {get;}
		byte[] UMI	 {get;}
		byte[] LCMR	 {get;}

		string CustomerName {get;}
		string CustomerCompany {get;}
		string ProductInfo {get;}
	}
}
