/*
 * Shows previous sessions through four bindable properties (average time, average strength, a list
 * of BabyKicksDto and a ShowIndividualItems flag) that the hosting page sets by binding. The
 * constructor points three named child controls from the XAML at this view, so those controls read
 * these properties rather than the page's data.
 */
using System.Collections.Generic;
using DRALETO.DTOs.DatabaseDtos;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Components
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PreviousSessionsView : ContentView
	{
		/// <summary>
		/// Defaults to an empty string and binds two-way, so a value set on the view is written
		/// back to the bound source on the page.
		/// </summary>
		public static readonly BindableProperty AverageTimeProperty =
			BindableProperty.Create(nameof(AverageTime), typeof(string), typeof(PreviousSessionsView), string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: AverageTimePropertyChanged);
        public string AverageTime
		{
			get => GetValue(AverageTimeProperty).ToString();
			set => SetValue(AverageTimeProperty, value);
		}
		private static void AverageTimePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is PreviousSessionsView control)
			{
				if (oldValue != newValue)
				{
                    // A null new value is stored as an empty string, which matches the default.
                    control.AverageTime = newValue?.ToString() ?? string.Empty;
				}
			}
		}

		/// <summary>
		/// Starts at 0.0 until a binding supplies another value.
		/// </summary>
		public static readonly BindableProperty AverageStrengthProperty =
			BindableProperty.Create(nameof(AverageStrength), typeof(double), typeof(PreviousSessionsView), 0.0, defaultBindingMode: BindingMode.TwoWay, propertyChanged: AverageStrengthPropertyChanged);
        public double AverageStrength
		{
			get => (double)GetValue(AverageStrengthProperty);
			set => SetValue(AverageStrengthProperty, value);
		}
		private static void AverageStrengthPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is PreviousSessionsView control)
			{
				if (oldValue != newValue)
				{
					control.AverageStrength = (double)newValue;
				}
			}
		}

		/// <summary>
		/// No list is created by default, so Kicks stays null until the page binds one.
		/// </summary>
		public static readonly BindableProperty KicksProperty =
			BindableProperty.Create(nameof(Kicks), typeof(IList<BabyKicksDto>), typeof(PreviousSessionsView), default(IList<BabyKicksDto>), defaultBindingMode: BindingMode.TwoWay, propertyChanged: KicksPropertyChanged);
		public IList<BabyKicksDto> Kicks
		{
			get => (IList<BabyKicksDto>)GetValue(KicksProperty);
			set => SetValue(KicksProperty, value);
		}
		private static void KicksPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is PreviousSessionsView control)
			{
				if (oldValue != newValue)
				{
					control.Kicks = (IList<BabyKicksDto>)newValue;
				}
			}
		}

		/// <summary>
		/// Starts as true unless a binding supplies another value.
		/// </summary>
		public static readonly BindableProperty ShowIndividualItemsProperty =
			BindableProperty.Create(nameof(ShowIndividualItems), typeof(bool), typeof(PreviousSessionsView), true, defaultBindingMode: BindingMode.TwoWay, propertyChanged: ShowIndividualItemsPropertyChanged);
		public bool ShowIndividualItems
		{
			get => (bool)GetValue(ShowIndividualItemsProperty);
			set => SetValue(ShowIndividualItemsProperty, value);
		}
		private static void ShowIndividualItemsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is PreviousSessionsView control)
			{
				if (oldValue != newValue)
				{
					control.ShowIndividualItems = (bool)newValue;
				}
			}
		}

        public PreviousSessionsView()
		{
			InitializeComponent();

			// This must come after InitializeComponent, which creates these named controls. Only
			// the child controls get this view as their context, so their bindings resolve against
			// its properties. The view's own context is still inherited from the page, so the
			// page's bindings to these properties keep working.
			AverageTimeControl.BindingContext = this;
			KickStrengthGraphControl.BindingContext = this;
			KickTimeGraphControl.BindingContext = this;
		}
	}
}
