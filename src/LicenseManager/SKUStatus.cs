/*
 * Sales status of a product SKU, numbered 0 to 2 in declaration order.
 */
namespace CYRIVO.Services.LicenseManager
{
    public enum SKUStatus
    {
        Current,
        Retiring,
        Preview
    }
}
