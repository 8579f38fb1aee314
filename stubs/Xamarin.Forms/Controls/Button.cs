// Stands in for Xamarin.Forms.Button: a click (StandIn.User.Click) raises Clicked and runs Command(CommandParameter).
using System;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Button), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Button), -1d);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(Button));
        public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(int), typeof(Button), -1);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(Button), -1);
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(FileImageSource), typeof(Button));
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(Button));
        public static readonly BindableProperty ContentLayoutProperty = BindableProperty.Create(nameof(ContentLayout), typeof(ButtonContentLayout), typeof(Button));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Button));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(Button));

        public event EventHandler Clicked;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public int BorderRadius { get => (int)GetValue(BorderRadiusProperty); set => SetValue(BorderRadiusProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public FileImageSource Image { get => (FileImageSource)GetValue(ImageProperty); set => SetValue(ImageProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public ButtonContentLayout ContentLayout { get => (ButtonContentLayout)GetValue(ContentLayoutProperty); set => SetValue(ContentLayoutProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        /// <summary>The user clicked the button: Clicked, then Command with CommandParameter when it can execute.</summary>
        internal void SendClicked()
        {
            // Clicked runs before Command here and IsEnabled is not checked, whereas Xamarin.Forms
            // executes Command first and only when the button is enabled.
            Clicked?.Invoke(this, EventArgs.Empty);
            object parameter = CommandParameter;
            var command = Command;
            // CanExecute is asked at click time only: this stub neither follows CanExecuteChanged
            // nor sets IsEnabled from it, as Xamarin.Forms does.
            if (command != null && command.CanExecute(parameter)) command.Execute(parameter);
        }

        /// <summary>Where the image goes beside the text ("Left,0" in XAML).</summary>
        public sealed class ButtonContentLayout
        {
            public enum ImagePosition
            {
                Left,
                Top,
                Right,
                Bottom,
            }

            public ButtonContentLayout(ImagePosition position, double spacing)
            {
                Position = position;
                Spacing = spacing;
            }

            public ImagePosition Position { get; }
            public double Spacing { get; }

            public override string ToString() => $"{Position},{Spacing}";
        }
    }
}
