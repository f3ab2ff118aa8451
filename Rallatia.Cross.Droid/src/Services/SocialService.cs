/*
 * Hands text to other Android apps through send intents, either a general share chooser or an
 * email composer.
 */
using System;
using Infrastructure.Common.Contracts;
using Android.Content;

namespace Rallatia.Cross.Services
{
    class SocialService : ISocialService
    {
        public void ShareMessage(string message)
        {
            Intent intent = new Intent();
            intent.SetAction(Intent.ActionSend);
            // The plain-text type lets any app that accepts shared text appear in the chooser
            // titled Share.
            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraText, message);
            Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(intent, "Share"));
        }

        public void SendEmail(string[] to, string subject, string message)
        {
            Intent email = new Intent(Intent.ActionSend);
            email.PutExtra(Intent.ExtraEmail, to);
            email.PutExtra(Intent.ExtraSubject, subject);
            email.PutExtra(Intent.ExtraText, message);
            // The message/rfc822 type narrows the handlers to email clients, and the recipients
            // array fills the To field.
            email.SetType("message/rfc822");
            Xamarin.Forms.Forms.Context.StartActivity(email);
        }

        public void LoginFacebook(string appId, Action<string> loginCompleted)
        {
        }

        public void LoginTwitter(string consumerKey, string consumerSecret, Uri callbackUrl, Action<string> loginCompleted)
        {
        }
    }
}
