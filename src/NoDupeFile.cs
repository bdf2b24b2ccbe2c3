/*
 * Wraps one file for duplicate detection. It exposes the file's size, timestamps and names, logs
 * file-system errors and turns them into fallback values, and narrows the span of bytes that
 * counts as content. The constructor starts with the whole file as the span. ParseFLAC or ParseMp3
 * may then move StartPos past leading metadata or pull EndPos back before trailing tags,
 * recomputing DataSize. GetHashValue hashes only that span and caches the result, so a parse has
 * to run before the first hash to affect it. The static comparers check streams byte for byte,
 * CompareStreamContents narrows a grid of candidate pairs in place, and Delete removes the file
 * and can leave a shortcut where it stood.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using PriraRexControlLibrary.IO;
using Microsoft.VisualBasic.FileIO;
using Encoding = System.Text.Encoding;
using FileInfo = PriraRexControlLibrary.IO.FileInfo;

namespace NoDupe
{
    internal class NoDupeFile : INoDupeFileDirInterface
    {
        internal NoDupeFile(FileInfo file)
        {
            mFile = file;
            StartPos = 0;
            // EndPos reads Length, which is 0 when the size cannot be queried, so an unreadable
            // file starts with an empty span and DataSize 0.
            EndPos = Length;
            DataSize = EndPos;
        }

        #region Properties

        public long Length
        {
            get
            {
                try
                {
                    return mFile.Length;
                }
                catch (FileNotFoundException e)
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                }
                catch (IOException e)
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                }
                // Missing or unreadable files give 0 instead of throwing. The parsers treat a
                // Length of 0 or less as nothing to read.
                return 0;
            }
        }

        public DateTime LastWriteTime
        {
            get
            {
                try
                {
                    return mFile.LastWriteTime;
                }
                catch (PlatformNotSupportedException e)
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                }
                catch (IOException e)
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                }
                // A zero-tick DateTime marks a time that could not be read, so it sorts before any
                // real timestamp.
                return new DateTime(0);
            }
        }

        public Boolean Exists
        {
            get { return mFile.Exists; }
        }

        public String FullName
        {
            get
            {
                try
                {
                    return mFile.FullName;
                }
                catch (PathTooLongException e)
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                    // On failure the result is a marker word followed by the bare name, not a
                    // usable path.
                    return "PathTooLong " + mFile.Name;
                }
                catch (System.Security.SecurityException e)
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                    return "SecurityException " + mFile.Name;
                }
            }
        }

        public string DirectoryName
        {
            get
            {
                try
                {
                    return mFile.DirectoryName;
                }
                catch (ArgumentNullException e)
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                    // Same fallback scheme as FullName: a marker word plus the bare name, never a
                    // real directory.
                    return "NULL " + mFile.Name;
                }
                catch (System.Security.SecurityException e)
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                    return "SecurityException " + mFile.Name;
                }
            }
        }

        public string DirectoryNameClean
        {
            get
            {
                try
                {
                    // Mirrors DirectoryName but reads the file object's DirectoryNameClean, with
                    // the same marker-plus-name fallbacks.
                    return mFile.DirectoryNameClean;
                }
                catch (ArgumentNullException e)
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                    return "NULL " + mFile.Name;
                }
                catch (System.Security.SecurityException e)
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                    return "SecurityException " + mFile.Name;
                }
            }
        }

        /// <summary>
        /// Number of bytes between StartPos and EndPos. The constructor and both parsers set it
        /// together with them.
        /// </summary>
        internal long DataSize { get; private set; }

        /// <summary>
        /// Exclusive end offset of the content span. ParseMp3 lowers it past trailing tags, and
        /// ParseFLAC leaves it at Length.
        /// </summary>
        internal long EndPos { get; private set; }

        internal FileInfo mFile { get; private set; }

        internal string Extension
        {
            // Computed from the bare name on each read.
            get { return PathHelper.GetExtension(mFile.Name); }
        }

        /// <summary>
        /// Offset of the first content byte. The parsers move it past a leading header, and error
        /// paths reset it to 0.
        /// </summary>
        internal long StartPos { get; private set; }

        #endregion

        /// <summary>
        /// Cached Base64 MD5 of the span. It stays null until GetHashValue succeeds, so a failed
        /// open is retried on the next call.
        /// </summary>
        internal String HashValue;

        /// <summary>
        /// Reloads the file object's state. IO failures are logged and swallowed, so callers go on
        /// with whatever state mFile already had.
        /// </summary>
        private void Refresh()
        {
            try
            {
                mFile.Refresh();
            }
            catch (IOException e)
            {
                Console.WriteLine(e.Message);
                LogError.Log(e, false);
            }
        }

        // The shortcutPath can be the same as FullName - indicating we should only overwrite the original
        // file with a shortcut if the deletion was successful
        public void Delete(bool bDeletePermanently, bool unused, string shortcutpath, out bool cancelled, out string error) // shortcutpath - If non-null, path where a shortcut should be created to point at the new file
        {
            cancelled = false;
            error = null;
            Refresh();
            // A file that is already gone returns with error null and cancelled false, and no
            // shortcut is created.
            if (Exists)
            {
                try
                {
                    // Permanent deletion goes through the file object. Otherwise the Visual Basic
                    // FileSystem helper sends the file to the Recycle Bin and shows only error
                    // dialogs.
                    if (bDeletePermanently)
                    {
                        mFile.Delete();
                    }
                    else
                    {
                        FileSystem.DeleteFile(FullName, UIOption.OnlyErrorDialogs,
                                              RecycleOption.SendToRecycleBin);
                    }
                    // The second refresh confirms removal. If the file still exists without any
                    // exception, a generic error is reported and the shortcut step is skipped.
                    Refresh();
                    if (Exists)
                        error = "Unknown error";
                    else
                    {
                        // The shortcut is made only after the file is confirmed gone, which is
                        // what allows shortcutpath to equal FullName and stand in for the
                        // original.
                        if (shortcutpath != null)
                            CreateFileShortcut(shortcutpath, FullName);
                    }
                }
                catch (PathTooLongException e)
                {
                    error = e.Message;
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                }
                catch (IOException e)
                {
                    error = e.Message;
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                }
                catch (System.Security.SecurityException e)
                {
                    error = e.Message;
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                }
                catch (UnauthorizedAccessException e)
                {
                    error = e.Message;
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                }
                catch (OperationCanceledException e)
                {
                    // Cancelling the recycle-bin operation arrives as OperationCanceledException.
                    // It sets cancelled and leaves error null, while every other caught failure
                    // fills error instead.
                    Console.WriteLine(e.Message);
                    cancelled = true;
                    LogError.Log(e, false);
                }
                catch (Win32Exception e)
                {
                    error = e.Message;
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                }
            }
        }

        //http://flac.sourceforge.net/format.html
        //http://huddle.sourceforge.net/flac.html#id2
        internal void ParseFLAC()
        {
            // Also covers files whose size could not be read, since Length then reports 0.
            if (Length <= 0)
                return;
            FileStream in_stream = null;
            try
            {
                in_stream = mFile.OpenRead();

                // One four-byte buffer holds both the stream marker and each metadata block header
                // in turn.
                var headerBytes = new byte[4];

                if (Length >= 4)
                {
                    in_stream.Read(headerBytes, 0, 4);
                    // Without the ASCII marker at offset 0, nothing is changed and the span stays
                    // the whole file.
                    if (Encoding.ASCII.GetString(headerBytes, 0, 4) == "fLaC")
                    {
                        bool bLastBlockFlag;
                        // Each pass consumes one 4-byte block header and seeks past its body. The
                        // loop ends once the last-block flag, the high bit of the first header
                        // byte, is set.
                        do
                        {
                            //METADATA_BLOCK_HEADER
                            in_stream.Read(headerBytes, 0, 4);
                            bLastBlockFlag = (headerBytes[0] & 0x80) == 0x80;
                            // The block length is a 24-bit big-endian value in header bytes 1 to
                            // 3. For example, bytes 00 01 00 give 256, so the seek skips a
                            // 256-byte body to the next header.
                            int iLength = headerBytes[1] * 256 * 256 + headerBytes[2] * 256 + headerBytes[3];
                            in_stream.Seek(iLength, SeekOrigin.Current);
                        } while (!bLastBlockFlag);
                        in_stream.Read(headerBytes, 0, 2);
                        // After the last metadata block, the next two bytes must be the frame sync
                        // pattern FF F8. Only then is StartPos moved, to the stream position just
                        // after those two bytes.
                        if (headerBytes[0] == 0xFF && headerBytes[1] == 0xF8)
                        {
                            StartPos = in_stream.Position;
                            // EndPos is untouched here, so any trailing bytes stay inside the
                            // span.
                            DataSize = EndPos - StartPos;
                        }

                    }
                }
            }
            catch (IOException e)
            {
                // An IO failure restores the whole-file span, so a half-read header never leaves a
                // shortened span behind.
                StartPos = 0;
                EndPos = Length;
                DataSize = EndPos;
                Console.WriteLine(e.Message);
                LogError.Log(e, false);
            }
            catch (Exception e)  // Unknown error
            {
                Console.WriteLine(e.Message);
                LogError.Log(e, false);
                // Other exceptions are logged and rethrown; the finally block still closes the
                // stream.
                throw;
            }
            finally
            {
                if (in_stream != null)
                    in_stream.Close();
            }
        }

        //http://www.id3.org/id3v1.1
        internal void ParseMp3()
        {
            if (Length <= 0)
                return;
            FileStream in_stream = null;
            try
            {
                in_stream = mFile.OpenRead();

                // Eleven bytes, so the same buffer can also hold "LYRICSBEGIN", the longest marker
                // read below.
                byte[] headerBytes = new byte[11];
                // Read the first 10 bytes of the file
                if (Length >= 10)
                {
                    in_stream.Read(headerBytes, 0, 10);
                    // Check to see if the first 3 bytes say "ID3" which indicates an ID3 tag
                    if (headerBytes[0] == 0x49 && headerBytes[1] == 0x44 && headerBytes[2] == 0x33)
                    {
                        // ID3v2 stores the tag size as four syncsafe bytes of 7 bits each, hence
                        // the multipliers 2^21, 2^14 and 2^7. Bytes 00 00 02 01 give 257, and
                        // adding the 10-byte header puts StartPos at 267.
                        Int64 iHeaderSize = headerBytes[6] * 2097152 + headerBytes[7] * 16384 + headerBytes[8] * 128 +
                                            headerBytes[9];
                        StartPos = iHeaderSize + 10;
                    }
                }
                bool bTagFound;
                bool bDataFound;
                // Trailing tags may be stacked in any order. Each pass checks all three kinds
                // against the current EndPos and repeats while any pass strips something.
                do
                {
                    bTagFound = false;
                    bDataFound = false;
                    //Check for IDV1 tag at the end of the file
                    if (EndPos >= 128)
                    {
                        // An ID3v1 tag is a fixed 128-byte block beginning with "TAG", so finding
                        // one trims exactly 128 bytes.
                        in_stream.Seek(EndPos - 128, SeekOrigin.Begin);
                        in_stream.Read(headerBytes, 0, 3);
                        if (Encoding.ASCII.GetString(headerBytes, 0, 3) == "TAG")
                        {
                            EndPos -= 128;
                            bTagFound = true;
                        }
                    }

                    // Check for Lyrics3 ver 2.0 tag at the end of the file (LYRICSBEGIN...size LYRICS200)
                    if (EndPos > 15)
                    {
                        // Lyrics3 v2 ends with a six-digit ASCII size and then "LYRICS200", 15
                        // bytes in all. The size counts the block from "LYRICSBEGIN" up to that
                        // footer.
                        in_stream.Seek(EndPos - 9, SeekOrigin.Begin);
                        in_stream.Read(headerBytes, 0, 9);
                        if (Encoding.ASCII.GetString(headerBytes, 0, 9) == "LYRICS200")
                        {
                            in_stream.Seek(EndPos - 15, SeekOrigin.Begin);
                            in_stream.Read(headerBytes, 0, 6);
                            int lyrics200_size;
                            try
                            {
                                // A non-numeric size is logged and treated as 0, which the range
                                // check below then rejects.
                                lyrics200_size = Convert.ToInt32(Encoding.ASCII.GetString(headerBytes, 0, 6));
                            }
                            catch (FormatException e)
                            {
                                lyrics200_size = 0;
                                LogError.Log("ParseMP3 " + FullName);
                                LogError.Log("Error whilst parsing LYRICS200 length header " + Encoding.ASCII.GetString(headerBytes, 0, 6));
                                Console.WriteLine(e.Message);
                                LogError.Log(e, false);
                            }

                            // Rejects sizes that are zero or would reach back before StartPos. For
                            // example, EndPos 10000 with size 500 puts the expected "LYRICSBEGIN"
                            // at 9485, which must not be below StartPos.
                            if (lyrics200_size <= 0 || EndPos - 15 - lyrics200_size < StartPos)
                            {
                                LogError.Log("ParseMP3 " + FullName);
                                LogError.Log("Found LYRICS200 header but it does not seem to contain valid data");
                            }
                            else
                            {
                                in_stream.Seek(EndPos - 15 - lyrics200_size, SeekOrigin.Begin);
                                in_stream.Read(headerBytes, 0, 11);
                                if (Encoding.ASCII.GetString(headerBytes, 0, 11) != "LYRICSBEGIN")
                                {
                                    LogError.Log("ParseMP3 " + FullName);
                                    LogError.Log("Expected header LYRICSBEGIN not found when parsing LYRICS200 data");
                                }
                                else
                                {
                                    // Trims the lyrics block plus its 15-byte footer, 515 bytes in
                                    // the example above, and asks for another pass.
                                    EndPos -= lyrics200_size + 15;
                                    bDataFound = true;
                                }
                            }
                        }
                    }

                    // Check for Lyrics3 ver 1.0 tag at the end of the file (5100 - LYRICSBEGIN...LYRICSEND)
                    if (EndPos > 9)
                    {
                        // Lyrics3 v1 ends with "LYRICSEND" and has no size field. So the code
                        // reads the 5100 bytes before the 9-byte footer and searches the first
                        // 5000 of them for "LYRICSBEGIN".
                        in_stream.Seek(EndPos - 9, SeekOrigin.Begin);
                        in_stream.Read(headerBytes, 0, 9);
                        if (Encoding.ASCII.GetString(headerBytes, 0, 9) == "LYRICSEND")
                        {
                            var buffer = new byte[5100];
                            in_stream.Seek(EndPos - 5109, SeekOrigin.Begin);
                            in_stream.Read(buffer, 0, 5100);
                            string s = Encoding.ASCII.GetString(buffer, 0, 5000);
                            int iPos = s.IndexOf("LYRICSBEGIN", StringComparison.Ordinal);
                            if (iPos >= 0)
                            {
                                // iPos is the marker's offset within the 5109 bytes that end at
                                // EndPos, so subtracting 5109 - iPos lands EndPos on the marker.
                                // For example, iPos 4000 trims 1109 bytes.
                                EndPos -= 5109 - iPos;
                                bDataFound = true;
                            }
                            else
                            {
                                LogError.Log("ParseMP3 " + FullName);
                                LogError.Log("Expected header LYRICSBEGIN not found when parsing LYRICSEND tag");
                            }
                        }
                    }
                } while (bTagFound || bDataFound);

                // Set only once no pass finds anything more to strip.
                DataSize = EndPos - StartPos;
            }
            catch (IOException e)
            {
                // IO or format failures reset to the whole-file span, discarding any partial
                // StartPos or EndPos changes.
                StartPos = 0;
                EndPos = Length;
                DataSize = EndPos;
                Console.WriteLine(e.Message);
                LogError.Log(e, false);
            }
            catch (FormatException e)
            {
                StartPos = 0;
                EndPos = Length;
                DataSize = EndPos;
                Console.WriteLine(e.Message);
                LogError.Log(e, false);
            }
            catch (Exception e)  // Unknown error
            {
                Console.WriteLine(e.Message);
                LogError.Log(e, false);
                // Unexpected exceptions are logged and rethrown without resetting the span.
                throw;
            }
            finally
            {
                if (in_stream != null)
                    in_stream.Close();
            }
        }

        internal static void CreateFileShortcut(string shortcutPath, string destinationPath, bool isDirectory = false)
        {
            // Passes isDirectory through so the same helper can make shortcuts to folders.
            NativeMethods.CreateShortcut(shortcutPath, destinationPath, isDirectory);
        }

        internal static bool AreStreamContentsEqual(Stream stream1, Stream stream2, long maxBytes,
                                                    BackgroundWorker worker, CancelEventArgs e)
        {
            // Compares up to maxBytes from each stream's current position in 4096-byte chunks,
            // checking for cancellation before each chunk.
            var buffer1 = new byte[4096];
            var buffer2 = new byte[4096];
            long bytesToCompare = maxBytes;
            while (bytesToCompare > 0)
            {
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    // Cancellation sets e.Cancel and reports unequal, so callers must check
                    // e.Cancel to tell it apart from a real difference.
                    return false;
                }
                int i1;
                int i2;
                if (bytesToCompare > 4096)
                {
                    i1 = stream1.Read(buffer1, 0, 4096);
                    i2 = stream2.Read(buffer2, 0, 4096);
                }
                else
                {
                    i1 = stream1.Read(buffer1, 0, (int) bytesToCompare);
                    i2 = stream2.Read(buffer2, 0, (int) bytesToCompare);
                }

                // A short read on only one stream counts as a difference, even if the bytes read
                // so far agree.
                if (i1 != i2)
                    return false; // Different amount of data read
                // Both streams ending together before maxBytes is reached counts as equal.
                if (i1 == 0)
                    return true; // EOF
                bytesToCompare -= i1;
                // Now compare the data
                if (maxBytes < 524288)
                {
                    // Below 524288 bytes the chunk is compared as 8-byte words. Ceiling covers a
                    // final partial word: 4090 bytes read gives 512 words, which still fits the
                    // 4096-byte buffers.
                    int longbuffercount = (int) Math.Ceiling(i1/8.0);
                    for (int i = 0; i < longbuffercount; i++)
                    {
                        if (BitConverter.ToInt64(buffer1, i*8) != BitConverter.ToInt64(buffer2, i*8))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // Larger comparisons hand the full buffer length to the native comparer, where
                    // any nonzero result means the contents differ.
                    if (NativeMethods.CompareMemory(buffer1, buffer2, buffer1.Length) != 0) // differnce
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// matchingFiles is a square grid in which row i, column j true means files i and j are
        /// still candidate duplicates. The method narrows it in place by reading each row's stream
        /// against every still-matching later stream. It returns true if any row kept a match, and
        /// false on cancellation.
        /// </summary>
        internal static bool CompareStreamContents(BitArray[] matchingFiles, PartialFileStream[] fileStreamArray,
                                                   long maxBytes, BackgroundWorker worker, CancelEventArgs e)
        {
            byte[][] bufferarray = null;
            bool bMatch = false;
            int bufferlength = 0;
            try
            {
                bufferlength = 4096;
                // There is one buffer per file: 4 MiB each for 25 or fewer files and 4096 bytes
                // otherwise, which keeps the small-group case at about 100 MiB at most.
                if (matchingFiles.Length <= 25)
                    bufferlength *= 1024;
                bufferarray = new byte[matchingFiles.Length][];
                int bufferIndex;

                for (bufferIndex = 0; bufferIndex < bufferarray.Length; bufferIndex++)
                {
                    bufferarray[bufferIndex] = new byte[bufferlength];
                }
                // Holds the byte count last read into each file's buffer.
                int[] pareads = new int[bufferarray.Length];

                // The last row is not visited, since it has no later columns to compare against.
                for (int i = 0; i < matchingFiles.Length - 1; i++)
                {
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return false;
                    }
                    // Skips rows already emptied by mismatches or by being folded into an earlier
                    // row's match group.
                    if (matchingFiles[i].Cast<bool>().Contains(true)) // if there are any true values in the current row of the array
                    {
                        if (fileStreamArray[i] == null) // Error opening file
                        {
                            // A file that failed to open leaves every pairing: its own row is
                            // cleared, and its column is cleared in all other rows.
                            matchingFiles[i].SetAll(false);
                            for (int j2 = 0; j2 < matchingFiles.Length; j2++)
                            {
                                if (j2 != i)
                                {
                                    matchingFiles[j2][i] = false;
                                }
                            }
                        }
                        else
                        {
                            // Row i's stream is read from its current position up to
                            // ReadTillPosition, the end of the span that was handed in.
                            long iRemaining = fileStreamArray[i].ReadTillPosition - fileStreamArray[i].Position;
                            long iReadInRow = 0;
                            while (iRemaining > 0)
                            {
                                if (worker.CancellationPending)
                                {
                                    e.Cancel = true;
                                    return false;
                                }
                                // Stops reading early once every candidate in this row has been
                                // ruled out.
                                if (!matchingFiles[i].Cast<bool>().Contains(true))
                                    // if there are no true values in the current row of the array
                                    break;
                                if (iRemaining > bufferlength)
                                {
                                    pareads[i] = fileStreamArray[i].Read(bufferarray[i], 0, bufferlength);
                                    iRemaining -= bufferlength;
                                }
                                else
                                {
                                    pareads[i] = fileStreamArray[i].Read(bufferarray[i], 0, (int) iRemaining);
                                    iRemaining = 0;
                                }


                                // Each still-matching later file reads its next chunk alongside
                                // file i and is compared against it.
                                for (int j = i + 1; j < matchingFiles[i].Length; j++)
                                {
                                    if (worker.CancellationPending)
                                    {
                                        e.Cancel = true;
                                        return false;
                                    }
                                    if (matchingFiles[i][j])
                                    {
                                        if (fileStreamArray[j] == null) // Error opening file
                                        {
                                            matchingFiles[i][j] = false;
                                        }
                                        else
                                        {
                                            pareads[j] = fileStreamArray[j].Read(bufferarray[j], 0, bufferlength);

                                            bool bRes = true;
                                            // A zero read on either side or unequal counts ends
                                            // the pairing without comparing bytes.
                                            if (pareads[i] == 0 || pareads[j] == 0 || pareads[i] != pareads[j])
                                                // errored out, not as much read, or something else wrong
                                                bRes = false;
                                            else
                                            {
                                                // Same split as AreStreamContentsEqual: 8-byte words
                                                // when maxBytes is below 524288, and the native
                                                // comparer above that.
                                                if (maxBytes < 524288)
                                                {
                                                    var longbuffercount = (int) Math.Ceiling(pareads[i]/8.0);
                                                    for (int k = 0; bRes && k < longbuffercount; k++)
                                                    {
                                                        if (worker.CancellationPending)
                                                        {
                                                            e.Cancel = true;
                                                            return false;
                                                        }
                                                        if (
                                                            BitConverter.ToInt64(bufferarray[i], k*8) !=
                                                            BitConverter.ToInt64(bufferarray[j], k*8))
                                                        {
                                                            bRes = false;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (
                                                        NativeMethods.CompareMemory(bufferarray[i], bufferarray[j],
                                                                                    bufferarray[i].Length) != 0)
                                                    // differnce
                                                    {
                                                        bRes = false;
                                                    }
                                                }
                                            }
                                            if (!bRes)
                                            {
                                                // Both directions of the pair are cleared, so the
                                                // grid stays symmetric for later rows.
                                                matchingFiles[i][j] = false;
                                                matchingFiles[j][i] = false;
                                                // On a mismatch, j's stream is moved back to where
                                                // it stood when row i began: what i read in this row
                                                // before this chunk, plus what j just read. Later
                                                // rows therefore read j again from its start.
                                                fileStreamArray[j].Seek(-(iReadInRow + pareads[j]), SeekOrigin.Current);
                                            }
                                        }
                                    }
                                }
                                // Counts how far file i has advanced in this row, which sets the
                                // rewind distance for a later mismatch.
                                iReadInRow += pareads[i];
                            }

                            if (worker.CancellationPending)
                            {
                                e.Cancel = true;
                                return false;
                            }
                            // Stuff to tidy up and finishloop
                            NoDupeMainDlg.DisplayBitArray(matchingFiles);
                            // If file i still matches anything, the files left in its row form one
                            // duplicate group led by i. Each member's row is cleared, and its
                            // column is cleared in every other row, so later rows neither revisit
                            // it nor pair it elsewhere.
                            if (matchingFiles[i].Cast<bool>().Contains(true))
                            {
                                bMatch = true;
                                for (int j = i + 1; j < matchingFiles[i].Length; j++)
                                {
                                    if (matchingFiles[i][j])
                                    {
                                        if (i != j) //SetAll overwrites our matching file flag
                                            matchingFiles[j].SetAll(false);
                                        for (int k = 0; k < matchingFiles.Length; k++)
                                        {
                                            if (worker.CancellationPending)
                                            {
                                                e.Cancel = true;
                                                return false;
                                            }
                                            if (k != i)
                                                matchingFiles[k][j] = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The final grid is passed to the dialog's display routine before returning.
                NoDupeMainDlg.DisplayBitArray(matchingFiles);
            }
            catch (OutOfMemoryException e1)
            {
                // Out-of-memory errors are logged with the attempted buffer count and size and
                // shown to the user. The method then returns bMatch, which is false when
                // allocation itself failed.
                LogError.Log(string.Format("Out of memory in CompareStreamContents, trying to allocate {0} instances of {1} bytes.", matchingFiles.Length, bufferlength));
                Console.WriteLine(e1.Message);
                LogError.Log(e1, false);
                MessageBox.Show(Properties.Resources.General_Error);

            }
            // Buffers are dropped from the jagged array before a normal or out-of-memory return;
            // the cancellation returns above leave before this point.
            if (bufferarray != null)
            {
                for (int blI = 0; blI < bufferarray.Length; blI++)
                    bufferarray[blI] = null;
            }
            return bMatch;
        }

        public string GetHashValue()
        {
            // Hashes only the StartPos to EndPos span through PartialFileStream with MD5. The
            // digest is stored as Base64, 24 characters for the 16-byte result.
            if (HashValue == null) // Don't bother with if it's already calculated
            {
                PartialFileStream in_stream = null;
                try
                {
                    in_stream = new PartialFileStream(FullName, StartPos, EndPos);

                    // A null inner stream means the open failed. HashValue then stays null and
                    // null is returned, so callers must allow for a missing hash.
                    if (in_stream.Stream != null) // Attempt to open file was successful
                    {
                        using (MD5 md5 = MD5.Create())
                        {
                            HashValue = Convert.ToBase64String(md5.ComputeHash(in_stream.Stream));
                        }
                    }
                }
                catch (UnauthorizedAccessException e)
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                }
                catch (DirectoryNotFoundException e)
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                }
                catch (IOException e)
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                }
                catch (SystemException e) // Out of Memory or Invalid Hash algorithm
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                    throw;
                }
                catch (Exception e)  // Unknown error
                {
                    Console.WriteLine(e.Message);
                    LogError.Log(e, false);
                    throw;
                }
                finally
                {
                    // Closing happens on every path, including the rethrown ones.
                    if (in_stream != null)
                        in_stream.Close();
                }
            }
            return HashValue;
        }
    }
}
