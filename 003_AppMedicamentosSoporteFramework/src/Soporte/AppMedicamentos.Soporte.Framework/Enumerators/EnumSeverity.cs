namespace AppMedicamentos.Soporte.Framework.Enumerators
{
    public struct EnumSeverity
    {
        /// <summary>
        /// Value severity INFO
        /// </summary>
        public const string INFO = "INFO";
        /// <summary>
        /// Value severity WARN
        /// </summary>
        public const string WARN = "WARN";
        /// <summary>
        /// Value severity ERROR
        /// </summary>
        public const string ERROR = "ERROR";
    }
}
