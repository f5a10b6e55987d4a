using System;
using Microsoft.Win32;

namespace CertificateManager
{
    /// <summary>
    /// This class wraps the certificate API's provided by unmanaged code 
    /// </summary>
    public partial class CertManager
    {
        // Function to throw a generic exception
        void notimplemented () {
            ThrowException ("Call Not yet implemented");
        }

        /// <summary>
        /// This function generates an exception given an error message
        /// </summary>
        /// <param name="ErrMsg">Error String</param>
        void ThrowException (String ErrMsg)
        {
            // String Builder Object
            System.Text.StringBuilder strBldr = new System.Text.StringBuilder(ErrMsg);
            throw new Exception(strBldr.ToString());
        }

        /// <summary>
        /// This function generates an exception given an error message and a error code
        /// </summary>
        /// <param name="ErrMsg">Error message to be appended</param>
        /// <param name="ErrorCode">Appends the error code to the error message </param>
        void ThrowException(String ErrMsg, int ErrorCode)
        {
            System.Text.StringBuilder strBldr = new System.Text.StringBuilder(ErrMsg);
            strBldr.Append(ErrorCode);
            
            throw new Exception(strBldr.ToString());

        }

        public void OrgUnRegisterCert (string Organization, byte[] KeyId)
        {
            RegistryKey rkSSL = null, rkOrgAdmin = null;
            try
            {
                RegistryKey rkLM = Registry.LocalMachine;
                rkSSL = rkLM.CreateSubKey("SOFTWARE\\Minonex\\SSL");
                
                if ( rkSSL == null)
                {
                    ThrowException("Unable to open SSL registry key. Error Code : ", (int)Module.GetLastError());
                }

                rkOrgAdmin = rkSSL.CreateSubKey(Organization);

                if ( rkOrgAdmin == null)
                {
                    ThrowException("Unable to open org admins registry key. Error Code : ", (int)Module.GetLastError());
                }

                int index, i;
                string[] valueNames = rkOrgAdmin.GetValueNames();
                byte[] Id;

                for ( i = 0; i < rkOrgAdmin.ValueCount; i++)
                {
                    Id = (byte[]) rkOrgAdmin.GetValue(valueNames[i]);
                    if ( Id.Length == KeyId.Length)
                    {
                        for ( index = 0; (index < Id.Length && Id[index] == KeyId[index]); index++)
                            ;
                        if ( index == Id.Length )
                        {
                            rkOrgAdmin.DeleteValue(valueNames[i], false);
                            break;
                        }
                    }
                }
            }
            finally
            {
                if ( rkSSL != null )
                    rkSSL.Close();

                if ( rkOrgAdmin != null )
                    rkOrgAdmin.Close();
            }
        }

        public void UnInstallCert (string Organization, byte[] KeyId)
        {
            OrgUnRegisterCert(Organization, KeyId);
            UnInstallCert (KeyId) ;
        }

        public void ExportCert (byte[] KeyId)
        {
            notimplemented();
        }
    }
}
