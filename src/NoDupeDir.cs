/*
 * Represents one directory in a duplicate search. It collects the matching files directly inside
 * it into a flat list and into buckets keyed by each file's DataSize, totals their lengths and
 * data sizes, and deletes either the directory itself or its collected files.
 * EnumerateFilesInDirectory fills AllFiles and AllFilesBySize, and Length, DataSize and
 * TotalFileCount read them afterwards. Through INoDupeFileDirInterface, the list view's context
 * menu reads FullName the same way for files and directories. Errors are logged through LogError;
 * in Delete they are also handed back as a message instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ComponentModel;
using PriraRexControlLibrary;
using PriraRexControlLibrary.IO;
using DirectoryInfo = PriraRexControlLibrary.IO.DirectoryInfo;
using FileInfo = PriraRexControlLibrary.IO.FileInfo;

namespace NoDupe
{
	class NoDupeDir : INoDupeFileDirInterface
	{
		internal DirectoryInfo DiDir { get; private set; }
        /// <summary>
        /// Stays null until the first matching file is added, so every reader checks for null.
        /// </summary>
        internal List<NoDupeFile> AllFiles { get; private set; }
        /// <summary>
        /// Holds the same NoDupeFile objects as AllFiles, each listed under its DataSize; a size
        /// with one file has a one-element list.
        /// </summary>
        internal Dictionary<long, List<NoDupeFile>> AllFilesBySize { get; private set; }

        /// <summary>
        /// Cached sum of file data sizes; zero means not yet computed.
        /// </summary>
        long _dataSize = 0;
		internal NoDupeDir(DirectoryInfo dir)
		{
			this.DiDir = dir;
		}
	    /// <summary>
	    /// Copies the lists of another NoDupeDir but not the NoDupeFile objects. The new AllFiles
	    /// holds the same file references, and the new dictionary maps each size to the very same
	    /// list object as the source, so adding to a bucket through either one changes both. A null
	    /// source leaves every property null.
	    /// </summary>
	    internal NoDupeDir(NoDupeDir dir)
	    {
	        if (dir != null)
	        {
	            //don't clone the files within the directory
                this.DiDir = dir.DiDir;

                if(dir.AllFiles != null)
                    this.AllFiles = new List<NoDupeFile>();

	            if(dir.AllFiles != null)
                foreach(NoDupeFile file in dir.AllFiles)
                    this.AllFiles.Add(file);
	            
                //don't clone the files within the directory
                if (dir.AllFiles != null && dir.AllFilesBySize != null)
                    this.AllFilesBySize = new Dictionary<long, List<NoDupeFile>>();

                // The dictionary is rebuilt only when the source also has AllFiles; a source with
                // buckets but no file list yields none.
                if(dir.AllFiles != null && dir.AllFilesBySize != null)
                foreach (var row in dir.AllFilesBySize)
                    this.AllFilesBySize[row.Key] = row.Value;
	        }
	    }

		long _length = 0;
		public long Length
		{
			get
			{
				// A positive total is cached and returned on later calls without summing again; a
				// zero total, as for a directory with no files, is summed anew on each call.
				if (_length > 0)
					return _length;

				_length = 0;
				if (AllFiles != null)
					foreach (NoDupeFile file in AllFiles)
					{
						try
						{
							_length += file.Length;
						}
						catch (Exception ex)
						{
							Console.WriteLine(ex.Message);
							LogError.Log(ex);
							// On a failing file the partial sum is dropped before the exception is
							// rethrown, so the next call starts from zero.
							_length = 0;
							throw;
						}
					}

				return _length;
			}
		}

        public DateTime LastWriteTime { get { return DiDir.LastWriteTime; } }

		public bool Exists { get { return DiDir.Exists; } }

		public string FullName { get { return DiDir.FullName; } }

        /// <summary>
        /// Returns the directory's own full path, not its parent's.
        /// </summary>
        public string DirectoryName { get { return DiDir.FullName; } }

		/// <summary>
		/// Deletes the directory only when it has no subdirectories. When it has some and
		/// bDeleteEmptyDirsOnly is false, it deletes each collected file instead. With
		/// bDeleteEmptyDirsOnly set, a directory that still holds files or subdirectories is left
		/// alone and no error is reported. A directory missing from disk leaves cancelled false and
		/// error null.
		/// </summary>
		public void Delete(bool bDeletePermanently, bool bDeleteEmptyDirsOnly, string shortcutPath, out bool cancelled, out string error)
		{
			cancelled = false;
			error = null;

			// Refresh makes Exists reflect the disk now rather than state cached from an earlier
			// query.
			DiDir.Refresh();
			if (DiDir.Exists)
			{
				try
                {
                    if (!DiDir.GetDirectories().Any())
					{
						try
						{
							// Reached only for a directory with no subdirectories: it is removed
							// when empty-only mode is off or when it has no files.
							if (!bDeleteEmptyDirsOnly || !DiDir.GetFiles().Any())
                                try
                                {
                                    // Deletes the directory and its files, either permanently or
                                    // into the Recycle Bin; only error dialogs are shown to the
                                    // user.
                                    if (bDeletePermanently)
                                        Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(DiDir.FullName, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.DeletePermanently);
                                    else
                                        Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(DiDir.FullName, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);

                                    // Checks the disk again after the call: a directory that still
                                    // exists is reported as "Unknown error", and a removed one
                                    // gets a shortcut to its old path at shortcutPath when a path
                                    // is given.
                                    DiDir.Refresh();
                                    if (DiDir.Exists)
                                        error = "Unknown error";
                                    else if (shortcutPath != null)
                                        NoDupeFile.CreateFileShortcut(shortcutPath, DiDir.FullName, true);
                                }
                                catch (ArgumentNullException ex)
                                {
                                    error = ex.Message;
                                    Console.WriteLine(ex.Message);
                                    LogError.Log(ex);
                                }
                                catch (ArgumentException ex)
                                {
                                    error = ex.Message;
                                    Console.WriteLine(ex.Message);
                                    LogError.Log(ex);
                                }
                                catch (DirectoryNotFoundException ex)
                                {
                                    error = ex.Message;
                                    Console.WriteLine(ex.Message);
                                    LogError.Log(ex);
                                }
                                catch (NotSupportedException ex)
                                {
                                    error = ex.Message;
                                    Console.WriteLine(ex.Message);
                                    LogError.Log(ex);
                                }
                                catch (PathTooLongException ex)
                                {
                                    error = ex.Message;
                                    Console.WriteLine(ex.Message);
                                    LogError.Log(ex);
                                }
                                catch (IOException ex)
                                {
                                    error = ex.Message;
                                    Console.WriteLine(ex.Message);
                                    LogError.Log(ex);
                                }
                                catch (System.Security.SecurityException ex)
                                {
                                    error = ex.Message;
                                    Console.WriteLine(ex.Message);
                                    LogError.Log(ex);
                                }
                                catch (UnauthorizedAccessException ex)
                                {
                                    error = ex.Message;
                                    Console.WriteLine(ex.Message);
                                    LogError.Log(ex);
                                }
                                catch (OperationCanceledException ex)
                                {
                                    // The Visual Basic file API raises this when the user cancels
                                    // in its dialog; it is reported through cancelled, and error
                                    // stays null.
                                    Console.WriteLine(ex.Message);
                                    cancelled = true;
                                    LogError.Log(ex);
                                }
                                catch (Exception ex)
                                {
                                    error = ex.Message;
                                    Console.WriteLine(ex.Message);
                                    LogError.Log(ex);
                                }
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            // These outer handlers catch failures of the GetFiles check and write
                            // a second log line naming the directory.
                            error = ex.Message;
                            Console.WriteLine(ex.Message);
                            LogError.Log(ex);
                            LogError.Log("unath data for above error is: " + DiDir.FullName);
                        }
                        catch (ArgumentNullException ex)
                        {
                            error = ex.Message;
                            Console.WriteLine(ex.Message);
                            LogError.Log(ex);
                            LogError.Log("argnull data for above error is: " + DiDir.FullName);
                        }
                        catch (ArgumentOutOfRangeException ex)
                        {
                            error = ex.Message;
                            Console.WriteLine(ex.Message);
                            LogError.Log(ex);
                            LogError.Log("aoor data for above error is: " + DiDir.FullName);
                        }
                        catch (System.Security.SecurityException ex)
                        {
                            error = ex.Message;
                            Console.WriteLine(ex.Message);
                            LogError.Log(ex);
                            LogError.Log("se data for above error is: " + DiDir.FullName);
                        }
                        catch (DirectoryNotFoundException ex)
                        {
                            error = ex.Message;
                            Console.WriteLine(ex.Message);
                            LogError.Log(ex);
                            LogError.Log("dnf data for above error is: " + DiDir.FullName);
                        }
                        catch (Exception ex)
                        {
                            error = ex.Message;
                            Console.WriteLine(ex.Message);
                            LogError.Log(ex);
                            LogError.Log("ex data for above error is: " + DiDir.FullName);
                        }
                    }
                    else if (!bDeleteEmptyDirsOnly)
                    {
                        // A directory with subdirectories is never removed itself; each collected
                        // file is deleted on its own, with a shortcut path made by
                        // PathHelper.Combine from shortcutPath and the file name.
                        if (this.AllFiles != null)
                        foreach (NoDupeFile file in this.AllFiles)
                        {
                            // Each file.Delete overwrites cancelled and error, so after the first
                            // cancel or error the remaining files are skipped and those values
                            // reach the caller.
                            if (!cancelled && error == null)
                                if (file != null)
                                {
                                    string fileShortcutPath = null;
                                    if (shortcutPath != null)
                                        fileShortcutPath = PathHelper.Combine(shortcutPath, file.mFile.Name);

                                    file.Delete(bDeletePermanently, false, fileShortcutPath, out cancelled, out error);
                                }
                        }
                    }
                }
                catch (DirectoryNotFoundException ex)
                {
                    // Catches failures of the subdirectory check and of the per-file loop, logging
                    // the directory path as a second line.
                    error = ex.Message;
                    Console.WriteLine(ex.Message);
                    LogError.Log(ex);
                    LogError.Log("dnf data for above error is: " + DiDir.FullName);
                }
                catch (UnauthorizedAccessException ex)
                {
                    error = ex.Message;
                    Console.WriteLine(ex.Message);
                    LogError.Log(ex);
                    LogError.Log("unauth data for above error is: " + DiDir.FullName);
                }
                catch (PathTooLongException ex)
                {
                    error = ex.Message;
                    Console.WriteLine(ex.Message);
                    LogError.Log(ex);
                    LogError.Log("ex data for above error is: " + DiDir.FullName);
                }
                catch (IOException ex)
                {
                    error = ex.Message;
                    Console.WriteLine(ex.Message);
                    LogError.Log(ex);
                    LogError.Log("io data for above error is: " + DiDir.FullName);
                }
                catch (System.Security.SecurityException ex)
                {
                    error = ex.Message;
                    Console.WriteLine(ex.Message);
                    LogError.Log(ex);
                    LogError.Log("sec data for above error is: " + DiDir.FullName);
                }
                catch (ArgumentNullException ex)
                {
                    error = ex.Message;
                    Console.WriteLine(ex.Message);
                    LogError.Log(ex);
                    LogError.Log("null data for above error is: " + DiDir.FullName);
                }
                catch (ArgumentException ex)
                {
                    error = ex.Message;
                    Console.WriteLine(ex.Message);
                    LogError.Log(ex);
                    LogError.Log("arg data for above error is: " + DiDir.FullName);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    Console.WriteLine(ex.Message);
                    LogError.Log(ex);
                    LogError.Log("ex data for above error is: " + DiDir.FullName);
                }
			}
		}

		/// <summary>
		/// Scans only the files directly in DiDir and keeps those within activeConfig's size range
		/// and the extension set. Each kept file is appended as a NoDupeFile to AllFiles and to its
		/// size bucket. Nothing happens unless both worker and e are given. currentFileCount counts
		/// files found before this call and is used only for the unregistered limit. The exception
		/// types caught at the end are logged; any other propagates.
		/// </summary>
		internal void EnumerateFilesInDirectory(SearchType activeConfig , HashSet<string> extensions, bool bParseMP3, bool bDetailedLogging, long currentFileCount,
			BackgroundWorker worker, DoWorkEventArgs e)
		{
			if (e != null)
				if (worker != null)
				{
					bool somethingWasFound = false;

					try
					{
						// Sizes in the configuration are in kilobytes, so a MinimumFileSize of 4
						// becomes 4096 bytes.
						long iMinimumFileSize = activeConfig.MinimumFileSize * 1024;
						long iMaximumFileSize = activeConfig.MaximumFileSize * 1024;

						// Zero or negative limits mean no limit: the minimum becomes 0 and the
						// maximum Int64.MaxValue, so a configured maximum of 0 accepts files of
						// any size.
						if (iMinimumFileSize <= 0)
							iMinimumFileSize = 0;

						if (iMaximumFileSize <= 0)
							iMaximumFileSize = Int64.MaxValue;

						if (extensions.Count > 0)
							LogError.Log("searching for all files with length >= " + iMinimumFileSize + " && length <= " + iMaximumFileSize +
								" and extension in (" + string.Join(",", extensions.ToArray()) + ")");
						else
							LogError.Log("No extensions specified, searching for all files with length >= " + iMinimumFileSize + " && length <= " + iMaximumFileSize);

						// Both bounds are inclusive: with bounds 4096 and 8192, a 4096-byte file
						// passes and an 8193-byte file does not.
						bool isMatch(FileInfo file)
						{
                            return file.Exists && file.Length >= iMinimumFileSize && file.Length <= iMaximumFileSize;
						}

                        // Where evaluates isMatch lazily as the loop advances, so the cancel and
                        // limit checks run between files.
                        foreach (FileInfo file in this.DiDir.GetFiles("*", SearchOption.TopDirectoryOnly).Where(isMatch))
						{
							// If the user has clicked the cancel button in the progress dialog box,
							// the BackgroundWorker.CancellationPending property will be set to true.
							// Stop what you are doing and exit if this is the case.
							if (worker.CancellationPending)
							{
								// The files collected so far stay in AllFiles and AllFilesBySize.
								e.Cancel = true;
								return;
							}

							// When the program is not registered, scanning stops once earlier
							// files plus those held here reach TrialFileCount; e.Cancel is not set
							// in this case.
							if (!NoDupeMainDlg._options.IsRegistered && currentFileCount + (AllFiles != null ? AllFiles.Count : 0) >= NoDupeMainDlg.TrialFileCount)
							{
								return;
							}

							string extension = PathHelper.GetExtension(file.Name);

							// A file without an extension is always kept, and so is every file
							// when the set is empty; otherwise the extension from
							// PathHelper.GetExtension, dot included, must be in the set.
							if (extension == null ||
								extensions.Count <= 0 ||
								extensions.Contains(extension))
							{
								somethingWasFound = true;
								NoDupeFile nodupfile = new NoDupeFile(file);

                                if (bParseMP3 && extension != null)
                                {
                                    // Tag parsing is chosen by the lowercased extension, so ".MP3"
                                    // and ".mp3" both go to ParseMp3; other extensions are added
                                    // unparsed.
                                    switch (extension.ToLower())
                                    {
                                        case ".mp3":
                                            nodupfile.ParseMp3();
                                            break;

                                        case ".flac":
                                            //Parse FLAC file tags
                                            nodupfile.ParseFLAC();
                                            break;
                                    }
                                }

                                if(AllFiles == null)
                                    AllFiles = new List<NoDupeFile>();
								AllFiles.Add(nodupfile);

                                List<NoDupeFile> listNoDupFile;
                                if (AllFilesBySize == null)
                                    AllFilesBySize = new Dictionary<long, List<NoDupeFile>>();

                                // Creates the bucket for this DataSize on first use, so each added
                                // file lands in exactly one list.
                                if (!AllFilesBySize.TryGetValue(nodupfile.DataSize, out listNoDupFile))
                                {
                                    listNoDupFile = new List<NoDupeFile>();
                                    AllFilesBySize[nodupfile.DataSize] = listNoDupFile;
                                }
                                listNoDupFile.Add(nodupfile);

								if (bDetailedLogging)
									LogError.Log("Found \"" + nodupfile.FullName + "\" (Length " + nodupfile.Length + ", DataSize " + nodupfile.DataSize + ")");
							}
						}

						if (!somethingWasFound)
						{
							if (bDetailedLogging)
								LogError.Log("No files found in \"" + DiDir.FullName + "\"");
						}
					}
					catch (UnauthorizedAccessException ex)
					{
						Console.WriteLine(ex.Message);
						LogError.Log(ex);
					}
					catch (ArgumentNullException ex)
					{
						Console.WriteLine(ex.Message);
						LogError.Log(ex);
					}
					catch (ArgumentOutOfRangeException ex)
					{
						Console.WriteLine(ex.Message);
						LogError.Log(ex);
					}
					catch (System.Security.SecurityException ex)
					{
						Console.WriteLine(ex.Message);
						LogError.Log(ex);
					}
					catch (DirectoryNotFoundException ex)
					{
						Console.WriteLine(ex.Message);
						LogError.Log(ex);
					}
				}
		}

        /// <summary>
        /// Same caching as Length, but summing each file's DataSize; a failing file clears the
        /// partial sum and the exception is rethrown.
        /// </summary>
        internal long DataSize()
        {
            if (_dataSize > 0)
                return _dataSize;

            _dataSize = 0;

            if (AllFiles != null)
                foreach (NoDupeFile file in AllFiles)
                {
                    try
                    {
                        _dataSize += file.DataSize;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        LogError.Log(ex);
                        _dataSize = 0;
                        throw;
                    }
                }

            return _dataSize;
        }

		internal long TotalFileCount()
		{
			return AllFiles != null ? AllFiles.Count : 0;
		}
	}
}
