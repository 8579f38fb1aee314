// Stands in for the Xamarin.Forms XAML loader (what LoadFromXaml runs): builds the element tree of a .xaml at run time
// onto its x:Class object. Elements come from their xmlns (the Forms xmlns -> Xamarin.Forms, clr-namespace:Ns -> the
// app's types in the loaded assemblies); then attributes, property elements, content properties, attached properties,
// {Binding}/{StaticResource}/{x:Static}/IMarkupExtension, x:Key resources, implicit styles, x:Name and events wired to
// the code-behind. A DataTemplate builds its content anew each time it is used. Designer attributes and members a type
// does not have are skipped; a value that can't be converted is left unset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    /// <summary>Builds an element tree from XAML onto an existing root.</summary>
    internal sealed class XamlLoader
    {
        private const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        private const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";

        /// <summary>The property that takes the children written directly inside an element (Xamarin.Forms' [ContentProperty]).</summary>
        private static readonly Dictionary<Type, string> ContentProperties = new Dictionary<Type, string>
        {
            { typeof(ContentPage), nameof(ContentPage.Content) },
            { typeof(ContentView), nameof(ContentView.Content) },
            { typeof(ScrollView), nameof(ScrollView.Content) },
            { typeof(Layout<>), nameof(Layout<View>.Children) },
            { typeof(ViewCell), nameof(ViewCell.View) },
            { typeof(FormattedString), nameof(FormattedString.Spans) },
            { typeof(Style), nameof(Style.Setters) },
        };

        /// <summary>
        /// Only x:String resolves here, so ResolveType throws in this stub for the other XAML
        /// primitives such as x:Int32, x:Double and x:Boolean, which Xamarin.Forms also knows.
        /// </summary>
        private static readonly Dictionary<string, Type> XTypes = new Dictionary<string, Type>
        {
            { "String", typeof(string) },
        };

        private static readonly Dictionary<string, Type> AppTypes = new Dictionary<string, Type>();

        /// <summary>The x:Class object: its methods handle the events the XAML names.</summary>
        private readonly object root;

        /// <summary>The resource dictionaries this XAML fills, searched (last first) before the application's.</summary>
        private readonly List<ResourceDictionary> dictionaries = new List<ResourceDictionary>();

        private XamlLoader(object root) => this.root = root;

        internal static void Load(object view, string xaml)
        {
            var element = XDocument.Parse(xaml, LoadOptions.SetLineInfo).Root;
            var scope = new NameScope();
            if (view is BindableObject bindable) NameScope.SetNameScope(bindable, scope);
            new XamlLoader(view).Fill(view, element, scope, null);
        }

        /// <summary>A new object for element; parent is the object whose property or content it goes to.</summary>
        private object Create(XElement element, NameScope scope, object parent)
        {
            var type = ResolveType(element.Name, element);
            if (type == typeof(DataTemplate))
            {
                var content = element.Elements().FirstOrDefault(e => !e.Name.LocalName.Contains("."));
                return new DataTemplate(() =>
                {
                    var templateScope = new NameScope();
                    var made = content == null ? null : Create(content, templateScope, null);
                    if (made is BindableObject bindable) NameScope.SetNameScope(bindable, templateScope);
                    return made;
                });
            }
            if (type == typeof(string) || type.IsValueType)
            {
                ValueConverter.TryConvert(element.Value.Trim(), type, out var value); // <Color>#FFFFFF</Color>, <x:String>
                return value;
            }
            object target;
            try
            {
                target = type == typeof(Style)
                    ? new Style(ResolveTypeName((string)element.Attribute("TargetType"), element))
                    : Activator.CreateInstance(type);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            if (target is ResourceDictionary dictionary) dictionaries.Add(dictionary);
            Fill(target, element, scope, parent);
            return target;
        }

        /// <summary>Sets on target what element says: attributes, then its children in order.</summary>
        private void Fill(object target, XElement element, NameScope scope, object parent)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string ns = attribute.Name.NamespaceName;
                if (ns == XNs && attribute.Name.LocalName == "Name") scope.RegisterName(attribute.Value, target);
                else if (ns.Length == 0 || (ns != XNs && IsCode(ns))) SetAttribute(target, element, attribute, parent);
            }
            foreach (var child in element.Elements().Where(e => IsCode(e.Name.NamespaceName)))
            {
                string name = child.Name.LocalName;
                int dot = name.LastIndexOf('.');
                if (dot > 0)
                {
                    var owner = ResolveType(child.Name.Namespace + name.Substring(0, dot), child);
                    foreach (var item in child.Elements().Where(e => IsCode(e.Name.NamespaceName)))
                        Put(target, owner, name.Substring(dot + 1), item, scope);
                }
                else if (ContentProperty(target.GetType()) is string content) Put(target, target.GetType(), content, child, scope);
                else if (target is IList || target is ResourceDictionary) AddItem(target, child, Create(child, scope, target));
            }
            // Looks up only the element's exact type name, and only once, while loading.
            // Xamarin.Forms also tries base types for styles with ApplyToDerivedTypes, and
            // reapplies implicit styles when resources change.
            if (target is NavigableElement styled && !styled.IsSet(NavigableElement.StyleProperty) &&
                Lookup(target.GetType().FullName) is Style implicitStyle)
                implicitStyle.Apply(styled);
        }

        private void SetAttribute(object target, XElement element, XAttribute attribute, object parent)
        {
            string name = attribute.Name.LocalName, text = attribute.Value;
            var owner = target.GetType();
            int dot = name.LastIndexOf('.');
            if (dot > 0) // attached: Grid.Row, NavigationPage.BackButtonTitle...
            {
                var ns = attribute.Name.Namespace == XNamespace.None ? element.GetDefaultNamespace() : attribute.Name.Namespace;
                owner = ResolveType(ns + name.Substring(0, dot), element);
                name = name.Substring(dot + 1);
            }
            else if (owner.GetEvent(name) is EventInfo evt)
            {
                Wire(target, evt, text);
                return;
            }
            object value = text.StartsWith("{") ? Markup(text, element) : text;
            if (target is Setter && name == nameof(Setter.Property) && parent is Style style) value = FindBindable(style.TargetType, text);
            Assign(target, owner, name, value);
        }

        /// <summary>A child element given to a property: added when the property holds a collection of such items, else set.</summary>
        private void Put(object target, Type owner, string name, XElement item, NameScope scope)
        {
            var property = owner.IsInstanceOfType(target) ? FindProperty(target.GetType(), name) : null;
            var bindable = FindBindable(owner, name);
            object current = property?.GetGetMethod() != null ? property.GetValue(target)
                : bindable != null && target is BindableObject b ? b.GetValue(bindable) : null;
            var value = Create(item, scope, target);
            var type = property?.PropertyType ?? bindable?.ReturnType;
            if ((current is IList || current is ResourceDictionary) && (type == null || !type.IsInstanceOfType(value)))
                AddItem(current, item, value);
            else
                Assign(target, owner, name, value);
        }

        private void AddItem(object collection, XElement element, object value)
        {
            if (collection is ResourceDictionary dictionary)
            {
                if (!dictionaries.Contains(dictionary)) dictionaries.Add(dictionary);
                string key = (string)element.Attribute(XName.Get("Key", XNs));
                // An entry with no x:Key that isn't a Style is dropped without error here, whereas
                // Xamarin.Forms throws a XamlParseException asking for an x:Key.
                if (key != null) dictionary.Add(key, value);
                else if (value is Style style) dictionary.Add(style);
            }
            else ((IList)collection).Add(value);
        }

        /// <summary>Sets a property (or attached property of owner): a binding is bound, anything else converted to its type.</summary>
        private static void Assign(object target, Type owner, string name, object value)
        {
            var property = owner.IsInstanceOfType(target) ? FindProperty(target.GetType(), name) : null;
            var bindable = FindBindable(owner, name);
            var type = property?.PropertyType ?? bindable?.ReturnType;
            // Xamarin.Forms throws a XamlParseException for an unknown property instead of
            // skipping it.
            if (type == null) return; // a member the type doesn't have (BackButtonTitle on a ContentPage...)
            if (value is BindingBase binding && !typeof(BindingBase).IsAssignableFrom(type))
            {
                if (bindable != null && target is BindableObject bound) bound.SetBinding(bindable, binding);
                return;
            }
            // Xamarin.Forms throws a XamlParseException for a value it can't convert, where this
            // stub leaves the property unset.
            if (!ValueConverter.TryConvert(value, type, out var converted)) return;
            if (property?.GetSetMethod() != null) property.SetValue(target, converted);
            else if (bindable != null && target is BindableObject bindableTarget) bindableTarget.SetValue(bindable, converted);
        }

        /// <summary>Adds to the event a handler: the code-behind's instance method of that name (any visibility).</summary>
        private void Wire(object target, EventInfo evt, string handler)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            // When the code-behind has no matching method, the event silently stays unwired here,
            // whereas Xamarin.Forms throws a XamlParseException naming the missing handler.
            for (var type = root.GetType(); type != null; type = type.BaseType)
                foreach (var method in type.GetMethods(flags).Where(m => m.Name == handler))
                    if (Delegate.CreateDelegate(evt.EventHandlerType, root, method, false) is Delegate handlerDelegate)
                    {
                        evt.AddEventHandler(target, handlerDelegate);
                        return;
                    }
        }

        /// <summary>{Binding ...}, {StaticResource key}, {x:Static T.Member} or any IMarkupExtension ({ConstraintExpression ...}).</summary>
        private object Markup(string text, XElement element)
        {
            string body = text.Trim();
            body = body.Substring(1, body.Length - (body.EndsWith("}") ? 2 : 1)).Trim();
            int end = body.IndexOfAny(new[] { ' ', ',' });
            string name = end < 0 ? body : body.Substring(0, end);
            var args = Arguments(end < 0 ? "" : body.Substring(end + 1));
            string positional = args.Where(a => a.Key == null).Select(a => a.Value).FirstOrDefault();
            object Value(string v) => v.StartsWith("{") ? Markup(v, element) : v.Length > 1 && v[0] == '\'' && v.EndsWith("'") ? v.Substring(1, v.Length - 2) : v;
            if (name == "StaticResource")
            {
                string key = positional;
                // Throws InvalidOperationException here, where Xamarin.Forms throws
                // XamlParseException, so a catch written for one type misses the other.
                return Lookup(key) ?? throw Error(element, $"StaticResource not found for key {key}");
            }
            if (name == "x:Static")
            {
                string member = positional ?? args.FirstOrDefault(a => a.Key == "Member").Value;
                int dot = member.LastIndexOf('.');
                var type = ResolveTypeName(member.Substring(0, dot), element);
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                string memberName = member.Substring(dot + 1);
                // A member that isn't found gives null here, while Xamarin.Forms throws a
                // XamlParseException for it.
                return type.GetField(memberName, flags)?.GetValue(null) ?? type.GetProperty(memberName, flags)?.GetValue(null);
            }
            object extension;
            if (name == "Binding") extension = new Binding(positional);
            else
            {
                int colon = name.IndexOf(':');
                var ns = colon < 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(name.Substring(0, colon));
                string local = name.Substring(colon + 1);
                var type = (ns == null ? null : TryResolveType(ns + local))
                    ?? throw Error(element, $"Markup extension {name} not found");
                extension = Activator.CreateInstance(type);
            }
            foreach (var arg in args.Where(a => a.Key != null)) Assign(extension, extension.GetType(), arg.Key, Value(arg.Value));
            // ProvideValue is given null here, while Xamarin.Forms passes a service provider that
            // offers services such as IProvideValueTarget. An extension that calls GetService on
            // it would therefore throw.
            return extension is IMarkupExtension markup ? markup.ProvideValue(null) : extension;
        }

        /// <summary>The arguments of a markup extension: "a, B=b, C={X y}, D='e, f'" -> (null,a), (B,b), (C,{X y}), (D,'e, f').</summary>
        private static List<KeyValuePair<string, string>> Arguments(string text)
        {
            var args = new List<KeyValuePair<string, string>>();
            int depth = 0, start = 0, equals = -1;
            bool quoted = false;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : ',';
                if (c == '\'') quoted = !quoted;
                else if (quoted && i < text.Length) continue;
                else if (c == '{') depth++;
                else if (c == '}') depth--;
                else if (c == '=' && depth == 0 && equals < 0) equals = i;
                else if (c == ',' && depth == 0)
                {
                    if (equals < 0) args.Add(new KeyValuePair<string, string>(null, text.Substring(start, i - start).Trim()));
                    else args.Add(new KeyValuePair<string, string>(text.Substring(start, equals - start).Trim(), text.Substring(equals + 1, i - equals - 1).Trim()));
                    start = i + 1;
                    equals = -1;
                }
            }
            return args.Where(a => a.Key != null || a.Value.Length > 0).ToList();
        }

        /// <summary>A resource by key: this XAML's dictionaries, then the application's.</summary>
        private object Lookup(string key)
        {
            // Every dictionary this XAML has filled so far counts, wherever it sits in the tree,
            // so a key from a sibling's Resources resolves here. Xamarin.Forms searches only the
            // element's ancestors and then the application.
            for (int i = dictionaries.Count - 1; i >= 0; i--)
                if (dictionaries[i].TryGetValue(key, out var value)) return value;
            return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var global) ? global : null;
        }

        private static string ContentProperty(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (ContentProperties.TryGetValue(t.IsGenericType ? t.GetGenericTypeDefinition() : t, out var name)) return name;
            return null;
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0) return property;
            }
            return null;
        }

        /// <summary>The bindable property name of type (its static field nameProperty, here or in a base type).</summary>
        private static BindableProperty FindBindable(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)?.GetValue(null) is BindableProperty property)
                    return property;
            return null;
        }

        private static bool IsCode(string ns) => ns == FormsNs || ns == XNs || ns.StartsWith("clr-namespace:");

        /// <summary>A type written "prefix:Name" or "Name" (default xmlns) in an attribute value.</summary>
        private Type ResolveTypeName(string text, XElement element)
        {
            int colon = text.IndexOf(':');
            var ns = colon < 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(text.Substring(0, colon));
            return ResolveType((ns ?? XNamespace.None) + text.Substring(colon + 1), element);
        }

        private Type ResolveType(XName name, XElement element) =>
            TryResolveType(name) ?? throw Error(element, $"Type {name.LocalName} not found in xmlns {name.NamespaceName}");

        private Type TryResolveType(XName name)
        {
            string ns = name.NamespaceName, local = name.LocalName;
            if (ns == XNs) return XTypes.TryGetValue(local, out var xType) ? xType : null;
            if (ns == FormsNs) return typeof(Element).Assembly.GetType("Xamarin.Forms." + local);
            if (!ns.StartsWith("clr-namespace:")) return null;
            // The ";assembly=" part is dropped and every loaded assembly is searched, the root's
            // first. Xamarin.Forms loads the named assembly, so a type in an assembly that isn't
            // loaded yet is not found here.
            string fullName = ns.Substring(14).Split(';')[0].Trim() + "." + local;
            lock (AppTypes)
            {
                if (AppTypes.TryGetValue(fullName, out var known)) return known;
                var found = new[] { root.GetType().Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies())
                    .Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
                if (found != null) AppTypes[fullName] = found;
                return found;
            }
        }

        private static Exception Error(XElement element, string message) =>
            new InvalidOperationException($"XAML line {((IXmlLineInfo)element).LineNumber}: {message}");
    }
}
