/*
 * A view model whose setup runs asynchronously in a single call that callers can await.
 */
using System.Threading.Tasks;

namespace AppMedicamentos.Interface
{
    public interface ICentralViewModel
    {
        Task InitializateViewModel();
    }
}
