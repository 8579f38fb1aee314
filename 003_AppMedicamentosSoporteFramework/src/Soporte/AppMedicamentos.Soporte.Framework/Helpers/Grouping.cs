namespace AppMedicamentos.Soporte.Framework.Helpers
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Grupo de elementos (para listas agrupadas)
    /// </summary>
    public class Grouping<K, T> : ObservableCollection<T>
    {
    }
}
