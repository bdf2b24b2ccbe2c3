/*
 * Holds the program's per-user options as typed properties over ApplicationSettingsBase. Each
 * property reads or writes one entry through the base indexer, using a string key equal to its own
 * name, and casts the stored object to its declared type. When no value is stored yet, the base
 * class converts the DefaultSettingValue text to that type on the first read. All callers share
 * one synchronized instance from Default, and changes stay in memory until Save is called on it.
 */
namespace NoDupe.Properties
{
    /// <summary>
    /// The user's settings, read and written by Options and the new-version check. Each default
    /// is the value the Options dialog starts its control with.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Built once, when the type is first used. Synchronized makes the base indexer take a
        /// lock, so reads and writes from different threads don't interleave.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Every caller gets this same instance, so a value set through one reference is seen
        /// through all the others in the process.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// User-scoped means each user has a separate stored value that Save can write back. The
        /// default settings provider does not write application-scoped values.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool PermanentlyDeleteFiles
        {
            // The key string must match the property name exactly, because the base class finds
            // the setting's metadata by property name; a mismatch throws
            // SettingsPropertyNotFoundException.
            get { return (bool)this["PermanentlyDeleteFiles"]; }
            // Assigning changes only the in-memory value and raises the base class's
            // SettingChanging and PropertyChanged events; nothing reaches the user's file until
            // Save.
            set { this["PermanentlyDeleteFiles"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool RemoveGroupsWithOneItem
        {
            get { return (bool)this["RemoveGroupsWithOneItem"]; }
            set { this["RemoveGroupsWithOneItem"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool WarnIfEntireGroupSelected
        {
            get { return (bool)this["WarnIfEntireGroupSelected"]; }
            set { this["WarnIfEntireGroupSelected"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool DeleteEmptyDirectories
        {
            get { return (bool)this["DeleteEmptyDirectories"]; }
            set { this["DeleteEmptyDirectories"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool CreateShortcuts
        {
            get { return (bool)this["CreateShortcuts"]; }
            set { this["CreateShortcuts"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool CreateLinks
        {
            get { return (bool)this["CreateLinks"]; }
            set { this["CreateLinks"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("500")]
        public long WarnDeletingFilesNum
        {
            // On the first read with nothing stored, the default text is parsed into a long. The
            // cast is an unbox, so the stored object must be a long and not an int.
            get { return (long)this["WarnDeletingFilesNum"]; }
            set { this["WarnDeletingFilesNum"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("500")]
        public long WarnDeletingSizeNum
        {
            get { return (long)this["WarnDeletingSizeNum"]; }
            set { this["WarnDeletingSizeNum"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool HideSystemFolders
        {
            get { return (bool)this["HideSystemFolders"]; }
            set { this["HideSystemFolders"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool HideWindowsFolders
        {
            get { return (bool)this["HideWindowsFolders"]; }
            set { this["HideWindowsFolders"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool HideHiddenFolders
        {
            get { return (bool)this["HideHiddenFolders"]; }
            set { this["HideHiddenFolders"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool DoNotAskHideSystemFolders
        {
            get { return (bool)this["DoNotAskHideSystemFolders"]; }
            set { this["DoNotAskHideSystemFolders"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool DoNotAskHideWindowsFolders
        {
            get { return (bool)this["DoNotAskHideWindowsFolders"]; }
            set { this["DoNotAskHideWindowsFolders"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool DoNotAskHideHiddenFolders
        {
            get { return (bool)this["DoNotAskHideHiddenFolders"]; }
            set { this["DoNotAskHideHiddenFolders"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool CheckForNewVersion
        {
            get { return (bool)this["CheckForNewVersion"]; }
            set { this["CheckForNewVersion"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool ShownFreeSoftwareBanner
        {
            get { return (bool)this["ShownFreeSoftwareBanner"]; }
            set { this["ShownFreeSoftwareBanner"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool ShowNetworkDevices
        {
            get { return (bool)this["ShowNetworkDevices"]; }
            set { this["ShowNetworkDevices"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool DetailedLogging
        {
            get { return (bool)this["DetailedLogging"]; }
            set { this["DetailedLogging"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("2")]
        public uint ComparisonRoutine
        {
            // Unboxing needs an exact uint: a value stored as any other numeric type throws
            // InvalidCastException here instead of being converted.
            get { return (uint)this["ComparisonRoutine"]; }
            set { this["ComparisonRoutine"] = value; }
        }

        /// <summary>
        /// The key strings for this setting and the next four are lowercase, like their property
        /// names. Renaming only one side breaks the lookup.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool isRegistered
        {
            get { return (bool)this["isRegistered"]; }
            set { this["isRegistered"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string email
        {
            // Casting a null stored object to string gives null rather than throwing, so callers
            // may see null here.
            get { return (string)this["email"]; }
            set { this["email"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string key
        {
            get { return (string)this["key"]; }
            set { this["key"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public long appExpiry
        {
            get { return (long)this["appExpiry"]; }
            set { this["appExpiry"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public long supportExpiry
        {
            get { return (long)this["supportExpiry"]; }
            set { this["supportExpiry"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool ShownTrialSoftwareBanner
        {
            get { return (bool)this["ShownTrialSoftwareBanner"]; }
            set { this["ShownTrialSoftwareBanner"] = value; }
        }

        /// <summary>
        /// The default text is turned into a DateTime by that type's converter. It must stay in a
        /// format the converter parses, or the first read without a saved value fails.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("2000-01-01")]
        public global::System.DateTime LastVersionCheck
        {
            // This is an unbox, so anything other than a DateTime stored under this key throws
            // InvalidCastException.
            get { return (global::System.DateTime)this["LastVersionCheck"]; }
            set { this["LastVersionCheck"] = value; }
        }
    }
}
