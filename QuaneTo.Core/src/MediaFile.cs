/*
 * Holds a media entry's name plus flags for movie and broken-file status.
 */
namespace QuaneTo.Core
{
	public class MediaFile
	{
		public string Name { get; set; }
		public bool IsMovie { get; set; }
		public bool IsFileBroken { get; set; }
        
		public MediaFile(string path)
		{
			this.Name = path;
		}
		/// <summary>
		/// Leaves Name null and IsMovie false; only the broken flag is set.
		/// </summary>
		public MediaFile(bool isFileBroken)
		{
			IsFileBroken = isFileBroken;
		}
	}
}
