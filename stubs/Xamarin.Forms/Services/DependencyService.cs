// Stands in for Xamarin.Forms.DependencyService and DependencyAttribute: Get<T>() finds the
// classes registered with [assembly: Xamarin.Forms.Dependency(typeof(X))] in the assemblies loaded so far.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) => Implementor = implementorType;

        internal Type Implementor { get; }
    }

    public static class DependencyService
    {
        private static readonly object gate = new object();
        private static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();
        private static readonly List<Type> implementors = new List<Type>();
        private static readonly Dictionary<Type, object> globalInstances = new Dictionary<Type, object>();

        /// <summary>An implementation of T (one shared instance); null when none is registered.</summary>
        public static T Get<T>() where T : class
        {
            // Unlike Xamarin.Forms, whose Get<T> also takes a DependencyFetchTarget that can ask
            // for a new instance per call, this stub always hands out one shared instance per
            // implementor type.
            lock (gate)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (!scanned.Add(assembly)) continue;
                    try
                    {
                        implementors.AddRange(assembly.GetCustomAttributes<DependencyAttribute>().Select(a => a.Implementor));
                    }
                    catch (Exception ex) when (ex is TypeLoadException || ex is FileNotFoundException || ex is NotSupportedException)
                    {
                    }
                }
                var type = implementors.FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
                if (type == null) return null;
                if (!globalInstances.TryGetValue(type, out var instance)) globalInstances[type] = instance = Activator.CreateInstance(type);
                return (T)instance;
            }
        }
    }
}
