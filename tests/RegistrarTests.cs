using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using CYRIVO.Services;
using CYRIVO.Services.LicenseManager;
using CYRIVO.Services.Security;
using CYRIVO.Services.Security.Client;
using CyrivoRegistrar;
using Xunit;

[Collection("IPC")]
public class RegistrarTests
{
    [Fact]
    public void LicenceCheckVerifiesTheRegistrarsRefusal()
    {
        using (new StandIn("CyrivoRegistrar"))
        {
            Pcode pcode = new Pcode(ProductIDs.DSS7);
            Assert.Null(pcode.ConstructionException);
            Assert.False(pcode.IsValid);

#pragma warning disable 618
            Pcode old = new Pcode("Software\\Key", "VisualRPG", "7");
#pragma warning restore 618
            Assert.Null(old.ConstructionException);
            Assert.False(old.IsValid);
        }
    }

    [Fact]
    public void RegistrationCarriesTheRegistrarsReply()
    {
        using (new StandIn("CyrivoRegistrar"))
        {
            Registration registration = new Registration();
            registration.ProductID = ProductIDs.AVR41;
            registration.CustomerName = "Ann Smith";
            registration.CompanyName = "Acme";
            registration.Register((int)RegistrationMethods.RegisterCYRIVONet, (int)ProductIDs.AVR41, false);
            Assert.Contains("AVR41", registration.Message);
            Assert.Contains("Ann Smith", registration.Message);

            registration.AutoRegister("REG-0042");
            Assert.Contains("REG-0042", registration.Message);
        }
    }

    [Fact]
    public void WithNoServiceListeningEveryJobReportsTheError()
    {
        // No StandIn runs here, so each object is expected to report the failure as a value rather
        // than throw.
        Pcode pcode = new Pcode(ProductIDs.DSS7);
        Assert.False(pcode.IsValid);
        Assert.NotNull(pcode.ConstructionException);

        Registration registration = new Registration();
        registration.AutoRegister("REG-0042");
        Assert.False(string.IsNullOrEmpty(registration.Message));
        // A registrar's reply would echo the ID, so its absence shows the text comes from the
        // failure.
        Assert.DoesNotContain("REG-0042", registration.Message);

        IRemoteErrorContext context = Assert.IsAssignableFrom<IRemoteErrorContext>(
            ClientContext.Create(new ClientCredential(Credential.Package.Negotiate), null, ClientContext.ContextAttributeFlags.None));
        Assert.NotNull(context.Error);
        Assert.Null(context.Token);
        Assert.False(context.ContinueProcessing);
    }

    [Fact]
    public void AWronglySignedReplyIsAnImposter()
    {
        // The reply claims IsValid, but its signature uses a salt other than the caller's, so
        // Pcode is expected to reject it as an imposter.
        Pcode pcode = FromOwnRegistrar(new PcodeData { IsValid = true }, false);
        Assert.Equal("Imposter service detected.", pcode.ConstructionException.Message);
        Assert.False(pcode.IsValid);
    }

    [Fact]
    public void CoresAreSplitFromCPUsAfterCreatorVersion1_2_32()
    {
        // From a creator newer than 1.2.32, CPUs 0x00080002 is expected to split into Cores 8
        // (high 16 bits) and CPUs 2 (low 16 bits); from 1.2.32 itself Cores stays 0 and CPUs keeps
        // all of 0x00080002.
        Pcode newer = FromOwnRegistrar(new PcodeData { CreatorVersion = new Version(1, 2, 33), CPUs = 0x00080002 }, true);
        Assert.Null(newer.ConstructionException);
        Assert.Equal(8, newer.Cores);
        Assert.Equal(2, newer.CPUs);

        Pcode older = FromOwnRegistrar(new PcodeData { CreatorVersion = new Version(1, 2, 32), CPUs = 0x00080002 }, true);
        Assert.Null(older.ConstructionException);
        Assert.Equal(0, older.Cores);
        Assert.Equal(0x00080002, older.CPUs);
    }

    /// <summary>
    /// Serves the test's own registrar for one licence check.
    /// </summary>
    static Pcode FromOwnRegistrar(PcodeData reply, bool signCorrectly)
    {
        OwnRegistrar registrar = new OwnRegistrar { Reply = reply, SignCorrectly = signCorrectly };
        IpcChannel channel = new IpcChannel(Names.RegistrarServiceName);
        ChannelServices.RegisterChannel(channel, false);
        RemotingServices.Marshal(registrar, "pcodefactory.rem");
        try
        {
            return new Pcode(ProductIDs.DSS7);
        }
        finally
        {
            // Runs even if the constructor throws, freeing the port name so the next call in this
            // process can register it again.
            RemotingServices.Disconnect(registrar);
            ChannelServices.UnregisterChannel(channel);
        }
    }

    /// <summary>
    /// Only the ProductID overload of GetPcode answers; the others throw NotSupportedException, so
    /// a test passes only if new Pcode(ProductIDs) asks through it.
    /// </summary>
    class OwnRegistrar : MarshalByRefObject, IPcodeFactory
    {
        public PcodeData Reply;
        public bool SignCorrectly;

        public void GetPcode(Version ProtocolVersion, int ProductID, byte[] salt, out byte[] signature, out PcodeData pc)
        {
            pc = Reply;
            pc.LCMR = new byte[] { (byte)ProductID };
            pc.UMI = new byte[] { 1, 2, 3 };
            signature = RegistrarStandIn.Sign(pc.LCMR, pc.UMI, SignCorrectly ? salt : new byte[] { 0 });
        }

        public void GetPcode(string RegistryKey, string ProductName, string ProductVersion, byte[] salt, out byte[] signature, out PcodeData pc) { throw new NotSupportedException(); }
        public void GetPcode(Version ProtocolVersion, string RegistryKey, string ProductName, string ProductVersion, byte[] salt, out byte[] signature, out PcodeData pc) { throw new NotSupportedException(); }
        public void AutoRegister(Version ProtocolVersion, string RegisterID, out string MessageID) { throw new NotSupportedException(); }
#pragma warning disable 618
        public void Register(Version ProtocolVersion, RegistrationData rd, int RegistrationMethod, int ProductCode, bool AutoRegisterADB, out string MessageID) { throw new NotSupportedException(); }
#pragma warning restore 618
        public void Register(Version ProtocolVersion, RegistrationDataByProduct rd, int RegistrationMethod, int ProductCode, bool AutoRegisterADB, out string MessageID) { throw new NotSupportedException(); }
    }
}
