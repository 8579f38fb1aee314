/*
 * Defines string constants, grouped by the inline comments into turn, order, order-creation, then
 * account, terms, data-policy, intro and app-state codes, so other code can reference a field
 * instead of writing the literal text. Most values repeat their field name exactly, but a few
 * differ, and those differences are marked below. C# copies const strings into every assembly that
 * references them, so a changed value reaches other projects only after they are rebuilt. All
 * values are distinct, so no two fields produce the same code.
 */
namespace AppMedicamentos.Soporte.Framework.Constants
{
    /// <summary>
    /// The struct holds only constants and carries no instance state, so members are read as
    /// NameCodeCMS.CREAR_TURNO and an instance is never needed.
    /// </summary>
    public struct NameCodeCMS
    {
        //code cms turns
        public const string CREAR_TURNO = "CREAR_TURNO";

        public const string CANCELAR_TURNO = "CANCELAR_TURNO";

        public const string TURNO_CANCELADO = "TURNO_CANCELADO";

        public const string CONFIRMAR_TURNO = "CONFIRMAR_TURNO";

        public const string TURNO_NO_CREADO = "TURNO_NO_CREADO";

        public const string TURNO_NO_OFICINAS = "TURNO_NO_OFICINAS";

        public const string MAX_TURNOS = "MAX_TURNOS";

        /// <summary>
        /// The value differs from the field name: TURN_OUT_OF_DAY yields TURNO_FUERA_DEL_HORARIO,
        /// so a text search for the produced code finds no field with that spelling.
        /// </summary>
        public const string TURN_OUT_OF_DAY = "TURNO_FUERA_DEL_HORARIO";

        public const string NO_HAY_TURNOS = "NO_HAY_TURNOS";

        public const string VALIDACION_COBERTURA = "VALIDACION_COBERTURA";

        //code cms orders

        public const string CREAR_PEDIDO1 = "CREAR_PEDIDO1";

        /// <summary>
        /// The numeric suffix belongs to the value, so CREAR_PEDIDO1 and CREAR_PEDIDO2 are separate
        /// codes and neither equals a plain CREAR_PEDIDO.
        /// </summary>
        public const string CREAR_PEDIDO2 = "CREAR_PEDIDO2";

        public const string CANCELAR_PEDIDO = "CANCELAR_PEDIDO";

        public const string CANCELADO_USUARIO = "CANCELADO_USUARIO";

        public const string POR_TRATAR = "POR_TRATAR";

        public const string PEDIDO_CANCELADO = "PEDIDO_CANCELADO";

        /// <summary>
        /// The three confirmation codes differ only by the trailing 1, 2 or 3, and each suffix is
        /// part of the value.
        /// </summary>
        public const string CONFIRMAR_PEDIDO1 = "CONFIRMAR_PEDIDO1";

        public const string CONFIRMAR_PEDIDO2 = "CONFIRMAR_PEDIDO2";

        public const string CONFIRMAR_PEDIDO3 = "CONFIRMAR_PEDIDO3";

        public const string CALIFICAR_PEDIDO = "CALIFICAR_PEDIDO";

        public const string PEDIDO_CALIFICADO = "PEDIDO_CALIFICADO";
        //pasos  crear pedido

        public const string MESSAGE_OVERFLOW_FILES_LENGTH = "MENSAJE_LIMITE_TAMAÑO_TOTAL";

        public const string TITULO_TERCERA_PERSONA = "TITULO_TERCERA_PERSONA";

        public const string DROGERIA_CONFIRMAR = "DROGERIA_CONFIRMAR";

        public const string PEDIDO_CREADO = "PEDIDO_CREADO";

        public const string PEDIDO_CREADO_HORARIO_DROGUERIA = "PEDIDO_CREADO_HORARIO_DROGUERIA";

        public const string PEDIDO_CREADO_MENSAJE_DROGUERIA = "PEDIDO_CREADO_MENSAJE_DROGUERIA";

        public const string PEDIDO_CREADO_HORARIO = "PEDIDO_CREADO_HORARIO";

        public const string PEDIDO_CREADO_MENSAJE = "PEDIDO_CREADO_MENSAJE";

        public const string BUSQUEDA_DROGUERIAS = "BUSQUEDA_DROGUERIAS";

        public const string UPDATED_LOCATION = "UPDATED_LOCATION";

        public const string QUESTION_DELETED_LOCATION = "QUESTION_DELETED_LOCATION";

        public const string DELETED_LOCATION = "DELETED_LOCATION";

        public const string FIRST_TEXT_TO_START_ORDER = "FIRST_TEXT_TO_START_ORDER";

        /// <summary>
        /// FIRST and THIRD each have a second code that differs only by a _VULNERABLE or
        /// _NO_VULNERABLE suffix, while SECOND_TEXT_TO_START_ORDER has no such pair.
        /// </summary>
        public const string FIRST_TEXT_TO_START_ORDER_VULNERABLE = "FIRST_TEXT_TO_START_ORDER_VULNERABLE";

        public const string SECOND_TEXT_TO_START_ORDER = "SECOND_TEXT_TO_START_ORDER";

        public const string THIRD_TEXT_TO_START_ORDER = "THIRD_TEXT_TO_START_ORDER";

        public const string THIRD_TEXT_TO_START_ORDER_NO_VULNERABLE = "THIRD_TEXT_TO_START_ORDER_NO_VULNERABLE";

        public const string NO_SELECTED_WHO_CREATE_ORDER = "NO_SELECTED_WHO_CREATE_ORDER";

        public const string NO_SELECTED_ELECTRONIC_FORMULA = "NO_SELECTED_ELECTRONIC_FORMULA";

        /// <summary>
        /// These five _ELECTRONIC codes repeat PEDIDO_CREADO and its four HORARIO and MENSAJE
        /// variants above, with the suffix appended to both the name and the value.
        /// </summary>
        public const string PEDIDO_CREADO_ELECTRONIC = "PEDIDO_CREADO_ELECTRONIC";

        public const string PEDIDO_CREADO_HORARIO_DROGUERIA_ELECTRONIC = "PEDIDO_CREADO_HORARIO_DROGUERIA_ELECTRONIC";

        public const string PEDIDO_CREADO_MENSAJE_DROGUERIA_ELECTRONIC = "PEDIDO_CREADO_MENSAJE_DROGUERIA_ELECTRONIC";

        public const string PEDIDO_CREADO_HORARIO_ELECTRONIC = "PEDIDO_CREADO_HORARIO_ELECTRONIC";

        public const string PEDIDO_CREADO_MENSAJE_ELECTRONIC = "PEDIDO_CREADO_MENSAJE_ELECTRONIC";

        public const string WITHOUT_PERMISSION_CAMERA = "WITHOUT_PERMISSION_CAMERA";

        public const string INGRESO_FALLIDO = "INGRESO_FALLIDO";

        public const string CREAR_CUENTA = "CREAR_CUENTA";

        public const string CAMPOSOBLIGATORIOS_CREARCUENTA = "CAMPOSOBLIGATORIOS_CREARCUENTA";

        /// <summary>
        /// The value spells CONTRASEÑAS with Ñ while the field name uses N, so the text holds a
        /// non-ASCII character; REQUISITOS_CONTRASENA and MESSAGE_OVERFLOW_FILES_LENGTH carry Ñ in
        /// the same way.
        /// </summary>
        public const string CONTRASENAS_NO_COINCIDEN = "CONTRASEÑAS_NO_COINCIDEN";

        public const string REQUISITOS_CONTRASENA = "REQUISITOS_CONTRASEÑA";

        /// <summary>
        /// The value ends in 1 although the field name does not, so ACEPTAR_TERMINOS_POLITICAS
        /// yields ACEPTAR_TERMINOS_POLITICAS1.
        /// </summary>
        public const string ACEPTAR_TERMINOS_POLITICAS = "ACEPTAR_TERMINOS_POLITICAS1";

        public const string TITULO_TERMINOS = "TITULO_TERMINOS";

        /// <summary>
        /// Paragraph codes are numbered from 1, with five for TERMINOS and, after TITULO_HABEAS,
        /// seven for HABEAS, and a further paragraph needs its own constant with the next number.
        /// </summary>
        public const string TERMINOS_PARRAFO1 = "TERMINOS_PARRAFO1";

        public const string TERMINOS_PARRAFO2 = "TERMINOS_PARRAFO2";

        public const string TERMINOS_PARRAFO3 = "TERMINOS_PARRAFO3";

        public const string TERMINOS_PARRAFO4 = "TERMINOS_PARRAFO4";

        public const string TERMINOS_PARRAFO5 = "TERMINOS_PARRAFO5";

        public const string TITULO_HABEAS = "TITULO_HABEAS";

        public const string HABEAS_PARRAFO1 = "HABEAS_PARRAFO1";

        public const string HABEAS_PARRAFO2 = "HABEAS_PARRAFO2";

        public const string HABEAS_PARRAFO3 = "HABEAS_PARRAFO3";

        public const string HABEAS_PARRAFO4 = "HABEAS_PARRAFO4";

        public const string HABEAS_PARRAFO5 = "HABEAS_PARRAFO5";

        public const string HABEAS_PARRAFO6 = "HABEAS_PARRAFO6";

        public const string HABEAS_PARRAFO7 = "HABEAS_PARRAFO7";

        public const string USUARIO_EXISTE = "USUARIO_EXISTE";

        public const string MESSAGE_MODULE_OFF = "MESSAGE_MODULE_OFF";

        public const string UPDATE_USER_INFO = "UPDATE_USER_INFO";

        public const string CONFIRMAR_CERRAR_SESION = "CONFIRMAR_CERRAR_SESION";

        public const string NOTIFICATIONS_UPDATE = "NOTIFICATIONS_UPDATE";

        /// <summary>
        /// Each of the three intro steps has a TITLE code and a MESSAGE code that share the step
        /// number, pairing INTRO_STEPn_TITLE with INTRO_STEPn_MESSAGE for n from 1 to 3.
        /// </summary>
        public const string INTRO_STEP1_TITLE = "INTRO_STEP1_TITLE";
        public const string INTRO_STEP2_TITLE = "INTRO_STEP2_TITLE";
        public const string INTRO_STEP3_TITLE = "INTRO_STEP3_TITLE";

        public const string INTRO_STEP1_MESSAGE = "INTRO_STEP1_MESSAGE";

        public const string INTRO_STEP2_MESSAGE = "INTRO_STEP2_MESSAGE";

        public const string INTRO_STEP3_MESSAGE = "INTRO_STEP3_MESSAGE";

        public const string LISTA_VALID_SELECCION = "LISTA_VALID_SELECCION";

        public const string APPLICATION_OUTDATED = "APPLICATION_OUTDATED";

    }
}
