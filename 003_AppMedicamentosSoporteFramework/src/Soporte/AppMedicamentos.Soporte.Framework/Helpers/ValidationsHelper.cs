namespace AppMedicamentos.Soporte.Framework.Helpers
{
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Validaciones de los datos que ingresa el usuario
    /// </summary>
    public static class ValidationsHelper
    {
        /// <summary>
        /// Longitud mínima de la contraseña
        /// </summary>
        private const int MinLengthPassword = 8;

        /// <summary>
        /// Valida que el correo electrónico tenga la forma usuario@dominio.ext
        /// </summary>
        public static bool ValidateEmail(string email)
        {
            return !string.IsNullOrEmpty(email) &&
                Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// Valida que las dos contraseñas sean iguales; devuelve el error o vacío
        /// </summary>
        public static string ValidateEqualsPassword(string password, string passwordConfirmed)
        {
            return string.Equals(password ?? string.Empty, passwordConfirmed ?? string.Empty) ?
                string.Empty : "Las contraseñas no coinciden.";
        }

        /// <summary>
        /// Valida la estructura de la contraseña (mínimo 8 caracteres, una mayúscula, una minúscula y un número);
        /// devuelve el error o vacío
        /// </summary>
        public static string ValidateStructurePassword(string password, string passwordConfirmed)
        {
            password = password ?? string.Empty;
            if (password.Length < MinLengthPassword || !password.Any(char.IsUpper) ||
                !password.Any(char.IsLower) || !password.Any(char.IsDigit))
            {
                return string.Format("La contraseña debe tener mínimo {0} caracteres, una letra mayúscula, una letra minúscula y un número.", MinLengthPassword);
            }

            return string.Empty;
        }
    }
}
