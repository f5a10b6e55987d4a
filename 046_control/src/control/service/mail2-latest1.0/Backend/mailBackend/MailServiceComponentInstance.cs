/*
 * Starts and stops the mail server for one component instance by invoking named mail API calls on
 * a backend object. The constructor picks that object once: a remote one reached over TCP, or a
 * local one. Any exception from a call is rethrown as CatchAllMailException with the API name and
 * the original message.
 */
using System;

using Minonex.WVH;
using LanmeFen.Backend;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.Services.mail.Backend
{
    public class MailServiceComponentInstance : ServiceComponentInstance
    {
        private mailRemotingInterface
        m_RemoteObject;

        /// <summary>
        /// Holds the output of the latest call; each Start or Stop overwrites it.
        /// </summary>
        private string m_stdout;

        private void InvokeMailAPI(string apiname, string[] args, out string stdout)
        {
            try
            {
                m_RemoteObject.InvokeMailAPI(apiname, args, out stdout);
            }
            catch (Exception e)
            {
                throw new CatchAllMailException(apiname, e.Message);
            }
        }

        public MailServiceComponentInstance(ServiceComponentInstanceData data) : base(data)
        {
            if (Constants.UNIFY_MODE) {
                // Builds a remoting proxy; no connection is made until the first call.
                m_RemoteObject = (mailRemotingInterface)Activator.GetObject(
                    typeof(mailRemotingInterface),
                    "tcp://"+data.ServerName+":19638/mail"
                );
            }
            else {
                m_RemoteObject = new mailBackendServer();
            }
        }

        public override void Start()
        {
            ActionLog.Info("mail: Resume mail server", new string[0]);
            string[] args = new string[0];
            InvokeMailAPI("EStartMailServer", args, out m_stdout);
        }

        public override void Stop()
        {
            ActionLog.Info("mail: Resume mail server", new string[0]);
            string[] args = new string[0];
            InvokeMailAPI("EStopMailServer", args, out m_stdout);
        }
    }
}
