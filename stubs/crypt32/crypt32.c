/* Stand-in for CRYPT32.DLL's CertSetCertificateContextProperty: this platform keeps no key
   provider property on a certificate, so the call reports success and changes nothing. */
int CertSetCertificateContextProperty(void *pCertContext, int dwPropId, int dwFlags, void *pvData)
{
	return 1;
}
