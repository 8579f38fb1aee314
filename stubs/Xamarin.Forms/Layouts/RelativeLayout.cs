// Stands in for Xamarin.Forms.RelativeLayout, Constraint, ConstraintExpression and ConstraintType: the XAML sets
// RelativeLayout.WidthConstraint/HeightConstraint="{ConstraintExpression Type=RelativeToParent, Property=...}".
using System;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    public class RelativeLayout : Layout<View>
    {
        public static readonly BindableProperty WidthConstraintProperty =
            BindableProperty.CreateAttached("WidthConstraint", typeof(Constraint), typeof(RelativeLayout));
        public static readonly BindableProperty HeightConstraintProperty =
            BindableProperty.CreateAttached("HeightConstraint", typeof(Constraint), typeof(RelativeLayout));
    }

    public enum ConstraintType
    {
        RelativeToParent,
    }

    /// <summary>A size taken from the parent layout; nothing is laid out here, so it is only kept.</summary>
    public sealed class Constraint
    {
        internal Constraint(ConstraintType type, string property)
        {
            Type = type;
            Property = property;
        }

        internal ConstraintType Type { get; }
        internal string Property { get; }
    }

    public class ConstraintExpression : IMarkupExtension
    {
        public ConstraintType Type { get; set; }

        /// <summary>Name of the parent's property the constraint follows ("Width", "Height").</summary>
        public string Property { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider) => new Constraint(Type, Property);
    }
}
