/*
 * Holds the user's preferences as public fields and copies them to and from the application's
 * generated Properties.Settings store. Constructing an Options loads the current settings values
 * at once. Callers then change the fields and call Save, which writes every field back and
 * persists the store with one Save call. Load and Save map the same set of settings, so a round
 * trip leaves every value as it was, though several field names differ from their setting names.
 */
using System.IO.IsolatedStorage;

namespace NoDupe
{
    public class Options
    {
        /// <summary>
        /// The comparison routines, stored in ComparisonRoutine.
        /// </summary>
        public enum CompareWith : uint
        {
            /// <summary>
            /// Numbered from zero in declaration order: Classic is 0, BitCompare 1 and Experimental
            /// 2; ComparisonRoutine stores these as a raw uint.
            /// </summary>
            Classic,
            BitCompare,
            Experimental
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these values are replaced by the
        /// stored settings before any caller sees the object.
        /// </summary>
        public bool CreateShortcuts = false;
        public bool CreateLinks = false;
        public bool DeleteEmptyDirectories = false;
        public bool PermanentlyDeleteFiles = false;
        /// <summary>
        /// Stored under the setting named RemoveGroupsWithOneItem, so renaming either side means
        /// editing both Load and Save.
        /// </summary>
        public bool RemoveOrphanedItems = false;
        public bool WarnIfEntireGroupSelected = false;
        /// <summary>
        /// Read from and written to the WarnDeletingFilesNum and WarnDeletingSizeNum settings; no
        /// unit conversion or range check happens here.
        /// </summary>
        public long WarnDeletingFiles = 0;
        public long WarnDeletingSize = 0;
        public bool HideSystemFolders = false;
        public bool HideWindowsFolders = false;
        public bool HideHiddenFolders = false;
        public bool DoNotAskHideSystemFolders = false;
        public bool DoNotAskHideWindowsFolders = false;
        public bool DoNotAskHideHiddenFolders = false;
        public bool CheckForNewVersion = false;
        public bool ShownFreeSoftwareBanner = false;
        public bool ShowNetworkDevices = false;
        public bool DetailedLogging = false;
	    /// <summary>
	    /// Kept as uint so it maps directly onto the setting; cast it to CompareWith to compare,
	    /// and any uint read from settings is kept as it is, including values beyond 2.
	    /// </summary>
	    public uint ComparisonRoutine = 0;
        public bool IsRegistered = false; // default is unregistered
        public string Email = null;
        public string Key = null;
        /// <summary>
        /// Raw longs copied directly from the appExpiry and supportExpiry settings; this class does
        /// not interpret them.
        /// </summary>
        public long AppExpiry = 0;
        public long SupportExpiry = 0;
        public bool ShownTrialSoftwareBanner = false;

        /// <summary>
        /// Each new instance reflects the in-memory settings at that moment, so two instances can
        /// hold different values until one of them saves and the other reloads.
        /// </summary>
        public Options()
        {
            Load();
        }

        /// <summary>
        /// Reads the in-memory settings object without reloading from disk, so any unsaved edits to
        /// these fields are overwritten by the current setting values.
        /// </summary>
        internal void Load()
        {
            PermanentlyDeleteFiles = Properties.Settings.Default.PermanentlyDeleteFiles;
            RemoveOrphanedItems = Properties.Settings.Default.RemoveGroupsWithOneItem;
            WarnIfEntireGroupSelected = Properties.Settings.Default.WarnIfEntireGroupSelected;
            DeleteEmptyDirectories = Properties.Settings.Default.DeleteEmptyDirectories;
            CreateShortcuts = Properties.Settings.Default.CreateShortcuts;
            CreateLinks = Properties.Settings.Default.CreateLinks;
            WarnDeletingFiles = Properties.Settings.Default.WarnDeletingFilesNum;
            WarnDeletingSize = Properties.Settings.Default.WarnDeletingSizeNum;
            HideSystemFolders = Properties.Settings.Default.HideSystemFolders;
            HideWindowsFolders = Properties.Settings.Default.HideWindowsFolders;
            HideHiddenFolders = Properties.Settings.Default.HideHiddenFolders;
            DoNotAskHideSystemFolders = Properties.Settings.Default.DoNotAskHideSystemFolders;
            DoNotAskHideWindowsFolders = Properties.Settings.Default.DoNotAskHideWindowsFolders;
            DoNotAskHideHiddenFolders = Properties.Settings.Default.DoNotAskHideHiddenFolders;
            CheckForNewVersion = Properties.Settings.Default.CheckForNewVersion;
            ShownFreeSoftwareBanner = Properties.Settings.Default.ShownFreeSoftwareBanner;
            ShowNetworkDevices = Properties.Settings.Default.ShowNetworkDevices;
            DetailedLogging = Properties.Settings.Default.DetailedLogging;
            ComparisonRoutine = Properties.Settings.Default.ComparisonRoutine;
            IsRegistered = Properties.Settings.Default.isRegistered;
            Email = Properties.Settings.Default.email;
            Key = Properties.Settings.Default.key;
            AppExpiry = Properties.Settings.Default.appExpiry;
            SupportExpiry = Properties.Settings.Default.supportExpiry;
            ShownTrialSoftwareBanner = Properties.Settings.Default.ShownTrialSoftwareBanner;
        }

        /// <summary>
        /// Assigns every field before the single persist call at the end; from the first assignment
        /// on, other readers of Properties.Settings.Default already see the new values in memory.
        /// </summary>
        internal void Save()
        {
            Properties.Settings.Default.PermanentlyDeleteFiles = PermanentlyDeleteFiles;
            Properties.Settings.Default.RemoveGroupsWithOneItem = RemoveOrphanedItems;
            Properties.Settings.Default.WarnIfEntireGroupSelected = WarnIfEntireGroupSelected;
            Properties.Settings.Default.DeleteEmptyDirectories = DeleteEmptyDirectories;
            Properties.Settings.Default.CreateShortcuts = CreateShortcuts;
            Properties.Settings.Default.CreateLinks = CreateLinks;
            Properties.Settings.Default.WarnDeletingFilesNum = WarnDeletingFiles;
            Properties.Settings.Default.WarnDeletingSizeNum = WarnDeletingSize;
            Properties.Settings.Default.HideSystemFolders = HideSystemFolders;
            Properties.Settings.Default.HideWindowsFolders = HideWindowsFolders;
            Properties.Settings.Default.HideHiddenFolders = HideHiddenFolders;
            Properties.Settings.Default.DoNotAskHideSystemFolders = DoNotAskHideSystemFolders;
            Properties.Settings.Default.DoNotAskHideWindowsFolders = DoNotAskHideWindowsFolders;
            Properties.Settings.Default.DoNotAskHideHiddenFolders = DoNotAskHideHiddenFolders;
            Properties.Settings.Default.CheckForNewVersion = CheckForNewVersion;
            Properties.Settings.Default.ShownFreeSoftwareBanner = ShownFreeSoftwareBanner;
            Properties.Settings.Default.ShowNetworkDevices = ShowNetworkDevices;
            Properties.Settings.Default.DetailedLogging = DetailedLogging;
            Properties.Settings.Default.ComparisonRoutine = ComparisonRoutine;
            Properties.Settings.Default.isRegistered = IsRegistered;
            Properties.Settings.Default.email = Email;
            Properties.Settings.Default.key = Key;
            Properties.Settings.Default.appExpiry = AppExpiry;
            Properties.Settings.Default.supportExpiry = SupportExpiry;
            Properties.Settings.Default.ShownTrialSoftwareBanner = ShownTrialSoftwareBanner;
            Properties.Settings.Default.Save();
        }
    }
}
