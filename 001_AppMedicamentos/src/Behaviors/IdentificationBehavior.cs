using System.Linq;
using Xamarin.Forms;

namespace AppMedicamentos.Behaviors
{
    /// <summary>
    /// Deja en el campo solo lo que puede tener un número de documento: letras y dígitos (sin espacios, puntos ni guiones).
    /// </summary>
    public class IdentificationBehavior : Behavior<Entry>
    {
        /// <summary>
        /// The handler stays attached until the behavior is detached.
        /// </summary>
        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            Entry entry = (Entry)sender;
            if (string.IsNullOrEmpty(entry.Text))
            {
                return;
            }

            // char.IsLetterOrDigit also keeps accented and other Unicode letters.
            string text = new string(entry.Text.Where(char.IsLetterOrDigit).ToArray());
            if (text != entry.Text)
            {
                // Setting Text raises TextChanged again; that second pass finds nothing to strip
                // and stops.
                entry.Text = text;
            }
        }
    }
}
