// Stand-in for the remote HTTPS services the program calls (the S4 API, the ADV API, the PostMaria
// API, the document-AI login and extraction hosts) and for the dispatch service behind the maker's
// DespachoUtils. One Kestrel server answers for every host name: routes are matched by path only,
// and https-setup.sh points the host names at 127.0.0.1 and makes the certificate.
//
// Usage: dotnet run -- data.json [--port N] [--cert server.pfx] [--sessions FILE]
//   --port  defaults to 443; --cert is a .pfx without password (without it, Kestrel's default
//   development certificate is used); --sessions keeps the tokens handed out in FILE, so that a
//   token the program keeps (the S4 token, for 25 hours) stays valid after a restart.
//
// Data file (JSON). Property names are matched without regard to case. The records under
// carpetas, importadores, comprobantesAfip[].comprobantes, despachos and caratulasPostMaria are
// sent back as written, so they carry the member names the program deserializes.
// {
//   "usuarios": [
//     { "UserName": "...", "Password": "...", "Proyecto": "...", "EmpresaId": "30712345678" }
//   ],
//     S4 login matches UserName, Password and Proyecto; the ADV / document-AI login
//     (validlogin) and the PostMaria login (usuario) match UserName and Password.
//     EmpresaId is the S4 company of the user: GetImportadores answers that company's importers.
//   "carpetas": [          S4 folders (ResultadoBusquedaCaratula members)
//     { "EmpresaId": "30712345678", "Carpeta": "...", "CuitImportador": "...",
//       "FechaCreacion": "2024-06-10T00:00:00", "FechaModificacion": "...", ... }
//   ],                     BusquedaCaratula filters on EmpresaId, FechaCreacion, CuitImportador.
//   "importadores": [      S4 importers (ResultadoBusquedaClientes members) plus their EmpresaId
//     { "EmpresaId": "30712345678", "Nombre": "...", "CUIT": "...", "Domicilio": "...", ... }
//   ],
//   "comprobantesAfip": [  ADV svmc: the vouchers of a CUIT, given only with its code
//     { "Cuit": "30712345678", "CodigoVerificador": "...",
//       "Comprobantes": [ { AfipScrapComprobante members } ] }
//   ],
//   "despachos": [ { UtilidadesDespacho members: "NroDespacho", "CuitDespachante",
//                    "CuitImpoExpo", "IdentificadorPropio", ... } ],
//   "caratulasPostMaria": [ { DTO_Caratula members: "NroDespacho", ... } ]
// }
//
// Routes:
//   POST /mongo/api/Account/Login                      -> { accessToken } | 401
//   POST /mongo/api/CaratulasSintia/BusquedaCaratula   (Bearer S4 token) -> [folders] | 401
//   GET  /mongo/api/DespachanteImportador/GetImportadores (Bearer S4 token) -> [importers] | 401
//   POST /Account/validlogin                           -> { accessToken } | 401
//   POST /ConsultaConstacia/svmc    (Bearer token:user) -> [vouchers] | 400/404 with a message
//   POST /api/login                                    -> the token as plain text | 401
//   GET  /api/caratulas/GetCaratulaByNroDespacho?NroDespacho= (Bearer) -> cover sheet | 404
//   POST /api/RAG/ExtraerDatosFactura (Bearer validlogin token) -> FacturaResponse read from the PDF
//   GET  /despachos?despachantes=a,b&importadores=c&carpeta=x&pagina=1&cantidad=250 -> [dispatches]
//   GET  /despachos/{nro}                              -> dispatch | 404
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

string? dataPath = null, certPath = null, sessionsPath = null;
int port = 443;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--port") port = int.Parse(args[++i]);
    else if (args[i] == "--cert") certPath = args[++i];
    else if (args[i] == "--sessions") sessionsPath = args[++i];
    else dataPath = args[i];
}
if (dataPath == null)
{
    Console.Error.WriteLine("usage: WebServicesStandIn data.json [--port N] [--cert server.pfx] [--sessions FILE]");
    return 2;
}

JsonNode data = JsonNode.Parse(File.ReadAllText(dataPath))!;
var sessions = new ConcurrentDictionary<string, Session>();
// Lines "token service UserName" written by earlier runs; a user no longer in the data file is left out.
if (sessionsPath != null && File.Exists(sessionsPath))
    foreach (var parts in File.ReadLines(sessionsPath).Select(l => l.Split(' ', 3)).Where(p => p.Length == 3))
    {
        var user = List(data, "usuarios").FirstOrDefault(u => Str(u, "UserName") == parts[2]);
        if (user != null) sessions[parts[0]] = new Session(parts[1], user);
    }

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = Array.Empty<string>() });
builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port, l =>
{
    if (certPath != null) l.UseHttps(certPath, "");
    else l.UseHttps();
}));
var app = builder.Build();

// ---------- S4 ----------

app.MapPost("/mongo/api/Account/Login", async (HttpRequest req) =>
{
    var body = await Body(req);
    var user = List(data, "usuarios").FirstOrDefault(u =>
        Str(u, "UserName") == Str(body, "UserName") && Str(u, "Password") == Str(body, "Password")
        && (Str(u, "Proyecto") ?? "") == (Str(body, "Proyecto") ?? ""));
    if (user == null) return Results.Unauthorized();
    return Results.Json(new { accessToken = NewToken("s4", user), refreshToken = (string?)null });
});

app.MapPost("/mongo/api/CaratulasSintia/BusquedaCaratula", async (HttpRequest req) =>
{
    if (Find(Bearer(req), "s4") == null) return Results.Unauthorized();
    var body = await Body(req);
    string empresa = Str(body, "EmpresaId") ?? "";
    string cuit = Str(body, "CuitImportador") ?? "";
    string desdeText = Str(body, "FechaCreacionDesde") ?? "";
    DateTime? desde = null;
    if (desdeText != "")
    {
        if (!DateTime.TryParseExact(desdeText, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d))
            return Results.BadRequest("FechaCreacionDesde debe tener el formato dd/MM/yyyy");
        desde = d;
    }
    var carpetas = List(data, "carpetas").Where(c =>
        Str(c, "EmpresaId") == empresa
        && (cuit == "" || Str(c, "CuitImportador") == cuit)
        && (desde == null || Date(Str(c, "FechaCreacion")) >= desde));
    return JsonList(carpetas);
});

app.MapGet("/mongo/api/DespachanteImportador/GetImportadores", (HttpRequest req) =>
{
    var s = Find(Bearer(req), "s4");
    if (s == null) return Results.Unauthorized();
    string empresa = Str(s.User, "EmpresaId") ?? "";
    return JsonList(List(data, "importadores").Where(i => Str(i, "EmpresaId") == empresa));
});

// ---------- ADV and document-AI login ----------

app.MapPost("/Account/validlogin", async (HttpRequest req) =>
{
    var body = await Body(req);
    var user = List(data, "usuarios").FirstOrDefault(u =>
        Str(u, "UserName") == Str(body, "UserName") && Str(u, "Password") == Str(body, "Password"));
    if (user == null) return Results.Unauthorized();
    return Results.Json(new { accessToken = NewToken("adv", user), refreshToken = (string?)null });
});

app.MapPost("/ConsultaConstacia/svmc", async (HttpRequest req) =>
{
    // "Bearer <token>:<user name>": the token must belong to that user.
    string bearer = Bearer(req) ?? "";
    int colon = bearer.IndexOf(':');
    var s = colon < 0 ? null : Find(bearer[..colon], "adv");
    if (s == null || Str(s.User, "UserName") != bearer[(colon + 1)..]) return Results.Unauthorized();

    var body = await Body(req);
    string cuit = Str(body, "CuitConsulta") ?? "";
    var entry = List(data, "comprobantesAfip").FirstOrDefault(e => Str(e, "Cuit") == cuit);
    if (entry == null)
        return Results.Text("No hay informacion para el CUIT " + cuit, "text/plain", statusCode: 404);
    if (Str(entry, "CodigoVerificador") != Str(body, "CodigoVerificador"))
        return Results.Text("El codigo verificador no corresponde al CUIT " + cuit, "text/plain", statusCode: 400);
    return JsonList(List(entry, "Comprobantes"));
});

// ---------- PostMaria ----------

app.MapPost("/api/login", async (HttpRequest req) =>
{
    var body = await Body(req);
    var user = List(data, "usuarios").FirstOrDefault(u =>
        Str(u, "UserName") == Str(body, "usuario") && Str(u, "Password") == Str(body, "Password"));
    if (user == null) return Results.Unauthorized();
    return Results.Text(NewToken("pm", user), "text/plain");
});

app.MapGet("/api/caratulas/GetCaratulaByNroDespacho", (HttpRequest req, string? NroDespacho) =>
{
    if (Find(Bearer(req), "pm") == null) return Results.Unauthorized();
    var caratula = List(data, "caratulasPostMaria").FirstOrDefault(c => Str(c, "NroDespacho") == NroDespacho);
    return caratula == null ? Results.NotFound() : Results.Content(caratula.ToJsonString(), "application/json");
});

// ---------- Document AI ----------

app.MapPost("/api/RAG/ExtraerDatosFactura", async (HttpRequest req) =>
{
    if (Find(Bearer(req), "adv") == null) return Results.Unauthorized();
    var body = await Body(req);
    bool pdf = (Str(body, "mimeType") ?? "").Contains("pdf", StringComparison.OrdinalIgnoreCase)
               || (Str(body, "extension") ?? "").Trim('.').Equals("pdf", StringComparison.OrdinalIgnoreCase);
    if (!pdf) return Results.Text("Solo se leen documentos PDF", "text/plain", statusCode: 415);

    byte[] bytes;
    try { bytes = Convert.FromBase64String(Str(body, "archivoBase64") ?? ""); }
    catch (FormatException) { return Results.BadRequest("archivoBase64 no es Base64 valido"); }

    string file = Path.GetTempFileName();
    try
    {
        await File.WriteAllBytesAsync(file, bytes);
        var psi = new ProcessStartInfo("pdftotext") { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var a in new[] { "-layout", "-enc", "UTF-8", file, "-" }) psi.ArgumentList.Add(a);
        using var p = Process.Start(psi)!;
        var stdout = p.StandardOutput.ReadToEndAsync();
        string stderr = await p.StandardError.ReadToEndAsync();
        string text = await stdout;
        await p.WaitForExitAsync();
        if (p.ExitCode != 0)
            return Results.Text("No se pudo leer el PDF: " + stderr.Trim(), "text/plain", statusCode: 422);

        var answer = new JsonObject
        {
            ["categoria"] = null,
            ["factura"] = null,
            ["facturaContable"] = InvoiceReader.Read(text),
            ["bl"] = null,
            ["ejecutandoAsync"] = false,
            ["detallesProcesoAsync"] = null,
        };
        return Results.Content(answer.ToJsonString(), "application/json");
    }
    finally { File.Delete(file); }
});

// ---------- Dispatches (DespachoUtils stand-in) ----------

app.MapGet("/despachos", (string? despachantes, string? importadores, string? carpeta, int? pagina, int? cantidad) =>
{
    var brokers = Split(despachantes);
    var importers = Split(importadores);
    int page = Math.Max(pagina ?? 1, 1), size = Math.Max(cantidad ?? 50, 0);
    var found = List(data, "despachos").Where(d =>
        brokers.Contains(Str(d, "CuitDespachante") ?? "")
        && importers.Contains(Str(d, "CuitImpoExpo") ?? "")
        && (string.IsNullOrEmpty(carpeta) || Str(d, "IdentificadorPropio") == carpeta));
    return JsonList(found.Skip((page - 1) * size).Take(size));
});

app.MapGet("/despachos/{nro}", (string nro) =>
{
    var d = List(data, "despachos").FirstOrDefault(x => Str(x, "NroDespacho") == nro);
    return d == null ? Results.NotFound() : Results.Content(d.ToJsonString(), "application/json");
});

app.Run();
return 0;

// ---------- helpers ----------

string NewToken(string service, JsonNode user)
{
    string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
    sessions[token] = new Session(service, user);
    if (sessionsPath != null)
        lock (sessions) File.AppendAllText(sessionsPath, $"{token} {service} {Str(user, "UserName")}\n");
    return token;
}

Session? Find(string? token, string service) =>
    token != null && sessions.TryGetValue(token, out var s) && s.Service == service ? s : null;

static string? Bearer(HttpRequest req)
{
    string h = req.Headers.Authorization.ToString();
    return h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? h[7..].Trim() : null;
}

static async Task<JsonNode?> Body(HttpRequest req)
{
    string text = await new StreamReader(req.Body).ReadToEndAsync();
    try { return JsonNode.Parse(text); } catch (JsonException) { return null; }
}

static JsonNode? Prop(JsonNode? node, string name) =>
    node is JsonObject o ? o.FirstOrDefault(kv => string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase)).Value : null;

static string? Str(JsonNode? node, string name) => Prop(node, name) switch
{
    JsonValue v when v.GetValueKind() == JsonValueKind.String => v.GetValue<string>(),
    JsonValue v when v.GetValueKind() != JsonValueKind.Null => v.ToJsonString(),
    _ => null,
};

static IEnumerable<JsonNode> List(JsonNode? node, string name) =>
    Prop(node, name) is JsonArray a ? a.Where(x => x != null).Select(x => x!) : Enumerable.Empty<JsonNode>();

static IResult JsonList(IEnumerable<JsonNode> items) =>
    Results.Content("[" + string.Join(",", items.Select(i => i.ToJsonString())) + "]", "application/json");

static DateTime? Date(string? s)
{
    if (s == null) return null;
    if (DateTime.TryParseExact(s, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;
    return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : null;
}

static HashSet<string> Split(string? list) =>
    (list ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToHashSet();

record Session(string Service, JsonNode User);
