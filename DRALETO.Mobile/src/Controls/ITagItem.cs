/*
 * Contract for a selectable tag with a title and position. Selection is offered through a Prism
 * command and an event.
 */
using Prism.Commands;
using System;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    public interface ITagItem
    {
        string TagTitle { get; set; }
        bool IsSelected { get; set; }
        int Index { get; set; }

        DelegateCommand SelectTagCommand { get; }

        event EventHandler SelectTagEvent;
    }
}
