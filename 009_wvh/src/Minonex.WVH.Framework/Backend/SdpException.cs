using System;


namespace Minonex.WVH
{
    /// <summary>
    /// Exception thrown when an email fails the length validation
    /// </summary>
    [Serializable()]
    public class ValidationEmailLengthException : SDPException
    {
        public ValidationEmailLengthException(int length)
            : base(message, description, length) { }

        public ValidationEmailLengthException(int length,
                                Exception innerException)
            : base(innerException, message, description, length) { }

        public readonly static string message = SDPException._("MSGID_2B2CEFB2");
        public readonly static string description = "";
    }

    /// <summary>
    /// Exception thrown when the skin archive contains
	/// additional directories
    /// </summary>
    [Serializable()]
    public class SkinAddnDirs : SDPException
    {

        public SkinAddnDirs(string name)
            : base(message, description, name) { }

        public SkinAddnDirs(string name,
                                Exception innerException)
            : base(innerException, message, description, name) { }

        public readonly static string message = SDPException._("MSGID_100A");
        public readonly static string description = "";

    }


    
    /// <summary>
    /// Exception thrown when the argument specified is 
	/// not a valid zipfile in zip format
    /// </summary>
    [Serializable()]
    public class SkinInvalidZipFileException : SDPException
    {
        public SkinInvalidZipFileException()
           : base(message, description)
        { }
        public SkinInvalidZipFileException(Exception innerException)
            : base(innerException, message, description)
        { }


        public readonly static string message = SDPException._("MSGID_13EF2E9A");
        public readonly static string description = SDPException._("MSGID_13EF2E9A");


    }

    /// <summary>
    /// Exception thrown when the zip files does not contain 
	/// only skin files
    /// </summary>
    [Serializable()]
    public class SkinInvalidZipContentsException : SDPException
    {
        public SkinInvalidZipContentsException()
            : base(message, description)
        { }
        public SkinInvalidZipContentsException(Exception innerException)
            : base(innerException, message, description)
        { }


        public readonly static string message = SDPException._("MSGID_1A186077");
        public readonly static string description = SDPException._("MSGID_1A186077");
    }

    /// <summary>
    /// Exception thrown when the zip file does not contain 
	/// necessary skin files(images)
    /// </summary>
    [Serializable()]
    public class SkinMissingImagesException : SDPException
    {
        public SkinMissingImagesException()
            : base(message, description)
        { }
        public SkinMissingImagesException(Exception innerException)
            : base(innerException, message, description)
        { }


        public readonly static string message = SDPException._("MSGID_100B");
        public readonly static string description = SDPException._("MSGID_100B");
    }

    /// <summary>
    /// Exception thrown when the zip files does not contain 
	/// necessary skin files(Icons)
    /// </summary>
    [Serializable()]
    public class SkinMissingIconsException : SDPException
    {
        public SkinMissingIconsException()
            : base(message, description)
        { }
        public SkinMissingIconsException(Exception innerException)
            : base(innerException, message, description)
        { }


        public readonly static string message = SDPException._("MSGID_100C");
        public readonly static string description = SDPException._("MSGID_100C");
    }

    /// <summary>
    /// Exception thrown when the zip file does not contain 
	/// necessary skin files(required icons)
    /// </summary>
    [Serializable()]
    public class SkinMissingReqdFilesException : SDPException
    {
        public SkinMissingReqdFilesException()
            : base(message, description)
        { }
        public SkinMissingReqdFilesException(Exception innerException)
            : base(innerException, message, description)
        { }


        public readonly static string message = SDPException._("MSGID_158CB074");
        public readonly static string description = SDPException._("MSGID_158CB074");
    }

    /// <summary>
    /// Exception thrown when the number of files inside zip 
	/// is more than the required number of files.
    /// </summary>
    [Serializable()]
    public class SkinMoreFilesException : SDPException
    {
        public SkinMoreFilesException()
            : base(message, description)
        { }
        public SkinMoreFilesException(Exception innerException)
            : base(innerException, message, description)
        { }
        

        public readonly static string message = SDPException._("MSGID_41A882");
        public readonly static string description = SDPException._("MSGID_41A882");
    }

  
   
    /// <summary>
    /// Exception thrown when an error if thrown while unpacking 
	/// the skin archive
    /// </summary>
    [Serializable()]
    public class SkinUnpackFailedException : SDPException
    {
        public SkinUnpackFailedException(string archive, string msg)
            : base(message, description, archive, msg) { }

        public SkinUnpackFailedException(string archive, string msg, Exception innerException)
            : base(innerException, message, description, archive, msg) { }

        public readonly static string message = SDPException._("MSGID_2A9D0C06");
        public readonly static string description = SDPException._("MSGID_2A9D0C06");
    }

    
    /// <summary>
    /// Exception thrown when an attempt is made to delete a system 
	/// generated skin
    /// </summary>
    [Serializable()]
    public class SystemGeneratedSkinDeletionException : SDPException
    {
        public SystemGeneratedSkinDeletionException()
            : base(message, description)
        { }
        public SystemGeneratedSkinDeletionException(Exception innerException)
            : base(innerException, message, description)
        { }

        public readonly static string message = SDPException._("MSGID_102E");
        public readonly static string description = SDPException._("MSGID_102E");
    }

    /// <summary>
    /// Exception thrown when an attempt is made to delete a skin by other than the skin owner
    /// </summary>
    [Serializable()]
    public class SkinOwnersCanDeleteException : SDPException
    {
        public SkinOwnersCanDeleteException()
            : base(message, description)
        { }
        public SkinOwnersCanDeleteException(Exception innerException)
            : base(innerException, message, description)
        { }


        public readonly static string message = SDPException._("MSGID_103E");
        public readonly static string description = SDPException._("MSGID_103E");
    }
	  }
