namespace Minonex.Setup.CommonPEInstallClasses
{
    using System.Collections;
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.EnterpriseServices;
    using System.IO;

    /// <summary>
    /// Defines a program, which performs the installation action of the
    /// Provision Engine's COM+ component.
    /// </summary>
    [RunInstaller(false)]
    public class RegisterPEComponentServiceInstaller : Installer
    {
        private const string ApplicationName = "MinonexProvisionEngine";
        private const string AssemblyName = "Minonex.ProvEngine.WWP.dll";

        /// <summary>
        /// Gets the path where the Minonex.ProvEngine.WWP.dll should be installed.
        /// </summary>
        protected string PERootDirectory
        {
            get
            {
                return base.Context.Parameters["PERootDir"];
            }
        }

        /// <summary>
        /// This method is overridden to perform actual registration of the
        /// Minonex.ProvEngine.WWP.dll to underneath COM+. 
        /// </summary>
        /// <param name="stateSaver"></param>
        public override void Install(IDictionary stateSaver)
        {
            base.Context.LogMessage("RegisterPEComponentServiceInstaller::Install starts");

            base.Install(stateSaver);
            stateSaver["ComponentRegistered"] = false;
            stateSaver["ServiceRegistered"] = false;
                
            RegistrationConfig regConfig = new RegistrationConfig();
            regConfig.AssemblyFile = Path.Combine(this.PERootDirectory, AssemblyName);
            regConfig.ApplicationRootDirectory = this.PERootDirectory;
            regConfig.InstallationFlags = InstallationFlags.CreateTargetApplication;
            RegistrationHelper regHelper = new RegistrationHelper();
            regHelper.InstallAssemblyFromConfig(ref regConfig);
            stateSaver["ComponentRegistered"] = true;
            stateSaver["AssemblyName"] = regConfig.AssemblyFile;

            // Run the application as a service under LocalSystem.
            COMAdmin.COMAdminCatalogClass catalog = new COMAdmin.COMAdminCatalogClass();
            COMAdmin.ICOMAdminCatalog2 catalog2 = (COMAdmin.ICOMAdminCatalog2) catalog;
            catalog2.CreateServiceForApplication(ApplicationName,
                                                 ApplicationName,
                                                 "SERVICE_DEMAND_START",
                                                 "SERVICE_ERROR_CRITICAL",
                                                 null,
                                                 "LocalSystem",
                                                 null,
                                                 false);
            
            stateSaver["ServiceRegistered"] = true;

            MakeApplicationRunForever(ApplicationName);

            base.Context.LogMessage("RegisterPEComponentServiceInstaller::Install ends");
        }

        /// <summary>
        /// This method is overridden to perform actual rollback of the installation process
        /// for the Minonex.ProvEngine.WWP.dll.
        /// </summary>
        /// <param name="savedState">n/a</param>
        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
            this.Uninstall(savedState);
        }

        /// <summary>
        /// This method is overridden to perform actual removal of the COM+ component.
        /// </summary>
        /// <param name="savedState">n/a</param>
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);

            if ((bool) savedState["ServiceRegistered"])
            {
                COMAdmin.COMAdminCatalogClass catalog = new COMAdmin.COMAdminCatalogClass();
                COMAdmin.ICOMAdminCatalog2 catalog2 = (COMAdmin.ICOMAdminCatalog2) catalog;
                catalog2.DeleteServiceForApplication(ApplicationName);
            }

            if ((bool) savedState["ComponentRegistered"])
            {
                string assemblyName = (string)savedState["AssemblyName"];
                RegistrationHelper regHelper = new RegistrationHelper();
                regHelper.UninstallAssembly(assemblyName, ApplicationName);
            }
        }

        /// <summary>
        /// Sets the RunForever for an application entry in COM catalog.
        /// </summary>
        /// <param name="appname">Application name.</param>
        /// <returns>True if RunForever is successfully set else false.</returns>
        protected bool MakeApplicationRunForever(string appname)
        {
            COMAdmin.COMAdminCatalog comAdminCatalog = new COMAdmin.COMAdminCatalogClass();
            COMAdmin.COMAdminCatalogCollection applications = 
                (COMAdmin.COMAdminCatalogCollection)comAdminCatalog.GetCollection("Applications");
            applications.Populate();

            COMAdmin.COMAdminCatalogObject app = null;
            foreach(COMAdmin.COMAdminCatalogObject item in applications)
            {
                if (item.Name.ToString() == appname)
                {
                    app = item;
                    break;
                }
            }

            if (app == null)
            {
                return false; //Application not found
            }

            app.set_Value("RunForever", true);
            applications.SaveChanges();

            return true;
        }
    } // Class: RegisterPEComponentServiceInstaller
}
