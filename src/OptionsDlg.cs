/*
 * Lets the user edit an Options object. SetOptions copies its values into the controls, and Apply
 * copies them back and calls Save. Unchecking one of the three hide-folder boxes can raise an "Are
 * you sure?" prompt. A shared counter keeps that prompt from appearing while the code itself is
 * setting check states. After the form closes, the caller can read WantRedrawTree. InputBox is a
 * separate helper that builds a one-field modal prompt in code and returns the dialog result.
 */
namespace NoDupe
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// OptionsDlg.
	/// </summary>
	public class OptionsDlg : System.Windows.Forms.Form
	{
		#region Member Variables and Properties

		private System.ComponentModel.IContainer components;

		private Options _options = null;
		/// <summary>
		/// Re-entrancy guard for the hide-folder prompt, which is suppressed while this is above
		/// zero. SetOptions raises it while loading values. DoNotAskCheckbox raises it while it
		/// re-checks a box itself.
		/// </summary>
		int DoNotAskCheckboxCount = 0;
		/// <summary>
		/// Set to true only by Apply, when a folder-display option changed and the user answered
		/// Yes. Nothing in this class sets it back to false.
		/// </summary>
		public bool WantRedrawTree = false;

		private GroupBox groupBox4;
		
		private CheckBox checkBoxDeleteEmptyDirectories;
		private CheckBox checkBoxCreateShortcuts;
		private CheckBox checkBoxCreateLinks;
		
		private CheckBox checkBoxDeleteFiles;
		
		private Label label6;
		
		private CheckBox checkBoxWarnIfEntireGroupSelected;
		
		private Label label2;
		
		private CheckBox checkBoxRemoveGroupsWith1Item;
		
		private Label label1;
		
		private TextBox textBoxWarnDeletingMB;
		
		private TextBox textBoxWarnDeletingFiles;
		
		private Label label5;
		
		private GroupBox groupBox6;
		
		private CheckBox checkBoxDetailedLogging;
		private CheckBox checkBoxShowNetworkDevices;
		
		private CheckBox checkBoxCheckForNewVersion;
		
		private CheckBox checkBoxHideHiddenFolders;
		
		private CheckBox checkBoxHideWindowsFolders;
		
		private CheckBox checkBoxHideSystemFolders;
		
		private Button buttonApplyOptions;
		
		private Button buttonClose;

		private ToolTip toolTip1;
		private RadioButton radioButtonExperimental;
		private RadioButton radioButtonClassicHash;
		private RadioButton radioButtonClassic;
		private GroupBox groupBox1;

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// When disposing is true, the components container is disposed, and toolTip1 goes with
			// it.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		/// Each hide-folder CheckedChanged handler is attached after that box's initial Checked
		/// value is set. Building the form therefore never raises the confirmation prompt.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.checkBoxDeleteEmptyDirectories = new System.Windows.Forms.CheckBox();
			this.checkBoxCreateShortcuts = new System.Windows.Forms.CheckBox();
			this.checkBoxCreateLinks = new System.Windows.Forms.CheckBox();
			this.checkBoxDeleteFiles = new System.Windows.Forms.CheckBox();
			this.label6 = new System.Windows.Forms.Label();
			this.checkBoxWarnIfEntireGroupSelected = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.checkBoxRemoveGroupsWith1Item = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxWarnDeletingMB = new System.Windows.Forms.TextBox();
			this.textBoxWarnDeletingFiles = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.checkBoxDetailedLogging = new System.Windows.Forms.CheckBox();
			this.checkBoxShowNetworkDevices = new System.Windows.Forms.CheckBox();
			this.checkBoxCheckForNewVersion = new System.Windows.Forms.CheckBox();
			this.checkBoxHideHiddenFolders = new System.Windows.Forms.CheckBox();
			this.checkBoxHideWindowsFolders = new System.Windows.Forms.CheckBox();
			this.checkBoxHideSystemFolders = new System.Windows.Forms.CheckBox();
			this.buttonApplyOptions = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.radioButtonClassic = new System.Windows.Forms.RadioButton();
			this.radioButtonClassicHash = new System.Windows.Forms.RadioButton();
			this.radioButtonExperimental = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox4.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.checkBoxDeleteEmptyDirectories);
			this.groupBox4.Controls.Add(this.checkBoxCreateShortcuts);
			this.groupBox4.Controls.Add(this.checkBoxCreateLinks);
			this.groupBox4.Controls.Add(this.checkBoxDeleteFiles);
			this.groupBox4.Controls.Add(this.label6);
			this.groupBox4.Controls.Add(this.checkBoxWarnIfEntireGroupSelected);
			this.groupBox4.Controls.Add(this.label2);
			this.groupBox4.Controls.Add(this.checkBoxRemoveGroupsWith1Item);
			this.groupBox4.Controls.Add(this.label1);
			this.groupBox4.Controls.Add(this.textBoxWarnDeletingMB);
			this.groupBox4.Controls.Add(this.textBoxWarnDeletingFiles);
			this.groupBox4.Controls.Add(this.label5);
			this.groupBox4.Location = new System.Drawing.Point(12, 12);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(233, 207);
			this.groupBox4.TabIndex = 1;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "File Deletion";
			// 
			// checkBoxDeleteEmptyDirectories
			// 
			this.checkBoxDeleteEmptyDirectories.AutoSize = true;
			this.checkBoxDeleteEmptyDirectories.Checked = true;
			this.checkBoxDeleteEmptyDirectories.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxDeleteEmptyDirectories.Location = new System.Drawing.Point(5, 179);
			this.checkBoxDeleteEmptyDirectories.Name = "checkBoxDeleteEmptyDirectories";
			this.checkBoxDeleteEmptyDirectories.Size = new System.Drawing.Size(142, 17);
			this.checkBoxDeleteEmptyDirectories.TabIndex = 11;
			this.checkBoxDeleteEmptyDirectories.Tag = "After deleting a file, if the directory is empty then delete it also";
			this.checkBoxDeleteEmptyDirectories.Text = "Delete Empty Directories";
			this.checkBoxDeleteEmptyDirectories.UseVisualStyleBackColor = true;
			// 
			// checkBoxCreateShortcuts
			// 
			this.checkBoxCreateShortcuts.AutoSize = true;
			this.checkBoxCreateShortcuts.Location = new System.Drawing.Point(5, 133);
			this.checkBoxCreateShortcuts.Name = "checkBoxCreateShortcuts";
			this.checkBoxCreateShortcuts.Size = new System.Drawing.Size(193, 17);
			this.checkBoxCreateShortcuts.TabIndex = 9;
			this.checkBoxCreateShortcuts.Tag = "After deleting the file, replace it with a windows shortcut";
			this.checkBoxCreateShortcuts.Text = "Replace deleted files with shortcuts";
			this.checkBoxCreateShortcuts.UseVisualStyleBackColor = true;
			// 
			// checkBoxCreateLinks
			// 
			this.checkBoxCreateLinks.AutoSize = true;
			this.checkBoxCreateLinks.Location = new System.Drawing.Point(5, 156);
			this.checkBoxCreateLinks.Name = "checkBoxCreateLinks";
			this.checkBoxCreateLinks.Size = new System.Drawing.Size(214, 17);
			this.checkBoxCreateLinks.TabIndex = 10;
			this.checkBoxCreateLinks.Tag = "After deleting the file, replace it with a symbolic link.  The user must have the" +
    " \"Create Symbolic Links\" privilege";
			this.checkBoxCreateLinks.Text = "Replace deleted files with symbolic links";
			this.checkBoxCreateLinks.UseVisualStyleBackColor = true;
			// 
			// checkBoxDeleteFiles
			// 
			this.checkBoxDeleteFiles.AutoSize = true;
			this.checkBoxDeleteFiles.Location = new System.Drawing.Point(5, 110);
			this.checkBoxDeleteFiles.Name = "checkBoxDeleteFiles";
			this.checkBoxDeleteFiles.Size = new System.Drawing.Size(142, 17);
			this.checkBoxDeleteFiles.TabIndex = 8;
			this.checkBoxDeleteFiles.Tag = "If off, files are moved to the recycle bin";
			this.checkBoxDeleteFiles.Text = "Permanently Delete Files";
			this.checkBoxDeleteFiles.UseVisualStyleBackColor = true;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(5, 42);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(111, 13);
			this.label6.TabIndex = 3;
			this.label6.Text = "Warn when deleting >";
			// 
			// checkBoxWarnIfEntireGroupSelected
			// 
			this.checkBoxWarnIfEntireGroupSelected.AutoSize = true;
			this.checkBoxWarnIfEntireGroupSelected.Checked = true;
			this.checkBoxWarnIfEntireGroupSelected.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxWarnIfEntireGroupSelected.Location = new System.Drawing.Point(5, 64);
			this.checkBoxWarnIfEntireGroupSelected.Name = "checkBoxWarnIfEntireGroupSelected";
			this.checkBoxWarnIfEntireGroupSelected.Size = new System.Drawing.Size(199, 17);
			this.checkBoxWarnIfEntireGroupSelected.TabIndex = 6;
			this.checkBoxWarnIfEntireGroupSelected.Tag = "If an entire group is selected for deletion, you will be prompted for confirmation" +
    "";
			this.checkBoxWarnIfEntireGroupSelected.Text = "Warn If Entire Group Selected In List";
			this.checkBoxWarnIfEntireGroupSelected.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(5, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(111, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Warn when deleting >";
			// 
			// checkBoxRemoveGroupsWith1Item
			// 
			this.checkBoxRemoveGroupsWith1Item.AutoSize = true;
			this.checkBoxRemoveGroupsWith1Item.Checked = true;
			this.checkBoxRemoveGroupsWith1Item.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxRemoveGroupsWith1Item.Location = new System.Drawing.Point(5, 87);
			this.checkBoxRemoveGroupsWith1Item.Name = "checkBoxRemoveGroupsWith1Item";
			this.checkBoxRemoveGroupsWith1Item.Size = new System.Drawing.Size(221, 17);
			this.checkBoxRemoveGroupsWith1Item.TabIndex = 7;
			this.checkBoxRemoveGroupsWith1Item.Tag = "After deleting files, if any group remains with only 1 item (ie, no more duplicate" +
    "s) it will be removed from the list of results (file will not be deleted)";
			this.checkBoxRemoveGroupsWith1Item.Text = "Remove Orphaned Group Items From List";
			this.checkBoxRemoveGroupsWith1Item.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(164, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(28, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Files";
			// 
			// textBoxWarnDeletingMB
			// 
			this.textBoxWarnDeletingMB.Location = new System.Drawing.Point(123, 38);
			this.textBoxWarnDeletingMB.Name = "textBoxWarnDeletingMB";
			this.textBoxWarnDeletingMB.Size = new System.Drawing.Size(33, 20);
			this.textBoxWarnDeletingMB.TabIndex = 4;
			this.textBoxWarnDeletingMB.Text = "500";
			this.textBoxWarnDeletingMB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxWarnDeletingMB_KeyPress);
			// 
			// textBoxWarnDeletingFiles
			// 
			this.textBoxWarnDeletingFiles.Location = new System.Drawing.Point(123, 12);
			this.textBoxWarnDeletingFiles.Name = "textBoxWarnDeletingFiles";
			this.textBoxWarnDeletingFiles.Size = new System.Drawing.Size(33, 20);
			this.textBoxWarnDeletingFiles.TabIndex = 1;
			this.textBoxWarnDeletingFiles.Text = "500";
			this.textBoxWarnDeletingFiles.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxWarnDeletingFiles_KeyPress);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(162, 42);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(23, 13);
			this.label5.TabIndex = 5;
			this.label5.Text = "MB";
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.checkBoxDetailedLogging);
			this.groupBox6.Controls.Add(this.checkBoxShowNetworkDevices);
			this.groupBox6.Controls.Add(this.checkBoxCheckForNewVersion);
			this.groupBox6.Controls.Add(this.checkBoxHideHiddenFolders);
			this.groupBox6.Controls.Add(this.checkBoxHideWindowsFolders);
			this.groupBox6.Controls.Add(this.checkBoxHideSystemFolders);
			this.groupBox6.Location = new System.Drawing.Point(11, 325);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(233, 156);
			this.groupBox6.TabIndex = 2;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Miscellaneous";
			// 
			// checkBoxDetailedLogging
			// 
			this.checkBoxDetailedLogging.AutoSize = true;
			this.checkBoxDetailedLogging.Location = new System.Drawing.Point(5, 134);
			this.checkBoxDetailedLogging.Name = "checkBoxDetailedLogging";
			this.checkBoxDetailedLogging.Size = new System.Drawing.Size(102, 17);
			this.checkBoxDetailedLogging.TabIndex = 5;
			this.checkBoxDetailedLogging.Text = "Detailed logging";
			this.toolTip1.SetToolTip(this.checkBoxDetailedLogging, "Shows network devices in the tree.  This will slow down the application starting" +
        ".");
			this.checkBoxDetailedLogging.UseVisualStyleBackColor = true;
			// 
			// checkBoxShowNetworkDevices
			// 
			this.checkBoxShowNetworkDevices.AutoSize = true;
			this.checkBoxShowNetworkDevices.Location = new System.Drawing.Point(5, 111);
			this.checkBoxShowNetworkDevices.Name = "checkBoxShowNetworkDevices";
			this.checkBoxShowNetworkDevices.Size = new System.Drawing.Size(134, 17);
			this.checkBoxShowNetworkDevices.TabIndex = 4;
			this.checkBoxShowNetworkDevices.Text = "Show network devices";
			this.toolTip1.SetToolTip(this.checkBoxShowNetworkDevices, "Shows network devices in the tree.  This will slow down the application starting" +
        ".");
			this.checkBoxShowNetworkDevices.UseVisualStyleBackColor = true;
			// 
			// checkBoxCheckForNewVersion
			// 
			this.checkBoxCheckForNewVersion.AutoSize = true;
			this.checkBoxCheckForNewVersion.Checked = true;
			this.checkBoxCheckForNewVersion.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxCheckForNewVersion.Location = new System.Drawing.Point(5, 88);
			this.checkBoxCheckForNewVersion.Name = "checkBoxCheckForNewVersion";
			this.checkBoxCheckForNewVersion.Size = new System.Drawing.Size(198, 17);
			this.checkBoxCheckForNewVersion.TabIndex = 3;
			this.checkBoxCheckForNewVersion.Text = "Check for New Version every 7 days";
			this.checkBoxCheckForNewVersion.UseVisualStyleBackColor = true;
			// 
			// checkBoxHideHiddenFolders
			// 
			this.checkBoxHideHiddenFolders.AutoSize = true;
			this.checkBoxHideHiddenFolders.Checked = true;
			this.checkBoxHideHiddenFolders.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxHideHiddenFolders.Location = new System.Drawing.Point(5, 65);
			this.checkBoxHideHiddenFolders.Name = "checkBoxHideHiddenFolders";
			this.checkBoxHideHiddenFolders.Size = new System.Drawing.Size(197, 17);
			this.checkBoxHideHiddenFolders.TabIndex = 2;
			this.checkBoxHideHiddenFolders.Text = "Hide Hidden Folders in directory tree";
			this.checkBoxHideHiddenFolders.UseVisualStyleBackColor = true;
			this.checkBoxHideHiddenFolders.CheckedChanged += new System.EventHandler(this.checkBoxHideHiddenFolders_CheckedChanged);
			// 
			// checkBoxHideWindowsFolders
			// 
			this.checkBoxHideWindowsFolders.AutoSize = true;
			this.checkBoxHideWindowsFolders.Checked = true;
			this.checkBoxHideWindowsFolders.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxHideWindowsFolders.Location = new System.Drawing.Point(5, 42);
			this.checkBoxHideWindowsFolders.Name = "checkBoxHideWindowsFolders";
			this.checkBoxHideWindowsFolders.Size = new System.Drawing.Size(207, 17);
			this.checkBoxHideWindowsFolders.TabIndex = 1;
			this.checkBoxHideWindowsFolders.Text = "Hide Windows Folders in directory tree";
			this.checkBoxHideWindowsFolders.UseVisualStyleBackColor = true;
			this.checkBoxHideWindowsFolders.CheckedChanged += new System.EventHandler(this.checkBoxHideWindowsFolders_CheckedChanged);
			// 
			// checkBoxHideSystemFolders
			// 
			this.checkBoxHideSystemFolders.AutoSize = true;
			this.checkBoxHideSystemFolders.Checked = true;
			this.checkBoxHideSystemFolders.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxHideSystemFolders.Location = new System.Drawing.Point(5, 19);
			this.checkBoxHideSystemFolders.Name = "checkBoxHideSystemFolders";
			this.checkBoxHideSystemFolders.Size = new System.Drawing.Size(197, 17);
			this.checkBoxHideSystemFolders.TabIndex = 0;
			this.checkBoxHideSystemFolders.Text = "Hide System Folders in directory tree";
			this.checkBoxHideSystemFolders.UseVisualStyleBackColor = true;
			this.checkBoxHideSystemFolders.CheckedChanged += new System.EventHandler(this.checkBoxHideSystemFolders_CheckedChanged);
			// 
			// buttonApplyOptions
			// 
			this.buttonApplyOptions.Location = new System.Drawing.Point(11, 487);
			this.buttonApplyOptions.Name = "buttonApplyOptions";
			this.buttonApplyOptions.Size = new System.Drawing.Size(75, 23);
			this.buttonApplyOptions.TabIndex = 3;
			this.buttonApplyOptions.Text = "Apply";
			this.buttonApplyOptions.UseVisualStyleBackColor = true;
			this.buttonApplyOptions.Click += new System.EventHandler(this.buttonApplyOptions_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.Location = new System.Drawing.Point(169, 487);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 23);
			this.buttonClose.TabIndex = 4;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// radioButtonClassic
			// 
			this.radioButtonClassic.AutoSize = true;
			this.radioButtonClassic.Location = new System.Drawing.Point(8, 66);
			this.radioButtonClassic.Name = "radioButtonClassic";
			this.radioButtonClassic.Size = new System.Drawing.Size(58, 17);
			this.radioButtonClassic.TabIndex = 0;
			this.radioButtonClassic.TabStop = true;
			this.radioButtonClassic.Text = "Classic";
			this.toolTip1.SetToolTip(this.radioButtonClassic, "100% accurate with low memory usage, slightly slower than Bit Matching.");
			this.radioButtonClassic.UseVisualStyleBackColor = true;
			// 
			// radioButtonClassicHash
			// 
			this.radioButtonClassicHash.AutoSize = true;
			this.radioButtonClassicHash.Location = new System.Drawing.Point(8, 43);
			this.radioButtonClassicHash.Name = "radioButtonClassicHash";
			this.radioButtonClassicHash.Size = new System.Drawing.Size(129, 17);
			this.radioButtonClassicHash.TabIndex = 1;
			this.radioButtonClassicHash.TabStop = true;
			this.radioButtonClassicHash.Text = "Cryptographic Hashes";
			this.toolTip1.SetToolTip(this.radioButtonClassicHash, "Over 99.9999% accurate with low memory usage, recommended for large numbers of f" +
        "iles all the same size.");
			this.radioButtonClassicHash.UseVisualStyleBackColor = true;
			// 
			// radioButtonExperimental
			// 
			this.radioButtonExperimental.AutoSize = true;
			this.radioButtonExperimental.Location = new System.Drawing.Point(8, 19);
			this.radioButtonExperimental.Name = "radioButtonExperimental";
			this.radioButtonExperimental.Size = new System.Drawing.Size(85, 17);
			this.radioButtonExperimental.TabIndex = 7;
			this.radioButtonExperimental.TabStop = true;
			this.radioButtonExperimental.Text = "Bit Matching";
			this.toolTip1.SetToolTip(this.radioButtonExperimental, "100% accurate, recommended for most cases.");
			this.radioButtonExperimental.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.radioButtonExperimental);
			this.groupBox1.Controls.Add(this.radioButtonClassicHash);
			this.groupBox1.Controls.Add(this.radioButtonClassic);
			this.groupBox1.Location = new System.Drawing.Point(12, 225);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(226, 94);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Matching Algorithm";
			// 
			// OptionsDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(256, 520);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonApplyOptions);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox6);
			this.Name = "OptionsDlg";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Advanced Options";
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		public OptionsDlg()
		{
			InitializeComponent();
		}

		public void SetOptions(Options options)
		{
			// Loading values below changes check states and fires CheckedChanged. The counter
			// stops those events from prompting the user.
			DoNotAskCheckboxCount++;
			// With null, the controls keep their current state and any earlier _options stays in
			// place.
			if (options != null)
			{
				_options = options;

				checkBoxDeleteFiles.Checked = _options.PermanentlyDeleteFiles;
				checkBoxRemoveGroupsWith1Item.Checked = _options.RemoveOrphanedItems;
				checkBoxWarnIfEntireGroupSelected.Checked = _options.WarnIfEntireGroupSelected;
				checkBoxDeleteEmptyDirectories.Checked = _options.DeleteEmptyDirectories;
				checkBoxCreateShortcuts.Checked = _options.CreateShortcuts;
				checkBoxCreateLinks.Checked = _options.CreateLinks;

				textBoxWarnDeletingFiles.Text = _options.WarnDeletingFiles.ToString(System.Globalization.CultureInfo.InvariantCulture);
				textBoxWarnDeletingMB.Text = _options.WarnDeletingSize.ToString(System.Globalization.CultureInfo.InvariantCulture);
				
				checkBoxHideSystemFolders.Checked = _options.HideSystemFolders;
				checkBoxHideWindowsFolders.Checked = _options.HideWindowsFolders;
				checkBoxHideHiddenFolders.Checked = _options.HideHiddenFolders;

				checkBoxCheckForNewVersion.Checked = _options.CheckForNewVersion;
				checkBoxShowNetworkDevices.Checked = _options.ShowNetworkDevices;

				checkBoxDetailedLogging.Checked = _options.DetailedLogging;

				// Classic selects "Classic", BitCompare selects "Cryptographic Hashes" and
				// Experimental selects "Bit Matching". Any other stored number also falls to "Bit
				// Matching".
				switch ((Options.CompareWith)_options.ComparisonRoutine)
				{
					case Options.CompareWith.Classic:
						radioButtonClassic.Checked = true;
						break;
					case Options.CompareWith.BitCompare:
						radioButtonClassicHash.Checked = true;
						break;
					case Options.CompareWith.Experimental:
					default:
						radioButtonExperimental.Checked = true;
						break;
				}
			}
			DoNotAskCheckboxCount--;
		}

		private void buttonApplyOptions_Click(object sender, System.EventArgs e)
		{
			// If SetOptions was never given a non-null object, Apply does nothing.
			if (_options != null)
			{
				// This comparison must run before the write-back below, because afterwards the
				// values would always be equal.
				if (_options.HideSystemFolders != checkBoxHideSystemFolders.Checked ||
				    _options.HideWindowsFolders != checkBoxHideWindowsFolders.Checked ||
				    _options.HideHiddenFolders != checkBoxHideHiddenFolders.Checked ||
				    _options.ShowNetworkDevices != checkBoxShowNetworkDevices.Checked
				    )
				{
					DialogResult answer = MessageBox.Show("Options affecting the displayed folders have changed.\r\n" +
					                                      "Would you like to redraw the tree when this window is closed? " +
					                                      "(current selections will be lost)",
					                                      "Redraw Tree?", MessageBoxButtons.YesNo);
					if (DialogResult.Yes == answer)
					{
						WantRedrawTree = true;
					}
					
				}

				_options.PermanentlyDeleteFiles = checkBoxDeleteFiles.Checked;
				_options.RemoveOrphanedItems = checkBoxRemoveGroupsWith1Item.Checked;
				_options.WarnIfEntireGroupSelected = checkBoxWarnIfEntireGroupSelected.Checked;
				_options.DeleteEmptyDirectories = checkBoxDeleteEmptyDirectories.Checked;
				_options.CreateShortcuts = checkBoxCreateShortcuts.Checked;
				_options.CreateLinks = checkBoxCreateLinks.Checked;
				// The key filter lets digits and control keys through, but text can still reach
				// here by pasting, and a box can be left blank: such a box keeps its old value.
				long number;
				if (long.TryParse(textBoxWarnDeletingFiles.Text, out number))
					_options.WarnDeletingFiles = number;
				if (long.TryParse(textBoxWarnDeletingMB.Text, out number))
					_options.WarnDeletingSize = number;

				_options.HideSystemFolders = checkBoxHideSystemFolders.Checked;
				_options.HideWindowsFolders = checkBoxHideWindowsFolders.Checked;
				_options.HideHiddenFolders = checkBoxHideHiddenFolders.Checked;

				_options.CheckForNewVersion = checkBoxCheckForNewVersion.Checked;
				_options.ShowNetworkDevices = checkBoxShowNetworkDevices.Checked;

				_options.DetailedLogging = checkBoxDetailedLogging.Checked;

				// This is the reverse of the mapping in SetOptions. If no radio button is checked,
				// Experimental is stored.
				if (radioButtonClassic.Checked)
					_options.ComparisonRoutine = (uint)Options.CompareWith.Classic;
				else if (radioButtonClassicHash.Checked)
					_options.ComparisonRoutine = (uint)Options.CompareWith.BitCompare;
				else if (radioButtonExperimental.Checked)
					_options.ComparisonRoutine = (uint)Options.CompareWith.Experimental;
				else
					_options.ComparisonRoutine = (uint)Options.CompareWith.Experimental;


				// Values are written to _options first, so the object passed to SetOptions already
				// holds the new values at this point.
				_options.Save();
			}
		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Sets Handled for letters, symbols, whitespace and punctuation so the key is dropped.
		/// Digits and control characters such as backspace get through. Both '-' (punctuation) and
		/// '+' (symbol) are blocked, so a sign cannot be typed.
		/// </summary>
		internal static void VerifyKeyPressIsNumber(KeyPressEventArgs e)
		{
			if (Char.IsLetter(e.KeyChar) || Char.IsSymbol(e.KeyChar) || Char.IsWhiteSpace(e.KeyChar) || Char.IsPunctuation(e.KeyChar))
			{
				e.Handled = true;
			}
		}

		private void textBoxWarnDeletingFiles_KeyPress(object sender, KeyPressEventArgs e)
		{
			VerifyKeyPressIsNumber(e);
		}

		private void textBoxWarnDeletingMB_KeyPress(object sender, KeyPressEventArgs e)
		{
			VerifyKeyPressIsNumber(e);
		}
		
		/// <summary>
		/// Prompts only when a box has just been unchecked, DoNotAsk is false and the counter is
		/// zero. DoNotAsk refers to a flag held in _options, so the "don't ask again" choice stays
		/// with the options object.
		/// </summary>
		void DoNotAskCheckbox(object sender, string text, ref bool DoNotAsk)
		{
			if (!DoNotAsk && DoNotAskCheckboxCount <= 0)
			{
				// Raised before the box may be re-checked below. That re-check fires
				// CheckedChanged again, and the raised counter makes the nested call return
				// without prompting.
				DoNotAskCheckboxCount++;
				CheckBox checkBox = sender as CheckBox;
				if (null != checkBox)
				{
					if (!checkBox.Checked)
					{
						bool DoNotAskAgain;
						DialogResult answer = DoNotAskBox.Show("Are you sure?", "Disabling this option will cause " + text + " folders to be searched." +
						                                       "\r\n" +
						                                       "Deleting these files could cause damage to your Operating System." +
						                                       "\r\n\r\n" +
						                                       "Do you want to continue?", false, out DoNotAskAgain);
						if (DialogResult.No == answer)
						{
							// On No, the box is checked again, which undoes the user's click.
							checkBox.Checked = true;
						}
						// This runs for both Yes and No, so the last choice in the prompt's own
						// checkbox always replaces the flag.
						DoNotAsk = DoNotAskAgain;
					}
				}
				DoNotAskCheckboxCount--;
			}
		}
		
		private void checkBoxHideSystemFolders_CheckedChanged(object sender, EventArgs e)
		{
			DoNotAskCheckbox(sender, "System", ref _options.DoNotAskHideSystemFolders);
		}

		private void checkBoxHideWindowsFolders_CheckedChanged(object sender, EventArgs e)
		{
			DoNotAskCheckbox(sender, "Windows", ref _options.DoNotAskHideWindowsFolders);
		}

		private void checkBoxHideHiddenFolders_CheckedChanged(object sender, EventArgs e)
		{
			DoNotAskCheckbox(sender, "Hidden", ref _options.DoNotAskHideHiddenFolders);
		}

	} // end of class

	/// <summary>
	/// Builds a small modal form with a label, a text box and OK/Cancel buttons. Enter maps to OK
	/// and Escape maps to Cancel.
	/// </summary>
	internal class InputBox
	{
		public static DialogResult Show(string title, string promptText, ref string value)
		{
			Form form = null;
			Label label = null;
			TextBox textBox = null;
			Button buttonOk = null;
			Button buttonCancel = null;
			
			DialogResult dialogResult;
			try
			{
				form = new Form();
				label = new Label();
				textBox = new TextBox();
				buttonOk = new Button();
				buttonCancel = new Button();
				
				form.Text = title;
				label.Text = promptText;
				textBox.Text = value;
				
				buttonOk.Text = "OK";
				buttonCancel.Text = "Cancel";
				buttonOk.DialogResult = DialogResult.OK;
				buttonCancel.DialogResult = DialogResult.Cancel;
				
				label.SetBounds(9, 20, 372, 13);
				textBox.SetBounds(12, 36, 372, 20);
				buttonOk.SetBounds(228, 72, 75, 23);
				buttonCancel.SetBounds(309, 72, 75, 23);
				
				label.AutoSize = true;
				textBox.Anchor |= AnchorStyles.Right;
				buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				
				form.ClientSize = new System.Drawing.Size(396, 107);
				form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
				// Widens the form to fit the label, with at least 300 pixels. For example, a label
				// ending at x=350 gives a width of 360. A label ending at 200 gives 300.
				form.ClientSize = new System.Drawing.Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterScreen;
				form.MinimizeBox = false;
				form.MaximizeBox = false;
				form.AcceptButton = buttonOk;
				form.CancelButton = buttonCancel;

				dialogResult = form.ShowDialog();
				// The text is copied back for every result, so Cancel also overwrites the caller's
				// value with whatever was typed.
				value = textBox.Text;
			}
			finally
			{
				// Each control is disposed only if it was created. The null checks cover a
				// constructor that threw partway through the try block.
				if (null != buttonCancel)
					buttonCancel.Dispose();
				if (null != buttonOk)
					buttonOk.Dispose();
				if (null != textBox)
					textBox.Dispose();
				if (null != label)
					label.Dispose();
				if (null != form)
					form.Dispose();
			}

			return dialogResult;
		}
	}

} // end of namespace
