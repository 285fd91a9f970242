// Stand-in for the phone platform's alert and action sheet dialogs: Page.DisplayAlert and
// Page.DisplayActionSheet send these messages, and the platform shows a dialog and sets the result.
// Headless each one is printed and kept (Headless.Alerts, Headless.ActionSheets); the answer is the
// one a caller queued (Headless.AnswerAlert, Headless.AnswerActionSheet), else the cancel button.
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Forms.Headless
{
    static class Dialogs
    {
        internal const string AlertMessage = "Xamarin.SendAlert";
        internal const string ActionSheetMessage = "Xamarin.ShowActionSheet";

        static readonly object subscriber = new object();
        internal static readonly Queue<bool> AlertAnswers = new Queue<bool>();
        internal static readonly Queue<string> ActionSheetAnswers = new Queue<string>();

        internal static void Subscribe()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, AlertMessage);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, ActionSheetMessage);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, AlertMessage, OnAlert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, ActionSheetMessage, OnActionSheet);
        }

        static void OnAlert(Page page, AlertArguments alert)
        {
            bool answer;
            lock (Headless.Alerts)
            {
                Headless.Alerts.Add(alert);
                answer = AlertAnswers.Count > 0 ? AlertAnswers.Dequeue() : false;
            }
            var buttons = alert.Accept == null ? alert.Cancel : $"{alert.Accept}/{alert.Cancel}";
            Console.WriteLine($"[alert] {alert.Title}: {alert.Message} [{buttons}] -> {(answer ? alert.Accept : alert.Cancel)}");
            // The result is set through the main-thread queue, so an awaited DisplayAlert resumes
            // only when Headless.Run or RunUntil pumps, not at the tap of a shown dialog.
            Headless.Context.Post(_ => alert.SetResult(answer), null);
        }

        static void OnActionSheet(Page page, ActionSheetArguments sheet)
        {
            string answer;
            lock (Headless.ActionSheets)
            {
                Headless.ActionSheets.Add(sheet);
                // A queued answer is not checked against the sheet's buttons, so any string comes
                // back, where a user on the platform can pick only a shown button.
                answer = ActionSheetAnswers.Count > 0 ? ActionSheetAnswers.Dequeue() : sheet.Cancel;
            }
            var buttons = new List<string>();
            if (sheet.Destruction != null)
                buttons.Add(sheet.Destruction);
            if (sheet.Buttons != null)
                buttons.AddRange(sheet.Buttons);
            if (sheet.Cancel != null)
                buttons.Add(sheet.Cancel);
            Console.WriteLine($"[action sheet] {sheet.Title} [{string.Join("/", buttons)}] -> {answer}");
            Headless.Context.Post(_ => sheet.SetResult(answer), null);
        }
    }
}
