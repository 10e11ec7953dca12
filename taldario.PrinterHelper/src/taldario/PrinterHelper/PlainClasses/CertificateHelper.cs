/*
 * Manages printer signing certificates in the Trusted Publisher store, doing every store access
 * through the injected store wrapper. The constructor fixes one current thumbprint and a list of
 * known thumbprints that starts with it. Callers can check whether the current certificate is
 * present, collect the older known ones that are still installed, pass that list to
 * RemoveCertificates, and install a certificate from a file. Removal always skips the current
 * thumbprint, so whatever list it is given, the current certificate stays in the store.
 */
using NLog;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace taldario.PrinterHelper.PlainClasses
{
    public class CertificateHelper : ICertificateHelper
    {
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        public string PrinterCertificateThumbprintCurrent;
        /// <summary>
        /// Every known thumbprint, current one first. GetOldInstalledPrinterCertificatesThumbprints
        /// checks every entry except the current one.
        /// </summary>
        public List<string> PrinterCertificateThumbprints = new List<string>();
        private const StoreName TRUSTED_PUBLISHER = StoreName.TrustedPublisher;
        private readonly IX509StoreWrapper _x509StoreWrapper;

        public CertificateHelper(IX509StoreWrapper x509StoreWrapper)
        {
            this._x509StoreWrapper = x509StoreWrapper;
            // The current thumbprint is also the first list entry, and RemoveCertificates compares
            // against this field to decide which certificate it must keep.
            this.PrinterCertificateThumbprintCurrent = "29d039d392f51a3242bd3029e70ac108a0712dc2";
            this.PrinterCertificateThumbprints.Add(this.PrinterCertificateThumbprintCurrent);
            this.PrinterCertificateThumbprints.Add("16caa1eb5a3f6add8fabc87b8194f2bd8f0d96f7");
        }

        public bool IsCurrentCertificateInstalled()
        {
            if (_x509StoreWrapper.IsCertificateInstalled(TRUSTED_PUBLISHER, PrinterCertificateThumbprintCurrent))
                return true;
            return false;
        }

        public List<string> GetOldInstalledPrinterCertificatesThumbprints()
        {
            List<string> list = new List<string>();
            // Uses exact string comparison. With the two entries set in the constructor, only the
            // second is checked, and it is returned only if the store reports it installed.
            foreach (string thumbprint in this.PrinterCertificateThumbprints.Where(t => t != this.PrinterCertificateThumbprintCurrent))
            {
                if (this._x509StoreWrapper.IsCertificateInstalled(TRUSTED_PUBLISHER, thumbprint))
                    list.Add(thumbprint);
            }
            return list;
        }

        public void RemoveCertificates(List<string> certificatesThumbprints)
        {
            string methodName = "RemoveCertificates";
            _logger.Trace(methodName + ": Started");

            // remove certificates...
            foreach (string certificateThumbprint in certificatesThumbprints)
            {
                // Failures are caught and logged per thumbprint and the loop continues, so one
                // failing entry does not stop the remaining removals.
                try
                {
                    // The comparison ignores case, so the current thumbprint is skipped whether it
                    // is written in upper or lower case.
                    if (certificateThumbprint.Equals(PrinterCertificateThumbprintCurrent, System.StringComparison.OrdinalIgnoreCase))
                    {                        
                        _logger.Trace("The current certificate with thumbprint \"{0}\" will not be removed.", certificateThumbprint);
                        continue;
                    }

                    if (_x509StoreWrapper.IsCertificateInstalled(TRUSTED_PUBLISHER, certificateThumbprint))
                    {
                        // The wrapper removes by certificate object, not by thumbprint, so the
                        // object is looked up in the store first.
                        _x509StoreWrapper.RemoveCertificate(TRUSTED_PUBLISHER,
                            _x509StoreWrapper.GetCertificate(TRUSTED_PUBLISHER, certificateThumbprint));
                        _logger.Info("Certificate with thumbprint \"{0}\" removed.", certificateThumbprint);
                    }
                    else
                    {
                        _logger.Trace("Certificate with thumbprint \"{0}\" is not installed.", certificateThumbprint);
                    }
                }
                catch (System.Exception ex)
                {
                    _logger.Error("Error removing certificate with thumbprint: \"{0}\" [{1}]", certificateThumbprint, ex.Message);
                }
            }

            _logger.Trace(methodName + ": Finished");
        }

        public void InstallCertificateFromFile(string filePath)
        {
            string methodName = "InstallCertificateFromFile";
            _logger.Trace(methodName + ": Started");

            // The file is loaded first to learn its thumbprint. Installation is skipped when that
            // thumbprint is already in the store, so repeated calls add the certificate once.
            X509Certificate2 printerCertificate = this._x509StoreWrapper.GetCertificateFromFile(TRUSTED_PUBLISHER, filePath);

            if (!this._x509StoreWrapper.IsCertificateInstalled(TRUSTED_PUBLISHER, printerCertificate.Thumbprint))
            {
                this._x509StoreWrapper.InstallCertificate(TRUSTED_PUBLISHER, printerCertificate);

                _logger.Info("Certificate with thumbprint \"{0}\" installed.", printerCertificate.Thumbprint);
            }


            _logger.Trace(methodName + ": Finished");
        }
    }
}
