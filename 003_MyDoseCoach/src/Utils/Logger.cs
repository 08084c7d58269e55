/*
 * Keeps recent log lines in memory and saves a crash to two files in the documents folder.
 * LogUnhandledException writes the files, HasErrors reads them back into ErrorMessage and
 * ErrorStack, SendError mails the stack, and Clear deletes both. Every method swallows its own
 * exceptions, so logging never throws.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Net;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using static MyDoseCoach.Utils.Logger;
using Xamarin.Forms;

namespace MyDoseCoach.Utils
{
    public static class Logger
    {
        public enum LogType : byte
        {
            Debug,
            Information,
            Warning,
            Error,
            Fatal
        }

        const string messageErrorFile = "MyDoseCoachErrorMessage.log";
        const string stackErrorFile = "MyDoseCoachStackError.log";

        /// <summary>
        /// A ConcurrentBag keeps no order, so Log does not list messages in the sequence they were
        /// written.
        /// </summary>
        static ConcurrentBag<string> LogMessages = new ConcurrentBag<string>();

        static int maxLogMessages = 500;

        private static string ErrorStackFilePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), stackErrorFile);
            }
        }
        
        private static string ErrorMessageFilePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), messageErrorFile);
            }
        }

        private static void WriteLog(string msg, LogType logType, [CallerMemberName] string caller = "", params object[] objects)
        {
            try
            {
                // Each entry holds the local time, the level and the caller name; through
                // LogInformation, the caller is LogInformation's caller, forwarded explicitly.
                var message = string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}: {2}] {3}", DateTime.Now, logType, caller, msg);
                if (objects != null)
                {
                    foreach (var obj in objects)
                    {
                        message += "\nObject Type :" + (obj?.GetType()?.Name ?? "NULL");
                        // Each extra object is appended with its type name and indented JSON; a
                        // null object shows its type as NULL.
                        message += "\n" + JsonConvert.SerializeObject(obj, Formatting.Indented) + "\n--------------------------------------";
                    }
                }
                // Trims once the count passes 500: at 501 one item is taken before the add, so a
                // single writer holds 501 entries. TryTake removes any item, not necessarily the
                // oldest.
                if (LogMessages.Count() > maxLogMessages)
                {
                    LogMessages.TryTake(out string s);
                }
                LogMessages.Add(message);
            }
            catch { }
        }

        public static void LogInformation(string msg, [CallerMemberName] string caller = "", params object[] objects)
        {
            WriteLog(msg, LogType.Information, caller, objects);
        }

        public static string Log => string.Join(Environment.NewLine, LogMessages);

        public static void LogUnhandledException(Exception exception)
        {
            try
            {
                var fullErrorStack = string.Join("\n\n------ DATA LOG -----\n", new[] { exception.ToString(), Log });
                // The message file gets the inner exception's message when there is one, otherwise
                // the exception's own; the stack file gets the full exception followed by the
                // in-memory log.
                File.WriteAllText(ErrorMessageFilePath, exception.InnerException?.Message ?? exception.Message);
                File.WriteAllText(ErrorStackFilePath, fullErrorStack);
            }
            catch { }
        }

        public static bool HasErrors()
        {
            try
            {
                // A missing file leaves the property at its previous value rather than clearing
                // it.
                if (File.Exists(ErrorMessageFilePath))
                {
                    ErrorMessage = File.ReadAllText(ErrorMessageFilePath);
                }

                if (File.Exists(ErrorStackFilePath))
                {
                    ErrorStack = File.ReadAllText(ErrorStackFilePath);
                }
                return !string.IsNullOrWhiteSpace(ErrorMessage) || !string.IsNullOrWhiteSpace(ErrorStack);
            }
            catch
            {
                return false;
            }
        }

        public static string ErrorMessage { get; private set; }
        public static string ErrorStack { get; private set; }

        public static void Clear()
        {
            // The properties are reset even if deleting the files then fails.
            ErrorMessage = string.Empty;
            ErrorStack = string.Empty;
            try
            {
                File.Delete(ErrorMessageFilePath);
                File.Delete(ErrorStackFilePath);
            }
            catch { }

        }

        public static void SendError()
        {
            try
            {
                using MailMessage mail = new MailMessage();
                using SmtpClient SmtpServer = new SmtpClient("smtp.gmail.com");

                mail.From = new MailAddress("crash.reports@mailer.example");
                mail.To.Add("developer.one@vendor.example");
                mail.To.Add("developer.two@vendor.example");
                mail.To.Add("support@vendor.example");
                mail.Subject = "MDC Error";
                // The body is ErrorStack, which only HasErrors fills, so HasErrors must run first
                // or an empty or earlier body is sent.
                mail.Body = ErrorStack;

                // Port 587 with EnableSsl upgrades the connection to TLS after connecting; any
                // send failure is swallowed.
                SmtpServer.Port = 587;
                SmtpServer.Host = "smtp.gmail.com";
                SmtpServer.EnableSsl = true;
                SmtpServer.UseDefaultCredentials = false;
                SmtpServer.Credentials = new NetworkCredential("crash.reports@mailer.example", "SMTP_PASSWORD_PLACEHOLDER");
                SmtpServer.Send(mail);
            }
            catch { }
        }
    }

}
