// Stand-in for Xamarin.CommunityToolkit: attached properties that swap a layout's children for
// the StateView of its current state.
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// Setting CurrentState on a layout replaces its children with the matching StateView and
    /// None puts the original children back. A state with no StateView leaves the children as
    /// they are.
    /// </summary>
    public static class StateLayout
    {
        public static readonly BindableProperty CurrentStateProperty = BindableProperty.CreateAttached("CurrentState",
            typeof(LayoutState), typeof(StateLayout), LayoutState.None, propertyChanged: OnCurrentStateChanged);

        public static readonly BindableProperty StateViewsProperty = BindableProperty.CreateAttached("StateViews",
            typeof(IList<StateView>), typeof(StateLayout), null, defaultValueCreator: b => new List<StateView>());

        /// <summary>
        /// The layout's own children while a state view is shown, and the view shown in their place.
        /// </summary>
        private static readonly BindableProperty SwappedProperty = BindableProperty.CreateAttached("Swapped",
            typeof(Swap), typeof(StateLayout), null);

        public static LayoutState GetCurrentState(BindableObject b) => (LayoutState)b.GetValue(CurrentStateProperty);

        public static void SetCurrentState(BindableObject b, LayoutState value) => b.SetValue(CurrentStateProperty, value);

        public static IList<StateView> GetStateViews(BindableObject b) => (IList<StateView>)b.GetValue(StateViewsProperty);

        private class Swap
        {
            public List<View> Original = new List<View>();
            public View Shown;
        }

        private static void OnCurrentStateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is Layout<View> layout))
                return;
            var state = (LayoutState)newValue;
            var swap = (Swap)layout.GetValue(SwappedProperty);
            var stateView = GetStateViews(layout).FirstOrDefault(v => v.StateKey == state);
            if (state == LayoutState.None ? swap == null : stateView == null)
                return;

            if (swap == null)
                layout.SetValue(SwappedProperty, swap = new Swap());
            if (swap.Shown != null)
                layout.Children.Remove(swap.Shown);
            // Children added while a state view was shown join the original ones.
            swap.Original.AddRange(layout.Children);
            layout.Children.Clear();

            if (state == LayoutState.None)
            {
                foreach (var child in swap.Original)
                    layout.Children.Add(child);
                layout.ClearValue(SwappedProperty);
                return;
            }

            swap.Shown = CreateContent(stateView);
            if (layout is Grid grid)
            {
                Grid.SetRowSpan(swap.Shown, System.Math.Max(1, grid.RowDefinitions.Count));
                Grid.SetColumnSpan(swap.Shown, System.Math.Max(1, grid.ColumnDefinitions.Count));
            }
            layout.Children.Add(swap.Shown);
        }

        private static View CreateContent(StateView stateView)
        {
            if (stateView.Template == null)
                return stateView;
            var stack = new StackLayout { HorizontalOptions = stateView.HorizontalOptions, VerticalOptions = stateView.VerticalOptions };
            for (var i = 0; i < stateView.RepeatCount; i++)
                stack.Children.Add((View)stateView.Template.CreateContent());
            return stack;
        }
    }
}
