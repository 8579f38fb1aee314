/*
 * Wraps an editor in a framed view whose border color shows the input state. Its bindable
 * properties hold text, placeholder, maximum length and a required flag, and the inner editor can
 * bind to them because its binding context is this control. The border uses the dark blue resource
 * at rest and while focused. On losing focus it turns red if a required editor is empty and green
 * otherwise.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomEditor : ContentView
    {
        public static BindableProperty TextProperty =
            BindableProperty.Create(
                nameof(Text),
                typeof(object),
                typeof(CustomEditor)
            );

        public static BindableProperty PlaceholderProperty =
            BindableProperty.Create(
                nameof(Placeholder),
                typeof(string),
                typeof(CustomEditor)
            );

        public static BindableProperty MaxLengthProperty =
            BindableProperty.Create(
                nameof(MaxLength),
                typeof(int),
                typeof(CustomEditor)
            );

        /// <summary>
        /// Defaults to false, so an empty editor turns red only when a page sets this flag. It is
        /// registered two-way.
        /// </summary>
        public static readonly BindableProperty IsRequiredProperty =
           BindableProperty.Create("IsRequired", typeof(bool), typeof(CustomEditor), false, BindingMode.TwoWay);

        public string Text
        {
            set => SetValue(TextProperty, value);
            get => (string)GetValue(TextProperty);
        }

        public string Placeholder
        {
            set => SetValue(PlaceholderProperty, value);
            get => (string)GetValue(PlaceholderProperty);
        }

        public int MaxLength
        {
            set => SetValue(MaxLengthProperty, value);
            get => (int)GetValue(MaxLengthProperty);
        }

        public bool IsRequired
        {
            set => SetValue(IsRequiredProperty, value);
            get => (bool)GetValue(IsRequiredProperty);
        }

        private Color colorOriginal;
        private Color colorIsBad;
        private Color colorIsOk;
        private Color colorIsWritering;


        public CustomEditor()
        {
            // Reads BlueDark from the application resources by key, so that resource must exist
            // before any instance is built or the indexer throws.
            colorOriginal = (Color.FromHex((Application.Current.Resources["BlueDark"].ToString())));
            colorIsBad = Color.Red;
            colorIsOk = Color.Green;
            colorIsWritering = (Color.FromHex((Application.Current.Resources["BlueDark"].ToString())));
            // Must run before the lines below, because it creates txtEditor and frmContent.
            InitializeComponent();


            txtEditor.BindingContext = this;

            frmContent.BackgroundColor = Color.White;
            frmContent.BorderColor = colorOriginal;

            txtEditor.Focused += (async (s, a) =>
            {
                frmContent.BorderColor = colorIsWritering;
            });


            txtEditor.Unfocused += (async (s, a) =>
            {
                // Example: IsRequired true with empty text gives red. Text "abc", or IsRequired
                // false with empty text, gives green.
                if (String.IsNullOrEmpty(txtEditor.Text) && IsRequired)
                {
                    frmContent.BorderColor = colorIsBad;
                }
                else
                {
                    frmContent.BorderColor = colorIsOk;
                }
            });
        }
    }
}
