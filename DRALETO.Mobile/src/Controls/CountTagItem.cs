/*
 * Contract for a selectable tag that carries a title, a position and a count. Selection is exposed
 * both as a Prism command and as an event.
 */
using Prism.Commands;
using System;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    public interface CountTagItem
    {
        string TagTitle { get; set; }
        bool IsSelected { get; set; }
        int Index { get; set; }
        int Count { get; set; }

        DelegateCommand SelectTagCommand { get; }

        event EventHandler SelectTagEvent;
    }
}
