/*
 * Reports the installed version name and package id by reading the AndroidManifest.xml embedded as
 * a resource in this assembly, and opens the app's store page from that package id. The manifest
 * is parsed once, when the type initializes, and every instance shares it.
 */
using System;
using System.Xml.Linq;

using AppMedicamentos.Droid;
using AppMedicamentos.Interface;

using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(AndroidLatestVersion))]
namespace AppMedicamentos.Droid
{
    // Versión instalada y nombre del paquete, leídos del AndroidManifest.xml de la aplicación.
    public class AndroidLatestVersion : ILatestVersion
    {
        /// <summary>
        /// versionName is an attribute in the Android XML namespace, while package has no
        /// namespace, which is why the two properties look them up differently.
        /// </summary>
        private static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        /// <summary>
        /// If the resource is missing, the stream is null and XDocument.Load throws, which appears
        /// as a TypeInitializationException on first use of the class.
        /// </summary>
        private static readonly XElement manifest = LoadManifest();

        /// <summary>
        /// Casting an absent attribute to string gives null rather than throwing.
        /// </summary>
        public string InstalledVersionNumber => (string)manifest.Attribute(android + "versionName");

        public string PackageName => (string)manifest.Attribute("package");

        // Abre la tienda en la página de la aplicación
        public void OpenStore()
        {
            Device.OpenUri(new Uri($"https://play.google.com/store/apps/details?id={PackageName}"));
        }

        private static XElement LoadManifest()
        {
            using (var stream = typeof(AndroidLatestVersion).Assembly.GetManifestResourceStream("AndroidManifest.xml"))
            {
                return XDocument.Load(stream).Root;
            }
        }
    }
}
