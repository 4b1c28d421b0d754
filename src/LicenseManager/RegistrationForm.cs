/*
 * Registration form a product uses; None is zero and the rest count up from one in declaration
 * order.
 */
namespace CYRIVO.Services.LicenseManager
{
    public enum RegistrationForm
    {
        None     = 0,
        VisualRPG35,
        VisualRPG40,
        VisualRPG41,
		VisualRPGNETCOMP,
        VisualRPGNETIDE,
        Acceler8DB,
        DCS,
        WebPak,
        MobileRPG,
        RegisterCmd,
		RegisterCmdWithVmID
    }
}
