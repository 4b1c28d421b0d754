using System;
using System.Runtime.Remoting;
using CYRIVO.Services.Security;
using CYRIVO.Services.Security.Client;
using Xunit;

[Collection("IPC")]
public class AssistTests
{
    [Fact]
    public void HandshakeRunsAgainstTheAssistService()
    {
        using (new StandIn("CyrivoAssist"))
        {
            IRemoteContext context = ClientContext.Create(new ClientCredential(Credential.Package.Kerberos), null, ClientContext.ContextAttributeFlags.MutualAuthentication);
            Assert.IsNotAssignableFrom<IRemoteErrorContext>(context);
            byte[] first = context.Token;
            Assert.NotEmpty(first);
            Assert.True(context.ContinueProcessing);

            // A reply token is expected to end the exchange and replace the token, hence keeping
            // the first to compare.
            context.Initialize(new byte[] { 1, 2, 3 });
            Assert.False(context.ContinueProcessing);
            Assert.NotEqual(first, context.Token);

#pragma warning disable 618
            ClientContext old = new ClientContext(new ClientCredential(Credential.Package.NTLM), null, ClientContext.ContextAttributeFlags.None);
#pragma warning restore 618
            Assert.IsNotAssignableFrom<IRemoteErrorContext>(old.Inner);
            Assert.NotEmpty(old.Token);
            Assert.True(old.ContinueProcessing);
        }
    }

    [Fact]
    public void UnknownPackageGivesAnErrorContextWithTheCause()
    {
        using (new StandIn("CyrivoAssist"))
        {
            IRemoteErrorContext context = Assert.IsAssignableFrom<IRemoteErrorContext>(
                ClientContext.Create(new ClientCredential((Credential.Package)7), null, ClientContext.ContextAttributeFlags.None));
            RemotingException error = Assert.IsType<RemotingException>(context.Error);
            Assert.StartsWith("Remote context factory (IPC channel) error.", error.Message);
            Assert.IsType<ArgumentException>(error.InnerException);
        }
    }
}
