using System;
using System.Net.Mail;

namespace LanmeFen.WVH
{
	/// <summary>
	/// A plain-text e-mail (from, to, subject, body, optional CC) sent through the
	/// SMTP server of the application's mail settings, or the local one.
	/// </summary>
	public class SendMail
	{
		private string m_from;
		private string m_to;
		private string m_cc;
		private string m_subject;
		private string m_body;

		public SendMail(string from, string to, string subject, string body)
		{
			m_from = from;
			m_to = to;
			m_subject = subject;
			m_body = body;
		}

		public void SetCC(string cc)
		{
			m_cc = cc;
		}

		public void Send()
		{
			MailMessage message = new MailMessage();
			message.From = new MailAddress(m_from);
			message.To.Add(m_to);
			if (m_cc != null && m_cc.Length > 0)
				message.CC.Add(m_cc);
			message.Subject = m_subject;
			message.Body = m_body;

			SmtpClient client = new SmtpClient();
			if (client.Host == null || client.Host.Length == 0)
				client.Host = "localhost";
			client.Send(message);
		}
	}
}
