using System.Net;
using System.Net.Mail;

namespace a
{
    /// <summary>
    /// Sends one message from and to the sender address.
    /// </summary>
    public static class TestEmailSender
    {
        /// <summary>
        /// Credentials are used only when a user name is given; errors propagate to the caller.
        /// </summary>
        public static void A(string fromAddress, string fromName, string subject, string body,
                             string user, string password, string host, int port)
        {
            var from = new MailAddress(fromAddress, fromName);
            using (var message = new MailMessage(from, from))
            using (var client = new SmtpClient(host, port))
            {
                message.Subject = subject;
                message.Body = body;
                if (!string.IsNullOrWhiteSpace(user))
                {
                    client.Credentials = new NetworkCredential(user, password);
                }
                client.Send(message);
            }
        }
    }
}
