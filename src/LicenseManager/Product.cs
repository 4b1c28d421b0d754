/*
 * Describes one product entry: its identifier, family, names at three levels of detail,
 * registration method and form, sales status and how usage is counted.
 */
using System.Resources;
using System.Runtime.Remoting;
using System.Xml.Serialization;

namespace CYRIVO.Services.LicenseManager
{
    public class Product
    {
        public ProductIDs Id { get; set; }
        public string Family { get; set; }
        public RegistrationMethods RegistrationMethod { get; set; }
        public string BaseName { get; set; }             // VisualRPG
        public string VersionSpecificName { get; set; }  // VisualRPG 7
        public string SKUName { get; set; }              // DSS7
        public RegistrationForm Form { get; set; }
        public SKUStatus SalesStatus { get; set; }
        public UsageType UsageType { get; set; }
    }
}
