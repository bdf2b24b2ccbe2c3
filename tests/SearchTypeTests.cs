using System;
using System.Configuration;
using System.Linq;
using Xunit;

namespace NoDupe.Tests
{
    public class SearchTypeTests
    {
        static TypeElement SavedType(string name)
        {
            // Opening the configuration each time reads what was last saved, not state held by the
            // window.
            var section = (SearchTypesConfigSection)ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).GetSection("SearchTypes");
            return section.Types.Cast<TypeElement>().FirstOrDefault(type => type.Name == name);
        }

        [Fact]
        public void NewTypeIsSavedEditedAndDeleted()
        {
            // A fresh name keeps this type from clashing with one left over from another run.
            string name = "Text " + Guid.NewGuid().ToString("N");
            using (var dlg = new NoDupeMainDlg(new string[0]))
            {
                dlg.textBoxExtensions.Text = "txt,log";
                dlg.textBoxMinimumSize.Text = "2";
                dlg.AddSearchType(name);

                Assert.Equal(name, dlg.comboBoxSearchTypes.Text);
                Assert.True(dlg.buttonSaveType.Enabled);
                Assert.Equal("txt,log", SavedType(name).Extensions);
                Assert.Equal(2, SavedType(name).MinimumFileSize);

                dlg.textBoxExtensions.Text = "csv";
                dlg.checkBoxIgnoreMusicTags.Checked = true;
                dlg.buttonSaveType_Click(null, EventArgs.Empty);
                Assert.Equal("csv", SavedType(name).Extensions);
                Assert.True(SavedType(name).IgnoreMusicTags);

                dlg.buttonDeleteType_Click(null, EventArgs.Empty);
                Assert.Null(SavedType(name));
                // Deleting the shown type falls back to All Files.
                Assert.Equal("All Files", dlg.comboBoxSearchTypes.Text);
            }
        }

        [Fact]
        public void BuiltInTypeIsNeitherSavedNorDeleted()
        {
            using (var dlg = new NoDupeMainDlg(new string[0]))
            {
                dlg.comboBoxSearchTypes.Text = "Music";
                Assert.False(dlg.buttonDeleteType.Enabled);
                // Music is built in, so neither saving nor deleting may change its stored
                // extensions.
                dlg.textBoxExtensions.Text = "xyz";
                dlg.buttonSaveType_Click(null, EventArgs.Empty);
                dlg.buttonDeleteType_Click(null, EventArgs.Empty);
                Assert.Equal("mp3,flac,wav,wma,ogg,m4a", SavedType("Music").Extensions);
            }
        }
    }
}
