/*
 * Declares P/Invoke entry points into crypt32.dll for building a self-signed certificate.
 * CertStrToName encodes an X.500 name into a byte buffer, and CertCreateSelfSignCertificate
 * returns a certificate context pointer. CertFreeCertificateContext releases that pointer.
 * SetLastError lets callers read failures through Marshal.GetLastWin32Error.
 */
using System.Runtime.InteropServices;

namespace TorroRia {
    public class Win32
    {
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern System.IntPtr CertCreateSelfSignCertificate(System.IntPtr hProv, ref CERT_NAME_BLOB pSubjectIssuerBlob, System.UInt32 dwFlagsm, ref CRYPT_KEY_PROV_INFO pKeyProvInfo, System.IntPtr pSignatureAlgorithm, System.IntPtr pStartTime, System.IntPtr pEndTime, System.IntPtr other);


        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertStrToName(System.UInt32 dwCertEncodingType, string pszX500,
                        System.UInt32 dwStrType, System.IntPtr pvReserved,
                        [In, Out] byte[] pbEncoded, ref System.UInt32 pcbEncoded,
                        System.IntPtr other);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertFreeCertificateContext(System.IntPtr hCertStore);

    }

}
