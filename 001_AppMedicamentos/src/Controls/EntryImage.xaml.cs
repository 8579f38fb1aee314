/*
 * Wraps an Entry in a frame with an optional side image and recolors the frame to show the input
 * state. The frame takes the BlueDark resource color while the field has focus, then turns green
 * or red on unfocus depending on IsValid. Content's BindingContext is the control itself, so
 * bindings inside the content resolve against the bindable properties declared here. Return-key
 * presses and taps on the side image are re-raised as events of the control. Validation runs only
 * when focus leaves the field, not while typing.
 */
using AppMedicamentos.Soporte.Framework.Helpers;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Controls
{
    /// <summary>
    /// Campo de texto dentro de un marco, con una imagen a un lado (la que indica ImageAlignment);
    /// el color del marco muestra si el valor escrito es válido.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EntryImage : ContentView
    {
        #region Eventos
        /// <summary>
        /// Se ejecuta cuando el usuario presiona la tecla de retorno del teclado.
        /// </summary>
        public event EventHandler ReturnButtonClicked;

        /// <summary>
        /// Se ejecuta cuando el usuario toca la imagen del lado.
        /// </summary>
        public event EventHandler RightImageClicked;

        /// <summary>
        /// Public and virtual so a subclass can change what a tap does. It forwards the sender
        /// unchanged, unlike ReturnButtonClicked, which always reports this control as sender.
        /// </summary>
        public virtual void RightImage_Clicked(object sender, EventArgs e)
        {
            RightImageClicked?.Invoke(sender, e);
        }
        #endregion

        #region Propiedades
        /// <summary>
        /// Frame colors for three states: invalid after leaving the field, valid after leaving it,
        /// and focused while typing.
        /// </summary>
        private readonly Color colorIsBad;
        private readonly Color colorIsOk;
        private readonly Color colorIsWritering;

        /// <summary>
        /// Two-way by default, so a page bound to Text also receives changes made on this control's
        /// side.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(EntryImage), null, BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create("Placeholder", typeof(string), typeof(EntryImage), null);

        public static readonly BindableProperty PlaceholderColorProperty =
            BindableProperty.Create("PlaceholderColor", typeof(Color), typeof(EntryImage), Color.Default);

        /// <summary>
        /// Defaults to int.MaxValue, which sets no practical limit unless the page gives one.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create("MaxLength", typeof(int), typeof(EntryImage), int.MaxValue);

        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create("Keyboard", typeof(Keyboard), typeof(EntryImage), Keyboard.Default);

        public static readonly BindableProperty ReturnTypeProperty =
            BindableProperty.Create("ReturnType", typeof(ReturnType), typeof(EntryImage), ReturnType.Default);

        public static readonly BindableProperty IsPasswordProperty =
            BindableProperty.Create("IsPassword", typeof(bool), typeof(EntryImage), false);

        public static readonly BindableProperty IsRequiredProperty =
            BindableProperty.Create("IsRequired", typeof(bool), typeof(EntryImage), false);

        public static readonly BindableProperty TypeValidationProperty =
            BindableProperty.Create("TypeValidation", typeof(EnumTypeValidation), typeof(EntryImage), EnumTypeValidation.None);

        /// <summary>
        /// The side image's visibility follows this property through ImageAlignmentChanged. With
        /// the default None no change callback fires, so the image keeps its initial visibility.
        /// </summary>
        public static readonly BindableProperty ImageAlignmentProperty =
            BindableProperty.Create("ImageAlignment", typeof(EnumImageAlignment), typeof(EntryImage), EnumImageAlignment.None,
                propertyChanged: ImageAlignmentChanged);

        /// <summary>
        /// Applied straight to the frame border. It therefore also overrides the focus or
        /// validation color until the next focus change recolors the frame.
        /// </summary>
        public static readonly BindableProperty AccentColorProperty =
            BindableProperty.Create("AccentColor", typeof(Color), typeof(EntryImage), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((EntryImage)bindable).frmContent.BorderColor = (Color)newValue);

        public static readonly BindableProperty RImageSourceProperty =
            BindableProperty.Create("RImageSource", typeof(string), typeof(EntryImage), null);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public Color PlaceholderColor
        {
            get { return (Color)GetValue(PlaceholderColorProperty); }
            set { SetValue(PlaceholderColorProperty, value); }
        }

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        public Keyboard Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
        }

        public ReturnType ReturnType
        {
            get { return (ReturnType)GetValue(ReturnTypeProperty); }
            set { SetValue(ReturnTypeProperty, value); }
        }

        public bool IsPassword
        {
            get { return (bool)GetValue(IsPasswordProperty); }
            set { SetValue(IsPasswordProperty, value); }
        }

        /// <summary>
        /// Indica si el campo es obligatorio (vacío se marca en rojo).
        /// </summary>
        public bool IsRequired
        {
            get { return (bool)GetValue(IsRequiredProperty); }
            set { SetValue(IsRequiredProperty, value); }
        }

        /// <summary>
        /// Indica qué forma debe tener el texto (correo electrónico, número de documento).
        /// </summary>
        public EnumTypeValidation TypeValidation
        {
            get { return (EnumTypeValidation)GetValue(TypeValidationProperty); }
            set { SetValue(TypeValidationProperty, value); }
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
        /// Color del marco mientras no se ha validado el texto.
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
        public EntryImage()
        {
            // Red and green are fixed; only the focus color comes from the application resources.
            colorIsBad = Color.Red;
            colorIsOk = Color.Green;
            // The BlueDark resource must be in the application resources when the control is
            // built, because the resource indexer throws if the key is missing.
            colorIsWritering = Color.FromHex(Application.Current.Resources["BlueDark"].ToString());
            InitializeComponent();

            // Set after InitializeComponent because Content exists only once the XAML has been
            // loaded.
            Content.BindingContext = this;

            // Re-raised with this control as sender, so handlers get the EntryImage rather than
            // the inner Entry.
            txtEntry.Completed += (s, a) => ReturnButtonClicked?.Invoke(this, a);
            txtEntry.Focused += (s, a) => frmContent.BorderColor = colorIsWritering;
            // Example: with IsRequired true and TypeValidation Email, leaving the field empty
            // turns it red, and leaving it with a valid address turns it green.
            txtEntry.Unfocused += (s, a) => frmContent.BorderColor = IsValid() ? colorIsOk : colorIsBad;

            TapGestureRecognizer tapGestureRecognizerImage = new TapGestureRecognizer();
            tapGestureRecognizerImage.NumberOfTapsRequired = 1;
            tapGestureRecognizerImage.CommandParameter = this;
            tapGestureRecognizerImage.Tapped += RightImage_Clicked;
            imgRight.GestureRecognizers.Add(tapGestureRecognizerImage);
        }
        #endregion

        #region Metodos/Funciones
        /// <summary>
        /// Devuelve el campo de texto del control (por ejemplo, para darle el foco).
        /// </summary>
        public Entry GetEntry()
        {
            // Returns the inner Entry itself, so callers can focus it or attach behaviors to it
            // directly.
            return txtEntry;
        }

        /// <summary>
        /// Valida el texto escrito según IsRequired y TypeValidation.
        /// </summary>
        private bool IsValid()
        {
            // Empty or null text is valid exactly when the field is optional; TypeValidation is
            // not checked in that case.
            if (string.IsNullOrEmpty(Text))
            {
                return !IsRequired;
            }

            switch (TypeValidation)
            {
                case EnumTypeValidation.Email:
                    return ValidationsHelper.ValidateEmail(Text);
                case EnumTypeValidation.Identification:
                    // Accepts only letters and digits, the same rule IdentificationBehavior
                    // applies while typing: "123.456" fails and "CC123456" passes.
                    return Text.All(char.IsLetterOrDigit);
                default:
                    // None, and any value without a case, accepts any non-empty text.
                    return true;
            }
        }

        private static void ImageAlignmentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            EntryImage entryImage = (EntryImage)bindable;
            // Only Right shows the image; None and any other value hide it.
            entryImage.imgRight.IsVisible = (EnumImageAlignment)newValue == EnumImageAlignment.Right;
        }
        #endregion
    }
}
