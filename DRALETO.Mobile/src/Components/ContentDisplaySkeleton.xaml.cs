/*
 * A loading placeholder view that shows one, two or three paragraph blocks depending on its Size.
 * Setting Size runs SizePropertyChanged, which shows the blocks cumulatively and writes the
 * matching count into ParagraphCount. ParagraphCount is an output of that choice: setting it alone
 * changes no visibility.
 */
using DRALETO.Mobile.CommonControls;
using DRALETO.Mobile.Constants;
using DRALETO.Mobile.ViewModels;
using DRALETO.DTO;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContentDisplaySkeleton : ContentView
    {
        /// <summary>
        /// Defaults to 1 to agree with the Default size. Only SizePropertyChanged gives it a new
        /// value here.
        /// </summary>
        public static readonly BindableProperty ParagraphCountProperty = BindableProperty.Create("ParagraphCount", typeof(int), typeof(ContentDisplaySkeleton), 1,
            propertyChanged: ParagraphCountPropertyChanged);

        public static readonly BindableProperty SizeProperty = BindableProperty.Create("Size", typeof(ContentDisplaySkeletonSize), typeof(ContentDisplaySkeleton), ContentDisplaySkeletonSize.Default, propertyChanged: SizePropertyChanged);



        public ContentDisplaySkeleton()
        {
            InitializeComponent();


            // Bindable properties do not raise propertyChanged for their default value, so a
            // control left at Size Default needs this one-paragraph layout set up front.
            DefaultParagraphControl.IsVisible = true;
            LargeParagraphControl.IsVisible = false;
            ExtraLargeParagraphControl.IsVisible = false;
        }


        public int ParagraphCount
        {
            get => (int)GetValue(ParagraphCountProperty);
            set => SetValue(ParagraphCountProperty, value);
        }


        static void ParagraphCountPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {

            ContentDisplaySkeleton control = (ContentDisplaySkeleton)bindable;

            if (oldValue != newValue)
            {

                control.ParagraphCount = (int)newValue;


            }
        }


        public ContentDisplaySkeletonSize Size
        {
            get => (ContentDisplaySkeletonSize)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }


        static void SizePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ContentDisplaySkeleton control = (ContentDisplaySkeleton)bindable;

            control.Size = (ContentDisplaySkeletonSize)newValue;


            // Each larger size keeps the smaller sizes' blocks visible and adds one. For example,
            // Size Large sets ParagraphCount to 2 and shows the Default and Large blocks, with the
            // ExtraLarge block hidden.
            switch (control.Size)
            {
                case ContentDisplaySkeletonSize.Default:
                // Any value outside the three named members, such as an integer cast to the enum,
                // falls back to the one-paragraph layout.
                default:

                    control.ParagraphCount = 1;

                    control.DefaultParagraphControl.IsVisible = true;
                    control.LargeParagraphControl.IsVisible = false;
                    control.ExtraLargeParagraphControl.IsVisible = false;

                    break;

                case ContentDisplaySkeletonSize.Large:

                    control.ParagraphCount = 2;

                    control.DefaultParagraphControl.IsVisible = true;
                    control.LargeParagraphControl.IsVisible = true;
                    control.ExtraLargeParagraphControl.IsVisible = false;

                    break;

                case ContentDisplaySkeletonSize.ExtraLarge:

                    control.ParagraphCount = 3;

                    control.DefaultParagraphControl.IsVisible = true;
                    control.LargeParagraphControl.IsVisible = true;
                    control.ExtraLargeParagraphControl.IsVisible = true;
                    break;

            }



        }
    }

    /// <summary>
    /// Members are listed from smallest to largest, matching paragraph counts 1, 2 and 3.
    /// </summary>
    public enum ContentDisplaySkeletonSize
    {
        Default,
        Large,
        ExtraLarge
    }
}
