/*
 * Holds one search type copied from a TypeElement: its name, its extensions, its music-tag and
 * directory options, its system flags and its file size bounds; ToString returns the name.
 */
using System.Collections.Generic;
using System.Linq;

namespace NoDupe
{
    class SearchType
    {
        internal string Name { get; set; }
        internal List<string> Extensions { get; set; }
        internal bool IgnoreMusicTags { get; set; }
        internal bool MatchDirectories { get; set; }
        internal bool SystemType { get; set; }
        internal bool SystemDefault { get; set; }
        internal long MinimumFileSize { get; set; }
        internal long MaximumFileSize { get; set; }

        public SearchType(TypeElement element)
        {
            Name = element.Name;
            // Extensions is a comma list whose blank or whitespace-only parts are dropped, so
            // "mp3,,flac" yields two entries, while a part such as " flac" keeps its leading
            // space.
            string[] strArray = element.Extensions.Split(',');
            Extensions = new List<string>(strArray.Where(str => !string.IsNullOrWhiteSpace(str)));
            IgnoreMusicTags = element.IgnoreMusicTags;
            MatchDirectories = element.MatchDirectories;
            SystemType = element.SystemType;
            SystemDefault = element.SystemDefault;
            MinimumFileSize = element.MinimumFileSize;
            MaximumFileSize = element.MaximumFileSize;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
