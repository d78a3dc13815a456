using System;

namespace DRALETO.Mobile.ViewModels.SideMenu
{
    /// <summary>
    /// An entry of the side menu; choosing it runs its action.
    /// </summary>
    public class SideMenuItem
    {
        public SideMenuItem(string title, string icon, Action action, bool showDivider = false)
        {
            Title = title;
            Icon = icon;
            Action = action;
            ShowDivider = showDivider;
        }

        public string Title { get; }
        public string Icon { get; }
        public Action Action { get; }
        public bool ShowDivider { get; }
    }
}
