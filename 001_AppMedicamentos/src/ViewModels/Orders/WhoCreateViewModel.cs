/*
 * Lets the user choose whether an order is for themselves or for another person and then opens the
 * matching page. Two flags work as a pair of exclusive options switched by CheckedChanged.
 * NextStep records the choice in the shared UserInfo, builds and initializes the next view model,
 * then pushes its page while a busy indicator is shown.
 */
namespace AppMedicamentos.ViewModels.Orders
{
    using AppMedicamentos.Helpers;
    using AppMedicamentos.Interface;
    using AppMedicamentos.Views.Orders;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;

    public class WhoCreateViewModel : BaseViewModel, ICentralViewModel
    {
        private MainViewModel mainViewModel;

        private bool _selectToMe;

        private bool _selectToOther;

        private bool auxSelected;

        public bool SelectToMe
        {
            get
            {
                return this._selectToMe;
            }
            set
            {
                SetProperty(ref this._selectToMe, value);
            }
        }

        public bool SelectToOther
        {
            get
            {
                return this._selectToOther;
            }
            set
            {
                SetProperty(ref this._selectToOther, value);
            }
        }

        public ICommand NextCommand
        {
            get =>
                new Command(NextStep);
        }
        public ICommand CheckedChangedCommand
        {
            get => new Command(CheckedChanged);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WhoCreateViewModel"/> class.
        /// </summary>
        public WhoCreateViewModel()
        {
            this.mainViewModel = MainViewModel.GetInstance();
        }

        /// <summary>
        /// The parameter is "M" for the user and "O" for another person; tapping the already
        /// selected option changes nothing, so a choice cannot be cleared, and the other flag is
        /// cleared first so both are never left true.
        /// </summary>
        private void CheckedChanged(object obj)
        {
            var option = obj.ToString();
            if (!this.SelectToMe && option.Equals("M"))
            {
                this.SelectToOther = false;
                this.SelectToMe = true;
            }

            if (!this.SelectToOther && option.Equals("O"))
            {
                this.SelectToMe = false;
                this.SelectToOther = true;
            }
        }

        /// <summary>
        /// Nexts the step.
        /// </summary>
        /// <param name="obj">The object.</param>
        private async void NextStep(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            // IsThirdPeople is read later, for example by PreviewFormulaViewModel to pick whose
            // identification to query.
            mainViewModel.UserInfo.IsThirdPeople = this.SelectToOther;
            // With neither option chosen no page is pushed and the indicator is simply hidden
            // again.
            if (this.SelectToMe)
            {
                this.mainViewModel.OrderMake = new OrderMakeViewModel();
                // Initialization is awaited before the push so the page opens with its data
                // already loaded.
                await this.mainViewModel.OrderMake.InitializatePage();
                await this.mainViewModel.NavigationHandler.PushAsync(new OrderMakePage(), true);
            }
            else if (this.SelectToOther)
            {
                this.mainViewModel.ThirdPeople = new ThirdPeopleViewModel();
                await this.mainViewModel.ThirdPeople.InitializePage();
                await this.mainViewModel.NavigationHandler.PushAsync(new ThirdPeoplePage(), true);
            }
            MessagesHelper.LoadActivityIndicator(false);
        }

        public async Task InitializateViewModel()
        {

        }
    }
}
