/*
 * Fetches the Urchin login and report address from the virtual service component backend, with one
 * named Invoke call per value. Each getter casts the reply to an EDictionary and reads one string
 * entry from it. Any failure, such as a reply of the wrong type or a missing reply, propagates to
 * the caller, and ViewUrchinReport.RenderForm turns it into an error page.
 */
using System;
using System.Security.Principal;
using System.Web.Security;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;

namespace Minonex.Services.Urchin {
    /// <summary>
    /// Here is the summary for calling urchin VSC backend.
    /// </summary>
    public class UrchinVSCBackend : VirtualServiceComponentBackendWrapper {
        public UrchinVSCBackend() {
        }
        public string GetUrchinUser() {
            string user = null;
            try {
                EDictionary ed = (EDictionary)Invoke("GetUrchinUser", null);
                user = (string)ed["user"];
            }
            catch (Exception e) {
                throw e;
            }
            return user;
        }

        public string GetUrchinPassword() {
            string password = null;
            try {
                EDictionary ed = (EDictionary)Invoke("GetUrchinPassword", null);
                password = (string)ed["user"];
            }
            catch (Exception e) {
                throw e;
            }
            return password;
        }

        public string GetUrchinUrl() {
            string url = null;
            try {
                EDictionary ed = (EDictionary)Invoke("GetUrchinUrl", null);
                // The entry is cast to string, so a non-string value throws here instead of
                // becoming null.
                url = (string)ed["url"];
            }
            catch (Exception e) {
                throw e;
            }
            return url;
        }

    }
}
