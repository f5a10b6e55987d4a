/*
 * Lists the file manager actions and folder operations kept in session state.
 */
namespace Minonex.Remoting.FileManager
{
	public enum FileManagerAction {FOLDEROP, PERMISSION, FILEOP, HELP, SEARCH, OPTYPE_FILEEDIT};

	public enum FolderOperations {UPLOAD, NEWFILE, NEWFOLDER, DELETE, RENAME, EDIT, CLIPBOARD, MODIFY}
}
