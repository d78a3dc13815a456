using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A list view that runs LoadCommand when its last item appears, so the next page can be loaded.
    /// </summary>
    public class LazyListView : ListView
    {
        public static readonly BindableProperty LoadCommandProperty =
            BindableProperty.Create(nameof(LoadCommand), typeof(ICommand), typeof(LazyListView));

        public LazyListView()
        {
            ItemAppearing += (s, e) =>
            {
                if (ItemsSource is IList items && e.ItemIndex == items.Count - 1 && LoadCommand?.CanExecute(null) == true)
                {
                    LoadCommand.Execute(null);
                }
            };
        }

        public ICommand LoadCommand
        {
            get => (ICommand)GetValue(LoadCommandProperty);
            set => SetValue(LoadCommandProperty, value);
        }
    }
}
