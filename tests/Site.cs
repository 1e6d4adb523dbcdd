// Posts forms to the running site, as the trading front end does, and puts rows in its WEBADMIN database.
using System.Net;
using System.Text.RegularExpressions;
using MySqlConnector;

/// <summary>
/// Shared by both test classes. The static constructor runs before first use, so the error codes
/// are stored before any test reaches the site.
/// </summary>
static class Site
{
    // EDIS_MULTI_ISIN_RESP_RETRY_TRIES in src/Web.config is 5: the front end's last try is 4
    public const int LastTry = 4;
    /// <summary>
    /// Details with status "00", which checks report as ReqStatus Success. Status "01" or "02" with
    /// an error text gives Failure instead.
    /// </summary>
    public const string Blocked = "{\"status\":\"00\"}";
    /// <summary>
    /// Revoke details with resStatus "00" and one entry in secDtls, reported as ReqStatus Success.
    /// </summary>
    public const string Revoked = "{\"resStatus\":\"00\",\"orderDtls\":{\"secDtls\":[{}]}}";

    /// <summary>
    /// SITE_URL, when set, points the tests at another running site.
    /// </summary>
    static readonly HttpClient client = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/") };
    const string connectionString = "Server=localhost;Database=WEBADMIN;User ID=webadmin;Password=webadmin;SslMode=None";

    /// <summary>
    /// ON DUPLICATE KEY UPDATE lets reruns reuse the rows instead of failing on them.
    /// </summary>
    static Site()
    {
        // The site reads the error codes once, at its first request
        Execute("INSERT INTO tbl_EdisErrorCodes (sCode, sDescription) VALUES ('E01', 'Insufficient holding'), ('05', 'Rejected by depository'), ('R01', 'Revoke rejected') ON DUPLICATE KEY UPDATE sDescription = VALUES(sDescription)");
    }

    // Replaces the NSDL response rows of reqRef: (ISIN, sStatusCode, sOrdrRespDtls) each
    public static void Rows(long reqRef, params (string isin, string statusCode, string ordrRespDtls)[] rows)
    {
        // Deleting first keeps leftovers from an earlier run out of the set. With no rows given,
        // this leaves the reqRef empty.
        Execute("DELETE FROM tbl_NsdlMultiISINResponse WHERE nReqRef = @reqRef", ("@reqRef", reqRef));
        foreach (var row in rows)
        {
            // The fixed depository, DP id, broker order number and "<ISIN> Ltd" name are the
            // values the tests assert.
            Execute("INSERT INTO tbl_NsdlMultiISINResponse (nReqRef, sISIN, sISINName, sStatusCode, sOrdrRespDtls, sDepository, sDPId, sTransactionRefNo, sBrkrOrdrno, nOriginalQty, sUserId, sGroupId) "
                + "VALUES (@reqRef, @isin, @name, @code, @dtls, 'NSDL', 'IN300001', 'TR1', 'B1', 10, 'U1', 'G1')",
                ("@reqRef", reqRef), ("@isin", row.isin), ("@name", row.isin + " Ltd"), ("@code", row.statusCode), ("@dtls", row.ordrRespDtls));
        }
    }

    public static async Task<string> Post(params (string name, string value)[] fields)
    {
        var form = new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)));
        var response = await client.PostAsync("EDISNSDLResponse.aspx", form);
        // A non-success status throws, so a server error fails the test instead of being parsed.
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync();
    }

    // The cells' texts of each row of grdResp
    public static List<string[]> Grid(string html)
    {
        // Matches every bare "<tr>" on the page, header th and data td cells alike, then strips
        // inner tags and trims each cell. A row tag that carries attributes is not matched.
        return Regex.Matches(html, "<tr>(.*?)</tr>", RegexOptions.Singleline)
            .Select(row => Regex.Matches(row.Groups[1].Value, "<t[hd][^>]*>(.*?)</t[hd]>", RegexOptions.Singleline)
                .Select(cell => Regex.Replace(cell.Groups[1].Value, "<[^>]*>", "").Trim()).ToArray())
            .ToList();
    }

    public static string Hidden(string html)
    {
        // The attributes must appear in exactly this order; if none match, the result is an empty
        // string. HtmlDecode turns the encoded quotes back into JSON.
        return WebUtility.HtmlDecode(Regex.Match(html, "id=\"hdfldresponse\" name=\"hdfldresponse\" value=\"([^\"]*)\"").Groups[1].Value);
    }

    static void Execute(string sql, params (string name, object value)[] parameters)
    {
        // Each statement opens its own connection, so calls share no transaction.
        using var connection = new MySqlConnection(connectionString);
        connection.Open();
        using var command = new MySqlCommand(sql, connection);
        foreach (var parameter in parameters)
        {
            command.Parameters.AddWithValue(parameter.name, parameter.value);
        }
        command.ExecuteNonQuery();
    }
}
