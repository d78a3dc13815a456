using System;
using DRALETO.Mobile.Controls;
using Prism.Commands;

namespace DRALETO.Mobile.Models
{
    /// <summary>
    /// A row of a page menu. Without an action the row does nothing when tapped.
    /// </summary>
    public class MenuItem : BaseListViewElement
    {
        private readonly Action _action;

        public MenuItem(string title, string description, string icon, Action action = null)
        {
            Title = title;
            Description = description;
            Icon = icon;
            _action = action;
        }

        public string Title { get; }
        public string Description { get; }
        public string Icon { get; }

        public DelegateCommand OpenActionCommand => new DelegateCommand(() => _action?.Invoke());
    }
}
