/*
 * Defines the data shapes that Newtonsoft.Json fills when it reads an electronic-formula response.
 * The outer APIResponseGetElectronicFormulas holds a status code and description, plus an
 * ObtenerPrescripcion payload. That payload pairs a patient with a list of Formula entries, and
 * each Formula carries its treatments (Tratamiento → Producto, Dosis, Pago) and one Dispensacion
 * with its Direccion. The JsonProperty attributes map the JSON key names to these properties. Only
 * Tecnologia.Codigo adds logic: it turns the literal text "null" into a real null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace AppMedicamentos.APIModels.ElectronicFormula
{
    #region ModelsDTO
    /// <summary>
    /// Classifies a product. Both code properties share one backing field, so a write through
    /// either one is seen by both.
    /// </summary>
    public class Tecnologia
    {
        /// <summary>
        /// Backing store for Codigo and Codigo1. Only the Codigo setter cleans the value before it
        /// is stored here.
        /// </summary>
        private string _codigo;

        [JsonProperty(PropertyName = "tipo")]
        public string Tipo { get; set; }

        [JsonProperty(PropertyName = "codigo")]
        public string Codigo
        {
            get => _codigo;
            // Some payloads send the word "null" as a string instead of a JSON null. This setter
            // folds both into a real null so callers can test for null alone.
            set
            {
                var aux = value;

                // This check comes first so that a real null never reaches Equals, which would
                // throw.
                if(aux != null )
                {
                    // The match is ordinal and case-sensitive. For example, "null" becomes null,
                    // but "NULL" or " null" is stored unchanged.
                    if (aux.Equals("null"))
                        aux = null;
                }

                _codigo = aux;
            }
        }

        /// <summary>
        /// Has no JsonProperty attribute and stores the value as given. A "null" string set through
        /// here stays as text and is then read back through Codigo as well.
        /// </summary>
        public string Codigo1
        { 
            get => _codigo; 
            set => _codigo = value; 
        }

    }

    /// <summary>
    /// Describes the product in one treatment line. Its classification is held in the nested
    /// Tecnologia.
    /// </summary>
    public class Producto
    {
        [JsonProperty(PropertyName = "mapis")]
        public string Mapis { get; set; }

        [JsonProperty(PropertyName = "descripcion")]
        public string Descripcion { get; set; }

        [JsonProperty(PropertyName = "cum")]
        public string CUM { get; set; }

        [JsonProperty(PropertyName = "tecnologia")]
        public Tecnologia Tecnologia { get; set; }

        [JsonProperty(PropertyName = "concentracion")]
        public string Concentracion { get; set; }

        /// <summary>
        /// Because this is a non-nullable int, a missing key leaves it at 0. A JSON null here fails
        /// with Newtonsoft's default settings.
        /// </summary>
        [JsonProperty(PropertyName = "cantidadDeEntregas")]
        public int CantidadDeEntregas { get; set; }
    }

    /// <summary>
    /// A code/name pair, used for dose, period and duration units alike.
    /// </summary>
    public class Unidad
    {
        [JsonProperty(PropertyName = "codigo")]
        public string Codigo { get; set; }

        [JsonProperty(PropertyName = "nombre")]
        public string Nombre { get; set; }
    }

    /// <summary>
    /// Same shape as Duracion. Cantidad is text here, unlike the numeric Dosis.Cantidad.
    /// </summary>
    public class Periodo
    {
        [JsonProperty(PropertyName = "cantidad")]
        public string Cantidad { get; set; }

        [JsonProperty(PropertyName = "unidad")]
        public Unidad Unidad { get; set; }
    }

    public class Duracion
    {
        [JsonProperty(PropertyName = "cantidad")]
        public string Cantidad { get; set; }

        [JsonProperty(PropertyName = "unidad")]
        public Unidad Unidad { get; set; }
    }

    /// <summary>
    /// The dose amount plus its unit, how often it is taken (Periodo), how long it lasts (Duracion)
    /// and free-text instructions.
    /// </summary>
    public class Dosis
    {
        /// <summary>
        /// Nullable, so a missing or null amount reads as null rather than 0.
        /// </summary>
        [JsonProperty(PropertyName = "cantidad")]
        public double? Cantidad { get; set; }

        [JsonProperty(PropertyName = "unidad")]
        public Unidad Unidad { get; set; }

        [JsonProperty(PropertyName = "periodo")]
        public Periodo Periodo { get; set; }

        [JsonProperty(PropertyName = "duracion")]
        public Duracion Duracion { get; set; }

        [JsonProperty(PropertyName = "indicacionesEspeciales")]
        public string IndicacionesEspeciales { get; set; }
    }

    public class Pago
    {
        [JsonProperty(PropertyName = "pagoValor")]
        public string PagoValor { get; set; }

        [JsonProperty(PropertyName = "pagoPorcentaje")]
        public string PagoPorcentaje { get; set; }
    }

    /// <summary>
    /// One line of a formula: a product with its quantity, payment, dose and status. Most fields
    /// are kept as strings exactly as received.
    /// </summary>
    public class Tratamiento
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "orden")]
        public string Orden { get; set; }

        [JsonProperty(PropertyName = "numeroEntrega")]
        public string NumeroEntrega { get; set; }

        [JsonProperty(PropertyName = "producto")]
        public Producto Producto { get; set; }

        /// <summary>
        /// Non-nullable double. A missing key gives 0, and a JSON null fails under default
        /// settings.
        /// </summary>
        [JsonProperty(PropertyName = "cantidad")]
        public double Cantidad { get; set; }

        [JsonProperty(PropertyName = "valor")]
        public string Valor { get; set; }

        [JsonProperty(PropertyName = "pago")]
        public Pago Pago { get; set; }

        [JsonProperty(PropertyName = "dosis")]
        public Dosis Dosis { get; set; }

        [JsonProperty(PropertyName = "preautorizacion")]
        public string Preautorizacion { get; set; }

        [JsonProperty(PropertyName = "fechaVencimiento")]
        public string FechaVencimiento { get; set; }

        [JsonProperty(PropertyName = "estado")]
        public string Estado { get; set; }
    }

    public class Departamento
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "nombre")]
        public string Nombre { get; set; }
    }

    public class Ciudad
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "nombre")]
        public string Nombre { get; set; }
    }

    public class Municipio
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "nombre")]
        public string Nombre { get; set; }
    }

    /// <summary>
    /// Three levels of location (departamento, ciudad, municipio), each as an id/name pair.
    /// </summary>
    public class Direccion
    {
        [JsonProperty(PropertyName = "departamento")]
        public Departamento Departamento { get; set; }

        [JsonProperty(PropertyName = "ciudad")]
        public Ciudad Ciudad { get; set; }

        [JsonProperty(PropertyName = "municipio")]
        public Municipio Municipio { get; set; }
    }

    /// <summary>
    /// Delivery or pickup details for a formula: branch data, address, contact channels, time slot
    /// and receiver. All are strings apart from Direccion.
    /// </summary>
    public class Dispensacion
    {
        [JsonProperty(PropertyName = "alistamientoSucursal")]
        public string AlistamientoSucursal { get; set; }

        [JsonProperty(PropertyName = "sucursal")]
        public string Sucursal { get; set; }

        [JsonProperty(PropertyName = "domicilio")]
        public string Domicilio { get; set; }

        [JsonProperty(PropertyName = "codigo")]
        public string Codigo { get; set; }

        [JsonProperty(PropertyName = "subCodigo")]
        public string SubCodigo { get; set; }

        [JsonProperty(PropertyName = "direccion")]
        public Direccion Direccion { get; set; }

        [JsonProperty(PropertyName = "telefono")]
        public string Telefono { get; set; }

        [JsonProperty(PropertyName = "celular")]
        public string Celular { get; set; }

        [JsonProperty(PropertyName = "correoElectronico")]
        public string CorreoElectronico { get; set; }

        [JsonProperty(PropertyName = "franjaHoraria")]
        public string FranjaHoraria { get; set; }

        [JsonProperty(PropertyName = "encargadoRecepcion")]
        public string EncargadoRecepcion { get; set; }
    }

    /// <summary>
    /// One prescription. Many members are typed object, so any JSON shape is accepted, and callers
    /// must check the runtime type before using them.
    /// </summary>
    public class Formula
    {
        [JsonProperty(PropertyName = "numero")]
        public string Numero { get; set; }

        [JsonProperty(PropertyName = "mipres")]
        public string Mipres { get; set; }

        [JsonProperty(PropertyName = "autorizacion")]
        public string Autorizacion { get; set; }

        [JsonProperty(PropertyName = "numeroSistemaOrigen")]
        public object NumeroSistemaOrigen { get; set; }

        [JsonProperty(PropertyName = "canal")]
        public object Canal { get; set; }

        [JsonProperty(PropertyName = "fechaServicio")]
        public string FechaServicio { get; set; }

        [JsonProperty(PropertyName = "fechaEntrega")]
        public object FechaEntrega { get; set; }

        [JsonProperty(PropertyName = "fechaSolicitud")]
        public object FechaSolicitud { get; set; }

        [JsonProperty(PropertyName = "fechaPreaprobacion")]
        public object FechaPreaprobacion { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "actividad")]
        public object Actividad { get; set; }

        [JsonProperty(PropertyName = "categoria")]
        public object Categoria { get; set; }

        [JsonProperty(PropertyName = "cobro")]
        public object Cobro { get; set; }

        [JsonProperty(PropertyName = "diagnostico")]
        public object Diagnostico { get; set; }

        [JsonProperty(PropertyName = "servicio")]
        public Servicio Servicio { get; set; }

        [JsonProperty(PropertyName = "ips")]
        public object IPS { get; set; }

        [JsonProperty(PropertyName = "prestador")]
        public object Prestador { get; set; }

        /// <summary>
        /// One entry per treatment line. This stays null when the key is absent.
        /// </summary>
        [JsonProperty(PropertyName = "tratamiento")]
        public List<Tratamiento> Tratamiento { get; set; }

        [JsonProperty(PropertyName = "dispensacion")]
        public Dispensacion Dispensacion { get; set; }
    }

    /// <summary>
    /// The payload that pairs one patient with their formulas.
    /// </summary>
    public class ObtenerPrescripcion
    {
        [JsonProperty(PropertyName = "paciente")]
        public Paciente Paciente { get; set; }

        /// <summary>
        /// The JSON key here is capitalised "Formula", unlike the lower-case "paciente". The two
        /// must match the server exactly or the list stays null.
        /// </summary>
        [JsonProperty(PropertyName = "Formula")]
        public List<Formula> formula { get; set; }

    }

    #endregion

    #region ModelsResponse

    /// <summary>
    /// The top-level envelope. Codigo and Descripcion report the call's outcome, and
    /// ObtenerPrescripcion carries the data.
    /// </summary>
    public class APIResponseGetElectronicFormulas
    {
        [JsonProperty(PropertyName = "Codigo")]
        public string codigo { get; set; }

        [JsonProperty(PropertyName = "Descripcion")]
        public string descripcion { get; set; }

        /// <summary>
        /// Null when the response has no "obtenerPrescripcion" key, so check it before reading
        /// Paciente or formula.
        /// </summary>
        [JsonProperty(PropertyName = "obtenerPrescripcion")]
        public ObtenerPrescripcion ObtenerPrescripcion { get; set; }
    }

    #endregion



}
