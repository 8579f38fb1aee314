/*
 * Maps a response that nests a Token under "token", matching JSON keys to property names because
 * no attributes are set.
 */
namespace AppMedicamentos.Models
{
    public class TokenResponse
    {
        public Token token { get; set; }
    }

    public class Token
    {
        public string aa { get; set; }
        public string foo { get; set; }
        public string token { get; set; }
    }
}
