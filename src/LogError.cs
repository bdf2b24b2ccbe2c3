/*
 * Writes timestamped lines to a log file under the local application data folder, opening and
 * closing the file on each write and echoing plain messages to the console. Init must run first to
 * set the file path, and View opens that file through the shell.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using PriraRexControlLibrary.IO;

namespace NoDupe
{
	public class LogError
	{
		static string _logFileName;

		internal static void Init()
		{
			// Only the first call builds the path; later calls keep it.
			if (_logFileName == null)
			{
				// Builds LocalApplicationData\Company\Product, with spaces in the company name
				// turned into underscores, so a company name "A B" gives the folder "A_B".
				var path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar +
					Application.CompanyName.Replace(' ', '_') + Path.DirectorySeparatorChar +
					Application.ProductName;

				// Creates every missing folder on the path and does nothing if the folder already
				// exists.
				System.IO.Directory.CreateDirectory(path);
				_logFileName = path + Path.DirectorySeparatorChar + @"LogFile.txt";
			}
		}

		/// <summary>
		/// Opens and closes the file on every call. It appends unless clearFile is true, which
		/// starts the file over. A file that can't be written is told of on the console.
		/// </summary>
		private static void LogToFile(string info, bool clearFile = false)
		{
			StreamWriter sw = null;

			try
			{
				sw = new StreamWriter(_logFileName, !clearFile);
				// Each line starts with the local time in the current culture's default format,
				// then a space.
				sw.WriteLine(DateTime.Now + " " + info);
				sw.Flush();
			}
			catch (System.Configuration.ConfigurationErrorsException ex)
			{
				Console.WriteLine(ex);
			}
			catch (System.IO.DirectoryNotFoundException ex)
			{
				Console.WriteLine(ex);
			}
			catch (System.IO.FileNotFoundException ex)
			{
				Console.WriteLine(ex);
			}
			catch (System.IO.PathTooLongException ex)
			{
				Console.WriteLine(ex);
			}
			catch (System.ArgumentException ex)
			{
				Console.WriteLine(ex);
			}
			catch (System.Security.SecurityException ex)
			{
				Console.WriteLine(ex);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
			finally
			{
				if (sw != null)
					sw.Close();
			}
		}

		public static void View()
		{
			ProcessStartInfo si = Shell.Open(_logFileName);
			Process.Start(si);
		}

		public static void Log(Exception ex, bool clearFile = false)
		{
			try
			{
				// Writes the full exception text, including its type and stack trace.
				LogToFile(ex.ToString(), clearFile);
			}
			catch (Exception innerEx)
			{
				LogToFile(ex.Message);
				Log(innerEx);
			}
		}

		public static void Log(string message, bool clearFile = false)
		{
			try
			{
				LogToFile(message, clearFile);
				Console.WriteLine(message);
			}
			catch (Exception e)
			{
				LogToFile(e.Message);
			}
		}
	}
}
