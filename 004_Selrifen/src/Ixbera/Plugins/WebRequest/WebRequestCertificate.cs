/*
 * Accepts a server certificate in a Unity web request only when X509Certificate2.Verify succeeds
 * on it; a parse or verification exception rejects it.
 */
using System.Security.Cryptography.X509Certificates;
using UnityEngine.Networking;

namespace Ixbera.Plugins.WebRequest {
    public class WebRequestCertificate : CertificateHandler{
        protected override bool ValidateCertificate(byte[] certificateData){
            try{
                return new X509Certificate2(certificateData).Verify();
            }catch(System.Exception){
                return false;
            }
        }
    }
}
