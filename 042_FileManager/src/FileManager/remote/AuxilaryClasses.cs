using System;
using System.IO;

namespace Minonex.Services.FileManager
{      
	/// <summary> 
	/// Enumeration of Target Object
	/// </summary>
    public enum ViewTarget {IMAGE, FILE, FOLDER} ;

	/// <summary> 
	/// Enumeration of Navigation Status
	/// </summary>
	public enum StatusCode {SUCCESS, WARNING, ERROR, NULL} ;

	/// <summary> 
	/// Enumeration of File Types
	/// </summary>
	public enum FileType {TEXTFILE, IMAGEFILE, BINARYFILE} ;

	public delegate void FileEditedEventHandler();

	public delegate void FileOrFolderDeletedEventHandler();

	public delegate void NewDirectoryAddedEventHandler();

	public delegate void NewFileAddedEventHandler();

	public delegate void NewFileUploadedEventHandler();

}
