namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.Models;

    /// <summary>
    /// Respuesta de la consulta, creación y actualización del usuario
    /// </summary>
    public class APIResultUser
    {
        /// <summary>
        /// A single user, not a list, despite the plural name.
        /// </summary>
        public UserModel Users { get; set; }

        public List<Resultado> Resultado { get; set; }
    }
}
