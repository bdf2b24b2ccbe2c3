/*
 * Checks in the background whether a newer release than the running assembly is published in a
 * remote XML document, and offers to open its download page. DoCheck builds a fresh instance for
 * each call and starts its worker with a NewVersionData that carries only the show-if-none flag.
 * DoWork reads the XML off the UI thread and returns a filled NewVersionData as its result. The
 * completed handler runs on the starting thread's synchronization context, records the check time
 * and shows the outcome. Any exception in DoWork reaches the handler as e.Error and ends the check
 * silently.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using System.Diagnostics;
using System.Linq;

namespace NoDupe
{
    // Asynchronous actions produce great UI responsiveness
    class CheckForNewVersion
    {
        /// <summary>
        /// Owned by this instance; since every DoCheck call creates its own instance, two checks
        /// never share a worker or its state.
        /// </summary>
        private readonly BackgroundWorker backgroundWorkerNewVersion;
        
        private CheckForNewVersion()
        {
            backgroundWorkerNewVersion = new BackgroundWorker
                                             {
                                                 WorkerSupportsCancellation = true,
                                                 WorkerReportsProgress = true
                                             };
            backgroundWorkerNewVersion.DoWork += backgroundWorkerNewVersion_DoWork;
            backgroundWorkerNewVersion.RunWorkerCompleted += backgroundWorkerNewVersion_WorkerCompleted;
            backgroundWorkerNewVersion.ProgressChanged += backgroundWorkerNewVersion_ProgressChanged;
        }

        /// <summary>
        /// Returns as soon as the worker starts, before any network access finishes;
        /// showIfNoNewVersion decides whether a "no new version" message appears.
        /// </summary>
        internal static void DoCheck(bool showIfNoNewVersion)
        {
            var checkForNewVersion = new CheckForNewVersion();
            var newvd = new NewVersionData {ShowIfNoNewVersion = showIfNoNewVersion};
            checkForNewVersion.backgroundWorkerNewVersion.RunWorkerAsync(newvd);
        }

        /// <summary>
        /// Carries input to the worker and the result back. Only ShowIfNoNewVersion is read from
        /// the argument; the other fields keep their defaults (false or null) unless a strictly
        /// newer version was found.
        /// </summary>
        class NewVersionData
        {
            internal bool NewVersionFound;
            internal string Url;
            internal bool ShowIfNoNewVersion;
            internal Version versionNew;
            internal Version versionCurrent;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Network failures, malformed XML, or a version string that
        /// new Version cannot parse all throw out of here and become e.Error in the completed
        /// handler.
        /// </summary>
        private void backgroundWorkerNewVersion_DoWork(object sender, DoWorkEventArgs e)
        {
            XmlTextReader versionReader = null;
            Version releasedVersion = null;
            string downloadUrl = null;
            string currentElement = null;

            e.Result = null;

            var resultData = new NewVersionData();
            // A missing or wrongly typed argument leaves ShowIfNoNewVersion false, giving a silent
            // check.
            var newvd = e.Argument as NewVersionData;
            if (newvd != null)
            {
                resultData.ShowIfNoNewVersion = newvd.ShowIfNoNewVersion;
            }

            try
            {
                versionReader = new XmlTextReader("https://versions.example/nodupe_version.xml");
                // With the DTD ignored and no resolver set, the reader does not fetch DTDs or
                // external entities referenced by the document.
                versionReader.DtdProcessing = DtdProcessing.Ignore;
                versionReader.XmlResolver = null;
                // Positions the reader on the first nodupe element; anything before it is never
                // examined.
                versionReader.ReadToFollowing("nodupe");
                // Ends once both a version and a non-blank URL are captured, so later copies of
                // either element are not read; reaching the end of the document first leaves the
                // missing value null.
                while (versionReader.Read() && (null == releasedVersion || string.IsNullOrWhiteSpace(downloadUrl)))
                {
                    if (versionReader.NodeType == XmlNodeType.Whitespace)
                        continue;
                    
                    if (versionReader.NodeType == XmlNodeType.Element)
                    {
                        currentElement = versionReader.Name;
                        continue;
                    }

                    if (versionReader.NodeType != XmlNodeType.Text)
                        continue;

                    if (!versionReader.HasValue)
                        continue;

                    if (string.IsNullOrWhiteSpace(currentElement))
                        continue;

                    // Text under any other element is ignored, and a second version element seen
                    // before the URL overwrites the first value.
                    switch (currentElement)
                    {
                        case "version":
                            // Confirmed that it is there and not whitespace
                            releasedVersion = new Version(versionReader.Value);
                            break;
                        case "url":
                            // Confirmed that it is there and not whitespace
                            downloadUrl = versionReader.Value;
                            break;
                    }
                }
            }
            finally
            {
                if (versionReader != null)
                    versionReader.Close();
            }

            // Both values are required; with only one of them the result keeps NewVersionFound
            // false.
            if (releasedVersion != null && downloadUrl != null)
            {
                var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
                if (assemblyVersion.CompareTo(releasedVersion) < 0)
                {
                    resultData.versionNew = releasedVersion;
                    resultData.versionCurrent = assemblyVersion;
                    resultData.NewVersionFound = true;
                    resultData.Url = downloadUrl;
                }
            }

            e.Result = resultData;
        }
       
        /// <summary>
        /// Errors and cancellation return before the settings are touched, so LastVersionCheck
        /// advances only after a worker run that completed normally.
        /// </summary>
        private void backgroundWorkerNewVersion_WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                return;

            if (e.Cancelled)
                return;

            Properties.Settings.Default.LastVersionCheck = DateTime.Now;
            Properties.Settings.Default.Save();

            var resultData = e.Result as NewVersionData;
            if (null == resultData)
                return;

            if (resultData.NewVersionFound && resultData.Url != null) 
            {
                var sb = new System.Text.StringBuilder();
                sb.AppendFormat(
                    "Version {0}.{1}.{2}.{3} has been released, you are currently using version {4}.{5}.{6}.{7}.\n", 
                    resultData.versionNew.Major, resultData.versionNew.Minor, resultData.versionNew.Build, resultData.versionNew.Revision,
                    resultData.versionCurrent.Major, resultData.versionCurrent.Minor, resultData.versionCurrent.Build, resultData.versionCurrent.Revision);
	            sb.Append("Would you like to go to the website to download it?");
            	
                Uri downloadUri;
                // Because of the short-circuit, the URL is validated only after the user answers
                // Yes; a URL that fails TryGetWebUri then opens nothing and shows no further
                // message.
                if (DialogResult.Yes == 
                    MessageBox.Show(null, sb.ToString(), "New version", MessageBoxButtons.YesNo)
                    && TryGetWebUri(resultData.Url, out downloadUri))
                    Process.Start(Shell.Open(downloadUri.AbsoluteUri));
            }
            else
                if (resultData.ShowIfNoNewVersion) {
                    // Also reached when the XML lacked a version or a URL, because NewVersionFound
                    // stays false in that case.
                    MessageBox.Show("No new version detected.");
                }
        }

        private void backgroundWorkerNewVersion_ProgressChanged(object sender, ProgressChangedEventArgs e) 
        {
            // The progress reporting is useless in this case
        }

        // Only web addresses are opened in the browser
        private static bool TryGetWebUri(string url, out Uri uri)
        {
            // Trims the text first, and a null URL gives false; an https address with a leading
            // space passes after trimming, while an ftp or relative address fails the absolute or
            // scheme check.
            return Uri.TryCreate(url == null ? null : url.Trim(), UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
