// Stand-in for the phone's user (part of the Xamarin.Forms stand-in, not of Xamarin.Forms itself): what a test does
// to act as the user on the element tree: tap a view, click a button, tap a list row, and find the views shown.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms.StandIn
{
    public static class User
    {
        /// <summary>Taps view: each of its TapGestureRecognizers runs its Command and raises Tapped.</summary>
        public static void Tap(View view) => Tap(view, view.GestureRecognizers);

        /// <summary>Taps span in its label's text, the same way.</summary>
        public static void Tap(Span span) => Tap(span, span.GestureRecognizers);

        private static void Tap(Element element, IList<IGestureRecognizer> recognizers)
        {
            foreach (var recognizer in recognizers.OfType<TapGestureRecognizer>().ToList())
                recognizer.SendTapped(element);
        }

        /// <summary>Clicks button (nothing happens when it is disabled): Clicked, then its Command.</summary>
        public static void Click(Button button)
        {
            if (button.IsEnabled) button.SendClicked();
        }

        /// <summary>Taps the row of item in list: it becomes the selection (unless SelectionMode is None), then ItemTapped.</summary>
        public static void TapItem(ListView list, object item) => list.NotifyRowTapped(item);

        /// <summary>Every element under root, depth first (content, children, list header and cells, cell views, spans...).</summary>
        public static IEnumerable<Element> Descendants(Element root)
        {
            foreach (var child in root.LogicalChildren.ToList())
            {
                yield return child;
                foreach (var descendant in Descendants(child)) yield return descendant;
            }
        }
    }
}
