using Minonex.ComponentFramework;
using Minonex.VPopMail;
using Minonex.VPopMail.VPopMailObjectDS;
using Minonex.DataTypes;
using Minonex.ComponentFramework.Resources;
using Minonex.CSXapi;
using Minonex.DataLib;
using Minonex.DBSupport;

namespace Minonex.WinPro.CLI
{
    public class OperationImport : Minonex.WinPro.CLI.Operation
    {
        public OperationImport()
            : base()
        {
        }

        /// <summary>
        /// <para> Calls the API and imports the specified objects</para>
        /// </summary>
        protected override void PerformOperationOnObject()
        {
            LocalLog.Log("Inside OperationImport PerformOperationOnObject");
            this.ObjectInstance.Import(this.XMLData);
        }
    }
}
