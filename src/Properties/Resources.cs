/*
 * Reads localized strings from the assembly's embedded NoDupe.Properties.Resources table through
 * one ResourceManager, which is created on first use and then reused.
 */
namespace NoDupe.Properties
{
    /// <summary>
    /// The strings in Resources.resx.
    /// </summary>
    internal static class Resources
    {
        static global::System.Resources.ResourceManager resourceManager;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new global::System.Resources.ResourceManager("NoDupe.Properties.Resources", typeof(Resources).Assembly);
                return resourceManager;
            }
        }

        internal static string General_Error
        {
            // The string is looked up again on each read, in the current UI culture; if the table
            // has no entry by that name, the result is null.
            get { return ResourceManager.GetString("General_Error"); }
        }
    }
}
