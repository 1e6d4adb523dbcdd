namespace FT
{
    // The base of the site's pages.
    public class BasePageUI : System.Web.UI.Page
    {
    }
}
