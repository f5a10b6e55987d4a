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
