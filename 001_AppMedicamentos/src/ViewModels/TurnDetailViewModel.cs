/*
 * Defines an empty view model for turn detail, with only a constructor.
 */
namespace AppMedicamentos.ViewModels
{
    public class TurnDetailViewModel
    {

        #region Constructor
        public TurnDetailViewModel()
        {
        }
        #endregion
    }
}
