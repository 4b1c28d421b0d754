/*
 * Registration methods with explicit values 2 and 3; Register takes the method as a plain integer.
 */
namespace CYRIVO.Services.LicenseManager
{
	public enum RegistrationMethods
	{
		RegisterCYRIVONet = 2,
		RegisterCYRIVO400 = 3
	}
}
