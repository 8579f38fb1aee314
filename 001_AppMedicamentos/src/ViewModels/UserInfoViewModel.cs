namespace AppMedicamentos.ViewModels
{
    /// <summary>
    /// Plain data holder with no change notification, unlike the view models built on
    /// BaseViewModel, so bindings do not see later assignments. Birthday is kept as text and is
    /// never parsed here.
    /// </summary>
    public class UserInfoViewModel
    {

        /// <summary>Atributo y Propiedad que almacena el ID del paciente</summary>
        public int IdPatient { get; set; }

        /// <summary>Atributo y Propiedad que almacena el UserName del paciente</summary> 
        public string UserName { get; set; }

        /// <summary>Atributo y Propiedad que almacena el Nombre del paciente</summary> 
        public string FullName { get; set; }

        /// <summary>Atributo y Propiedad que almacena la Apellidos del paciente</summary> 
        public string LastNames { get; set; }

        /// <summary>Atributo y Propiedad que almacena el Tipo Identificacion del paciente</summary> 
        public string IdentificationType { get; set; }

        /// <summary>Atributo y Propiedad que almacena la Identificacion del paciente</summary> 
        public string Identification { get; set; }

        /// <summary>Atributo y Propiedad que almacena el Email del paciente</summary> 
        public string Email { get; set; }

        /// <summary>Atributo y Propiedad que almacena la fecha de nacimiento del paciente</summary> 
        public string Birthday { get; set; }

        /// <summary>Atributo y Propiedad que almacena el Celular del paciente</summary> 
        public string Cellphone { get; set; }
    }
}
