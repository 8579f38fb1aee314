/*
 * Reads CMS content. Messages and images can each be fetched all at once or by string name, and
 * message content can also be fetched by integer id.
 */
using AppMedicamentos.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppMedicamentos.Interface
{
    public interface IApiContentManagerService
    {
        Task<List<MessageCMSModel>> GetMessageAll();
        Task<MessageCMSModel> GetMessageByName(string name_id);
        Task<List<ImagesCMSModel>> GetImageAll();
        Task<ImagesCMSModel> GetImageByName(string name_id);
        Task<MessageCMSModel> GetContentMessage(int idMessage);
    }
}
