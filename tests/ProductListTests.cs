/*
 * Checks that every reader from Pcode.GetNewProductXmlTextReader deserializes to the whole product
 * list, so the call can be repeated.
 */
using System.Xml.Serialization;
using CYRIVO.Services.LicenseManager;
using Xunit;

public class ProductListTests
{
    [Fact]
    public void EachReaderHoldsTheWholeProductList()
    {
        // One serializer reads both readers; only the reader is new each time.
        XmlSerializer serializer = new XmlSerializer(typeof(Product[]));
        Product[] first = (Product[])serializer.Deserialize(Pcode.GetNewProductXmlTextReader());
        Product[] second = (Product[])serializer.Deserialize(Pcode.GetNewProductXmlTextReader());

        // Four products, the first DSS7 checked field by field; the last, taken from the second
        // reader, is MOBILERPG11 in preview.
        Assert.Equal(4, first.Length);
        Assert.Equal(first.Length, second.Length);
        Product dss7 = first[0];
        Assert.Equal(ProductIDs.DSS7, dss7.Id);
        Assert.Equal("VisualRPG", dss7.BaseName);
        Assert.Equal("VisualRPG 7", dss7.VersionSpecificName);
        Assert.Equal("DSS7", dss7.SKUName);
        Assert.Equal(RegistrationMethods.RegisterCYRIVONet, dss7.RegistrationMethod);
        Assert.Equal(RegistrationForm.VisualRPGNETIDE, dss7.Form);
        Assert.Equal(SKUStatus.Current, dss7.SalesStatus);
        Assert.Equal(UsageType.User, dss7.UsageType);
        Assert.Equal(ProductIDs.MOBILERPG11, second[3].Id);
        Assert.Equal(SKUStatus.Preview, second[3].SalesStatus);
    }
}
