// Stand-in for Rg.Plugins.Popup: the stack of popups shown over the app's pages.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// Popups lie over MainPage in the order pushed; the last one is on top. They are no part of
    /// any navigation stack.
    /// </summary>
    public class PopupNavigation
    {
        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => _popupStack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            _popupStack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (_popupStack.Count == 0)
                throw new InvalidOperationException("No popup is shown.");
            var page = _popupStack[_popupStack.Count - 1];
            _popupStack.Remove(page);
            page.SendDisappearing();
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup
{
    /// <summary>
    /// Platform hooks of the popups.
    /// </summary>
    public static class Popup
    {
        /// <summary>
        /// Takes the activity that hosts the popups; nothing to set up where nothing draws.
        /// </summary>
        public static void Init(object context)
        {
        }

        /// <summary>
        /// Back closes the top popup and returns true; with none shown it runs backPressedHandler.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            if (Services.PopupNavigation.Instance.PopupStack.Count == 0)
            {
                backPressedHandler?.Invoke();
                return false;
            }
            Services.PopupNavigation.Instance.PopAsync();
            return true;
        }
    }
}
