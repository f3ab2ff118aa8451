/*
 * Declares social actions: sharing a message, composing an email to several recipients, and
 * Facebook or Twitter logins that report a string through a completion callback.
 */
using System;

namespace Infrastructure.Common.Contracts
{
    public interface ISocialService
    {
        void ShareMessage(string message);

        void SendEmail(string[] to, string subject, string message);

        void LoginFacebook(string appId, Action<string> loginCompleted);

        void LoginTwitter(
            string consumerKey, string consumerSecret, Uri callbackUrl,
            Action<string> loginCompleted);
    }
}
