/*
 * Typed helpers over Prism navigation parameters, so the page that sends a callback, reminder or
 * flag and the page that receives it share one key string. Add methods write into a
 * NavigationParameters before navigating. Get methods read the INavigationParameters handed to the
 * destination and check ContainsKey first, so an absent key falls back to a default.
 */
using System;
using DRALETO.Mobile.Database.Objects;
using Prism.Navigation;

namespace DRALETO.Mobile.Application
{
    /// <summary>
    /// Named navigation parameters shared by several pages. A missing value reads as null or false,
    /// except CanCancel, which reads as true.
    /// </summary>
    public static class NavParams
    {
        private const string SuccessAction = "SuccessAction";
        private const string IsSigningIn = "IsSigningIn";
        private const string Email = "Email";
        private const string Reminder = "Reminder";
        private const string DeletedKickSession = "DeletedKickSession";
        private const string CanCancel = "CanCancel";

        public static void AddSuccessAction(NavigationParameters parameters, Action action) => parameters.Add(SuccessAction, action);

        public static Action GetSuccessAction(INavigationParameters parameters)
            => parameters.ContainsKey(SuccessAction) ? parameters[SuccessAction] as Action : null;

        /// <summary>
        /// A present value must be a boxed bool; the cast throws for anything else, including null.
        /// </summary>
        public static bool GetIsSigningIn(INavigationParameters parameters)
            => parameters.ContainsKey(IsSigningIn) && (bool)parameters[IsSigningIn];

        public static string GetEmail(INavigationParameters parameters)
            => parameters.ContainsKey(Email) ? parameters[Email] as string : null;

        public static void AddReminder(NavigationParameters parameters, LocalNotification reminder) => parameters.Add(Reminder, reminder);

        public static LocalNotification GetReminder(INavigationParameters parameters)
            => parameters.ContainsKey(Reminder) ? parameters[Reminder] as LocalNotification : null;

        public static void AddDeletedKickSession(NavigationParameters parameters) => parameters.Add(DeletedKickSession, true);

        /// <summary>
        /// Only the key's presence is checked, which matches AddDeletedKickSession always storing
        /// true.
        /// </summary>
        public static bool GetDeletedKickSession(INavigationParameters parameters) => parameters.ContainsKey(DeletedKickSession);

        /// <summary>
        /// Declared as an extension, so pages can call parameters.GetCanCancel(); a present value
        /// must be a bool.
        /// </summary>
        public static bool GetCanCancel(this INavigationParameters parameters)
            => !parameters.ContainsKey(CanCancel) || (bool)parameters[CanCancel];
    }
}
