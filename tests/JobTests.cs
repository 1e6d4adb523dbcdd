/*
 * End-to-end tests that post the front end's four message codes to the running page. Poll tests
 * seed rows for their own reqRef through Site.Rows, post a check at triesCount 0 and read the JSON
 * rows back. Display tests post a check's JSON, or a literal, as response and read the grid cells
 * and hidden field from the returned HTML. Each test uses its own reqRef, so seeded rows never
 * overlap.
 */
using System.Text.Json;
using Xunit;

// One test a job: the front end's posts to EDISNSDLResponse.aspx
public class JobTests
{
    [Fact]
    public async Task BlockingPollAnswersTheResponseTable()
    {
        Site.Rows(710001, ("INE002A01018", "04-", Site.Blocked));
        // An empty orderISIN names no single ISIN to wait for.
        string body = await Site.Post(("msgcode", "EDISRespCheck"), ("reqRef", "710001"), ("orderISIN", ""), ("triesCount", "0"));
        JsonElement row = JsonDocument.Parse(body).RootElement[0];
        Assert.Equal("INE002A01018", row.GetProperty("ISIN").GetString());
        Assert.Equal("Success", row.GetProperty("Desc").GetString());
        // The stored code "04-" comes back as "04", the part before the dash.
        Assert.Equal("04", row.GetProperty("sBlkStatus").GetString());
        // B1 is the broker order number that Site.Rows writes into every row.
        Assert.Equal("B1", row.GetProperty("BrokerOrdrNo").GetString());
    }

    [Fact]
    public async Task BlockingDisplayShowsGridAndFrontEndResponse()
    {
        // The second row has no status code, and its details carry status "01" with an error text.
        Site.Rows(710002, ("INE002A01018", "04-", Site.Blocked), ("INE009A01021", "", "{\"status\":\"01\",\"error\":\"Invalid OTP\"}"));
        string response = await Site.Post(("msgcode", "EDISRespCheck"), ("reqRef", "710002"), ("triesCount", "0"));
        string html = await Site.Post(("msgcode", "EDISRespDisplay"), ("response", response));
        // The failed row yields only two cells, Description and Status, while the header keeps all
        // four.
        Assert.Equal(new[] { new[] { "ISIN", "ISIN Name", "Description", "Status" },
            new[] { "INE002A01018", "INE002A01018 Ltd", "Success", "Success" }, new[] { "Invalid OTP", "Failure" } }, Site.Grid(html));
        // One failed row makes the overall Status Failure, and ScripDetails keeps only the row
        // that has an ISIN result.
        JsonElement fe = JsonDocument.Parse(Site.Hidden(html)).RootElement;
        Assert.Equal("IN300001", fe.GetProperty("dpId").GetString());
        Assert.Equal("Failure", fe.GetProperty("Status").GetString());
        JsonElement scrip = JsonDocument.Parse(fe.GetProperty("ScripDetails").GetString()).RootElement;
        Assert.Equal("INE002A01018", Assert.Single(scrip.EnumerateArray()).GetProperty("ISIN").GetString());
    }

    [Fact]
    public async Task RevokePollAnswersTheResponseTable()
    {
        Site.Rows(710003, ("INE002A01018", "00", Site.Revoked));
        string body = await Site.Post(("msgcode", "NSDLRevokeRespCheck"), ("reqRef", "710003"), ("triesCount", "0"));
        // The comparison is on the exact string, so revoke rows must keep this property order and
        // carry no sBlkStatus or BrokerOrdrNo.
        Assert.Equal("[{\"ISIN\":\"INE002A01018\",\"ISINName\":\"INE002A01018 Ltd\",\"Desc\":\"Success\",\"ReqStatus\":\"Success\"}]", body);
    }

    [Fact]
    public async Task RevokeDisplayShowsGridAndFrontEndResponse()
    {
        // A literal response needs no seeded rows, because the display only reads what is posted.
        string response = "[{\"ISIN\":\"INE002A01018\",\"ISINName\":\"Reliance\",\"Desc\":\"Success\",\"ReqStatus\":\"Success\"}]";
        string html = await Site.Post(("msgcode", "NSDLRevokeRespDisplay"), ("response", response));
        Assert.Equal(new[] { "INE002A01018", "Reliance", "Success", "Success" }, Site.Grid(html)[1]);
        // The hidden field echoes the rows with ReqStatus renamed to Status.
        Assert.Equal("[{\"ISIN\":\"INE002A01018\",\"ISINName\":\"Reliance\",\"Desc\":\"Success\",\"Status\":\"Success\"}]", Site.Hidden(html));
    }

    [Theory]
    [InlineData("EDISRespDisplay")]
    [InlineData("NSDLRevokeRespDisplay")]
    public async Task EmptyResponseShowsTimeout(string msgcode)
    {
        // An empty response must show the timeout text and hide the submit button for both display
        // codes.
        string html = await Site.Post(("msgcode", msgcode), ("response", ""));
        Assert.Contains("<div id=\"dvrespstatus\" style=\"display: block\">Response timeout</div>", html);
        Assert.Contains("<div id=\"dvSubmitButton\" style=\"display:none;\">", html);
    }

    /// <summary>
    /// Product is matched without regard to case, and an empty product falls back to aero. Theme
    /// "D" or "d" gives dark, while "L" and an empty theme give light.
    /// </summary>
    [Theory]
    [InlineData("WAVE", "D", "style_dark_wave_vars.css")]
    [InlineData("wave", "L", "style_light_wave_vars.css")]
    [InlineData("AERO", "d", "style_dark_aero_vars.css")]
    [InlineData("", "", "style_light_aero_vars.css")]
    public async Task StylesheetFollowsProductAndTheme(string product, string theme, string stylesheet)
    {
        string html = await Site.Post(("msgcode", "EDISRespDisplay"), ("response", ""), ("product", product), ("theme", theme));
        Assert.Contains("<link id=\"stylePerProduct\" rel=\"stylesheet\" href=\"CSS/" + stylesheet + "\" />", html);
    }
}
