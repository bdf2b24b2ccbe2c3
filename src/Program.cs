using System;
using System.Windows.Forms;
using PriraRexControlLibrary.IO;

namespace NoDupe
{
	static class Program
	{
		/// <summary>
		/// Kept static so the list context menu can reach the main window to preview a file.
		/// </summary>
		internal static NoDupeMainDlg MainDlg;

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Must run before the first window is created.
			Application.EnableVisualStyles();
			// Throws if called after any window has been created, so it stays ahead of the
			// dialog's construction.
			Application.SetCompatibleTextRenderingDefault(false);

			MainDlg = new NoDupeMainDlg(args);
			Application.Run(MainDlg);
		}
	}
}
