/*
 * Sets up the two client IPC channels that .NET Remoting calls to the local assist and registrar
 * services go through, once per process, and exposes them through a singleton. The private
 * constructor builds one property table, creates and registers the assist channel with it, then
 * changes the name and impersonation level before building and registering the registrar channel.
 * Both channels use binary formatter sink providers with the server type filter set to Low. Other
 * classes read AssistChannel or RegistrarChannel, which forces the static Instance to be built, so
 * both channels are registered before any remote proxy is called.
 */
using System.Collections;
using System.Security.Principal;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace CYRIVO.Services
{
    sealed class ClientIpc
    {
		/// <summary>
		/// Built on first access to the class, which is the one point where both channels get
		/// registered.
		/// </summary>
		public static readonly ClientIpc Instance = new ClientIpc();

		private IpcChannel               ipcAssist;
		private BinaryClientFormatterSinkProvider
		                                 assistClientSinkProvider;
		private BinaryServerFormatterSinkProvider
                                         assistServerSinkProvider;

		private IpcChannel               ipcRegistrar;
		private BinaryClientFormatterSinkProvider
		                                 registrarClientSinkProvider;
		private BinaryServerFormatterSinkProvider
		                                 registrarServerSinkProvider;

		private ClientIpc()
		{
			IDictionary props = new Hashtable();
			props["name"] = "Cyrivo Ipc Assist Client";
            props["priority"] = "42"; // Can be changed if we need multiple clients/channels
            props["secure"] = true;
            // Impersonation lets the assist service act under the caller's Windows identity; the
            // registrar channel later drops this to None.
            props["tokenImpersonationLevel"] = TokenImpersonationLevel.Impersonation;
            props["includeVersions"] = false;
            props["typeFilterLevel"] = "Low";

			assistClientSinkProvider = new BinaryClientFormatterSinkProvider();
			assistServerSinkProvider = new BinaryServerFormatterSinkProvider();
			// Low limits which types the server sink will deserialize for messages arriving on
			// this channel.
			assistServerSinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;
			ipcAssist = new IpcChannel(props, assistClientSinkProvider, assistServerSinkProvider);

			// Registering with ensureSecurity true where the channel supports it (Mono's IpcChannel
			// is not securable); registering a second channel under the same name throws, hence the
			// rename at the next step.
			ChannelServices.RegisterChannel(ipcAssist, (object)ipcAssist is ISecurableChannel);

			// The same table is reused, so priority, secure, includeVersions and typeFilterLevel
			// carry over unchanged to the registrar channel.
			props["name"] = "Cyrivo Ipc Registrar Client";
            props["tokenImpersonationLevel"] = TokenImpersonationLevel.None;

			registrarClientSinkProvider = new BinaryClientFormatterSinkProvider();
			registrarServerSinkProvider = new BinaryServerFormatterSinkProvider();
			registrarServerSinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;
			ipcRegistrar = new IpcChannel(props, registrarClientSinkProvider, registrarServerSinkProvider);

			ChannelServices.RegisterChannel(ipcRegistrar, (object)ipcRegistrar is ISecurableChannel);
		}

		public IpcChannel AssistChannel
		{
			get { return ipcAssist; }
		}

		public IpcChannel RegistrarChannel
		{
			get { return ipcRegistrar; }
		}
	}
}
