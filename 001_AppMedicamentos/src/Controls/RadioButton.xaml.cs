/*
 * A tappable radio-style toggle that shows a label, a border image, a checked background and a
 * check-mark image, driven by bindable properties for images, title, style, size and checked
 * state. A tap on the main container flips IsChecked, plays the checked or unchecked animation and
 * runs CheckedChangedCommand with the control itself as argument, while a second recognizer on the
 * same container raises FrameClicked. Setting IsChecked from outside, for example through its
 * two-way binding, reaches ApplyCheckedState through the property-changed callback and plays the
 * same animation. Changing SizeControl resizes the image container and the label font through
 * ApplyChangeSize.
 */
using AppMedicamentos.Soporte.Framework.Enumerators;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadioButton : ContentView
    {
        #region Events
        /// <summary>
        /// Raised for every single tap on the main container, alongside the toggle logic, so a host
        /// can react to the tap itself rather than to the checked state.
        /// </summary>
        public event EventHandler FrameClicked;
        /// <summary>
        /// Forwards the recognizer's sender and arguments unchanged; it is virtual so a subclass
        /// can intercept the tap before subscribers see it.
        /// </summary>
        public virtual void FrameOn_Clicked(object sender, EventArgs e)
        {
            FrameClicked?.Invoke(sender, e);
        }
        #endregion
        #region Constructor

        public RadioButton()
        {
            InitializeComponent();
           
            // The inner views bind against this control's own properties rather than against the
            // binding context they would inherit from the page, so the XAML bindings resolve to
            // Title, the image sources and the other properties below.
            controlLabel.BindingContext = this;
            checkedBackground.BindingContext = this;
            checkedImage.BindingContext = this;
            borderImage.BindingContext = this;

            // This recognizer does the toggling through tapped. Its CommandParameter is read once
            // here, while ParametersCommand still holds its value at construction time, and tapped
            // takes no parameter anyway.
            mainContainer.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(tapped),
                CommandParameter = ParametersCommand
            });

            // A second recognizer on the same container, so one tap both toggles the state and
            // raises FrameClicked.
            TapGestureRecognizer tapGestureRecognizerContainer = new TapGestureRecognizer();
            tapGestureRecognizerContainer.NumberOfTapsRequired = 1;
            tapGestureRecognizerContainer.CommandParameter = this;
            tapGestureRecognizerContainer.Tapped += FrameOn_Clicked;
            mainContainer.GestureRecognizers.Add(tapGestureRecognizerContainer);
        }

        #endregion

        #region Bindables Propertys

        public string IdSelected
        {
            get { return (string)GetValue(IdSelectedProperty); }
            set { SetValue(IdSelectedProperty, value); }
        }

        /// <summary>
        /// Define the URL for the borders of the radio button.
        /// </summary>
        public string BorderImageSource
        {
            get { return (string)GetValue(BorderImageSourceProperty); }
            set { SetValue(BorderImageSourceProperty, value); }
        }

        /// <summary>
        /// Defines the URL for the background of the radio button if selected.
        /// </summary>
        public string CheckedBackgroundImageSource
        {
            get { return (string)GetValue(CheckedBackgroundImageSourceProperty); }
            set { SetValue(CheckedBackgroundImageSourceProperty, value); }
        }

        /// <summary>
        /// Defines the URL for the check-mark of the radio button when checked.
        /// </summary>
        public string CheckmarkImageSource
        {
            get { return (string)GetValue(CheckmarkImageSourceProperty); }
            set { SetValue(CheckmarkImageSourceProperty, value); }
        }

        /// <summary>
        /// Identify if the radio button is checked or not.
        /// </summary>
        /// By default the value is false.
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// The title will be displayed close to the radio button.
        /// </summary>
        /// Empty by default.
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// The command called when is the state of the radio button was changed.
        /// Use this command if you are wanting to use your own binding context.
        /// </summary>
        public Command CheckedChangedCommand
        {
            get { return (Command)GetValue(CheckedChangedCommandProperty); }
            set { SetValue(CheckedChangedCommandProperty, value); }
        }

        public Style LabelStyle
        {
            get { return (Style)GetValue(LabelStyleProperty); }
            set { SetValue(LabelStyleProperty, value); }
        }

        /// <summary>
        /// Exposes the inner label so callers can adjust it directly beyond what LabelStyle,
        /// FontAttributesLabel and TextColorLabel cover.
        /// </summary>
        public Label ControlLabel
        {
            get { return this.controlLabel; }
        }

        public object ParametersCommand
        {
            get { return GetValue(ParametersCommandProperty); }
            set { SetValue(ParametersCommandProperty, value); }
        }

        /// <summary>
        ///     Indica el tamaño del label y su contenido.
        /// </summary>
        public EnumSize SizeControl
        {
            get { return (EnumSize)GetValue(SizeControlProperty); }
            set { SetValue(SizeControlProperty, value); }
        }

        /// <summary>
        ///     Indica el estilo del texto del label.
        /// </summary>
        public FontAttributes FontAttributesLabel
        {
            get { return (FontAttributes)GetValue(FontAttributesLabelProperty); }
            set { SetValue(FontAttributesLabelProperty, value); }
        }

        /// <summary>
        ///     Indica el color del texto del label.
        /// </summary>
        public Color TextColorLabel
        {
            get { return (Color)GetValue(TextColorLabelProperty); }
            set { SetValue(TextColorLabelProperty, value); }
        }

        #endregion

        #region Bindables Propertys Definitions

        /// <summary>
        /// The three image defaults are plain resource names handed to the XAML image bindings, not
        /// full paths.
        /// </summary>
        public static readonly BindableProperty BorderImageSourceProperty =
            BindableProperty.Create("BorderImageSource", typeof(string), typeof(RadioButton), "radioborder", propertyChanged: null, defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty CheckedBackgroundImageSourceProperty =
            BindableProperty.Create("CheckedBackgroundImageSource", typeof(string), typeof(RadioButton), "radiocheckedbg", propertyChanged: null, defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty CheckmarkImageSourceProperty =
            BindableProperty.Create("CheckmarkImageSource", typeof(string), typeof(RadioButton), "radiocheckmark", propertyChanged: null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Two-way so a view model bound to IsChecked receives taps made by the user; the callback
        /// fires only when the value actually changes, so the default false plays no animation at
        /// startup.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create("IsChecked", typeof(bool), typeof(RadioButton), false, BindingMode.TwoWay, propertyChanged: checkedPropertyChanged);

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create("Title", typeof(string), typeof(RadioButton), "", BindingMode.OneWay, propertyChanged: null);

        public static readonly BindableProperty CheckedChangedCommandProperty =
            BindableProperty.Create("CheckedChangedCommand", typeof(Command), typeof(RadioButton), null, BindingMode.OneWay);

        public static readonly BindableProperty ParametersCommandProperty =
            BindableProperty.Create("ParametersCommand", typeof(object), typeof(RadioButton), null, BindingMode.OneWay);

        public static readonly BindableProperty LabelStyleProperty =
            BindableProperty.Create("LabelStyle", typeof(Style), typeof(RadioButton), null, BindingMode.OneWay, propertyChanged: null);

        /// <summary>
        /// The callback runs only when the value changes, so a control left at the default Small
        /// keeps whatever sizes the XAML gives it until SizeControl is set to another value.
        /// </summary>
        public static readonly BindableProperty SizeControlProperty =
            BindableProperty.Create("SizeControl", typeof(EnumSize), typeof(RadioButton), EnumSize.Small, defaultBindingMode: BindingMode.TwoWay, propertyChanged: SetSizeControlChange);

        public static readonly BindableProperty FontAttributesLabelProperty =
            BindableProperty.Create("FontAttributesLabel", typeof(FontAttributes), typeof(RadioButton), FontAttributes.None, BindingMode.OneWay);

        public static readonly BindableProperty TextColorLabelProperty =
            BindableProperty.Create("TextColorLabel", typeof(Color), typeof(RadioButton), Color.Default, BindingMode.OneWay);

        public static readonly BindableProperty IdSelectedProperty =
            BindableProperty.Create("IdSelected", typeof(string), typeof(RadioButton), null, BindingMode.TwoWay);

        #endregion

        /// <summary>
        /// Bridges the static property callback to the instance, so outside changes to IsChecked
        /// animate just like taps do.
        /// </summary>
        private static void checkedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            RadioButton radioButton = (RadioButton)bindable;
            radioButton.ApplyCheckedState();
        }

        private static void SetSizeControlChange(BindableObject bindable, object oldValue, object newValue)
        {
            RadioButton radioButton = (RadioButton)bindable;
            radioButton.ApplyChangeSize();
        }

        /// <summary>
        /// Maps each size step to a label font size and a square image-container edge, for example
        /// Large gives a 20-point font in a 35 by 35 container. An enum value with no case leaves
        /// the previous sizes in place.
        /// </summary>
        void ApplyChangeSize()
        {
            //Ajuste de tamaño del contenedor y del label relativo.
            switch (SizeControl)
            {
                case EnumSize.Micro:
                    this.sizeLabel = 12;
                    this.sizeContent = 16;
                    this.sizeContent = 16;
                    break;

                case EnumSize.Small:
                    this.sizeLabel = 14;
                    this.sizeContent = 20;
                    this.sizeContent = 20;
                    break;

                case EnumSize.Mediun:
                    this.sizeLabel = 18;
                    this.sizeContent = 25;
                    this.sizeContent = 25;
                    break;

                case EnumSize.Large:
                    this.sizeLabel = 20;
                    this.sizeContent = 35;
                    this.sizeContent = 35;
                    break;

                case EnumSize.Big:
                    this.sizeLabel = 22;
                    this.sizeContent = 50;
                    this.sizeContent = 50;
                    break;
            }

            // Width and height both take sizeContent, so the radio image area always stays square.
            imageContainer.WidthRequest = sizeContent;
            imageContainer.HeightRequest = sizeContent;
            controlLabel.FontSize = sizeLabel;
        }

        /// <summary>
        /// Scratch values written by ApplyChangeSize just before it applies them; they start at
        /// zero but are never applied before a case has set them.
        /// </summary>
        double sizeContent = 0;
        double sizeLabel = 0;

        /// <summary>
        /// Toggles the state, animates it, then notifies the command, so the command sees the new
        /// IsChecked value when it runs.
        /// </summary>
        private void tapped()
        {
            // Because IsChecked is bindable, this assignment also runs checkedPropertyChanged and
            // so updates any two-way bound source before the command runs.
            IsChecked = !IsChecked;
            setCheckedState(IsChecked);

            // CanExecute and Execute both receive the control itself, not ParametersCommand, so a
            // command handler reads IsChecked, IdSelected and other values from that argument.
            if (CheckedChangedCommand != null && CheckedChangedCommand.CanExecute(this))
            {
                CheckedChangedCommand.Execute(this);
            }
        }

        /// <summary>
        /// Builds one parent animation from three child animations that fade the checked
        /// background, fade the check-mark and scale the check-mark, each between 0 and 1 in the
        /// direction of the new state.
        /// </summary>
        private void setCheckedState(bool isChecked)
        {
            Animation parent = new Animation();
            Animation checkedBackgroundAnimation = null;
            Animation checkedAnimation = null;
            Animation checkedScaleAnimation = null;
            double checkedBackgroundOpacityStart = 0;
            double checkedBackgroundOpacityEnd = 1;
            double checkedScaleStart = 0;
            double checkedScaleEnd = 1;
            Easing checkedAnimationEasing = Easing.CubicIn;

            // Checking runs 0 to 1 with CubicIn, unchecking runs 1 to 0 with CubicOut, so the
            // check-mark grows in slowly and shrinks out quickly.
            if (isChecked)
            {
                checkedBackgroundOpacityStart = 0;
                checkedBackgroundOpacityEnd = 1;
                checkedScaleStart = 0;
                checkedScaleEnd = 1;
                checkedAnimationEasing = Easing.CubicIn;
                //Check animation values start at 0 so this will always animate.
                this.checkedImage.Scale = 0;
            }
            else
            {
                // Unchecking starts from full opacity and scale, so the visuals fade and shrink
                // away from their checked appearance.
                checkedBackgroundOpacityStart = 1;
                checkedBackgroundOpacityEnd = 0;
                checkedScaleStart = 1;
                checkedScaleEnd = 0;
                checkedAnimationEasing = Easing.CubicOut;
            }

            // The background fade always uses CubicOut whatever the direction, unlike the
            // check-mark animations below.
            checkedBackgroundAnimation = new Animation(
                (d) => { this.checkedBackground.Opacity = d; },
                checkedBackgroundOpacityStart,
                checkedBackgroundOpacityEnd,
                Easing.CubicOut);

            // The check-mark's opacity reuses the background's start and end values, so both fade
            // in step.
            checkedAnimation = new Animation(
                (d) => { this.checkedImage.Opacity = d; },
                checkedBackgroundOpacityStart,
                checkedBackgroundOpacityEnd,
                checkedAnimationEasing);

            checkedScaleAnimation = new Animation(
                (d) => { this.checkedImage.Scale = d; },
                checkedScaleStart,
                checkedScaleEnd,
                checkedAnimationEasing);

            // Child ranges are fractions of the parent's length: with 600 ms, the two fades run
            // from 0 to 360 ms.
            parent.Add(0, 0.6, checkedBackgroundAnimation);
            parent.Add(0, 0.6, checkedAnimation);
            // The scale runs from 240 to 600 ms, overlapping the end of the fades, so the
            // check-mark pops in after it has begun to appear.
            parent.Add(0.4, 1, checkedScaleAnimation);

            // Committed on this view under a fixed name, at 16 ms per frame for a total of 600 ms.
            parent.Commit(this, "checkAnimation", 16, 600);
        }

        /// <summary>
        /// Public entry point that replays the animation for the current IsChecked value without
        /// changing it, as the IsChecked property callback does.
        /// </summary>
        public void ApplyCheckedState()
        {
            setCheckedState(IsChecked);
        }
    }
}
