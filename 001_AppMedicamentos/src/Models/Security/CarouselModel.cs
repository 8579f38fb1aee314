/*
 * Holds the title, message, icon name and back and next visibility for one carousel step. The
 * properties only wrap private fields and raise no change notifications.
 */
namespace AppMedicamentos.Models.Security
{
    public class CarouselModel
    {
        private string titleMessage;
        private string message;
        private bool isVisibleBack;
        private bool isVisibleNext;
        private string iconStep;

        public string TitleMessage { get => titleMessage; set => titleMessage = value; }

        public string Message { get => message; set => message = value; }

        public bool IsVisibleBack { get => isVisibleBack; set => isVisibleBack = value; }

        public bool IsVisibleNext { get => isVisibleNext; set => isVisibleNext = value; }

        public string IconStep { get => iconStep; set => iconStep = value; }
    }
}
