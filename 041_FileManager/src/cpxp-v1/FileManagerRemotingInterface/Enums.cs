namespace Minonex.Remoting.FileManager
{
	public enum FileManagerAction {FOLDEROP, PERMISSION, FILEOP, HELP, SEARCH};

	public enum FolderOperations {UPLOAD, NEWFILE, NEWFOLDER, DELETE, RENAME, EDIT, CLIPBOARD}
}
