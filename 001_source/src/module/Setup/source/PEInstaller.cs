/*
 * Assembles the package-level installer from four child installers in the order they are added:
 * the resource manager database, the configuration database, the statistics database, then the
 * COM+ component registration. Before installation starts, a handler checks that the install
 * context carries the 'sqlserver' and 'scriptpath' parameters, and throws an InstallException if
 * either is absent.
 */
namespace Minonex.Setup.CommonPEInstallClasses
{
    #region Imports
    using System.ComponentModel;
    using System.Configuration.Install;
    #endregion

    /// <summary>
    /// Provision Engine package level installer
    /// </summary>
    [RunInstaller(true)]

    public class PEInstaller : Installer
    {
        /// <summary>
        /// Constructor of PEInstaller.
        /// </summary>
        public PEInstaller()
        {
            // The machine name becomes the configuration installer's domain, so the ISP account
            // and email template sender addresses it creates use this host's name.
            string server = System.Environment.MachineName;

            // set up dependency lists.
            ResourceManagerDBInstaller rmDBInstaller = new ResourceManagerDBInstaller();
            Installers.Add(rmDBInstaller);

            ConfigurationDBInstaller configDBInstaller = new ConfigurationDBInstaller(server);
            Installers.Add(configDBInstaller);
            
            StatisticsDBInstaller statDBInstaller = new StatisticsDBInstaller();
            Installers.Add(statDBInstaller);
            
            RegisterPEComponentServiceInstaller registerServiceInstaller = new RegisterPEComponentServiceInstaller();
            Installers.Add(registerServiceInstaller);

            // Hooking BeforeInstall makes the parameter check run before any child installer
            // touches a database or COM+.
            this.BeforeInstall += new InstallEventHandler(this.CheckParameters);
        }
        /// <summary>
        /// Test that we have the right parameters.
        /// </summary>
        /// <param name="sender">n/a.</param>
        /// <param name="args">n/a.</param>
        protected void CheckParameters(object sender,
                                       InstallEventArgs args)
        {
            // A null parameter set yields one message naming both keys; otherwise each missing key
            // is reported on its own, with sqlserver checked first.
            if (Context.Parameters == null)
            {
                throw new InstallException("Missing parameters 'sqlserver' and 'scriptpath'");
            }
            if (!Context.Parameters.ContainsKey("sqlserver"))
            {
                throw new InstallException("Missing parameter 'sqlserver'");
            }
            if (!Context.Parameters.ContainsKey("scriptpath"))
            {
                throw new InstallException("Missing parameter 'scriptpath'");
            }
        }
    } // end class PEInstaller
}
