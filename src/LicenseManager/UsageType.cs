/*
 * How a product's usage is counted; Uncounted is zero and so is the default.
 */
namespace CYRIVO.Services.LicenseManager
{
    public enum UsageType
    {
        Uncounted,
        User,
        Processor,
        TempOrPerm,
        AvrCompiler,
        FullOrTrial
    }
}
