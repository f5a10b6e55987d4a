namespace Minonex.Setup.CommonPEInstallClasses
{
    using System.Collections;
    using System.ComponentModel;

    /// <summary>
    /// Installer class that installs Minonex_Statistic database.
    /// </summary>
    [RunInstaller(false)]
    public class StatisticsDBInstaller : DBInstaller
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StatisticsDBInstaller()
        {
            this.DBName = "Minonex_Statistic";
        }

        /// <summary>
        /// Use this to fill in SQLCmdFiles.
        /// </summary>
        /// <param name="stateSaver">State of the machine before prepare for install.</param>
        protected override void PrepareForInstall(IDictionary stateSaver)
        {
            this.SQLCmdFiles.Add("Statisticsdbschema.DDL");
            this.SQLCmdFiles.Add("statistic_views.sql");
        }
    } // end class StatisticsDBInstaller
}
