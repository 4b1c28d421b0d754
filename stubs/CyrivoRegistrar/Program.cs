// Stand-in for the CYRIVO Registrar service (a Windows licence server that can't be had here).
// It serves IPcodeFactory at ipc://CyrivoRegistrar/pcodefactory.rem and always refuses: every
// licence record it signs is invalid, and every registration is answered with a refusal.
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using CYRIVO.Services;
using CYRIVO.Services.LicenseManager;

namespace CyrivoRegistrar
{
    public class RegistrarStandIn : MarshalByRefObject, IPcodeFactory
    {
        public override object InitializeLifetimeService()
        {
            return null; // served until the program is ended
        }

        /// <summary>
        /// Signs LCMR followed by UMI, XORed with the caller's salt, as Pcode verifies it.
        /// </summary>
        public static byte[] Sign(byte[] lcmr, byte[] umi, byte[] salt)
        {
            byte[] signed = new byte[lcmr.Length + umi.Length];
            lcmr.CopyTo(signed, 0);
            umi.CopyTo(signed, lcmr.Length);
            for (int i = 0; i < signed.Length; i++)
                signed[i] ^= salt[i % salt.Length];
            using (SHA256 sha = SHA256.Create())
                return sha.ComputeHash(signed);
        }

        static void Refuse(string request, byte[] salt, out byte[] signature, out PcodeData pc)
        {
            pc = new PcodeData();
            pc.LCMR = Encoding.UTF8.GetBytes(request);
            pc.UMI = Encoding.UTF8.GetBytes(Environment.MachineName);
            signature = Sign(pc.LCMR, pc.UMI, salt);
        }

        public void GetPcode(string RegistryKey, string ProductName, string ProductVersion, byte[] salt, out byte[] signature, out PcodeData pc)
        {
            Refuse(RegistryKey + "|" + ProductName + "|" + ProductVersion, salt, out signature, out pc);
        }

        public void GetPcode(Version ProtocolVersion, string RegistryKey, string ProductName, string ProductVersion, byte[] salt, out byte[] signature, out PcodeData pc)
        {
            GetPcode(RegistryKey, ProductName, ProductVersion, salt, out signature, out pc);
        }

        public void GetPcode(Version ProtocolVersion, int ProductID, byte[] salt, out byte[] signature, out PcodeData pc)
        {
            Refuse(((ProductIDs)ProductID).ToString(), salt, out signature, out pc);
        }

        public void AutoRegister(Version ProtocolVersion, string RegisterID, out string MessageID)
        {
            MessageID = "Registration refused: no licence for " + RegisterID + ".";
        }

#pragma warning disable 618
        public void Register(Version ProtocolVersion, RegistrationData rd, int RegistrationMethod, int ProductCode, bool AutoRegisterADB, out string MessageID)
        {
            MessageID = "Registration refused: no licence for " + rd.ProductName + " " + rd.ProductVersion + " (" + rd.CustomerName + ", " + rd.CompanyName + ").";
        }
#pragma warning restore 618

        public void Register(Version ProtocolVersion, RegistrationDataByProduct rd, int RegistrationMethod, int ProductCode, bool AutoRegisterADB, out string MessageID)
        {
            MessageID = "Registration refused: no licence for " + (ProductIDs)ProductCode + " (" + rd.CustomerName + ", " + rd.CompanyName + ").";
        }
    }

    static class Program
    {
        static void Main()
        {
            ChannelServices.RegisterChannel(new IpcChannel(Names.RegistrarServiceName), false);
            RemotingServices.Marshal(new RegistrarStandIn(), "pcodefactory.rem");
            Console.WriteLine("CyrivoRegistrar stand-in listening at ipc://" + Names.RegistrarServiceName + "/pcodefactory.rem");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
