using System;
using System.Windows.Forms;

namespace SecureStore.Manager
{
	public static class Program
	{
		/// <summary>
		/// The middleware's configuration, made at start and read by the forms.
		/// </summary>
		public static SecureStoreMgr.Config Config = new SecureStoreMgr.Config();

		/// <summary>
		/// Runs the main window, or with a reader name as the argument the certificate deletion
		/// wizard alone for that reader.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			if (args.Length > 0)
				Application.Run(new CertDelWizardSelect(args[0]));
			else
				Application.Run(new ApplicationForm());
		}
	}
}
