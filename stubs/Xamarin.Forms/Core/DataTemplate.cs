// Stands in for Xamarin.Forms.ElementTemplate and DataTemplate: a recipe that makes a new visual each time.
using System;

namespace Xamarin.Forms
{
    public class ElementTemplate
    {
        private readonly Func<object> loadTemplate;

        internal ElementTemplate(Func<object> loadTemplate) => this.loadTemplate = loadTemplate;

        /// <summary>A new visual from the template.</summary>
        public object CreateContent() =>
            (loadTemplate ?? throw new InvalidOperationException("LoadTemplate should not be null")).Invoke();
    }

    public class DataTemplate : ElementTemplate
    {
        public DataTemplate(Func<object> loadTemplate) : base(loadTemplate)
        {
        }
    }
}
