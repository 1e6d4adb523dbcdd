/*
 * At application start, loads the EDIS error codes from a stored procedure into a
 * code-to-description dictionary held in the runtime cache under "EDISErrorCodes".
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using FT.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

public class Global : HttpApplication
{
    // Fills the EDIS error codes (code, description) that the pages look up
    protected void Application_Start(object sender, EventArgs e)
    {
        Database dbAdmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);
        DataTable dtCodes = dbAdmin.ExecuteDataSet("stp_GetEdisErrorCodes").Tables[0];
        // ToDictionary throws on a duplicate or null sCode, so a table holding either makes
        // application start fail.
        HttpRuntime.Cache["EDISErrorCodes"] = dtCodes.AsEnumerable().ToDictionary(x => x.Field<string>("sCode"), x => x.Field<string>("sDescription"));
    }
}
