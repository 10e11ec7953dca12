/*
 * Abstracts certificate work for installing the printer. CommandRunner uses ICertificateHelper to
 * remove old printer certificates by thumbprint and to install one from a file. Program builds
 * that helper over an IX509StoreWrapper, whose methods work on X509Certificate2 objects in a store
 * chosen by StoreName.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace taldario.PrinterHelper.PlainClasses
{
    public interface ICertificateHelper
    {
        bool IsCurrentCertificateInstalled();
        List<string> GetOldInstalledPrinterCertificatesThumbprints();
        void RemoveCertificates(List<string> certificatesThumbprints);
        void InstallCertificateFromFile(string filePath);
    }

    public interface IX509StoreWrapper
    {
        X509Certificate2 GetCertificate(StoreName storeName, string certificateThumbprint);
        bool IsCertificateInstalled(StoreName storeName, string certificateThumbprint);
        void RemoveCertificate(StoreName storeName, X509Certificate2 certificate);
        X509Certificate2 GetCertificateFromFile(StoreName storeName, string filePath);
        void InstallCertificate(StoreName storeName, X509Certificate2 x509Certificate2);
    }
}
