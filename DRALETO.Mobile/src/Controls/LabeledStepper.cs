/*
 * A labelled field that holds a − button, the Count label and a + button in a three-column grid,
 * where the middle column takes the spare width. Each button adds or removes one from Count and
 * clamps the result to MinCount or MaxCount. Count is two-way, so the page sees every step.
 */
using System;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A labelled, validated counter with − and + buttons that keep Count within MinCount and MaxCount.
    /// </summary>
    public class LabeledStepper : LabeledControl
    {
        public static readonly BindableProperty CountProperty =
            BindableProperty.Create(nameof(Count), typeof(int), typeof(LabeledStepper), 0, BindingMode.TwoWay);

        public static readonly BindableProperty MinCountProperty =
            BindableProperty.Create(nameof(MinCount), typeof(int), typeof(LabeledStepper), 0);

        public static readonly BindableProperty MaxCountProperty =
            BindableProperty.Create(nameof(MaxCount), typeof(int), typeof(LabeledStepper), int.MaxValue);

        public LabeledStepper()
        {
            var count = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
            count.SetBinding(Xamarin.Forms.Label.TextProperty, nameof(Count));
            var grid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition(), new ColumnDefinition { Width = GridLength.Auto } }
            };
            // Math.Max stops Count at MinCount; with MinCount 0, a Count of 0 stays 0. A Count
            // below MinCount that was set from outside jumps up to MinCount on the first tap, for
            // example from −3 to 0.
            grid.Children.Add(StepButton("−", () => Count = Math.Max(MinCount, Count - 1)), 0, 0);
            grid.Children.Add(count, 1, 0);
            // With the default MaxCount of int.MaxValue, the + button has no practical upper
            // bound.
            grid.Children.Add(StepButton("+", () => Count = Math.Min(MaxCount, Count + 1)), 2, 0);
            SetInput(grid);
        }

        public int Count
        {
            get => (int)GetValue(CountProperty);
            set => SetValue(CountProperty, value);
        }

        public int MinCount
        {
            get => (int)GetValue(MinCountProperty);
            set => SetValue(MinCountProperty, value);
        }

        public int MaxCount
        {
            get => (int)GetValue(MaxCountProperty);
            set => SetValue(MaxCountProperty, value);
        }

        /// <summary>
        /// Each button's Command wraps its step action. The button follows the control's IsEnabled
        /// once SetInput makes this control the binding context.
        /// </summary>
        private Button StepButton(string text, Action step)
        {
            var button = new Button { Text = text, BackgroundColor = Color.Transparent, Command = new Command(step) };
            button.SetBinding(IsEnabledProperty, nameof(IsEnabled));
            return button;
        }
    }
}
