using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace AppMedicamentos.Behaviors
{
    /// <summary>
    /// Da al texto del campo la forma de la máscara: cada X es un carácter escrito y los demás caracteres de la
    /// máscara (por ejemplo los guiones de "XXX-XXX-XX-XX") se ponen solos entre ellos.
    /// </summary>
    public class MaskedBehavior : Behavior<Entry>
    {
        #region Propiedades
        public static readonly BindableProperty MaskProperty =
            BindableProperty.Create("Mask", typeof(string), typeof(MaskedBehavior), null);

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }
        #endregion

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
            // El texto actual del campo (otro comportamiento pudo cambiarlo mientras se avisaba este cambio)
            Entry entry = (Entry)sender;
            string text = entry.Text;
            // With no mask the text is left as typed.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(Mask))
            {
                return;
            }

            // Caracteres escritos, sin los separadores de la máscara
            string separators = new string(Mask.Where(c => c != 'X').ToArray());
            // A typed character equal to any separator is dropped, so the user cannot enter it as
            // data.
            string written = new string(text.Where(c => separators.IndexOf(c) < 0).ToArray());

            StringBuilder masked = new StringBuilder();
            int next = 0;
            // Example with "XXX-XXX-XX-XX": "3001234" becomes "300-123-4". A separator is added
            // only when a written character follows it, and written characters beyond the X count
            // are dropped.
            foreach (char character in Mask)
            {
                if (next >= written.Length)
                {
                    break;
                }

                masked.Append(character == 'X' ? written[next++] : character);
            }

            if (masked.ToString() != text)
            {
                // The rewrite raises TextChanged again; the second pass yields the same text and
                // stops.
                entry.Text = masked.ToString();
            }
        }
    }
}
