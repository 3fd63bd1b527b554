namespace SecureStore.Manager
{
	/// <summary>
	/// The kind of card object a tree node shows, one for each element name MyNodeData.Set knows.
	/// </summary>
	public enum MyNodeType
	{
		Info,
		Containers,
		MyCertificates,
		OtherCertificates,
		CaCertificates,
		PublicFiles,
		ProtectedFiles,
		Container,
		MyCertificate,
		KeyPair,
		Request,
		OtherCertificate,
		CaCertificate,
		PublicFile,
		ProtectedFile
	}
}
