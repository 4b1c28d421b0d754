/*
 * Client side of a security context negotiated with the assist service over IPC. Create asks a
 * remote factory for a context using the credential's security package and the attribute flags. On
 * any failure it returns a dummyRemoteContext that carries the exception instead of throwing, and
 * callers test for IRemoteErrorContext to find that error. The dummy yields a null token and
 * ContinueProcessing false, so a loop driven by ContinueProcessing stops at once. ClientContext
 * itself only forwards to the context that Create returned.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Ipc;

using CYRIVO.Services.Security;

namespace CYRIVO.Services.Security.Client
{

	#region Credential

	public class Credential
	{
		public Credential() {}

		public enum CredentialType
		{
			Client = 0, 
			Server = 1
		}

		/// <summary>
		/// These values are cast to int and sent to the remote factory as the package number.
		/// </summary>
		public enum Package
		{
			Negotiate = 0,
			Kerberos  = 1,
			NTLM      = 2
		}
	}

	#endregion

	#region ClientCredential

	public class ClientCredential : Credential
	{
		protected Credential.Package	securityPackage;
		public Credential.Package		SecurityPackage	{get {return securityPackage;}}

		public ClientCredential(Credential.Package package)
		{
			securityPackage = package;
		}
	}

	#endregion

	#region ClientContext

	public class ClientContext : IRemoteContext
	{
        [Flags]
        public enum ContextAttributeFlags
        {
            None = 0x00000000,
            Delegate = 0x00000001,
            Identify = 0x00000002,
            MutualAuthentication = 0x00000004 //Per the Microsoft documentation, this flag is ignored by NTLM
        }

        private IRemoteContext remoteContext;

        /// <summary>
        /// cc must not be null: reading SecurityPackage inside the try would throw and yield the
        /// dummy context.
        /// </summary>
        public static IRemoteContext Create(ClientCredential cc, string reserved, ContextAttributeFlags attributes)
		{
            // Reading AssistChannel registers the IPC channels before the proxy is used.
            IpcChannel assistChannel = ClientIpc.Instance.AssistChannel;
			try
			{
                IRemoteContextFactory factory = (IRemoteContextFactory)Activator.GetObject(typeof(IRemoteContextFactory), "ipc://CyrivoAssist/assistfactory.rem");
			    try
			    {
				    return factory.CreateInstance((int)cc.SecurityPackage, (int)attributes);
			    }
			    catch (Exception ex)
			    {
                    // The wrap keeps the system details as the inner exception; the outer catch
                    // then turns this into the dummy context too.
                    throw new RemotingException("Remote context factory (IPC channel) error.  See inner exception for system details.", ex);
			    }
            }
            catch (Exception ex)
            {
                return new dummyRemoteContext(ex);
            }
		}
        [Obsolete("Use ClientContext.Create() instead")]
        public ClientContext(ClientCredential cc, string reserved, ContextAttributeFlags attributes)
        {
            remoteContext = ClientContext.Create(cc, reserved, attributes);
        }

		public byte[] Token
		{
			get { return remoteContext.Token; }
		}

		public void Initialize(byte[] inToken)
		{
			remoteContext.Initialize(inToken);
		}

        public bool ContinueProcessing
        {
			get { return remoteContext.ContinueProcessing; }
        }

        public IRemoteContext Inner
        {
            get { return remoteContext; }
        }
    }
	#endregion

    class dummyRemoteContext : IRemoteContext, IRemoteErrorContext
    {
        Exception error;

        public dummyRemoteContext(Exception error)
        {
            this.error = error;
        }

        public dummyRemoteContext()
            :
            this(null)
        {}
        #region IRemoteContext Members

        public byte[] Token
        {
            get { return null;  }
        }

        public bool ContinueProcessing
        {
            get { return false;  }
        }

        public void Initialize(byte[] inToken)
        {
            
        }

        #endregion

        #region IRemoteErrorContext Members

        /// <summary>
        /// The exception that made Create fall back, or null when the parameterless constructor was
        /// used.
        /// </summary>
        public Exception Error
        {
            get { return error; }
        }

        #endregion
    }
}
