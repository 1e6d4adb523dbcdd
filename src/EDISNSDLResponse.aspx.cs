/*
 * Renders or polls the outcome of EDIS and NSDL revoke requests that arrive as form posts. On
 * first load the page reads the posted fields, picks one of four stylesheets from product and
 * theme, and branches on msgcode. The two "Display" codes turn a posted JSON response into a grid
 * plus a JSON string in a hidden field, and set bHide for grdResp_RowDataBound to read while the
 * grid binds. The two "Check" codes query stored rows by request reference, convert them through
 * ResponseProcessingTable or NSDLRevokeResponseTable, and write the JSON (or an empty body)
 * straight to the HTTP response from the finally block. Both conversions turn status codes into
 * text through the cached dcErrorCodes dictionary.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using FT.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.Specialized;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

public partial class EDISNSDLResponse : FT.BasePageUI
{
    /// <summary>
    /// Body written by the finally block for the two check codes; an empty string tells the poller
    /// no result was chosen on this try.
    /// </summary>
    protected string sResponse = string.Empty;
    protected string strMsgCode = string.Empty;
    /// <summary>
    /// Read by grdResp_RowDataBound, so it must be set before DataBind is called; true hides the
    /// first two columns on every row, header included.
    /// </summary>
    protected bool bHide; // Added on 01-May-2019

    /// <summary>
    /// Evaluated when the page object is constructed, so it holds whatever the application cache
    /// has under this key at that moment. Keys are status codes, with revoke codes stored under an
    /// "R" prefix, and values are the text shown as Desc.
    /// </summary>
    Dictionary<string, string> dcErrorCodes = (Dictionary<string, string>)HttpContext.Current.Cache["EDISErrorCodes"];

    protected void Page_Load(object sender, EventArgs e)
    {
        string sResp = string.Empty;
        try
        {
            if (!IsPostBack)
            {
                Database dbDealer = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);//dbDealer     
                string sEdisNSDLOrderISIN = string.Empty;
                string sProduct = "";
                string sTheme = "";
                string sReqRef = "";
                int nTriesCount = 0;

                NameValueCollection nv = new NameValueCollection();
                // Only a post carrying form keys is processed; a plain GET renders the page with
                // all fields at their defaults.
                if (Request.Form != null && Request.Form.Keys.Count > 0)
                {
                    nv = Request.Form;
                    // For new style sheet changes as per latest UI------------Bifurcation
                    sEdisNSDLOrderISIN = Convert.ToString(nv["orderISIN"]);
                    // Convert.ToInt32 gives 0 for a missing field, while non-numeric text throws
                    // and lands in the catch below.
                    nTriesCount = Convert.ToInt32(nv["triesCount"]);
                    sReqRef = Convert.ToString(nv["reqRef"]);
                    sProduct = Convert.ToString(nv["product"]);
                    sTheme = Convert.ToString(nv["theme"]);
                    // Product "WAVE" (any case) selects the wave sheets and anything else the aero
                    // sheets; theme "D" selects dark, anything else light. Example: product "wave"
                    // with no theme gives style_light_wave_vars.css.
                    if (!string.IsNullOrEmpty(sProduct) && sProduct.ToUpper() == "WAVE")
                    {
                        if (!string.IsNullOrEmpty(sTheme) && sTheme.ToUpper() == "D")
                        {
                            stylePerProduct.Attributes.Add("href", "CSS/style_dark_wave_vars.css");
                        }
                        else
                        {
                            stylePerProduct.Attributes.Add("href", "CSS/style_light_wave_vars.css");
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(sTheme) && sTheme.ToUpper() == "D")
                        {
                            stylePerProduct.Attributes.Add("href", "CSS/style_dark_aero_vars.css");
                        }
                        else
                        {
                            stylePerProduct.Attributes.Add("href", "CSS/style_light_aero_vars.css");
                        }
                    }
                    sResp = Convert.ToString(nv["response"]);
                    strMsgCode = Convert.ToString(nv["msgcode"]);
                    // Any msgcode other than the four handled here leaves the page with only the
                    // stylesheet set.
                    if (strMsgCode == "EDISRespDisplay")
                    {
                        ErrorLog.WriteLog("EDISNSDLResponse.aspx", "EDISRespDisplay: ", "MsgCode:" + strMsgCode);
                        if (sResp != "")
                        {
                            //For FE
                            hdfldresponse.Value = FEResponse(sResp);
                            // The grid is fed by the posted JSON as is, while the hidden field
                            // gets the reshaped copy built by FEResponse.
                            DataTable dtResp = ResponseProcessingString(sResp);  //Spliting the response string Processing
                            if (dtResp != null && dtResp.Rows.Count > 0)
                            {
                                //Added on 01-May-2019-For Hide gridheader for Seq failure
                                if (dtResp.AsEnumerable().Where(x => x.Field<string>("ReqStatus").ToUpper() == ("Success").ToUpper()).Count() > 0)
                                {
                                    // One row whose ReqStatus equals "Success" (ignoring case) is
                                    // enough to keep the first two columns; otherwise they are
                                    // hidden on every row.
                                    bHide = false;
                                }
                                else
                                {
                                    bHide = true;
                                }
                                // End 01-May-2019
                                grdResp.DataSource = dtResp;
                                // DataBind raises grdResp_RowDataBound once per row, which is why
                                // bHide is decided first.
                                grdResp.DataBind();
                                // The status block is shown only when the posted JSON yielded at
                                // least one row.
                                dvrespstatus.Style["display"] = "block";
                            }
                        }
                        else
                        {
                            // An empty posted response is reported as a timeout and the submit
                            // button is hidden.
                            dvrespstatus.InnerText = "Response timeout";
                            dvSubmitButton.Style["display"] = "none";
                        }
                    }
                    else if (strMsgCode == "EDISRespCheck")
                    {
                        // Only stored here; the finally block writes it and ends the response.
                        sResponse = checkNSDLResponse(sEdisNSDLOrderISIN, nTriesCount, sReqRef);
                    }
                    //Added for NSDL Revoke Response done on 17-Sep-2017
                    else if (strMsgCode == "NSDLRevokeRespDisplay")
                    {
                        if (sResp != "")
                        {
                            hdfldresponse.Value = FinalNSDLRevokeResponse(sResp); //For India FE
                            // Unlike the EDIS display branch, the posted JSON is bound directly
                            // and the status block's display style is left unchanged.
                            DataTable dtResp_revoke = JsonConvert.DeserializeObject<DataTable>(sResp);
                            if (dtResp_revoke.AsEnumerable().Where(x => x.Field<string>("ReqStatus").ToUpper() == ("Success").ToUpper()).Count() > 0)
                            {
                                bHide = false;
                            }
                            else
                            {
                                bHide = true;
                            }
                            grdResp.DataSource = dtResp_revoke;
                            grdResp.DataBind();
                        }
                        else
                        {
                            dvrespstatus.InnerText = "Response timeout";
                            dvSubmitButton.Style["display"] = "none";
                        }
                    }
                    else if (strMsgCode == "NSDLRevokeRespCheck")
                    {
                        // Revoke polling takes the same three inputs as the EDIS check.
                        sResponse = checkNSDLRevokeResponse(sEdisNSDLOrderISIN, nTriesCount, sReqRef);
                    }
                    //End-Added for NSDL Revoke Response done on 17-Sep-2017
                }
            }
        }
        catch (Exception ex)
        {
            sResp = "Failure";
            // Only the message is logged. For the check codes the finally block still writes
            // whatever sResponse holds, which is empty if the failure came before it was set.
            ErrorLog.WriteLog("EDISNSDLResponse.aspx", "EDIS NSDL Response Exception: ", ex.Message.ToString());
        }
        finally
        {
            //Added on 15-Mar-2016
            if (strMsgCode == "EDISRespCheck" || strMsgCode == "NSDLRevokeRespCheck")
            {
                // Running in finally means a check request always gets a raw body, even after an
                // exception. Response.End stops the request, so none of the page markup follows
                // the JSON.
                Response.Write(sResponse);
                Response.End();
            }
        }

    }
    //Added on 15-Mar-2016
    //20150331 for NSDL
    private string checkNSDLResponse(string sOrderISIN, int nTriesCount, string sReqRef)
    {
        string sResp = string.Empty;
        // This session entry is reset to empty on every EDIS poll.
        Session["EdisNSDLResp"] = string.Empty;
        const string errorStatus = "00";
        try
        {
            ErrorLog.WriteLog("EDISNSDLResponse.aspx", "EDISRespCheck: ", sOrderISIN + nTriesCount.ToString());
            Database dbAdmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);//dbAdmin
            // The final poll is the one where nTriesCount equals iConfigTries - 1. With a setting
            // of 5, tries 0 to 4 arrive, and try 4 returns whatever has been stored.
            int iConfigTries = Convert.ToInt32(ConfigManager.EDIS_MULTI_ISIN_RESP_RETRY_TRIES); //EDIS Config Value
            // With an empty reference the method returns an empty string without querying.
            if (sReqRef != "")
            {
                // Enterprise Library passes sReqRef positionally as the procedure's first
                // parameter.
                DataSet dsEdisResp = dbAdmin.ExecuteDataSet("stp_GetNsdlMultiISINResponse", sReqRef); //Call SP
                if (dsEdisResp != null && dsEdisResp.Tables.Count > 0 && dsEdisResp.Tables[0].Rows.Count > 0)
                {
                    ErrorLog.WriteLog("EDISNSDLResponse.aspx", "EDISRespCheck: ", "Record Found");
                    DataTable dtResp = ResponseProcessingTable(dsEdisResp.Tables[0]);
                    if (dtResp.Rows.Count > 0)
                    {
                        // A non-empty result ends polling. If no row has ReqStatus Success, the
                        // table is returned at once. Otherwise it is returned on the last try.
                        // Before that, when an ISIN is given, it is returned only once that ISIN's
                        // row has block status "04". When no ISIN is given, it is returned once no
                        // row has block status "00". Example: two rows with "04" and "00", no
                        // ISIN, try 1 of 5 gives empty; try 4 returns both rows.
                        if (dtResp.AsEnumerable().Where(x => x.Field<string>("ReqStatus").ToUpper() == ("Success").ToUpper()).Count() > 0) //Check request success
                        {
                            if ((iConfigTries - 1) == nTriesCount)
                            {
                                sResp = JsonConvert.SerializeObject(dtResp); //Send Response Back to Client
                                ErrorLog.WriteLog("EDISNSDLResponse.aspx", "EDISRespCheck: ", "last tries");
                            }
                            else if (!string.IsNullOrWhiteSpace(sOrderISIN))
                            {
                                //Div for checking specific isin order success
                                if (dtResp.AsEnumerable().Where(x => x.Field<string>("ISIN") == sOrderISIN
                                    && x.Field<string>("sBlkStatus") == "04").Count() > 0)
                                {
                                    sResp = JsonConvert.SerializeObject(dtResp); //Send Response Back to Client
                                    ErrorLog.WriteLog("EDISNSDLResponse.aspx", "EDISRespCheck: ", "order status");
                                }
                            }
                            else if (dtResp.AsEnumerable().Where(x => x.Field<string>("sBlkStatus") == errorStatus).Count() == 0)
                            {
                                //Div for checking success status for all orders 00-error 04-success
                                sResp = JsonConvert.SerializeObject(dtResp); //Send Response Back to Client
                                ErrorLog.WriteLog("EDISNSDLResponse.aspx", "EDISRespCheck: ", "all success");
                            }
                        }
                        else
                        {
                            sResp = JsonConvert.SerializeObject(dtResp); //Send Response Back to Client
                            ErrorLog.WriteLog("EDISNSDLResponse.aspx", "EDISRespCheck: ", "request failure");
                        }
                    }
                }
                else
                {
                    // No stored rows is answered the same way as "not ready": an empty body.
                    sResp = string.Empty;
                    ErrorLog.WriteLog("EDISNSDLResponse.aspx", "Data not found: ", sReqRef);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("EDISNSDLResponse.aspx", "checkNSDLResponse: ", ex.Message.ToString());
        }
        // Exceptions also yield an empty string, so the caller cannot tell them apart from a
        // pending result.
        return sResp;
    }

    // Response table Processing for Triggered response polling
    private DataTable ResponseProcessingTable(DataTable dtResp)
    {
        // Columns.Add with only a name creates string columns, so every value is stored as text.
        DataTable dtNew = new DataTable();
        try
        {
            dtNew.Columns.Add("ISIN");
            dtNew.Columns.Add("ISINName");
            dtNew.Columns.Add("Desc");
            dtNew.Columns.Add("sBlkStatus");
            dtNew.Columns.Add("ReqStatus");
            dtNew.Columns.Add("RefNum");
            dtNew.Columns.Add("Depository"); //Added on 4-Jan-2016
            dtNew.Columns.Add("DPId"); //Added on 4-Jan-2016
            dtNew.Columns.Add("TransactionRefNo"); //Added on 6-Jan-2016
            dtNew.Columns.Add("BrokerOrdrNo"); //Added on 6-Jan-2016
            dtNew.Columns.Add("Qty"); //Added on 11-Jan-2016
            dtNew.Columns.Add("UserId"); //Added on 4-Jan-2016
            dtNew.Columns.Add("GroupId"); //Added on 4-Jan-2016

            for (int i = 0; i < dtResp.Rows.Count; i++)
            {
                //Added on 19-Feb-2016---Start
                string sOrdrResSource = dtResp.Rows[i]["sOrdrRespDtls"].ToString();
                // Each stored row carries its own JSON detail. A status of "00" there builds a row
                // with ReqStatus Success, and anything else builds a Failure row. An exception on
                // any row stops the loop, and the rows built so far are returned.
                dynamic dSourceOrderRes = JsonConvert.DeserializeObject(sOrdrResSource);
                string sBlkStatus = dSourceOrderRes.status; //Blocking status
                //Added on 19-Feb-2016---End

                if (sBlkStatus == "00")
                {
                    DataRow drResp = dtNew.NewRow();
                    drResp["ISIN"] = dtResp.Rows[i]["sISIN"].ToString();
                    drResp["ISINName"] = dtResp.Rows[i]["sISINName"].ToString();
                    string sBlkRemarks = dtResp.Rows[i]["sStatusCode"].ToString();
                    // sStatusCode is split on '-': the first part becomes sBlkStatus and the
                    // second is a detailed code. "04..." gives Desc "Success". Otherwise a
                    // non-empty second part is looked up, and failing that the first part.
                    // Example: "X-Y" looks up "Y", and "X-" looks up "X". A value without a dash
                    // that does not start with "04" throws when the second part is read.
                    string[] sSplit = sBlkRemarks.Split('-');
                    if (sSplit[0] == "04")
                    {
                        drResp["Desc"] = "Success";
                    }
                    else if (sSplit[1] != "")
                    {
                        // A code missing from the dictionary leaves Desc empty.
                        if (dcErrorCodes.ContainsKey(sSplit[1]))
                        {
                            drResp["Desc"] = dcErrorCodes[sSplit[1]];
                        }

                    }
                    else if (sSplit[0] != "")
                    {
                        if (dcErrorCodes.ContainsKey(sSplit[0]))
                        {
                            drResp["Desc"] = dcErrorCodes[sSplit[0]];
                        }
                    }
                    drResp["sBlkStatus"] = sSplit[0];
                    // ReqStatus describes the request as a whole, while sBlkStatus carries the
                    // per-ISIN outcome; FEResponse turns the latter into Success or Failure.
                    drResp["ReqStatus"] = "Success";
                    drResp["RefNum"] = dtResp.Rows[i]["nReqRef"].ToString();
                    drResp["Depository"] = dtResp.Rows[i]["sDepository"].ToString(); //Added on 4-Jan-2016
                    drResp["DPId"] = dtResp.Rows[i]["sDPId"].ToString(); //Added on 4-Jan-2016
                    drResp["TransactionRefNo"] = dtResp.Rows[i]["sTransactionRefNo"].ToString(); //Added on 6-Jan-2016
                    drResp["BrokerOrdrNo"] = dtResp.Rows[i]["sBrkrOrdrno"].ToString(); //Added on 6-Jan-2016
                    drResp["Qty"] = dtResp.Rows[i]["nOriginalQty"].ToString(); //Added on 11-Jan-2016
                    drResp["UserId"] = dtResp.Rows[i]["sUserId"].ToString(); //Added on 4-Jan-2016
                    drResp["GroupId"] = dtResp.Rows[i]["sGroupId"].ToString(); //Added on 4-Jan-2016
                    dtNew.Rows.Add(drResp);
                }
                else
                {
                    // Failure rows leave ISIN, ISINName, sBlkStatus, DPId, TransactionRefNo and
                    // Qty empty.
                    DataRow drResp = dtNew.NewRow();
                    // The error text comes from the same JSON detail, not from the error-code
                    // dictionary.
                    drResp["Desc"] = dSourceOrderRes.error; //Error Desription
                    drResp["ReqStatus"] = "Failure";
                    drResp["Depository"] = dtResp.Rows[i]["sDepository"].ToString(); //Added on 4-Jan-2016
                    drResp["UserId"] = dtResp.Rows[i]["sUserId"].ToString(); //Added on 4-Jan-2016
                    drResp["GroupId"] = dtResp.Rows[i]["sGroupId"].ToString(); //Added on 4-Jan-2016
                    drResp["BrokerOrdrNo"] = dtResp.Rows[i]["sBrkrOrdrno"].ToString(); //Added on 6-Jan-2016
                    drResp["RefNum"] = dtResp.Rows[i]["nReqRef"].ToString(); //Added on 15-Feb-2016
                    dtNew.Rows.Add(drResp);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("EDISNSDLResponse.aspx", "ResponseProcessingTable: ", ex.Message.ToString());
        }
        return dtNew;
    }
    //Response Processing as string for Normal Batch response
    private DataTable ResponseProcessingString(string sResp)
    {
        DataTable dtNew = new DataTable();
        try
        {
            // An empty string yields a DataTable with no columns or rows, which Page_Load treats
            // as nothing to bind.
            if (sResp.Length > 0)
            {
                // Newtonsoft's DataTable converter builds the columns from the JSON property
                // names, so the column names match those written by ResponseProcessingTable.
                dtNew = JsonConvert.DeserializeObject<DataTable>(sResp);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("EDISNSDLResponse.aspx", "ResponseProcessingString: ", ex.Message.ToString());
        }
        return dtNew;
    }

    //check Rights and Sell -- Added on 16-Feb-2016
    protected void grdResp_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            // Header and data rows are both handled, so bHide can also hide the header cells.
            if (e.Row.RowType == DataControlRowType.DataRow || e.Row.RowType == DataControlRowType.Header)
            {
                // At least two cells are needed because cells 0 and 1 are the ones hidden.
                if (e.Row.Cells.Count > 1)
                {
                    Label lblReqStatus = (Label)e.Row.FindControl("lblReqStatus");
                    // The header row has no lblReqStatus, so only bHide affects it. Data rows are
                    // also hidden individually when their label reads Failure in any case.
                    if ((lblReqStatus != null && lblReqStatus.Text.Trim().ToUpper() == ("Failure").ToUpper()) || bHide) //Failure Check
                    {
                        e.Row.Cells[0].Visible = false;
                        e.Row.Cells[1].Visible = false;
                    }
                }

            }
        }
        catch (Exception ex)
        {

            ErrorLog.WriteLog("EDISNSDLResponse.aspx", "grdResp_RowDataBound ", ex.Message.ToString());
        }
    }

    //Added on 30-Sep-2016
    private string FEResponse(string sResp)
    {
        string sFEResp = string.Empty;
        // A single response object gathers values across all rows. Depository, UserId, GroupId,
        // BrokerOrdrNo and RefNum end up holding the last row's values.
        EDISReqResp OrdResp = new EDISReqResp();
        DataTable dtScripRes1;
        try
        {
            // With empty input the default response object is still serialized.
            if (sResp.Length > 0)
            {
                dtScripRes1 = new DataTable();
                dtScripRes1.Columns.Add("ISIN");
                dtScripRes1.Columns.Add("ISINName");
                dtScripRes1.Columns.Add("Qty");
                dtScripRes1.Columns.Add("Status");
                dtScripRes1.Columns.Add("StatusCode");
                dtScripRes1.Columns.Add("ErrorDesc");
                DataTable dtResp = JsonConvert.DeserializeObject<DataTable>(sResp);
                for (int i = 0; i < dtResp.Rows.Count; i++)
                {
                    OrdResp.Depository = dtResp.Rows[i]["Depository"].ToString();
                    OrdResp.UserId = dtResp.Rows[i]["UserId"].ToString();
                    OrdResp.GroupId = dtResp.Rows[i]["GroupId"].ToString();
                    OrdResp.BrokerOrdrNo = dtResp.Rows[i]["BrokerOrdrNo"].ToString();
                    OrdResp.RefNum = dtResp.Rows[i]["RefNum"].ToString();
                    if (dtResp.Rows[i]["ReqStatus"].ToString() == "Success")
                    {
                        // dpId, Status and TransRefNum come from the first row only when it
                        // succeeded. A later Failure row overwrites Status and puts BrokerOrdrNo
                        // into TransRefNum. Example: [Success, Failure] ends with Status
                        // "Failure"; [Failure, Success] also keeps "Failure".
                        if (i == 0)
                        {
                            OrdResp.dpId = dtResp.Rows[i]["DPId"].ToString();
                            OrdResp.Status = dtResp.Rows[i]["ReqStatus"].ToString();
                            OrdResp.TransRefNum = dtResp.Rows[i]["TransactionRefNo"].ToString();
                        }
                        DataRow dRow1 = dtScripRes1.NewRow();
                        dRow1["ISIN"] = dtResp.Rows[i]["ISIN"].ToString();
                        dRow1["ISINName"] = dtResp.Rows[i]["ISINName"].ToString();
                        dRow1["Qty"] = dtResp.Rows[i]["Qty"].ToString();
                        // Only block status "04" counts as Success; StatusCode keeps the raw code
                        // so the client can tell non-success codes apart.
                        dRow1["Status"] = dtResp.Rows[i]["sBlkStatus"].ToString() == "04" ? "Success" : "Failure"; //(02-Apr-2021) WAVE-560 Differentiate No Fund and Response Timeout using statuscode 
                        dRow1["StatusCode"] = dtResp.Rows[i]["sBlkStatus"].ToString();//(02-Apr-2021) WAVE-560 Differentiate No Fund and Response Timeout using statuscode 
                        dRow1["ErrorDesc"] = dtResp.Rows[i]["Desc"].ToString();
                        dtScripRes1.Rows.Add(dRow1);
                    }
                    else
                    {
                        // Failure rows add nothing to ScripDetails; only Success rows contribute
                        // scrip entries.
                        OrdResp.Status = dtResp.Rows[i]["ReqStatus"].ToString();
                        OrdResp.TransRefNum = dtResp.Rows[i]["BrokerOrdrNo"].ToString();
                    }
                }
                // ScripDetails holds a JSON string, so it appears double-encoded inside the outer
                // JSON from the next step.
                OrdResp.ScripDetails = JsonConvert.SerializeObject(dtScripRes1);
            }
            sFEResp = JsonConvert.SerializeObject(OrdResp);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("EDISNSDLResponse.aspx", "FEResponse: ", ex.Message.ToString());
        }
        // An exception before the final serialization returns an empty string.
        return sFEResp;
    }
    ////End for FE

    //Added for NSDL Revoke Response done on 17-Sep-2017---Start
    private DataTable NSDLRevokeResponseTable(DataTable dtResp)
    {
        DataTable dtNew = new DataTable();
        try
        {
            // The revoke table has only four columns, and rows of both outcomes keep ISIN and
            // ISINName.
            dtNew.Columns.Add("ISIN");
            dtNew.Columns.Add("ISINName");
            dtNew.Columns.Add("Desc");
            dtNew.Columns.Add("ReqStatus");
            for (int i = 0; i < dtResp.Rows.Count; i++)
            {
                DataRow drResp = dtNew.NewRow();
                string sOrdrResSource = dtResp.Rows[i]["sOrdrRespDtls"].ToString(); //Response String
                dynamic dSourceOrderRes = JsonConvert.DeserializeObject(sOrdrResSource);//Convert to string  to JSON
                // Here success is read from resStatus, not the status field used for blocking
                // responses.
                string sResStatus = dSourceOrderRes.resStatus; //Blocking status
                int nCount = dSourceOrderRes.orderDtls.secDtls.Count; //Get count of secDtls
                if (sResStatus == "00") //sResStatus==00 Then a particular record has success
                {
                    drResp["ISIN"] = dtResp.Rows[i]["sISIN"].ToString();
                    drResp["ISINName"] = dtResp.Rows[i]["sISINName"].ToString();
                    string sBlkRemarks = dtResp.Rows[i]["sStatusCode"].ToString();
                    string[] sSplit = sBlkRemarks.Split('-');
                    // For revoke, a first code part of "00" means Success. Other codes are looked
                    // up as "R" plus that part, which keeps them apart from blocking codes in the
                    // shared dictionary. Example: "X-Y" looks up "RX".
                    if (sSplit[0] != "" && sSplit[0] == "00")
                    {
                        drResp["Desc"] = "Success";
                    }
                    else if (dcErrorCodes.ContainsKey("R" + sSplit[0]))
                    {
                        drResp["Desc"] = dcErrorCodes["R" + sSplit[0]];
                    }
                    drResp["ReqStatus"] = "Success";
                    dtNew.Rows.Add(drResp);
                }
                else // otherwise the order failed, so need to check and display the reason
                {
                    drResp["ISIN"] = dtResp.Rows[i]["sISIN"].ToString();
                    drResp["ISINName"] = dtResp.Rows[i]["sISINName"].ToString();
                    string sBlkRemarks = dtResp.Rows[i]["sStatusCode"].ToString();
                    string[] sSplit = sBlkRemarks.Split('-');
                    // Failed revokes only get a Desc when the prefixed code is in the dictionary;
                    // otherwise Desc stays empty.
                    if (sSplit[0] != "" && dcErrorCodes.ContainsKey("R" + sSplit[0]))
                    {
                        drResp["Desc"] = dcErrorCodes["R" + sSplit[0]];
                    }
                    drResp["ReqStatus"] = "Failure";
                    dtNew.Rows.Add(drResp);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("EDISNSDLResponse.aspx", "NSDLRevokeResponseTable()", ex.Message.ToString());
        }
        return dtNew;
    }
    /// <summary>
    /// 20170918:NSDLRevoleposting SuccessResponse
    /// </summary>
    /// <param name="sOrderISIN"></param>
    /// <param name="nTriesCount"></param>
    /// <param name="sReqRef"></param>
    /// <returns></returns>
    private string checkNSDLRevokeResponse(string sOrderISIN, int nTriesCount, string sReqRef)
    {
        string sResp = string.Empty;
        try
        {
            // Uses the same stored procedure and reference as the EDIS check, but converts rows
            // with the revoke rules.
            Database dbAdmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);//dbAdmin
            int iConfigTries = Convert.ToInt32(ConfigManager.EDIS_MULTI_ISIN_RESP_RETRY_TRIES); //EDIS Config Value
            if (sReqRef != "")
            {
                DataSet dsEdisResp = dbAdmin.ExecuteDataSet("stp_GetNsdlMultiISINResponse", sReqRef); //Call SP
                if (dsEdisResp != null && dsEdisResp.Tables.Count > 0 && dsEdisResp.Tables[0].Rows.Count > 0)
                {
                    ErrorLog.WriteLog("EDISNSDLResponse.aspx", "NSDLRevokeRespCheck: ", "Record Found");
                    DataTable dtResp = NSDLRevokeResponseTable(dsEdisResp.Tables[0]); //NSDLRevokResponse Processing
                    if (dtResp.Rows.Count > 0)
                    {
                        // Unlike the EDIS check, any non-empty table is returned on every try, so
                        // the first poll that finds rows ends polling; the last-try branch only
                        // adds a log entry.
                        if ((iConfigTries - 1) == nTriesCount)
                        {
                            sResp = JsonConvert.SerializeObject(dtResp); //Send Response Back to Client
                            ErrorLog.WriteLog("EDISNSDLResponse.aspx", "EDISRespCheck: ", "last tries");
                        }
                        sResp = JsonConvert.SerializeObject(dtResp); //Send Response Back to Client

                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("EDISNSDLResponse.aspx", "checkNSDLRevokeResponse: ", ex.Message.ToString());
        }
        // Empty when the reference is empty, no rows exist, or an exception occurred.
        return sResp;
    }
    /// <summary>
    /// 20170918:NSDLRevokedeposting RequestResponse
    /// </summary>
    /// <param name="sResp"></param>
    /// <returns></returns>
    private string FinalNSDLRevokeResponse(string sResp)
    {
        string sFEResp = string.Empty;
        try
        {
            if (sResp.Length > 0)
            {
                // Projects the posted rows onto four columns, with ReqStatus renamed to Status.
                DataTable dtScripRes1 = new DataTable();
                dtScripRes1.Columns.Add("ISIN");
                dtScripRes1.Columns.Add("ISINName");
                dtScripRes1.Columns.Add("Desc");
                dtScripRes1.Columns.Add("Status");
                // The posted JSON must contain ISIN, ISINName, Desc and ReqStatus. A missing
                // column throws, and the catch returns an empty string.
                DataTable dtResp = JsonConvert.DeserializeObject<DataTable>(sResp);
                for (int i = 0; i < dtResp.Rows.Count; i++)
                {
                    DataRow dRow1 = dtScripRes1.NewRow();
                    {
                        dRow1["ISIN"] = dtResp.Rows[i]["ISIN"].ToString();
                        dRow1["ISINName"] = dtResp.Rows[i]["ISINName"].ToString();
                        dRow1["Desc"] = dtResp.Rows[i]["Desc"].ToString();
                        dRow1["Status"] = dtResp.Rows[i]["ReqStatus"].ToString();
                    }
                    dtScripRes1.Rows.Add(dRow1);
                }
                // Unlike FEResponse, the result is a flat JSON array of rows with no wrapping
                // object.
                sFEResp = JsonConvert.SerializeObject(dtScripRes1);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("EDISNSDLResponse.aspx", "FinalNSDLRevokeResponse()", ex.Message.ToString());
        }
        return sFEResp;
    }
    //End
}
