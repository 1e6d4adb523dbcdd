public partial class EDISNSDLResponse
{
    protected global::System.Web.UI.HtmlControls.HtmlLink stylePerProduct;
    protected global::System.Web.UI.WebControls.HiddenField hdfldresponse;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvrespstatus;
    protected global::System.Web.UI.WebControls.GridView grdResp;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvSubmitButton;
}
