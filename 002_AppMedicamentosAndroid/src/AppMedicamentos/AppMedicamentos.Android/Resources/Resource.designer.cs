// Ocupa el lugar de la clase que genera la compilación de Android a partir de Resources/: los identificadores de los
// recursos que usa MainActivity.
namespace AppMedicamentos.Droid
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int Tabbar = 0x7f0b0001;
            public const int Toolbar = 0x7f0b0002;
        }
    }
}
