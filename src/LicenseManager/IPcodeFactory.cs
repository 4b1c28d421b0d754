/*
 * Remote contract of the registrar service's pcode factory, which clients reach through a remoting
 * proxy. The GetPcode overloads return license data together with a signature that Pcode checks
 * against the salt the caller sent. The Register members submit registration data and hand back a
 * result message. The overloads marked Obsolete take a product name, version and registry key
 * instead of a numeric product identifier.
 */
using System;
using System.Xml.Serialization;

namespace CYRIVO.Services.LicenseManager
{
    internal interface IPcodeFactory
    {
        #region Get Pcode

        [Obsolete("Please use the overload of GetPcode with the Int32 ProductID parameter")]
        void GetPcode(string RegistryKey, string ProductName, string ProductVersion, byte[] salt, out byte[] signature, out PcodeData pc);

        [Obsolete("Please use the overload of GetPcode with the Int32 ProductID parameter")]
        void GetPcode(Version ProtocolVersion, string RegistryKey, string ProductName, string ProductVersion, byte[] salt, out byte[] signature, out PcodeData pc);

        void GetPcode(Version ProtocolVersion, int ProductID, byte[] salt, out byte[] signature, out PcodeData pc);

        #endregion

        #region Register Product

        void AutoRegister(Version ProtocolVersion, string RegisterID, out string MessageID);

        [Obsolete("Please use the overload of Register with the RegistrationDataByProduct parameter")]
        void Register(Version ProtocolVersion, RegistrationData rd, int RegistrationMethod, int ProductCode, bool AutoRegisterADB, out string MessageID);

        void Register(Version ProtocolVersion, RegistrationDataByProduct rd, int RegistrationMethod, int ProductCode, bool AutoRegisterADB, out string MessageID);
        #endregion
    }
}
