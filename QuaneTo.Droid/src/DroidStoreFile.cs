/*
 * Android implementation of IStoreFile that resolves file names against one of two folders.
 * Private files go to a media folder constant. When canBeShared is true, files go to the current
 * top activity's external Documents directory. Existence checks create a missing folder, removing
 * an absent file does nothing, and saving copies a stream into the file.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using QuaneTo.Core;
using Android.OS;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace QuaneTo.Droid
{
	public class DroidStoreFile : IStoreFile
	{
		public string GetFilePath(string fileName, bool canBeShared = false)
		{
			string path = Path.Combine(BasePath(canBeShared), fileName);
			return path;
		}

		string BasePath(bool isExternal)
		{
			var activityMonitor = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();

			if (!isExternal)
			{
				return DataAccess.Constants.MediaFolder;
			}
			else
			{
				// Returns null when no activity is current or the external files directory is
				// unavailable.
				return activityMonitor.Activity?.GetExternalFilesDir(Android.OS.Environment.DirectoryDocuments)?.AbsolutePath;
			}
		}

		public bool IsFileExists(string fileName, bool canBeShared = false)
		{
			var basePath = BasePath(canBeShared);

			if (Directory.Exists(basePath))
			{
				string path = Path.Combine(basePath, fileName);
				return File.Exists(path);
			}
			else
			{
				// The missing folder is created here so a later SaveFile into it can succeed. The
				// file cannot exist yet, so the method returns false.
				Directory.CreateDirectory(basePath);
				return false;
			}
		}

		public void RemoveFile(string fileName, bool canBeShared = false)
		{
			var basePath = BasePath(canBeShared);
			if (Directory.Exists(basePath))
			{
				string path = Path.Combine(basePath, fileName);
				if (File.Exists(path))
				{
					File.Delete(path);
				}
			}
		}

		public async Task SaveFile(Stream stream, string fileName, bool canBeShared = false)
		{
			var basePath = BasePath(canBeShared);
			string path = Path.Combine(basePath, fileName);
			// FileMode.Create truncates an existing file, so each save replaces earlier content.
			using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
			{
				await stream.CopyToAsync(fileStream);
			}
		}
	}
}
