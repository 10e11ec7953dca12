/*
 * Wraps the local machine certificate stores. Each store method opens a new X509Store at
 * LocalMachine for the given store name, does one lookup, add or remove, then closes it, so no
 * store stays open between calls. Lookups open read-only and changes open read-write.
 * GetCertificateFromFile only loads the file and does not touch a store.
 */
using System.Security.Cryptography.X509Certificates;

namespace taldario.PrinterHelper.PlainClasses
{
    public class X509StoreWrapper : IX509StoreWrapper
    {
        public X509Certificate2 GetCertificate(StoreName storeName, string certificateThumbprint)
        {
            X509Store x509Store = new X509Store(storeName, StoreLocation.LocalMachine);
            x509Store.Open(OpenFlags.ReadOnly);

            // Passing false for validOnly means expired or otherwise invalid certificates with a
            // matching thumbprint are still found.
            X509Certificate2Collection certificates = x509Store.Certificates.Find(X509FindType.FindByThumbprint,
                certificateThumbprint, false);

            x509Store.Close();

            // When several certificates match, the first is returned. When none match, the result
            // is null.
            if (certificates.Count > 0)
            {
                return certificates[0];
            }
            return null;
        }

        public bool IsCertificateInstalled(StoreName storeName, string certificateThumbprint)
        {
            X509Store x509Store = new X509Store(storeName, StoreLocation.LocalMachine);
            x509Store.Open(OpenFlags.ReadOnly);

            var certificates = x509Store.Certificates.Find(X509FindType.FindByThumbprint,
                certificateThumbprint, false);

            x509Store.Close();

            if (certificates.Count > 0)
                return true;
            return false;
        }

        public void RemoveCertificate(StoreName storeName, X509Certificate2 certificate)
        {
            X509Store x509Store = new X509Store(storeName, StoreLocation.LocalMachine);
            x509Store.Open(OpenFlags.ReadWrite);
            x509Store.Remove(certificate);
            x509Store.Close();
        }

        public X509Certificate2 GetCertificateFromFile(StoreName storeName, string filePath)
        {
            return new X509Certificate2(filePath);
        }

        public void InstallCertificate(StoreName storeName, X509Certificate2 x509Certificate2)
        {
            X509Store x509Store = new X509Store(storeName, StoreLocation.LocalMachine);
            x509Store.Open(OpenFlags.ReadWrite);
            x509Store.Add(x509Certificate2);
            x509Store.Close();
        }
    }
}
