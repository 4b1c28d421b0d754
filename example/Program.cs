// A short calling program: the product list, a licence check, a registration and a handshake.
using System;
using System.Xml.Serialization;

using CYRIVO.Services.LicenseManager;
using CYRIVO.Services.Security;
using CYRIVO.Services.Security.Client;

static class Program
{
    static int Main(string[] args)
    {
        ProductIDs id;
        // Enum.TryParse also accepts digits, so "999" parses to an unnamed value; IsDefined
        // rejects it.
        if (args.Length != 3 || !Enum.TryParse(args[0], out id) || !Enum.IsDefined(typeof(ProductIDs), id))
        {
            Console.Error.WriteLine("usage: Example <ProductIDs member, e.g. DSS7> <customer> <company>");
            // Exit code 2 marks wrong usage; a run that gets past this returns 0 whatever the
            // licence or registration outcome.
            return 2;
        }

        Console.WriteLine("Products:");
        // Deserialize returns object, hence the cast to Product[].
        Product[] products = (Product[])new XmlSerializer(typeof(Product[])).Deserialize(Pcode.GetNewProductXmlTextReader());
        foreach (Product p in products)
            Console.WriteLine("  {0} {1}: {2} ({3})", (int)p.Id, p.SKUName, p.VersionSpecificName, p.BaseName);

        Pcode pcode = new Pcode(id);
        Console.WriteLine("Licence of {0}: IsValid {1}", id, pcode.IsValid);
        // Failures while building the Pcode are read from ConstructionException here rather than
        // caught.
        if (pcode.ConstructionException != null)
            Console.WriteLine("  ConstructionException: {0}", pcode.ConstructionException.Message);

        Registration registration = new Registration();
        registration.ProductID = id;
        registration.CustomerName = args[1];
        registration.CompanyName = args[2];
        // Register takes the method and product as ints; its outcome is read from Message
        // afterwards.
        registration.Register((int)RegistrationMethods.RegisterCYRIVONet, (int)id, false);
        Console.WriteLine("Registration: {0}", registration.Message);

        IRemoteContext context = ClientContext.Create(new ClientCredential(Credential.Package.Negotiate), null, ClientContext.ContextAttributeFlags.None);
        IRemoteErrorContext error = context as IRemoteErrorContext;
        // A failed handshake comes back as a context that also implements IRemoteErrorContext, so
        // it is told apart by type; otherwise the token prints as hex with BitConverter's dashes
        // removed, "0A-1B" becoming "0A1B".
        if (error != null)
            Console.WriteLine("Context error: {0}", error.Error.Message);
        else
            Console.WriteLine("Context: first Token {0}, ContinueProcessing {1}", BitConverter.ToString(context.Token).Replace("-", ""), context.ContinueProcessing);
        return 0;
    }
}
