/*
 * Turns plugin lifecycle events into Perl script-mapping calls against IIS sites.
 * PerlVirtualServiceComponent decides once, in its constructor, whether calls go to a TCP remoting
 * proxy or to an in-process PerlRemoteService; both sit behind PerlInterface. Provision maps the
 * main site index first and then each index in the comma-separated subdomain list, and it throws
 * on the first failing AddPerl. Destroy follows the same order with DeletePerl but logs and
 * returns instead of throwing. Any PerlMapping with a non-zero Number becomes an exception or log
 * entry.
 */
using Microsoft.Win32;
using System;
using System.Collections;

using Minonex.WVH;
using LanmeFen.Backend;
using Minonex.WVH.ServicePlugin;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.Remoting.Perl;
using Minonex.Services.Perl;

namespace Minonex.Services.Perl.backend.PE
{
    public class PerlServiceComponent : ServiceComponent
    {
        public PerlServiceComponent(ServiceComponentData data, IService service)
            : base(data)
        {
        }
    }

    public class PerlVirtualServiceComponent : VirtualServiceComponent
    {
        public PerlVSCConfig config = null;
        /// <summary>
        /// Kept only so the Provision log message can name the site.
        /// </summary>
        private SiteData site;
        /// <summary>
        /// Invoked like a delegate, so a null value is handled by GetIISIndex rather than here.
        /// </summary>
        [ImportAttribute("Index", "w3svc")]
        private IntProperty IISIndex = null;
        [ImportAttribute("SubDomainList", "w3svc")]
        private StringProperty SubDomainList = null;

        /// <summary>
        /// Set in both constructor branches, so every later Add or Delete call can rely on it being
        /// assigned.
        /// </summary>
        private PerlInterface mRemoteObject; //Stores the outcome of remoting activation.
        /// <summary>
        /// Returns -1 when no index source is attached; every caller requires a value above zero,
        /// so -1 always takes their failure branch.
        /// </summary>
        private int GetIISIndex()
        {
            if (IISIndex != null)
                return IISIndex();
            return -1;
        }

        /// <summary>
        /// Returns its argument unchanged, so message identifiers go into exception and log text
        /// exactly as written.
        /// </summary>
        public static string _(string str)
        {
            return str;
        }

        // *** REMOTING ***
        public PerlVirtualServiceComponent(VirtualServiceComponentData vscData, IVirtualService vs, SiteData site)
            : base(vscData, vs, site)
        {
            this.site = site;
            // In unify mode the work runs on the server named in vscData; otherwise it runs in
            // this process.
            if (Constants.UNIFY_MODE)
            {
                // create the remoting proxy object
                try
                {
                    // Creating the proxy usually does not contact the server, so connection
                    // failures tend to show up on the first AddPerl or DeletePerl call rather than
                    // here.
                    mRemoteObject = (PerlInterface)Activator.GetObject(typeof(PerlInterface), "tcp://" + vscData.ServerName + ":19638/Perl");
                }
                catch (System.Exception e)
                {
                    // Wraps the failure under a message identifier and keeps the original as the
                    // inner exception.
                    throw new System.Exception(_("MSGID_WVH_2BC446B7"), e);
                }
            }
            else
            {
                // The local service reads its extension mappings from the registry while it is
                // constructed.
                mRemoteObject = new PerlRemoteService();
            }
        }

        /// <summary>
        /// Maps a single subdomain index. Indexes of zero or below are rejected before any call,
        /// and a non-zero result is reported using only the first entry of Message.
        /// </summary>
        [ImportAttribute("AddedSubDomain", PluginType.Native, "w3svc")]
        private void AddedSubDomain(int ind)
        {
            if (ind > 0)
            {
                PerlMapping mapping;
                try
                {
                    mapping = mRemoteObject.AddPerl(ind);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                if (mapping.Number != 0)
                {
                    throw new Exception(mapping.Message[0]);
                }
            }
            else
            {
                throw new Exception(String.Format(_("MSGID_WVH_312D9E5A"), ind.ToString()));
            }
        }

        /// <summary>
        /// Mirror of AddedSubDomain that uses DeletePerl and has the same index check and error
        /// rule.
        /// </summary>
        [ImportAttribute("DeletedSubDomain", PluginType.Native, "w3svc")]
        private void DeletedSubDomain(int ind)
        {
            if (ind > 0)
            {
                PerlMapping mapping;
                try
                {
                    mapping = mRemoteObject.DeletePerl(ind);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                if (mapping.Number != 0)
                {
                    throw new Exception(mapping.Message[0]);
                }
            }
            else
            {
                throw new Exception(String.Format(_("MSGID_WVH_312D9E5A"), ind.ToString()));
            }
        }

        /// <summary>
        /// The main site must map successfully before any subdomain is tried. A failure there
        /// throws and leaves the subdomains untouched.
        /// </summary>
        [ExecutionTimeout((ExecutionTimeoutType)(60 * 1000))]
        public override void Provision()
        {
            PerlMapping mapping;
            int index;

            index = GetIISIndex();
            if (index > 0)
            {
                try
                {
                    mapping = mRemoteObject.AddPerl(index);
                }
                catch (System.Exception e)
                {
                    throw e;
                }
                if (mapping.Number != 0)
                {
                    throw new System.Exception(mapping.Message[0]);
                }
            }
            else
            {
                throw new System.Exception(String.Format(_("MSGID_WVH_312D9E5A"), index.ToString()));
            }

            // Example: the list "12, 15" yields 12 and 15. Convert.ToInt32 accepts surrounding
            // spaces, but a non-numeric entry throws FormatException out of Provision.
            ArrayList arraylist = GetSubDomainsList();
            for (int i = 0; i < arraylist.Count; i++)
            {
                index = Convert.ToInt32(arraylist[i].ToString());
                if (index > 0)
                {
                    try
                    {
                        mapping = mRemoteObject.AddPerl(index);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    if (mapping.Number != 0)
                    {
                        throw new Exception(mapping.Message[0]);
                    }
                }
                else
                {
                    // Unlike the main index, a bad subdomain index is logged and skipped, and the
                    // loop continues.
                    ActionLog.Err(String.Format(_("MSGID_WVH_29165B6E"), site.Name));
                }
            }
        }

        /// <summary>
        /// An empty string gives an empty list. Otherwise each comma-separated piece is kept as a
        /// raw string, and callers convert the pieces to integers.
        /// </summary>
        private ArrayList GetSubDomainsList()
        {
            ArrayList list = new ArrayList();
            string temp = SubDomainList();
            if (temp != "")
            {
                try
                {
                    string[] mlist = temp.Split(',');
                    for (int i = 0; i < mlist.Length; i++)
                        list.Add(mlist[i]);
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
            return list;
        }

        /// <summary>
        /// Failures are logged instead of thrown, so teardown never aborts the caller. Its timeout
        /// value is larger than the one on Provision.
        /// </summary>
        [ExecutionTimeout((ExecutionTimeoutType)(300 * 1000))]
        public override void Destroy()
        {
            PerlMapping mapping;
            int index;

            index = GetIISIndex();
            if (index > 0)
            {
                try
                {
                    mapping = mRemoteObject.DeletePerl(index);
                }
                catch (System.Exception e)
                {
                    ActionLog.Warn("Perl destroy failed : " + e.Message);
                    // Returning here also skips cleanup of every subdomain.
                    return;
                }
                if (mapping.Number != 0)
                {
                    ActionLog.Warn ("Perl destroy failed");
                    return;
                }
            }
            else
            {
                ActionLog.Warn("Perl destroy failed : Invalid IIS index " + index.ToString());
                return;
            }

            ArrayList arraylist = GetSubDomainsList();
            for (int i = 0; i < arraylist.Count; i++)
            {
                index = Convert.ToInt32(arraylist[i].ToString());
                // Non-positive subdomain indexes are skipped without any log entry.
                if (index > 0)
                {
                    try
                    {
                        mapping = mRemoteObject.DeletePerl(index);
                    }
                    catch (Exception ex)
                    {
                        ActionLog.Err("Perl destroy failed: Unable to delete perl for subdomain " + index.ToString() + ": " + ex.Message);
                    }
                    if (mapping.Number != 0)
                    {
                        ActionLog.Err("Perl destroy failed: Unable to delete perl for subdomain " + index.ToString());
                    }
                }
            }
        }
    }

    public class PerlServiceComponentInstance : ServiceComponentInstance
    {
        public PerlServiceComponentInstance(ServiceComponentInstanceData data) : base(data) { }
    }
}
