/*
 * Collects registration details from a caller and submits them to the registrar service over IPC.
 * Property setters write into one RegistrationDataByProduct, and Register sends that object whole
 * along with the method, product code and AutoRegisterADB flag. AutoRegister sends only an
 * identifier. Neither call throws: the service's reply or the exception text is stored in Message,
 * so callers read Message after each call.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Ipc;

namespace CYRIVO.Services.LicenseManager
{
	public class Registration : IProductRegistration
	{
		private IPcodeFactory   PcodeFactory;
        private Version         ProtocolVersion;
        private string          message;
		private RegistrationDataByProduct    regdata;
        /// <summary>
        /// Initialized before the constructor body runs, so the IPC channels are registered before
        /// PcodeFactory is created and called.
        /// </summary>
        private IpcChannel      ipc = ClientIpc.Instance.RegistrarChannel;
 
        public Registration()
        {
            // Only a proxy is created here; an unreachable service shows up later as an exception
            // caught by AutoRegister or Register.
            PcodeFactory = (IPcodeFactory)Activator.GetObject(typeof(IPcodeFactory), "ipc://CyrivoRegistrar/pcodefactory.rem");
            // This assembly's version is sent with every request as the protocol version.
            ProtocolVersion = this.GetType().Assembly.GetName().Version;

            regdata = new RegistrationDataByProduct();
        }

        public void AutoRegister(string RegisterID)
        {
            try
            {
                PcodeFactory.AutoRegister(ProtocolVersion, RegisterID, out message);
            }
            catch (Exception x)
            {
				// Both paths set message, so Message reflects the latest call whether it succeeded
				// or threw.
				message = x.Message;
            }
        }

        public string Message
        {
            get
            {
                return message;
            }
        }

		/// <summary>
		/// The ProductID argument is the integer product code sent to the service, separate from
		/// the ProductID property stored in the registration data.
		/// </summary>
		public void Register(int RegistrationMethod, int ProductID, bool AutoRegisterADB)
		{
			try
			{
				PcodeFactory.Register(ProtocolVersion, regdata, RegistrationMethod, ProductID, AutoRegisterADB, out message);
			}
			catch (Exception x)
			{
				message = x.Message;
			}
		}

        //
        // IProductRegistration properties
        //
        public ProductIDs ProductID
        {
            // Stored in the registration data, so it travels with Register; it starts as
            // ProductIDs.NoProduct.
            get { return regdata.ProductID; }
            set { regdata.ProductID = value; }
        }

        public string ProductInfo
        {
            get
            {
                return regdata.ProductInfo;
            }

            set
            {
                regdata.ProductInfo = value;
            }
        }

		//
		// IRegistration properties
		//
		public string	CustomerName
		{
			get
			{
				return regdata.CustomerName;
			}

			set
			{
				regdata.CustomerName = value;
			}
		}

		public string	CompanyName
		{
			get
			{
				return regdata.CompanyName;
			}

			set
			{
				regdata.CompanyName = value;
			}
		}

		public string LicenseKey
		{
			get
			{
				return regdata.LicenseKey;
			}

			set
			{
				regdata.LicenseKey = value;
			}
		}

		public DateTime Start
		{
			get
			{
				return regdata.Start;
			}

			set
			{
				regdata.Start = value;
			}
		}

		public DateTime Expiration
		{
			get
			{
				return regdata.Expiration;
			}

			set
			{
				regdata.Expiration = value;
			}
		}

		public int Users
		{
			get
			{
				return regdata.Users;
			}

			set
			{
				regdata.Users = value;
			}
		}

		public bool IsSite
		{
			get
			{
				return regdata.IsSite;
			}

			set
			{
				regdata.IsSite = value;
			}
		}

		public bool USADate
		{
			get
			{
				return regdata.USADate;
			}

			set
			{
				regdata.USADate = value;
			}
		}

        /// <summary>
        /// Assignments are discarded and reads return an empty string, as with ProductVersion and
        /// RegistryKey below.
        /// </summary>
        [Obsolete]
        public string ProductName
        {
            get
            {
                return string.Empty;
            }
            set
            {}
        }

        [Obsolete]
        public string ProductVersion
        {
            get
            {
                return string.Empty;
            }
            set
            {}
        }

        [Obsolete]
        public string RegistryKey
        {
            get
            {
                return string.Empty;
            }
            set
            {}
        }
	}
}
