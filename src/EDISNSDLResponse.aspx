<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EDISNSDLResponse.aspx.cs" Inherits="EDISNSDLResponse" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title>EDIS NSDL Response</title>
    <link id="stylePerProduct" runat="server" rel="stylesheet" />
    <style>
        body { background-color: var(--bg-color); color: var(--text-color); }
    </style>
</head>
<body>
    <form id="frmEDISNSDLResponse" runat="server">
        <asp:HiddenField ID="hdfldresponse" runat="server" />
        <div id="dvrespstatus" runat="server" style="display: block">
            <asp:GridView ID="grdResp" runat="server" AutoGenerateColumns="false" OnRowDataBound="grdResp_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="ISIN" HeaderText="ISIN" />
                    <asp:BoundField DataField="ISINName" HeaderText="ISIN Name" />
                    <asp:BoundField DataField="Desc" HeaderText="Description" />
                    <asp:TemplateField HeaderText="Status">
                        <ItemTemplate>
                            <asp:Label ID="lblReqStatus" runat="server" Text='<%# Eval("ReqStatus") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
        <div id="dvSubmitButton" runat="server">
            <input type="submit" id="btnSubmit" value="Submit" />
        </div>
    </form>
</body>
</html>
