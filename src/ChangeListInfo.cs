/*
 * Holds four strings describing one pending change to a sequence file: its path, the new format, a
 * protection level and that level's password, each readable and writable through a matching
 * property.
 */
namespace SequenceFileExplorer
{   
	public class ChangeListInfo
	{	
	   	private string mFilePath;					// Full path to sequence file
		private string mFormat;						// New format
		private string mProtectMode;				// Level of protection
		private string mProtectPassword;			// Password for protection

		public string FilePath
		{
			get { return mFilePath; }
			set { mFilePath = value; }
		}

		public string Format
		{
			get { return mFormat; }
			set { mFormat = value; }
		}

		public string ProtectMode
		{
			get { return mProtectMode; }
			set { mProtectMode = value; }
		}

		public string ProtectPassword
		{
			get { return mProtectPassword; }
			set { mProtectPassword = value; }
		}
		
		/// <summary>
		/// Arguments come in a different order from the fields: format first, file path last.
		/// </summary>
		public ChangeListInfo(string format, string protectMode, string protectPassword, string filePath)
		{	
            mFilePath = filePath;
			mFormat = format;
			mProtectMode = protectMode;
			mProtectPassword = protectPassword;
		}
	}
}
