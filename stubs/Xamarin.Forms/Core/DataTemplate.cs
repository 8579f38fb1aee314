// Stands in for Xamarin.Forms.DataTemplate: a recipe that makes a new visual each time.
using System;

namespace Xamarin.Forms
{
    public class DataTemplate
    {
        private readonly Func<object> loadTemplate;

        public DataTemplate(Func<object> loadTemplate) => this.loadTemplate = loadTemplate;

        /// <summary>A new visual from the template.</summary>
        public object CreateContent() => loadTemplate();
    }
}
