using Xamarin.Forms;

namespace AppMedicamentos.Controls
{
    /// <summary>
    /// Plain property, separate from RowDefinitions, so setting it alone changes no rows.
    /// </summary>
    public class CustomGridDetail : Grid
    {
        //Custom property to be passed in xaml
        public RowDefinitionCollection RowDefinitionsDetail { get; set; }
    }

    /// <summary>
    /// Also not applied to RowDefinitions.
    /// </summary>
    public class CustomGridMaster : Grid
    {
        //Custom property to be passed in xaml
        public RowDefinitionCollection RowDefinitionsMater { get; set; }
    }
}
