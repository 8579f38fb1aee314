// Stand-in for the pharmacy's backend: a patient's electronic formulas (MIPRES) and the vulnerable-patient lookup.
using System.Globalization;
using System.Text.Json.Nodes;
using static AppMedicamentos.Server.ServerApp;

namespace AppMedicamentos.Server;

public static class FormulaEndpoints
{
    public static void Map(RouteGroupBuilder secured)
    {
        #region Electronic formulas

        // ?identification=&typeIdentification=&epsId=&hours= -> the patient's formulas with the EPS served in the last
        // `hours` hours (any age if hours is not a number), in the shape of APIResponseGetElectronicFormulas;
        // Codigo "200", or "404" when there is none
        secured.MapGet("/api/formulas/prescriptions", (HttpRequest request, Store store) =>
        {
            string identification = request.Query["identification"], type = request.Query["typeIdentification"], epsId = request.Query["epsId"];
            bool limited = int.TryParse(request.Query["hours"], out var hours);
            lock (store)
            {
                var formulas = store.ElectronicFormulas
                    .Where(f => f.TypeIdentification == type && f.Identification == identification && f.EpsId == epsId && (!limited || f.HoursAgo <= hours))
                    .OrderBy(f => f.HoursAgo)
                    .Select(Formula).ToList();
                if (formulas.Count == 0)
                    return Results.Ok(new { Codigo = "404", Descripcion = "El paciente no tiene fórmulas electrónicas vigentes", obtenerPrescripcion = (object)null });
                return Results.Ok(new
                {
                    Codigo = "200",
                    Descripcion = "Consulta exitosa",
                    obtenerPrescripcion = new { paciente = new { tipoIdentificacion = type, identificacion = identification }, Formula = formulas }
                });
            }
        });

        #endregion

        #region Vulnerable patients

        // ?tipoIdentificacion=&identificacion= -> Resultado.codigo "100" when the patient is vulnerable, else "404"
        secured.MapGet("/api/patients", (HttpRequest request, Store store) =>
        {
            string type = request.Query["tipoIdentificacion"], identification = request.Query["identificacion"];
            lock (store)
                return Results.Ok(new
                {
                    Resultado = store.VulnerablePatients.Any(p => p.TypeIdentification == type && p.Identification == identification)
                        ? Resultado("100", "Paciente vulnerable")
                        : Resultado("404", "El paciente no es vulnerable")
                });
        });

        #endregion
    }

    // The stored formula with its service date (HoursAgo before now) and each treatment's expiry (30 days later)
    static JsonNode Formula(ElectronicFormula f)
    {
        var formula = f.Formula.DeepClone();
        var served = DateTime.Now.AddHours(-f.HoursAgo);
        formula["fechaServicio"] = served.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        foreach (var treatment in formula["tratamiento"]?.AsArray() ?? new JsonArray())
            treatment["fechaVencimiento"] = served.AddDays(30).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        return formula;
    }
}
