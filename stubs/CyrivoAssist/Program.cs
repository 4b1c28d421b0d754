// Stand-in for the CYRIVO Assist service (a Windows sign-in service that can't be had here).
// It serves IRemoteContextFactory at ipc://CyrivoAssist/assistfactory.rem with a plain handshake
// and no real authentication: tokens are made from what was asked, not from any credential.
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using CYRIVO.Services;
using CYRIVO.Services.Security;
using CYRIVO.Services.Security.Client;

namespace CyrivoAssist
{
    class AssistContext : MarshalByRefObject, IRemoteContext
    {
        byte[] token;
        bool continueProcessing = true;

        public AssistContext(Credential.Package package, int attributes)
        {
            token = Encoding.UTF8.GetBytes(package + ";" + attributes + ";" + Environment.UserName);
        }

        public byte[] Token { get { return token; } }

        public bool ContinueProcessing { get { return continueProcessing; } }

        public void Initialize(byte[] inToken)
        {
            using (SHA256 sha = SHA256.Create())
                token = sha.ComputeHash(inToken);
            continueProcessing = false;
        }
    }

    class AssistFactoryStandIn : MarshalByRefObject, IRemoteContextFactory
    {
        public override object InitializeLifetimeService()
        {
            return null; // served until the program is ended
        }

        public IRemoteContext CreateInstance(int enumPackage, int enumContextAttributes)
        {
            if (!Enum.IsDefined(typeof(Credential.Package), enumPackage))
                throw new ArgumentException("Unknown security package " + enumPackage + ".", "enumPackage");
            return new AssistContext((Credential.Package)enumPackage, enumContextAttributes);
        }
    }

    static class Program
    {
        static void Main()
        {
            ChannelServices.RegisterChannel(new IpcChannel(Names.AssistServiceName), false);
            RemotingServices.Marshal(new AssistFactoryStandIn(), "assistfactory.rem");
            Console.WriteLine("CyrivoAssist stand-in listening at ipc://" + Names.AssistServiceName + "/assistfactory.rem");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
