// Stands in for Xamarin.Forms.IGestureRecognizer, GestureRecognizer, TapGestureRecognizer, TappedEventArgs and
// GestureElement: a tap runs the recognizer's Command with its CommandParameter and raises Tapped.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public interface IGestureRecognizer : INotifyPropertyChanged
    {
    }

    public class GestureRecognizer : Element, IGestureRecognizer
    {
    }

    public class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter) => Parameter = parameter;

        public object Parameter { get; }
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer));
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);

        public event EventHandler Tapped;

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        /// <summary>
        /// NumberOfTapsRequired is only stored: SendTapped runs Command and raises Tapped on each
        /// call, whatever the count, whereas Xamarin.Forms' platform handlers fire a recognizer
        /// only when the tap count matches this value.
        /// </summary>
        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }

        /// <summary>The user tapped sender: runs Command (if it can execute) and raises Tapped.</summary>
        internal void SendTapped(Element sender)
        {
            object parameter = CommandParameter;
            var command = Command;
            if (command != null && command.CanExecute(parameter)) command.Execute(parameter);
            Tapped?.Invoke(sender, new TappedEventArgs(parameter));
        }
    }

    public class GestureElement : Element
    {
        private readonly ElementList<IGestureRecognizer> gestureRecognizers;

        public GestureElement()
        {
            gestureRecognizers = new ElementList<IGestureRecognizer>(this);
        }

        public IList<IGestureRecognizer> GestureRecognizers => gestureRecognizers;

        internal override IEnumerable<Element> LogicalChildren => gestureRecognizers.OfType<Element>();
    }
}
