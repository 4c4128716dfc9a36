/*
 * Builds the app-wide resource dictionary of per-platform, per-idiom styles.
 */
using Prism.Unity;
using Xamarin.Forms;

namespace TelbeLor
{
    public partial class App : PrismApplication
    {
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            resources.Add(new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = new OnPlatform<string> { Android = "Coda-Regular.ttf#Coda", iOS = "Coda" } }
                }
            });

            resources.Add("LoginSocial", new Style(typeof(Span))
            {
                Setters =
                {
                    new Setter { Property = Span.FontFamilyProperty, Value = new OnPlatform<string> { Android = "icomoon.ttf#icomoon", iOS = "icomoon" } }
                }
            });

            resources.Add(new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = Entry.FontFamilyProperty, Value = new OnPlatform<string> { Android = "Coda-Regular.ttf#Coda", iOS = "Coda" } }
                }
            });

            resources.Add("DashboardLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Phone = 20, Default = 25, Tablet = 25 } },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = new OnIdiom<double> { Phone = 40, Default = 50, Tablet = 50 } },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#99000000") },
                    new Setter { Property = Label.TextColorProperty, Value = Color.White }
                }
            });

            resources.Add("LabelListItem", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Phone = 16, Default = 25, Tablet = 25 } },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = new OnIdiom<double> { Phone = 40, Default = 50, Tablet = 50 } },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#E6FFFFFF") },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            });

            resources.Add("LabelListItem2", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Phone = 16, Default = 25, Tablet = 25 } },
                    new Setter { Property = VisualElement.MinimumHeightRequestProperty, Value = new OnIdiom<double> { Phone = 50, Default = 60, Tablet = 60 } },
                    new Setter { Property = Label.TextColorProperty, Value = Color.White },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start }
                }
            });

            resources.Add("FrameStyle", new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = Frame.CornerRadiusProperty, Value = 10f },
                    new Setter { Property = Frame.OutlineColorProperty, Value = Color.Gray },
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(15, 7, 15, 7), Tablet = new Thickness(30, 12, 30, 12), Default = new Thickness(20, 10, 20, 10) } },
                    new Setter { Property = Layout.IsClippedToBoundsProperty, Value = true },
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0) },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Frame.HasShadowProperty, Value = false },
                    new Setter { Property = Frame.OutlineColorProperty, Value = Color.Gray }
                }
            });

            resources.Add("FrameDetailStyle", new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = Frame.CornerRadiusProperty, Value = 10f },
                    new Setter { Property = Frame.OutlineColorProperty, Value = Color.Gray },
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(15, 20, 15, 0), Tablet = new Thickness(30, 25, 30, 0), Default = new Thickness(20, 10, 20, 10) } },
                    new Setter { Property = Layout.IsClippedToBoundsProperty, Value = true },
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0) },
                    new Setter { Property = Frame.HasShadowProperty, Value = new OnPlatform<bool> { Android = false, iOS = true } },
                    new Setter { Property = Frame.OutlineColorProperty, Value = Color.Gray }
                }
            });

            resources.Add("ListViewItems", new Style(typeof(ListView))
            {
                Setters =
                {
                    new Setter { Property = ListView.RowHeightProperty, Value = new OnIdiom<int> { Phone = 180, Default = 200, Tablet = 250 } },
                    new Setter { Property = ListView.SelectedItemProperty, Value = "0" },
                    new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.None }
                }
            });

            resources.Add("DefaultPageButtons", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                    new Setter { Property = Button.BorderColorProperty, Value = Color.Black },
                    new Setter { Property = Button.BorderRadiusProperty, Value = 5 },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 100d },
                    new Setter { Property = Button.BorderWidthProperty, Value = 0.5 },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Button.FontFamilyProperty, Value = new OnPlatform<string> { iOS = "Coda", Android = "Coda-Regular.ttf#Coda" } }
                }
            });

            resources.Add("MenuLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(15, 8, 0, 8) },
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Phone = 20, Tablet = 24 } },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = Label.TextColorProperty, Value = Color.White },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#3A3839") }
                }
            });

            resources.Add("PromoTitleLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Tablet = Device.GetNamedSize(NamedSize.Large, typeof(Label)), Phone = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) } },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Gray },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            });

            resources.Add("PromoDiscountLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Tablet = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), Phone = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) } },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0) },
                    new Setter { Property = Label.TextColorProperty, Value = Color.White },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            });

            resources.Add("PromoPriceLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Tablet = Device.GetNamedSize(NamedSize.Large, typeof(Label)), Phone = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) } },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0) },
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#d9411e") },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            });

            resources.Add("PromoPreviousPriceLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Tablet = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), Phone = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) } },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0) },
                    new Setter { Property = Label.TextDecorationsProperty, Value = TextDecorations.Strikethrough },
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#000") },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            });

            resources.Add("CartButton", new Style(typeof(ImageButton))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(13) },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = new OnIdiom<double> { Phone = 25, Tablet = 30, Default = 27 } },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = new OnIdiom<double> { Phone = 25, Tablet = 30, Default = 27 } },
                    new Setter { Property = ImageButton.SourceProperty, Value = ImageSource.FromFile("cart.png") },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start }
                }
            });

            resources.Add("StackLayoutStore", new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(15, 0, 15, 0), Tablet = new Thickness(30, 0, 30, 0) } },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0) }
                }
            });

            resources.Add("GridDetails", new Style(typeof(Grid))
            {
                Setters =
                {
                    new Setter { Property = Grid.ColumnSpacingProperty, Value = 4d },
                    new Setter { Property = Grid.RowSpacingProperty, Value = new OnIdiom<double> { Phone = 4, Tablet = 6 } }
                }
            });

            resources.Add("StoreName", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(0, 10, 0, 0), Tablet = new Thickness(0, 15, 0, 0) } },
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Phone = 20, Default = 27, Tablet = 30 } },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            });

            resources.Add("MapFrame", new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(0, 3, 0, 10), Tablet = new Thickness(0, 3, 0, 15) } },
                    new Setter { Property = Layout.IsClippedToBoundsProperty, Value = true },
                    new Setter { Property = Frame.CornerRadiusProperty, Value = 15f },
                    new Setter { Property = Frame.OutlineColorProperty, Value = Color.Gray },
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0) }
                }
            });

            resources.Add("MapStyle", new Style(typeof(ContentView))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = new OnIdiom<double> { Phone = 170, Tablet = 250, Default = 220 } }
                }
            });

            resources.Add("StoreDetails", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Phone = 13, Default = 20, Tablet = 20 } },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 4) }
                }
            });

            resources.Add("StoreDetailsPropertyTitle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Phone = 16, Default = 22, Tablet = 23 } },
                    new Setter { Property = Label.FontFamilyProperty, Value = "Default" },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Start }
                }
            });

            resources.Add("StoreDetailsPropertyValue", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Phone = 15, Default = 22, Tablet = 22 } },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Start }
                }
            });

            resources.Add("ProfileEntry", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Default = new Thickness(0, 0, 0, 10) } }
                }
            });

            resources.Add("EntryRegisterPage", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 8) },
                    new Setter { Property = Entry.FontSizeProperty, Value = new OnIdiom<double> { Default = 20, Phone = 18, Tablet = 30 } },
                    new Setter { Property = Entry.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand }
                }
            });

            resources.Add("PickerRegisterPage", new Style(typeof(Picker))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 8) },
                    new Setter { Property = Picker.FontSizeProperty, Value = new OnIdiom<double> { Default = 20, Phone = 18, Tablet = 30 } },
                    new Setter { Property = Picker.FontFamilyProperty, Value = new OnPlatform<string> { iOS = "Coda", Android = "Coda-Regular.ttf#Coda" } }
                }
            });

            resources.Add("TermsLabelUnderline", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = Color.Blue },
                    new Setter { Property = Label.TextDecorationsProperty, Value = TextDecorations.Underline },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 200d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 5, 0, 0) },
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Default = 15, Phone = 15, Tablet = 25 } }
                }
            });

            resources.Add("TermsLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 200d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 5, 0, 0) },
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Default = 15, Phone = 15, Tablet = 25 } }
                }
            });

            resources.Add("ButtonRegisterPage", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Desktop = new Thickness(0, 30, 0, 30), Phone = new Thickness(0, 20, 0, 20), Tablet = new Thickness(0, 30, 0, 30) } },
                    new Setter { Property = Button.PaddingProperty, Value = new OnIdiom<Thickness> { Tablet = new Thickness(0, 10, 0, 10), Phone = new Thickness(0, 5, 0, 5), Default = new Thickness(0, 7, 0, 7) } },
                    new Setter { Property = Button.FontSizeProperty, Value = new OnIdiom<double> { Default = 16, Phone = 16, Tablet = 20 } },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Button.BorderColorProperty, Value = Color.Gray },
                    new Setter { Property = Button.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Button.BorderWidthProperty, Value = 0.5 },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill },
                    new Setter { Property = Button.FontFamilyProperty, Value = new OnPlatform<string> { iOS = "Coda", Android = "Coda-Regular.ttf#Coda" } }
                }
            });

            resources.Add("LogoRegisterPage", new Style(typeof(Image))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = new OnIdiom<double> { Phone = 125, Tablet = 225 } },
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(0, 0, 0, 15), Tablet = new Thickness(0, 0, 0, 50) } },
                    new Setter { Property = Image.AspectProperty, Value = Aspect.AspectFit },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand }
                }
            });

            resources.Add("GridLoginPage", new Style(typeof(Grid))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = new OnIdiom<double> { Phone = 300, Tablet = 600 } }
                }
            });

            resources.Add("EntryErrorLogin", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = Color.Red },
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Phone = 10, Default = 15, Tablet = 15 } },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(2) }
                }
            });

            resources.Add("EntryLoginPage", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 8) },
                    new Setter { Property = Entry.FontSizeProperty, Value = new OnIdiom<double> { Default = 20, Phone = 18, Tablet = 30 } },
                    new Setter { Property = Entry.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand }
                }
            });

            resources.Add("ForgotPasswordLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = Color.Gray },
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Phone = 12, Default = 17, Tablet = 17 } },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0) },
                    new Setter { Property = Label.FontFamilyProperty, Value = new OnPlatform<string> { iOS = "Coda", Android = "Coda-Regular.ttf#Coda" } }
                }
            });

            resources.Add("ButtonLoginPage", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 8) },
                    new Setter { Property = Button.PaddingProperty, Value = new OnIdiom<Thickness> { Tablet = new Thickness(0, 10, 0, 10), Phone = new Thickness(0), Default = new Thickness(0) } },
                    new Setter { Property = Button.FontSizeProperty, Value = new OnIdiom<double> { Default = 16, Phone = 16, Tablet = 20 } },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Button.BorderColorProperty, Value = Color.Gray },
                    new Setter { Property = Button.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Button.BorderWidthProperty, Value = 0.5 },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Button.FontFamilyProperty, Value = new OnPlatform<string> { iOS = "Coda", Android = "Coda-Regular.ttf#Coda" } }
                }
            });

            resources.Add("LabelForgotPage", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(20, 0, 20, 0), Tablet = new Thickness(40, 0, 40, 0) } },
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Default = 18, Phone = 17, Tablet = 27 } },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black }
                }
            });

            resources.Add("HeaderForgotPage", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(20), Tablet = new Thickness(40) } },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Phone = 20, Tablet = 30 } }
                }
            });

            resources.Add("EntryForgotPage", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(20, 4, 20, 10), Tablet = new Thickness(40, 10, 40, 20) } },
                    new Setter { Property = Entry.FontSizeProperty, Value = new OnIdiom<double> { Default = 20, Phone = 16, Tablet = 25 } },
                    new Setter { Property = Entry.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand }
                }
            });

            resources.Add("InfoForgotPage", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Phone = 16, Tablet = 22 } }
                }
            });

            resources.Add("ButtonForgotPage", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(20, 0, 20, 0), Tablet = new Thickness(40, 0, 40, 0) } },
                    new Setter { Property = Button.PaddingProperty, Value = new OnIdiom<Thickness> { Tablet = new Thickness(0, 10, 0, 10), Phone = new Thickness(0), Default = new Thickness(0) } },
                    new Setter { Property = Button.FontSizeProperty, Value = new OnIdiom<double> { Default = 16, Phone = 16, Tablet = 24 } },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Button.BorderColorProperty, Value = Color.Gray },
                    new Setter { Property = Button.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Button.BorderWidthProperty, Value = 0.5 },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Button.FontFamilyProperty, Value = new OnPlatform<string> { iOS = "Coda", Android = "Coda-Regular.ttf#Coda" } }
                }
            });

            resources.Add("EntryChangePasswordLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(40, 0, 40, 0), Tablet = new Thickness(40, 0, 40, 0) } },
                    new Setter { Property = Label.FontSizeProperty, Value = new OnIdiom<double> { Default = 20, Phone = 16, Tablet = 25 } },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand }
                }
            });

            resources.Add("ButtonChangePasswordPage", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(40, 0, 40, 0), Tablet = new Thickness(40, 0, 40, 0) } },
                    new Setter { Property = Button.PaddingProperty, Value = new OnIdiom<Thickness> { Tablet = new Thickness(0, 10, 0, 10), Phone = new Thickness(0), Default = new Thickness(0) } },
                    new Setter { Property = Button.FontSizeProperty, Value = new OnIdiom<double> { Default = 16, Phone = 16, Tablet = 24 } },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Button.BorderColorProperty, Value = Color.Gray },
                    new Setter { Property = Button.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Button.BorderWidthProperty, Value = 0.5 },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Button.FontFamilyProperty, Value = new OnPlatform<string> { iOS = "Coda", Android = "Coda-Regular.ttf#Coda" } }
                }
            });
        }
    }
}
