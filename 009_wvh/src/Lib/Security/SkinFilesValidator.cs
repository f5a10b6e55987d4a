/*
 * Checks an uploaded skin archive. It rejects any path not ending in ".zip", reads the install
 * directory from the registry and lists the default .gif icons as the reference set. It then
 * unpacks the archive with the external unzip tool into a temp folder and checks that Images and
 * Images\Icons hold only gif, jpg or jpeg files (thumbs.db is tolerated). Finally it compares the
 * sorted uploaded icon names one by one against the sorted default icon paths. Each failure
 * surfaces as a specific skin exception, and success returns true.
 */
using System;
using System.Web;
using LanmeFen.Backend;
using Minonex.WVH;
using Microsoft.Win32;
using System.IO;

namespace LanmeFen.WVH
{
    /// <summary>
    /// validates the skin files
    /// </summary>
    public class SkinFilesValidator
    {
        /// <summary>
        /// identity function for gettext
        /// </summary>
        /// <param name="inStr">given string</param>
        /// <returns>the same string</returns>
        public static string _(string inStr)
        {
            return inStr;
        }

        /// <summary>
        /// validates the zipfile if it has all the necessary files and only files with proper format(gif, jpg, jpeg)
        /// </summary>
        /// <param name="strzipfile">zipfile to be validated</param>
        /// <returns>true if valid, throws exception otherwise</returns>
        public bool ZipContainsOnlyImages(string strzipfile)
        {
            string fileName = "";
            int EndOfExtPosition = 0;
            string ExtStr = "";
            bool validFileExt = false;
            string minonexInstallDir; // for finding path to regInstallPath in registry
            string skinsUnpackedPath;
            string unpackedPath; // for path where it is unpacked inside skinsUnpackedPath
            string[] acceptedExts = {"gif", "jpg", "jpeg"}; // accepted file formats
            string[] defaultFiles;
            string[] uploadedFiles = null;
            int indx = 0;

            // check if its zip
            string ext = Path.GetExtension(strzipfile);
            // The comparison is case-sensitive, so "skin.ZIP" yields ".ZIP" and is rejected.
            if (!ext.Equals(".zip" ))
            {
                throw new SkinInvalidZipFileException();
            }

            minonexInstallDir = (string)RegistryManager.GetValue(
                            Registry.LocalMachine,
                            @"SOFTWARE\Minonex\WEBppliance", 
                            "CPInstallPath");

            skinsUnpackedPath = minonexInstallDir + @"\common\css\styles\Minonex Classic\Images\Icons";
            // These are full paths of the top-level .gif files only; their count fixes how many
            // icons an upload may hold.
            defaultFiles = Directory.GetFiles(
                    skinsUnpackedPath,
                    "*.gif",
                    SearchOption.TopDirectoryOnly);

            //
            // validate the icon names contained inside the
            // Images\Icons directory and Images directory
            //
            unpackedPath = "";
            try
            {
                unpackedPath = minonexInstallDir + @"\common\css\styles\temp";
                Directory.CreateDirectory(unpackedPath);

                // unpack the given zipfile               
                ExtractArchive(strzipfile, unpackedPath);

                try
                {
                    // check for only files inside 
                    unpackedPath = minonexInstallDir + @"\common\css\styles\temp\Images";
                    // An archive holding only Images and Images\Icons gives exactly two entries
                    // here; any further directory at any depth pushes the count past two, and the
                    // third entry is named in the exception.
                    string[] tmpPath = Directory.GetDirectories(minonexInstallDir + @"\common\css\styles\temp",
                        "*", SearchOption.AllDirectories);
                    // first directory is for temp\Images and second directory is for temp\Images\Icons
                    if (tmpPath.Length > 2)
                    {
                        throw new SkinAddnDirs(tmpPath[2].ToString());
                    }

                    string[] fileList = Directory.GetFiles(
                            unpackedPath);
                    foreach (string str in fileList)
                    {
                        fileName = str;

                        // For "C:\x\a.GIF" this gives the index after the dot, so ExtStr is "GIF",
                        // which lowercases to "gif". A name with no dot gives -1 + 1 = 0, so the
                        // whole path becomes the extension and fails unless it is thumbs.db.
                        EndOfExtPosition = fileName.LastIndexOf(".") + 1;
                        ExtStr = fileName.Substring(EndOfExtPosition);
                        validFileExt = false;

                        foreach (string s in acceptedExts)
                        {
                            if (ExtStr.ToLower().Equals(s))
                            {
                                validFileExt = true;
                                break;
                            }
                        }

                        if (!validFileExt && !str.ToLower().EndsWith("thumbs.db"))
                        {

                            throw new SkinInvalidZipContentsException();
                        }

                    }
                }
                catch (DirectoryNotFoundException)
                {
                    // GetFiles raises this when the archive had no Images folder; the temp folder
                    // itself was created above.
                    throw new SkinMissingImagesException();
                }

                // check in Images\Icons
                unpackedPath = minonexInstallDir + @"\common\css\styles\temp\Images\Icons";
                // Sized to the default icon count, so a surplus icon writes past the end and the
                // IndexOutOfRangeException is mapped to SkinMoreFilesException.
                uploadedFiles = new string[defaultFiles.Length];

                try
                {
                    string[] fileList = Directory.GetFiles(
                                unpackedPath, "*.*",
                                SearchOption.TopDirectoryOnly);

                    foreach (string str in fileList)
                    {
                        fileName = str;

                        EndOfExtPosition = fileName.LastIndexOf(".") + 1;
                        ExtStr = fileName.Substring(EndOfExtPosition);
                        validFileExt = false;

                        foreach (string st in acceptedExts)
                        {
                            if (ExtStr.ToLower().Equals(st))
                            {
                                validFileExt = true;
                                break;
                            }
                        }

                        if (!validFileExt && !fileName.ToLower().EndsWith("thumbs.db"))
                        {
                            throw new SkinInvalidZipContentsException();
                        }

                        // Reuses the variable to hold the last backslash, so "...\Icons\home.gif"
                        // yields "home.gif". thumbs.db is not counted against the slots.
                        EndOfExtPosition = fileName.LastIndexOf("\\");
                        if (!fileName.ToLower().EndsWith("thumbs.db"))
                        {
                            uploadedFiles[indx++] = fileName.Substring(EndOfExtPosition + 1);
                        }
                    }
                }
                catch (IndexOutOfRangeException)
                {
                    // if there are more files than in the default icon set
                    throw new SkinMoreFilesException();
                }
                catch (DirectoryNotFoundException)
                {
                    throw new SkinMissingIconsException();
                }
                finally
                {
                    // Runs whether or not the icon checks passed, so no successful or failed check
                    // leaves the temp folder behind.
                    Directory.Delete(minonexInstallDir +
                              @"\common\css\styles\temp", true);
                }
            }
            catch (Exception e)
            {
                // Deletes again for failures raised before the inner finally ran. A failed delete,
                // for example when the folder is already gone, is ignored so that the original
                // exception is the one rethrown.
                try
                {
                    Directory.Delete(minonexInstallDir +
                              @"\common\css\styles\temp", true);
                }
                catch (Exception)
                {
                }
                throw e;
            }

            // sort file in alphabetical order
            Array.Sort<string>(defaultFiles);
            // With fewer uploads than defaults, the unused slots stay null and sort to the front.
            // The comparison below then calls Contains(null), which raises ArgumentNullException,
            // and that is reported as missing required files.
            Array.Sort<string>(uploadedFiles);

            try
            {
                for (indx = 0; indx < defaultFiles.Length; indx++)
                {
                    // This is a case-sensitive substring match against the full default path.
                    // Because every default path shares the same directory prefix, sorting orders
                    // them by file name, matching the order of the bare uploaded names.
                    if (!defaultFiles[indx].Contains(uploadedFiles[indx]))
                    {
                        throw new SkinMissingReqdFilesException();
                    }
                }
            }
            catch (Exception)
            {
                throw new SkinMissingReqdFilesException();
            }

            return true;
        }

        /// <summary>
        /// extracts the archive to the destination
        /// </summary>
        /// <param name="filename">full path of the archive to be extracted</param>
        /// <param name="targetPath">locaton to extract to</param>
        public void ExtractArchive(
            string filename,
            string targetPath)
        {
            try
            {
                // Both paths are wrapped in double quotes in the command line, so an embedded
                // quote would end the argument early.
                if ((filename != null && filename.IndexOf('"') >= 0) ||
                    (targetPath != null && targetPath.IndexOf('"') >= 0))
                {
                    throw new ArgumentException(_("Quotes are not allowed in archive paths"));
                }
                // For unzip, -o overwrites existing files without prompting, -qq suppresses output
                // and -d selects the extraction directory.
                string command = String.Format(" -o -qq \"{0}\" -d \"{1}\"",
                    filename,
                    targetPath);
                Util.Run("unzip", command, 0);
            }
            catch (Exception e)
            {
                // Every failure, including the quote check, is rethrown as a plain Exception whose
                // message is formatted with the archive path and the inner message, with the
                // original kept as the inner exception.
                string message = String.Format(
                        _("MSGID_2A9D0C06"),
                        filename,
                        e.Message);
                throw new Exception(message, e);
            }
        }
    }
}
