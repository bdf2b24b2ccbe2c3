/*
 * Supplies the right-click menu for the owner-drawn result list. Each time the menu opens, it
 * rebuilds its items from the first selected row's Tag, and each item's handler reads that same
 * row again to act on it. Rows tagged with a NoDupeFile get preview, open and properties entries,
 * and rows tagged with a NoDupeDir get location and properties entries. Any other row keeps the
 * menu closed.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32;
using PriraRexControlLibrary.IO;

namespace NoDupe
{
	class OwnerDrawListContextMenuStrip : ContextMenuStrip
	{
		internal OwnerDrawListContextMenuStrip()
			: base()
		{
			this.Opening += new CancelEventHandler(ContextMenuOpening);
		}

		private void ContextMenuOpening(object sender, CancelEventArgs e)
		{
			// Cancelled by default, so the menu shows only once a file or directory row is found
			// below.
			e.Cancel = true;

			OwnerDrawListView olv = SourceControl as OwnerDrawListView;

			if (olv != null)
				if (olv.Items.Count > 0 && olv.SelectedItems.Count > 0)
				{
					Items.Clear();

					ListViewItem item = olv.SelectedItems[0];
					if (item != null && item.Tag != null)
					{
						// The exact type is compared, so a Tag whose type derives from NoDupeFile
						// or NoDupeDir keeps the menu closed.
						if (item.Tag.GetType() == typeof(NoDupeFile))
						{
							e.Cancel = false;

							NoDupeFile nodupFile = item.Tag as NoDupeFile;

							Items.Add("Preview File...", null, PreviewFile);

							if (nodupFile != null)
                                if (!nodupFile.FullName.StartsWith(@"\\?\"))
								{
									Items.Add(new ToolStripSeparator());

									Items.Add("Open File...", null, OpenFile);
									Items.Add("Open Location...", null, OpenLocation);
								}
							Items.Add(new ToolStripSeparator());
							Items.Add("File Properties...", null, ShowFileProperties);
						}
						else if (item.Tag.GetType() == typeof(NoDupeDir))
						{
							e.Cancel = false;

							NoDupeDir nodupDir = item.Tag as NoDupeDir;

							if (nodupDir != null)
                                if (!nodupDir.FullName.StartsWith(@"\\?\"))
								{
									Items.Add("Open Location...", null, OpenLocation);

									Items.Add(new ToolStripSeparator());
								}
							Items.Add("Directory Properties...", null, ShowFileProperties);
						}
					}
				}
		}

		private void OpenLocation(object sender, EventArgs e)
		{
			OwnerDrawListView olv = SourceControl as OwnerDrawListView;

			if (olv != null)
				if (olv.Items.Count > 0 && olv.SelectedItems.Count > 0)
				{
                    // GetValue gives "" when the Shell value is missing and null when the key is
                    // missing; both end the handler without doing anything.
                    string program = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows NT\CurrentVersion\WinLogon", "Shell", "");

                    if (!string.IsNullOrEmpty(program))
                    {
                        string fileName = null;

                        ListViewItem item = olv.SelectedItems[0];
                        if (item != null && item.Tag != null)
                        {
                            INoDupeFileDirInterface file = item.Tag as INoDupeFileDirInterface;
                            if (file != null)
                                fileName = file.FullName;
                        }

                        if (!string.IsNullOrEmpty(fileName))
                        {
                            //http://support.microsoft.com/kb/829981
                            string command = string.Format("/Select, \"{0}\"", fileName);
                            ProcessStartInfo startInfo = new ProcessStartInfo(program, command);
                            Process.Start(startInfo);
                        }
                    }
				}
		}

		private void OpenFile(object sender, EventArgs e)
		{
			OwnerDrawListView olv = SourceControl as OwnerDrawListView;

			if (olv != null)
				if (olv.Items.Count > 0 && olv.SelectedItems.Count > 0)
				{
					ListViewItem item = olv.SelectedItems[0];
					if (item != null && item.Tag != null)
					{
						INoDupeFileDirInterface file = item.Tag as INoDupeFileDirInterface;
						if (file != null)
						{
							string destFileName = file.FullName;
							if (!string.IsNullOrEmpty(destFileName))
							{
								// Opens the file with its associated program.
								Process.Start(Shell.Open(destFileName));
							}
						}
					}
				}
		}

		private void PreviewFile(object sender, EventArgs e)
		{
			OwnerDrawListView olv = SourceControl as OwnerDrawListView;

			if (olv != null)
				if (olv.Items.Count > 0 && olv.SelectedItems.Count > 0)
				{
					ListViewItem item = olv.SelectedItems[0];
					if (item != null && item.Tag != null)
					{
						// Only files can be previewed, and only once Program.MainDlg has been set.
						NoDupeFile file = item.Tag as NoDupeFile;
						if (file != null)
							if (Program.MainDlg != null)
								Program.MainDlg.PreviewFile(file);
					}
				}
		}

		private void ShowFileProperties(object sender, EventArgs e)
		{
			OwnerDrawListView olv = SourceControl as OwnerDrawListView;

			if (olv != null)
				if (olv.Items.Count > 0 && olv.SelectedItems.Count > 0)
				{
					ListViewItem item = olv.SelectedItems[0];
					if (item != null && item.Tag != null)
					{
						INoDupeFileDirInterface file = item.Tag as INoDupeFileDirInterface;
						if (file != null)
						{
							string destFileName = file.FullName;
							// Passes the full path to NativeMethods.ShowFileProperties, for
							// directories as well as files.
							if (!string.IsNullOrEmpty(destFileName))
                                NativeMethods.ShowFileProperties(destFileName);
						}
					}
				}
		}
	}
}
