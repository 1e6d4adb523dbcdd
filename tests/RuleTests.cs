/*
 * Pins down the rules behind the checks and the display. These cover when a check answers and when
 * it returns an empty body meaning "ask again", how status codes map to Desc and ReqStatus, which
 * grid columns appear, and how the front-end Status is set. Poll wraps the check form, and Field
 * pulls one string property from each row of a JSON array.
 */
using System.Text.Json;
using Xunit;

// The rules the polls and the display rest on
public class RuleTests
{
    static async Task<string> Poll(string msgcode, long reqRef, int triesCount, string orderISIN = "")
    {
        return await Site.Post(("msgcode", msgcode), ("reqRef", reqRef.ToString()), ("orderISIN", orderISIN), ("triesCount", triesCount.ToString()));
    }

    static string[] Field(string json, string name)
    {
        // Field needs a JSON array, so the tests compare an empty-body answer with "" directly
        // instead of parsing it.
        return JsonDocument.Parse(json).RootElement.EnumerateArray().Select(row => row.GetProperty(name).GetString()).ToArray();
    }

    [Fact]
    public async Task PendingRowAnswersOnlyOnTheLastTry()
    {
        // The "00-" row is still pending, so try 0 gets an empty body even though the "04-" row is
        // done. On LastTry (4) the check answers anyway, with each code cut at its dash.
        Site.Rows(720001, ("INE002A01018", "04-", Site.Blocked), ("INE009A01021", "00-", Site.Blocked));
        Assert.Equal("", await Poll("EDISRespCheck", 720001, 0));
        Assert.Equal(new[] { "04", "00" }, Field(await Poll("EDISRespCheck", 720001, Site.LastTry), "sBlkStatus"));
    }

    [Fact]
    public async Task OrderIsinAnswersOnceItsRowIsBlocked()
    {
        Site.Rows(720002, ("INE002A01018", "04-", Site.Blocked), ("INE009A01021", "00-", Site.Blocked));
        // The ordered ISIN's row is "04-", so the check answers at try 0 with every row, the
        // pending one included.
        Assert.Equal(new[] { "INE002A01018", "INE009A01021" }, Field(await Poll("EDISRespCheck", 720002, 0, "INE002A01018"), "ISIN"));
        // Here the ordered ISIN is the pending "00-" row, so the check still waits.
        Assert.Equal("", await Poll("EDISRespCheck", 720002, 0, "INE009A01021"));
    }

    [Fact]
    public async Task FailedOrUnknownRequestAnswersAtOnce()
    {
        Site.Rows(720003, ("INE002A01018", "", "{\"status\":\"01\",\"error\":\"Invalid OTP\"}"));
        // A row whose details report an error answers at once, without waiting for a later try.
        Assert.Equal(new[] { "Failure" }, Field(await Poll("EDISRespCheck", 720003, 0), "ReqStatus"));
        Site.Rows(720004);
        // A reqRef with no rows still returns empty on the last try.
        Assert.Equal("", await Poll("EDISRespCheck", 720004, Site.LastTry));
    }

    [Fact]
    public async Task DescriptionFollowsStatusCode()
    {
        // Trace of the expected Desc values: "04-" gives Success. "05-E01" gives the E01
        // description, "Insufficient holding". "05-" gives the 05 description, "Rejected by
        // depository". An empty code gives the error text from the details.
        Site.Rows(720005, ("INE002A01018", "04-", Site.Blocked), ("INE009A01021", "05-E01", Site.Blocked),
            ("INE467B01029", "05-", Site.Blocked), ("INE040A01034", "", "{\"status\":\"02\",\"error\":\"Session expired\"}"));
        string json = await Poll("EDISRespCheck", 720005, 0);
        Assert.Equal(new[] { "Success", "Insufficient holding", "Rejected by depository", "Session expired" }, Field(json, "Desc"));
        // ReqStatus follows the details' status, not the code: only the row with status "02" is
        // Failure.
        Assert.Equal(new[] { "Success", "Success", "Success", "Failure" }, Field(json, "ReqStatus"));
    }

    [Fact]
    public async Task RevokeDescriptionFollowsStatusCode()
    {
        string failed = "{\"resStatus\":\"01\",\"orderDtls\":{\"secDtls\":[{}]}}";
        // Both "01" rows take the R01 description, "Revoke rejected". The third row's resStatus
        // "01" makes its ReqStatus Failure.
        Site.Rows(720006, ("INE002A01018", "00", Site.Revoked), ("INE009A01021", "01", Site.Revoked), ("INE467B01029", "01", failed));
        string json = await Poll("NSDLRevokeRespCheck", 720006, 0);
        Assert.Equal(new[] { "Success", "Revoke rejected", "Revoke rejected" }, Field(json, "Desc"));
        Assert.Equal(new[] { "Success", "Success", "Failure" }, Field(json, "ReqStatus"));
    }

    [Fact]
    public async Task DisplayHidesIsinColumnsWhenNoRowSucceeded()
    {
        Site.Rows(720007, ("INE002A01018", "", "{\"status\":\"01\",\"error\":\"Invalid OTP\"}"));
        string html = await Site.Post(("msgcode", "EDISRespDisplay"), ("response", await Poll("EDISRespCheck", 720007, 0)));
        // With no successful row, the ISIN and ISIN Name columns are dropped.
        Assert.Equal(new[] { new[] { "Description", "Status" }, new[] { "Invalid OTP", "Failure" } }, Site.Grid(html));
    }

    [Fact]
    public async Task FrontEndStatusIsSuccessOnlyForBlockedRows()
    {
        Site.Rows(720008, ("INE002A01018", "04-", Site.Blocked), ("INE009A01021", "05-E01", Site.Blocked));
        string html = await Site.Post(("msgcode", "EDISRespDisplay"), ("response", await Poll("EDISRespCheck", 720008, 0)));
        JsonElement fe = JsonDocument.Parse(Site.Hidden(html)).RootElement;
        // Overall Status is Success here, even though one row's scrip Status is Failure.
        Assert.Equal("Success", fe.GetProperty("Status").GetString());
        string scrip = fe.GetProperty("ScripDetails").GetString();
        Assert.Equal(new[] { "Success", "Failure" }, Field(scrip, "Status"));
        // Only the "04" row counts as Success in ScripDetails; "05" is Failure although its
        // ReqStatus was Success.
        Assert.Equal(new[] { "04", "05" }, Field(scrip, "StatusCode"));
    }
}
