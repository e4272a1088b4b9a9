// Stand-in for the document-AI invoice reading: fills the FacturaContable the program expects
// from the text `pdftotext -layout` prints for an Argentine electronic invoice (the AFIP
// "Factura electrónica" layout), by its printed labels. What the text does not hold stays null.
using System.Globalization;
using System.Text.RegularExpressions;
using System.Text.Json.Nodes;

/// <summary>
/// Fills a JSON invoice object from the plain text of a printed invoice by matching its printed
/// labels with regular expressions. Read cuts the text at the customer-name line into an issuer
/// part and a customer part. It takes the voucher kind and letter from the voucher code table
/// first, then from the title, then from a lone letter in the header. Value, Match and Amount pull
/// the labelled fields, Number accepts both comma and dot decimals, and DateOf turns d/M/yyyy into
/// a yyyy-MM-dd midnight string. Several keys, such as Observaciones and WebEmisor, are always
/// null, and Totales stays null unless at least one amount is found.
/// </summary>
static class InvoiceReader
{
    const RegexOptions Opt = RegexOptions.IgnoreCase | RegexOptions.Multiline;
    const string DateRx = @"(?<v>\d{1,2}/\d{1,2}/\d{4})";
    const string AmountRx = @"\s*:?\s*(?<m>\$|U\$S|USD|EUR|€)?\s*(?<v>-?\d[\d.,]*)";

    // AFIP voucher codes printed under the letter ("COD. 01").
    static readonly Dictionary<int, (string Kind, string Letter)> Codes = new()
    {
        [1] = ("FACTURA", "A"), [2] = ("NOTA DE DEBITO", "A"), [3] = ("NOTA DE CREDITO", "A"),
        [6] = ("FACTURA", "B"), [7] = ("NOTA DE DEBITO", "B"), [8] = ("NOTA DE CREDITO", "B"),
        [11] = ("FACTURA", "C"), [12] = ("NOTA DE DEBITO", "C"), [13] = ("NOTA DE CREDITO", "C"),
        [51] = ("FACTURA", "M"), [52] = ("NOTA DE DEBITO", "M"), [53] = ("NOTA DE CREDITO", "M"),
    };

    public static JsonObject Read(string text)
    {
        string t = text.Replace("\r", "");

        // The issuer block comes first; the customer block starts on the line that holds
        // "Apellido y Nombre / Razón Social" (the customer's CUIT is printed on that line).
        var customerLine = Regex.Match(t, @"^.*Apellido\s+y\s+Nombre", Opt);
        string issuer = customerLine.Success ? t[..customerLine.Index] : t;
        string customer = customerLine.Success ? t[customerLine.Index..] : "";

        // Kind and letter: from the AFIP code if printed, else from the title and the letter box.
        string? kind = null, letter = null;
        var code = Regex.Match(t, @"C[OÓ]D\.?\s*(?:N[°º]?\s*)?(?<v>\d{1,3})\b", Opt);
        if (code.Success && Codes.TryGetValue(int.Parse(code.Groups["v"].Value), out var k))
            (kind, letter) = k;
        var title = Regex.Match(t, @"\b(?<v>FACTURA|NOTA\s+DE\s+D[EÉ]BITO|NOTA\s+DE\s+CR[EÉ]DITO)\b(?:\s+(?<l>[ABCM])\b)?", Opt);
        if (kind == null && title.Success)
            kind = Plain(Regex.Replace(title.Groups["v"].Value.ToUpperInvariant(), @"\s+", " "));
        if (letter == null && title.Groups["l"].Success)
            letter = title.Groups["l"].Value.ToUpperInvariant();
        int headerEnd = Regex.Match(t, @"Punto\s+de\s+Venta|Raz[oó]n\s+Social", Opt) is { Success: true } h ? h.Index : t.Length;
        string header = t[..headerEnd];
        if (letter == null)
        {
            var box = Regex.Match(header, @"(?:^|\s{2,})(?<v>[ABCM])(?=\s{2,}|[ \t]*$)", RegexOptions.Multiline);
            if (box.Success) letter = box.Groups["v"].Value;
        }

        string? razonSocial = Value(issuer, @"Raz[oó]n\s+Social");

        // The big name printed at the top of the issuer box, when it is not the Razón Social.
        string? nombre = null;
        foreach (var line in header.Split('\n'))
        {
            string first = Regex.Split(line.Trim(), @"\s{2,}")[0];
            if (first.Length <= 1 || first.Contains(':') || Regex.IsMatch(first, @"^(ORIGINAL|DUPLICADO|TRIPLICADO|C[OÓ]D\b)", RegexOptions.IgnoreCase)
                || (title.Success && first.StartsWith(title.Groups["v"].Value, StringComparison.OrdinalIgnoreCase)))
                continue;
            nombre = first;
            break;
        }
        if (nombre != null && razonSocial != null && string.Equals(nombre, razonSocial, StringComparison.OrdinalIgnoreCase))
            nombre = null;

        string? customerCuit = Value(customer, "CUIT");
        if (customerCuit == null)
        {
            var cuits = Regex.Matches(t, @"CUIT\s*:?\s*(?<v>[\d-]{11,13})", Opt);
            if (cuits.Count > 1) customerCuit = cuits[1].Groups["v"].Value;
        }

        var periodo = Regex.Match(t, @"Per[ií]odo\s+Facturado\s+Desde\s*:\s*" + DateRx + @"\s+Hasta\s*:\s*(?<h>\d{1,2}/\d{1,2}/\d{4})", Opt);

        decimal? gravado = Amount(t, @"Importe\s+Neto\s+Gravado");
        decimal? noGravado = Amount(t, @"Importe\s+Neto\s+No\s+Gravado");
        decimal? exento = Amount(t, @"Importe\s+Exento");
        decimal? iva21 = Amount(t, @"IVA\s*21\s*%");
        decimal? iva105 = Amount(t, @"IVA\s*10[.,]5\s*%");
        decimal? iva27 = Amount(t, @"IVA\s*27\s*%");
        decimal? subtotal = Amount(t, @"Subtotal(?=\s*:)");
        var totalMatch = Regex.Match(t, @"Importe\s+Total" + AmountRx, Opt);
        decimal? total = totalMatch.Success ? Number(totalMatch.Groups["v"].Value) : null;
        if (subtotal == null && (gravado ?? noGravado ?? exento) != null)
            subtotal = (gravado ?? 0) + (noGravado ?? 0) + (exento ?? 0);

        string? moneda = Value(t, "Moneda");
        if (moneda == null && totalMatch.Groups["m"].Success)
            moneda = totalMatch.Groups["m"].Value switch { "$" => "ARS", "U$S" or "USD" => "USD", _ => "EUR" };

        JsonObject? totales = null;
        if (new[] { gravado, noGravado, iva21, iva105, iva27, subtotal, total }.Any(x => x != null))
            totales = new JsonObject
            {
                ["Iibb"] = null,
                ["IVA105"] = iva105,
                ["IVA21"] = iva21,
                ["IVA27"] = iva27,
                ["Ley27430"] = null,
                ["PercepcionIVA"] = null,
                ["Subtotal"] = subtotal,
                ["SubtotalGravadoConIVA"] = gravado,
                ["SubTotalNoGrabadoConIVA"] = noGravado,
                ["Total"] = total,
            };

        return new JsonObject
        {
            ["NumeroFactura"] = Match(t, @"Comp\.?\s*Nro\.?\s*:?\s*(?<v>\d+)"),
            ["NombreEmisor"] = nombre,
            ["EmisorRazonSocial"] = razonSocial,
            ["EmisorDireccion"] = Value(issuer, @"Domicilio(?:\s+Comercial)?"),
            ["EmisorCondicionFrenteIVA"] = Value(issuer, @"Condici[oó]n\s+frente\s+al\s+IVA"),
            ["FacturaNota"] = kind,
            ["TipoFactura"] = letter,
            ["TipoDeVenta"] = null,
            ["Moneda"] = moneda,
            ["FechaFactura"] = DateOf(Match(t, @"Fecha\s+de\s+Emisi[oó]n\s*:?\s*" + DateRx)),
            ["CuitCliente"] = customerCuit,
            ["IngBrutosCliente"] = null,
            ["FechaInicioActividades"] = DateOf(Match(issuer, @"Fecha\s+de\s+Inicio\s+de\s+Actividades\s*:?\s*" + DateRx)),
            ["PeriodoFacturadoDesde"] = periodo.Success ? DateOf(periodo.Groups["v"].Value) : null,
            ["PeriodoFacturadoHasta"] = periodo.Success ? DateOf(periodo.Groups["h"].Value) : null,
            ["FechaVencimiento"] = DateOf(Match(t, @"Fecha\s+de\s+Vto\.?\s+para\s+el\s+pago\s*:?\s*" + DateRx)),
            ["CuitEmisor"] = Value(issuer, "CUIT"),
            ["NombreCliente"] = Value(customer, @"Apellido\s+y\s+Nombre\s*/\s*Raz[oó]n\s+Social"),
            ["CondicionFrenteAlIVACliente"] = Value(customer, @"Condici[oó]n\s+frente\s+al\s+IVA"),
            ["CondicionDeVenta"] = Value(customer, @"Condici[oó]n\s+de\s+venta"),
            ["DomicilioCliente"] = Value(customer, @"Domicilio(?:\s+Comercial)?"),
            ["Observaciones"] = null,
            ["IngBrutosEmisor"] = Value(issuer, @"Ingresos\s+Brutos"),
            ["WebEmisor"] = null,
            ["PeriodoFacturado"] = null,
            ["Cae"] = Match(t, @"CAE\s*(?:N[°º.o]?\s*)?:?\s*(?<v>\d{8,})"),
            ["FechaVencimientoCAE"] = DateOf(Match(t, @"Fecha\s+de\s+Vto\.?\s+de\s+CAE\s*:?\s*" + DateRx)),
            ["ConceptosFacturados"] = null,
            ["Totales"] = totales,
            ["PuntoDeVenta"] = Match(t, @"Punto\s+de\s+Venta\s*:?\s*(?<v>\d+)"),
        };
    }

    // The text after "label:" up to a gap of two or more spaces (the next column) or the line end.
    static string? Value(string text, string label)
    {
        var m = Regex.Match(text, @"\b" + label + @"\s*:[ \t]*(?<v>\S.*?)(?=\s{2,}|[ \t]*$)", Opt);
        return m.Success ? m.Groups["v"].Value.Trim() : null;
    }

    static string? Match(string text, string pattern)
    {
        var m = Regex.Match(text, pattern, Opt);
        return m.Success ? m.Groups["v"].Value : null;
    }

    static decimal? Amount(string text, string label)
    {
        var m = Regex.Match(text, label + AmountRx, Opt);
        return m.Success ? Number(m.Groups["v"].Value) : null;
    }

    // "1.234,56" and "1234,56" (Argentine) or "1234.56".
    static decimal? Number(string s)
    {
        s = s.TrimEnd('.', ',');
        if (s.Contains(',')) s = s.Replace(".", "").Replace(',', '.');
        else if (Regex.IsMatch(s, @"^-?\d{1,3}(\.\d{3})+$")) s = s.Replace(".", "");
        return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : null;
    }

    static string? DateOf(string? s) =>
        s != null && DateTime.TryParseExact(s, "d/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
            ? d.ToString("yyyy-MM-dd'T'00:00:00", CultureInfo.InvariantCulture) : null;

    static string Plain(string s) => s.Replace('É', 'E').Replace('é', 'e');
}
