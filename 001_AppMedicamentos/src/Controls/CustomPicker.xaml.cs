using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Controls
{
    /// <summary>
    /// Lista desplegable: un marco que muestra el texto elegido (o, sin él, el Placeholder); al tocarlo avisa con
    /// FrameClicked, cuyo parámetro es el mismo control, para que la página muestre las opciones.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPicker : ContentView
    {
        #region Eventos
        public event EventHandler FrameClicked;

        /// <summary>
        /// A disabled picker ignores taps.
        /// </summary>
        public virtual void FrameOn_Clicked(object sender, EventArgs e)
        {
            if (IsEnabled)
            {
                // The sender is always this picker, not the tapped frame.
                FrameClicked?.Invoke(this, e);
            }
        }
        #endregion

        #region Propiedades
        private readonly Color colorText;

        /// <summary>
        /// Two-way, so a choice made by the page flows back to its bound property.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(CustomPicker), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomPicker)bindable).ShowText());

        /// <summary>
        /// Changes to either Text or Placeholder redraw the label, so the shown text follows
        /// whichever changes last.
        /// </summary>
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create("Placeholder", typeof(string), typeof(CustomPicker), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomPicker)bindable).ShowText());

        /// <summary>
        /// Only Right shows the image. The callback runs only on a change, so the default leaves
        /// imgRight as the markup set it.
        /// </summary>
        public static readonly BindableProperty ImageAlignmentProperty =
            BindableProperty.Create("ImageAlignment", typeof(EnumImageAlignment), typeof(CustomPicker), EnumImageAlignment.None,
                propertyChanged: (bindable, oldValue, newValue) =>
                    ((CustomPicker)bindable).imgRight.IsVisible = (EnumImageAlignment)newValue == EnumImageAlignment.Right);

        /// <summary>
        /// Runs only on a change; the default Color.Default leaves the frame border untouched.
        /// </summary>
        public static readonly BindableProperty AccentColorProperty =
            BindableProperty.Create("AccentColor", typeof(Color), typeof(CustomPicker), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomPicker)bindable).frmContent.BorderColor = (Color)newValue);

        /// <summary>
        /// No change callback; the value is only read by bindings on this control.
        /// </summary>
        public static readonly BindableProperty RImageSourceProperty =
            BindableProperty.Create("RImageSource", typeof(string), typeof(CustomPicker), null);

        /// <summary>
        /// Texto de la opción elegida.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Texto que se muestra mientras no hay opción elegida.
        /// </summary>
        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        /// <summary>
        /// Lado en el que se muestra la imagen (ninguno la oculta).
        /// </summary>
        public EnumImageAlignment ImageAlignment
        {
            get { return (EnumImageAlignment)GetValue(ImageAlignmentProperty); }
            set { SetValue(ImageAlignmentProperty, value); }
        }

        /// <summary>
        /// Color del marco.
        /// </summary>
        public Color AccentColor
        {
            get { return (Color)GetValue(AccentColorProperty); }
            set { SetValue(AccentColorProperty, value); }
        }

        /// <summary>
        /// Nombre de la imagen del lado.
        /// </summary>
        public string RImageSource
        {
            get { return (string)GetValue(RImageSourceProperty); }
            set { SetValue(RImageSourceProperty, value); }
        }
        #endregion

        #region Constructor
        public CustomPicker()
        {
            // Read before InitializeComponent; the BlueDark resource must already exist in the
            // application resources.
            colorText = Color.FromHex(Application.Current.Resources["BlueDark"].ToString());
            InitializeComponent();

            // Bindings inside the content resolve against this picker's properties.
            Content.BindingContext = this;

            TapGestureRecognizer tapGestureRecognizerFrame = new TapGestureRecognizer();
            tapGestureRecognizerFrame.NumberOfTapsRequired = 1;
            // The tap handler does not read this parameter; FrameOn_Clicked passes this picker as
            // sender itself.
            tapGestureRecognizerFrame.CommandParameter = this;
            tapGestureRecognizerFrame.Tapped += FrameOn_Clicked;
            frmContent.GestureRecognizers.Add(tapGestureRecognizerFrame);
        }
        #endregion

        #region Metodos/Funciones Privadas
        /// <summary>
        /// Muestra el texto elegido o, si no hay, el Placeholder en gris.
        /// </summary>
        private void ShowText()
        {
            // Null and "" both count as no choice, so the placeholder shows in gray.
            bool isEmpty = string.IsNullOrEmpty(Text);
            lblText.Text = isEmpty ? Placeholder : Text;
            lblText.TextColor = isEmpty ? Color.Gray : colorText;
        }
        #endregion
    }
}
