/*
 * Trims an Entry's text as the user types. On every TextChanged it reads the field's current text,
 * keeps only digits and hyphens when the field type is Celphone, and then cuts the text to
 * MaxLength characters. It writes the text back only if it changed. Writing back raises
 * TextChanged again, but the second pass finds nothing to change, so the loop stops.
 */
using System.Linq;
using Xamarin.Forms;

namespace AppMedicamentos.Behaviors
{
    /// <summary>
    /// Corta el texto del campo a MaxLength caracteres; en un celular deja solo dígitos y guiones.
    /// </summary>
    public class MaxLengthValidatorBehavior : Behavior<Entry>
    {
        #region Propiedades
        /// <summary>
        /// Defaults to int.MaxValue, so the cut never happens unless a page sets MaxLength.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create("MaxLength", typeof(int), typeof(MaxLengthValidatorBehavior), int.MaxValue);

        /// <summary>
        /// Defaults to Celphone, the only EnumTypeField value, so the digit-and-hyphen filter
        /// applies by default.
        /// </summary>
        public static readonly BindableProperty TypeFieldProperty =
            BindableProperty.Create("TypeField", typeof(EnumTypeField), typeof(MaxLengthValidatorBehavior), EnumTypeField.Celphone);

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        public EnumTypeField TypeField
        {
            get { return (EnumTypeField)GetValue(TypeFieldProperty); }
            set { SetValue(TypeFieldProperty, value); }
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
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            if (TypeField == EnumTypeField.Celphone)
            {
                // Example: "300 123-45a6" becomes "300123-456"; the space and the letter are
                // dropped.
                text = new string(text.Where(c => char.IsDigit(c) || c == '-').ToArray());
            }

            if (text.Length > MaxLength)
            {
                // Example with MaxLength 10: "300123-4567" (11 characters) becomes "300123-456".
                text = text.Substring(0, MaxLength);
            }

            if (text != entry.Text)
            {
                entry.Text = text;
            }
        }
    }
}
