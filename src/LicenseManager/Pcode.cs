/*
 * Fetches a license code for one product from the registrar service over IPC and checks that the
 * reply is genuine before exposing it. A constructor picks a fetcher, which draws a fresh 64-byte
 * random salt and calls the remote factory's GetPcode with it. Initialize then XORs the returned
 * LCMR and UMI bytes with the salt, hashes them with SHA-256 and compares the hash with the
 * returned signature. Any failure, a mismatch included, is stored in ConstructionException and
 * leaves an empty PcodeData, so the constructor does not throw and IsValid reads false. Cores and
 * CPUs decode a packed field according to the version that created the code.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Ipc;
using System.IO;
using CYRIVO.Services.Properties;

namespace CYRIVO.Services.LicenseManager
{
    public class Pcode : IPcode
    {
 		/// <summary>
 		/// Loads the Products resource under the invariant culture; the result is null when the
 		/// stored object is not a StreamReader.
 		/// </summary>
 		public static TextReader GetNewProductXmlTextReader()
		{
            return Resources.ResourceManager.GetObject("Products", System.Globalization.CultureInfo.InvariantCulture) as System.IO.StreamReader;
		}

        /// <summary>
        /// Touching ClientIpc here, during field initialization, registers the IPC client channels
        /// before Initialize makes any remote call.
        /// </summary>
        private IpcChannel ipc = ClientIpc.Instance.RegistrarChannel;
        private PcodeData PcodeObject;
        private Exception cxException;

        [Obsolete("Please use Pcode overload that takes the ProductIDs parameter")]
        public Pcode(string RegistryKey, string ProductName, string ProductVersion)
        {
            Initialize(() => ObsoletePcodeFetcher.Create(RegistryKey, ProductName, ProductVersion));
        }

        public Pcode(ProductIDs id)
        {
            Initialize(() => PcodeFetcher.Create(id));
        }

        /// <summary>
        /// The fetch delegate runs inside the try, so a failed remote call and a failed static
        /// setup of a fetcher both end in the catch.
        /// </summary>
        private void Initialize(Func<IPcodeFetcher> fetch)
        {
            try
            {
                IPcodeFetcher fetcher = fetch();
                PcodeObject = fetcher.Pcode;

                // The buffer holds LCMR followed by UMI; with 3 LCMR bytes and 5 UMI bytes it is 8
                // bytes long and UMI starts at index 3. A null array throws here and lands in the
                // catch.
                byte[] verify = new byte[PcodeObject.LCMR.Length + PcodeObject.UMI.Length];
                PcodeObject.LCMR.CopyTo(verify, 0);
                PcodeObject.UMI.CopyTo(verify, PcodeObject.LCMR.Length);

                // Each byte is XORed with the salt byte at i modulo the salt length, so with the
                // 64-byte salt, byte 70 uses salt byte 6.
                for (int i = 0; i < verify.Length; i++)
                {
                    byte[] salt = fetcher.Salt;
                    verify[i] ^= salt[i % salt.Length];
                }

                SHA256 mySHA256 = GetSha256();

                byte[] chksum = mySHA256.ComputeHash(verify);
                // The signature must equal the hash in length and in every byte; the first
                // differing byte ends the loop.
                bool mismatch = chksum.Length != fetcher.Signature.Length;
                if (mismatch == false)
                {
                    for (int ix = 0; ix < chksum.Length; ix++)
                    {
                        if (chksum[ix] != fetcher.Signature[ix])
                        {
                            mismatch = true;
                            break;
                        }
                    }
                }

                if (mismatch)
                {
                    //There's a difference between what was sent and
                    //what is being verified
                    throw new Exception("Imposter service detected.");
                }

                cxException = null;
            }
            catch (Exception x)
            {
                // A fresh PcodeData replaces whatever the fetcher returned, so data that failed
                // verification is never exposed.
                cxException = x;
                PcodeObject = new PcodeData();
            }
        }

        /// <summary>
        /// When the platform allows only FIPS algorithms, the CryptoServiceProvider implementation
        /// is requested by name.
        /// </summary>
        private static SHA256 GetSha256()
        {
            return (CryptoConfig.AllowOnlyFipsAlgorithms) ?
                SHA256.Create("System.Security.Cryptography.SHA256CryptoServiceProvider") : // FIPS compliant
                SHA256.Create();                                                            // Uses .NET Configuration for provider, defaults to SHA256Managed
        }

        //
        // public interface operations
        //
        public Exception ConstructionException
        {
            // Null after a verified fetch; otherwise holds the exception that caused the fallback
            // to empty data.
            get
            {
                return cxException;
            }
        }

        public bool IsValid
        {
            get
            {
                return PcodeObject.IsValid;
            }
        }

        public int Cores
        {
            // When Major > 1, Minor > 2 or Build > 32, Cores is the upper 16 bits of CPUs read as
            // unsigned, so CPUs 0x00040002 gives 4. An empty PcodeData has version 0.0 with Build
            // -1, fails all three tests and gives 0.
            get
            {
                // Pcode earlier than 1.2.32, Cores sent as Users to indicate if site license. 
                return (PcodeObject.CreatorVersion.Major > 1
                     || PcodeObject.CreatorVersion.Minor > 2
                     || PcodeObject.CreatorVersion.Build > 32) ? (int)((uint)PcodeObject.CPUs >> 16) : 0;
            }
        }

        public int CPUs
        {
            // Under the same version test, newer codes keep the CPU count in the lower 16 bits, so
            // 0x00040002 gives 2; older codes return the field unchanged.
            get
            {
                // Pcode earlier than 1.2.32, CPUs was calculated from Users. (i.e. Users/20+1)
                return (PcodeObject.CreatorVersion.Major > 1 
                     || PcodeObject.CreatorVersion.Minor > 2 
                     || PcodeObject.CreatorVersion.Build > 32) ? PcodeObject.CPUs &  0xffff : PcodeObject.CPUs;
            }
        }

        public byte[] UMI
        {
            get
            {
                return PcodeObject.UMI;
            }
        }

        public byte[] LCMR
        {
            get
            {
                return PcodeObject.LCMR;
            }
        }

        public bool IsSite
        {
            get
            {
                return PcodeObject.IsSite;
            }
        }

        public bool IsTrial
        {
            get
            {
                return PcodeObject.IsTrial;
            }
        }

        public bool IsUnlimitedUsers
        {
            get
            {
                return PcodeObject.IsUnlimitedUsers;
            }
        }

        public int Users
        {
            get
            {
                return PcodeObject.Users;
            }
        }

        public DateTime Start
        {
            get
            {
                return PcodeObject.Start;
            }
        }

        public DateTime Expiration
        {
            get
            {
                return PcodeObject.Expiration;
            }
        }

        public string CustomerName
        {
            get
            {
                return PcodeObject.CustomerName;
            }
        }

        public string CustomerCompany
        {
            get
            {
                return PcodeObject.CustomerCompany;
            }
        }

        public string ProductInfo
        {
            get
            {
                return PcodeObject.ProductInfo;
            }
        }

        /// <summary>
        /// Gives Initialize the signature, salt and data produced by one remote call, whichever
        /// overload made it.
        /// </summary>
        private interface IPcodeFetcher
        {
            byte[] Signature { get; }
            byte[] Salt { get; }
            PcodeData Pcode { get; }
        }

        private class PcodeFetcherBase : IPcodeFetcher
        {
            /// <summary>
            /// Shared by both fetcher classes and set once by the static constructor to this
            /// assembly's version and a proxy for the registrar's pcode factory.
            /// </summary>
            protected static Version s_ProtocolVersion;
            protected static IPcodeFactory s_PcodeFactory;
            protected byte[] m_salt, m_sig;
            protected PcodeData m_pcodeObj;
            /// <summary>
            /// Each fetcher gets 64 cryptographically random bytes, so a reply signed for a
            /// different salt fails verification.
            /// </summary>
            protected static byte[] GetSalt()
            {
                byte[] rb = new byte[64];
                RNGCryptoServiceProvider rnd = new RNGCryptoServiceProvider();
                rnd.GetBytes(rb);
                return rb;
            }

            static PcodeFetcherBase()
            {
                s_ProtocolVersion = typeof(PcodeFetcherBase).Assembly.GetName().Version;
                // Activator.GetObject only builds a proxy and does not contact the service, so an
                // unreachable service surfaces later as an exception from GetPcode.
                s_PcodeFactory = (IPcodeFactory)Activator.GetObject(typeof(IPcodeFactory), "ipc://CyrivoRegistrar/pcodefactory.rem");
            }

            /// <summary>
            /// The salt is drawn here, before Create passes it to the remote call.
            /// </summary>
            protected PcodeFetcherBase()
            {
                m_salt = GetSalt();
            }
            
            public byte[] Signature { get { return m_sig; } }
            public byte[] Salt { get { return m_salt; } }
            public PcodeData Pcode { get { return m_pcodeObj; } }
        }

        private class ObsoletePcodeFetcher : PcodeFetcherBase
        {
			public static IPcodeFetcher Create(string RegistryKey, string ProductName, string ProductVersion)
            {
                ObsoletePcodeFetcher pcf = new ObsoletePcodeFetcher();
                // The out parameters of the remote call fill the inherited signature and data
                // fields directly.
                ObsoletePcodeFetcher.s_PcodeFactory.GetPcode(ObsoletePcodeFetcher.s_ProtocolVersion, RegistryKey, ProductName, ProductVersion, pcf.m_salt, out pcf.m_sig, out pcf.m_pcodeObj);

                return pcf;
            }
            
            private ObsoletePcodeFetcher()
                : base()
            { }
        }

        private class PcodeFetcher : PcodeFetcherBase
        {
            public static IPcodeFetcher Create(ProductIDs id)
            {
                PcodeFetcher pcf = new PcodeFetcher();
                // The product is sent as its integer value together with the salt.
                PcodeFetcher.s_PcodeFactory.GetPcode(PcodeFetcher.s_ProtocolVersion, (int)id, pcf.m_salt, out pcf.m_sig, out pcf.m_pcodeObj);

                return pcf;
            }

            private PcodeFetcher() : base() {}
        }
    }
}
