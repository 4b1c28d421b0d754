/*
 * Serializable license data returned by the pcode factory across the remoting boundary. A freshly
 * built instance stands for an invalid code: its flags are false, its arrays are null and
 * CreatorVersion is 0.0, which Pcode treats as an older creator.
 */
using System;
using System.Xml.Serialization;

namespace CYRIVO.Services.LicenseManager
{
    [Serializable]
    public class PcodeData
    {
        public bool IsValid;
        public bool IsSite;
        public bool IsTrial;
        public bool IsUnlimitedUsers;
        public int Users;
        public int CPUs;
        public Version CreatorVersion = new Version();
        public DateTime Start;
        public DateTime Expiration;
        public byte[] UMI;
        public byte[] LCMR;
        public string CustomerName;
        public string CustomerCompany;
        public string ProductInfo;
    }
}
