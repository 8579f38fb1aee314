/*
 * Holds one turn as flat strings plus an integer id, with no JSON attributes.
 */
namespace AppMedicamentos.Models.Turns
{
    public class TurnItemModel
    {
        public int TurnId { get; set; }

        public string Turn { get; set; }

        public string TurnStatus { get; set; }

        public string Entity { get; set; }

        public string OfficeName { get; set; }

        public string CreationDateTime { get; set; }
    }
}
