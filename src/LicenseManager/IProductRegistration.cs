/*
 * Adds the product identifier to the registration fields.
 */
namespace CYRIVO.Services.LicenseManager
{
	public interface IProductRegistration : IRegistration
    {
        ProductIDs ProductID { get; set; }
    }
}
