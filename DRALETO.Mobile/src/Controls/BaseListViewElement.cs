/*
 * Base for list items that know whether they sit first or last in their list; setting either flag
 * raises a change notification through Prism's SetProperty.
 */
using Prism.Mvvm;

namespace DRALETO.Mobile.Controls
{
    public abstract class BaseListViewElement : BindableBase
    {
        private bool _isFirstElement;
        private bool _isLastElement;

        public bool IsFirstElement
        {
            get => _isFirstElement;
            set => SetProperty(ref _isFirstElement, value);
        }

        public bool IsLastElement
        {
            get => _isLastElement;
            set => SetProperty(ref _isLastElement, value);
        }
    }
}
