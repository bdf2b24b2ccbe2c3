using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace NoDupe.Tests
{
    public class OptionsTests
    {
        /// <summary>
        /// Runs action, handling the messages until each step has been given the next dialog that
        /// is shown modally, in turn.
        /// </summary>
        static void WithDialogs(Action action, params Action<Form>[] steps)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            int next = 0;
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    Form shown = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal && !seen.Contains(form));
                    if (shown == null || next == steps.Length)
                        return;
                    seen.Add(shown);
                    // Run after the tick, as Mono doesn't tick again while a tick is running.
                    Action<Form> step = steps[next++];
                    shown.BeginInvoke((Action)(() => step(shown)));
                };
                timer.Start();
                action();
                for (int wait = 0; wait < 2000 && next < steps.Length; wait++)
                {
                    Application.DoEvents();
                    Thread.Sleep(5);
                }
            }
            Assert.Equal(steps.Length, next);
        }

        /// <summary>
        /// Mono's message box draws its text itself, from this field.
        /// </summary>
        static string MessageText(Form messageBox)
        {
            return (string)messageBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(messageBox);
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        static TreeNode FindNode(TreeView tree, string path)
        {
            TreeNode node = tree.Nodes.Cast<TreeNode>().Single(root => root.Text == Path.GetPathRoot(path));
            foreach (string part in path.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
            {
                node.Expand();
                node = node.Nodes.Cast<TreeNode>().Single(child => child.Text == part);
            }
            node.Expand();
            return node;
        }

        [Fact]
        public void AppliedOptionsAreSavedAndRedrawTheTree()
        {
            string folder = TestFolders.Create("options", ".hidden");
            try
            {
                using (var dlg = new NoDupeMainDlg(new[] { folder }))
                {
                    WithDialogs(() => dlg.toolStripMenuItemOptions_Click(null, EventArgs.Empty),
                        options =>
                        {
                            Find<CheckBox>(options, "checkBoxHideHiddenFolders").Checked = false;
                            Find<CheckBox>(options, "checkBoxCreateShortcuts").Checked = true;
                            Find<RadioButton>(options, "radioButtonClassicHash").Checked = true;
                            // A box cleared with Backspace keeps its value; the other is applied.
                            Find<TextBox>(options, "textBoxWarnDeletingFiles").Text = "";
                            Find<TextBox>(options, "textBoxWarnDeletingMB").Text = "7";
                            Find<Button>(options, "buttonApplyOptions").PerformClick();
                            options.Close();
                        },
                        areYouSure => areYouSure.DialogResult = DialogResult.Yes,
                        redrawTree => redrawTree.DialogResult = DialogResult.Yes);

                    // The tree is drawn anew, with the hidden folder and without the ticks.
                    TreeNode node = FindNode(dlg.treeViewFolders, folder);
                    Assert.False(node.Checked);
                    Assert.Equal(new[] { ".hidden" }, node.Nodes.Cast<TreeNode>().Select(child => child.Text));
                }

                Properties.Settings.Default.Reload();
                using (new NoDupeMainDlg(new string[0]))
                {
                    Assert.False(NoDupeMainDlg._options.HideHiddenFolders);
                    Assert.True(NoDupeMainDlg._options.CreateShortcuts);
                    Assert.Equal((uint)Options.CompareWith.BitCompare, NoDupeMainDlg._options.ComparisonRoutine);
                    Assert.Equal(500, NoDupeMainDlg._options.WarnDeletingFiles);
                    Assert.Equal(7, NoDupeMainDlg._options.WarnDeletingSize);
                }
            }
            finally
            {
                Properties.Settings.Default.Reset();
            }
        }

        [Fact]
        public void VersionCheckReportsANewerVersionAtStartAndNoneFromTheMenu()
        {
            string folder = TestFolders.Create("version");
            string versionFile = TestFolders.Write(folder, "nodupe_version.xml", "<nodupe><version>1.2.3.4</version><url>http://versions.example/download</url></nodupe>");
            // The stand-in answers https alone, with a certificate that this test alone trusts.
            string key = Path.Combine(folder, "versions.key"), certificate = Path.Combine(folder, "versions.crt"), pfx = Path.Combine(folder, "versions.pfx");
            System.Diagnostics.Process.Start("openssl", "req -x509 -newkey rsa:2048 -nodes -subj /CN=versions.example -keyout " + key + " -out " + certificate).WaitForExit();
            System.Diagnostics.Process.Start("openssl", "pkcs12 -export -passout pass: -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -inkey " + key + " -in " + certificate + " -out " + pfx).WaitForExit();
            string trusted = new X509Certificate2(certificate).GetCertHashString();
            ServicePointManager.ServerCertificateValidationCallback = (sender, presented, chain, errors) => presented.GetCertHashString() == trusted;
            var server = new VersionServer(versionFile, 0, pfx);
            server.Start();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + server.Port);
            try
            {
                Properties.Settings.Default.CheckForNewVersion = true;
                Properties.Settings.Default.LastVersionCheck = DateTime.Now.AddDays(-7);
                using (var dlg = new NoDupeMainDlg(new string[0]))
                {
                    string message = null;
                    WithDialogs(dlg.Show, newVersion =>
                    {
                        message = MessageText(newVersion);
                        newVersion.DialogResult = DialogResult.No;
                    });
                    Assert.StartsWith("Version 1.2.3.4 has been released, you are currently using version 1.0.0.0.", message);
                    Assert.True(DateTime.Now - Properties.Settings.Default.LastVersionCheck < TimeSpan.FromMinutes(1));

                    File.WriteAllText(versionFile, "<nodupe><version>1.0.0.0</version><url>http://versions.example/download</url></nodupe>");
                    WithDialogs(() => dlg.toolStripMenuItemCheckForNewVersion_Click(null, EventArgs.Empty), noNewVersion =>
                    {
                        message = MessageText(noNewVersion);
                        noNewVersion.DialogResult = DialogResult.OK;
                    });
                    Assert.Equal("No new version detected.", message);
                }
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
                ServicePointManager.ServerCertificateValidationCallback = null;
                server.Stop();
                Properties.Settings.Default.Reset();
            }
        }

        [Fact]
        public void ViewLogOpensTheLogFile()
        {
            string bin = TestFolders.Create("viewlog");
            string opened = Path.Combine(bin, "opened.txt");
            TestFolders.Write(bin, "xdg-open", "#!/bin/sh\necho \"$1\" > " + opened + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NoDupe", "NoDupe", "LogFile.txt");
            TextWriter output = Console.Out;
            try
            {
                File.Delete(log);
                using (var dlg = new NoDupeMainDlg(new string[0]))
                {
                    // The start writes the log's first line, so there is a log to open.
                    Assert.EndsWith(" NoDupe 1.0.0.0", Assert.Single(File.ReadAllLines(log)));
                    dlg.toolStripMenuItemViewLog_Click(null, EventArgs.Empty);
                }
                for (int wait = 0; wait < 200 && !File.Exists(opened); wait++)
                    Thread.Sleep(10);
                Assert.Equal(log, File.ReadAllText(opened).Trim());

                // A log that can't be written to is told of on the console.
                File.Delete(log);
                Directory.CreateDirectory(log);
                var console = new StringWriter();
                Console.SetOut(console);
                LogError.Log("not written");
                Assert.Contains("not written", console.ToString());
            }
            finally
            {
                Console.SetOut(output);
                if (Directory.Exists(log))
                    Directory.Delete(log);
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void DetailedLoggingWritesTheFilesAndTheMatchRows()
        {
            string folder = TestFolders.Create("logging");
            string first = TestFolders.Write(folder, "first.txt", "same");
            TestFolders.Write(folder, "second.txt", "same");
            string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NoDupe", "NoDupe", "LogFile.txt");
            Properties.Settings.Default.DetailedLogging = true;
            try
            {
                using (var dlg = new NoDupeMainDlg(new[] { folder }))
                {
                    long start = new FileInfo(log).Exists ? new FileInfo(log).Length : 0;
                    TestFolders.Search(dlg);
                    string written;
                    using (var stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        stream.Seek(start, SeekOrigin.Begin);
                        written = new StreamReader(stream).ReadToEnd();
                    }
                    Assert.Contains("Found \"" + first + "\" (Length 4, DataSize 4)", written);
                    Assert.Contains(" 01" + Environment.NewLine, written);
                }
            }
            finally
            {
                Properties.Settings.Default.DetailedLogging = false;
            }
        }
    }
}
