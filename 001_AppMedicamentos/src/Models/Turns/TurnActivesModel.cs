/*
 * Maps an active turn, returned as JSON with Spanish keys, into a tree of objects. The turn points
 * to its room, the room to its office with coordinates and services, and the turn also holds the
 * user, the digital turn, the service, the entity and a list of notifications with attention
 * details. Room, DigiTurn, Service and Entity also make up the body of TurnCreateModel, so
 * changing their keys changes both what is read here and what is sent when a turn is created.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace AppMedicamentos.Models.Turns
{
    public class TurnActivesModel
    {
        [JsonProperty(PropertyName = "sala")]
        public Room Room { get; set; }

        [JsonProperty(PropertyName = "usuario")]
        public User User { get; set; }

        [JsonProperty(PropertyName = "turnoDigiturno")]
        public DigiTurn digiTurn { get; set; }

        [JsonProperty(PropertyName = "servicio")]
        public Service Service { get; set; }

        [JsonProperty(PropertyName = "entidad")]
        public Entity Entity { get; set; }

        [JsonProperty(PropertyName = "notificaciones")]
        public List<Notification> Notifications { get; set; }


        /// <summary>
        /// Typed object, so the device data is kept as whatever JSON value arrives, such as a
        /// JArray, for callers to convert.
        /// </summary>
        [JsonProperty(PropertyName = "dispositivosANotificar")]
        public object devicesToNotifications { get; set; }

        [JsonProperty(PropertyName = "estadoActual")]
        public string CurrentStatus { get; set; }

        /// <summary>
        /// Non-nullable, so an absent key leaves DateTime.MinValue and a JSON null makes
        /// deserialization fail. The paired String property is read separately under its own key
        /// and is not derived from this one.
        /// </summary>
        [JsonProperty(PropertyName = "fechaCreacion")]
        public DateTime creationDate { get; set; }

        [JsonProperty(PropertyName = "fechaCreacionString")]
        public string creationDateString { get; set; }

        [JsonProperty(PropertyName = "notificar")]
        public bool Notify { get; set; }

        [JsonProperty(PropertyName = "numero")]
        public string Number { get; set; }

        [JsonProperty(PropertyName = "ver")]
        public bool See { get; set; }
    }

    /// <summary>
    /// One status entry of a turn. Its three DateTime fields behave like creationDate when absent
    /// or null.
    /// </summary>
    public class Notification
    {
        [JsonProperty(PropertyName = "atencion")]
        public Attention Attention { get; set; }

        [JsonProperty(PropertyName = "estado")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "fechaCambioEstadoD5")]
        public DateTime ChangeDateStatusD5 { get; set; }

        [JsonProperty(PropertyName = "fechaCambioEstadoD5String")]
        public string ChangeDateStatusD5String { get; set; }

        [JsonProperty(PropertyName = "fechaEstado")]
        public DateTime StatusDate { get; set; }

        [JsonProperty(PropertyName = "fecha")]
        public DateTime Date { get; set; }

        [JsonProperty(PropertyName = "fechaString")]
        public string DateString { get; set; }

        [JsonProperty(PropertyName = "mensaje")]
        public string Message { get; set; }
    }

    /// <summary>
    /// Office as nested in a room; it lists Service objects under "servicios", while
    /// OfficesTurnModel lists ServicesTurnModel under "servicio".
    /// </summary>
    public class Office
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "nombre")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "direccion")]
        public string Address { get; set; }

        [JsonProperty(PropertyName = "coordenadaGeografica")]
        public GeographicCoordinateTurnModel GPSLocation { get; set; }

        [JsonProperty(PropertyName = "limiteTurnos")]
        public int TurnsLimit { get; set; }

        [JsonProperty(PropertyName = "servicios")]
        public List<Service> ServiceList { get; set; }
    }

    public class Room
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "oficina")]
        public Office Office { get; set; }

        [JsonProperty(PropertyName = "nombre")]
        public string Name { get; set; }
    }

    public class User
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }
    }

    public class DigiTurn
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "secuencia")]
        public int Sequence { get; set; }
    }

    /// <summary>
    /// Used both when reading a turn and in the creation body. Description and Icon are object, so
    /// any JSON value under those keys is kept unconverted, and when a TurnCreateModel is
    /// serialized they are written as assigned, null by default.
    /// </summary>
    public class Service
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "nombre")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "descripcion")]
        public object Description { get; set; }

        [JsonProperty(PropertyName = "tiempoPromedioEspera")]
        public int TimeAvgToWait { get; set; }

        [JsonProperty(PropertyName = "icono")]
        public object Icon { get; set; }

        [JsonProperty(PropertyName = "turnosEspera")]
        public int WaitTurns { get; set; }
    }

    /// <summary>
    /// In this class Icon is a string, unlike Service.Icon, and the boolean and integer fields read
    /// as false or 0 when absent.
    /// </summary>
    public class Entity
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "nombre")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "implementarModeloAutenticacion")]
        public bool ImplementModelAuthentication { get; set; }

        [JsonProperty(PropertyName = "icono")]
        public string Icon { get; set; }

        [JsonProperty(PropertyName = "idGrupoEmpresarial")]
        public int GroupBusinessId { get; set; }

        [JsonProperty(PropertyName = "distanciaMinimaCreacionTurno")]
        public int MinDistanceCreationTurn { get; set; }
    }

    public class Attention
    {
        [JsonProperty(PropertyName = "modulo")]
        public string Module { get; set; }

        [JsonProperty(PropertyName = "funcionario")]
        public string Official { get; set; }
    }
}
