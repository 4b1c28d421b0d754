/*
 * Serializable registration record that Registration.Register sends whole. Unset fields keep
 * NoProduct, DateTime.MinValue dates, zero users and USADate true.
 */
using System;

namespace CYRIVO.Services.LicenseManager
{
    [Serializable]
    public class RegistrationDataByProduct
    {
        public ProductIDs ProductID = ProductIDs.NoProduct;
        public string ProductInfo;
        public string CustomerName;
        public string CompanyName;
        public string LicenseKey;
        public DateTime Start = DateTime.MinValue;
        public DateTime Expiration = DateTime.MinValue;
        public int Users;
        public bool IsSite;
        public bool USADate = true;
    }
}
