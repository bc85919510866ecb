<%@ Page Language="C#" AutoEventWireup="true" Inherits="_Default" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Реестр документов</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:DropDownList ID="DropDownList1" runat="server" AutoPostBack="True" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged">
            <asp:ListItem>Входящие</asp:ListItem>
            <asp:ListItem>Исходящие</asp:ListItem>
            <asp:ListItem>Внутренние</asp:ListItem>
        </asp:DropDownList>
        <asp:DropDownList ID="DropDownList2" runat="server" AutoPostBack="True" OnSelectedIndexChanged="DropDownList2_SelectedIndexChanged"
            DataSourceID="SqlDataSource4" DataTextField="naim" DataValueField="naim">
        </asp:DropDownList>
        <asp:DropDownList ID="DropDownList3" runat="server" AutoPostBack="True" OnSelectedIndexChanged="DropDownList3_SelectedIndexChanged">
            <asp:ListItem>Все</asp:ListItem>
            <asp:ListItem>Не исполненные</asp:ListItem>
            <asp:ListItem>На контроле</asp:ListItem>
            <asp:ListItem>Исполненные</asp:ListItem>
        </asp:DropDownList>
        <asp:SqlDataSource ID="SqlDataSource4" runat="server" ProviderName="Npgsql" ConnectionString="<%$ ConnectionStrings:DefaultConnection %>"
            SelectCommand="SELECT naim FROM rekv ORDER BY naim">
        </asp:SqlDataSource>
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ProviderName="Npgsql" ConnectionString="<%$ ConnectionStrings:DefaultConnection %>" CancelSelectOnNullParameter="False"
            SelectCommand="SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC">
            <SelectParameters>
                <asp:SessionParameter Name="bassa" SessionField="baas" />
                <asp:SessionParameter Name="uusa" SessionField="usverr" />
                <asp:SessionParameter Name="adda" SessionField="aad" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:SqlDataSource ID="SqlDataSource2" runat="server" ProviderName="Npgsql" ConnectionString="<%$ ConnectionStrings:DefaultConnection %>" CancelSelectOnNullParameter="False"
            SelectCommand="SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC">
            <SelectParameters>
                <asp:SessionParameter Name="bassa" SessionField="baas" />
                <asp:SessionParameter Name="uusa" SessionField="usverr" />
                <asp:SessionParameter Name="adda" SessionField="aad" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:SqlDataSource ID="SqlDataSource3" runat="server" ProviderName="Npgsql" ConnectionString="<%$ ConnectionStrings:DefaultConnection %>" CancelSelectOnNullParameter="False"
            SelectCommand="SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC">
            <SelectParameters>
                <asp:SessionParameter Name="bassa" SessionField="baas" />
                <asp:SessionParameter Name="uusa" SessionField="usverr" />
                <asp:SessionParameter Name="adda" SessionField="aad" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:Panel ID="Panel3" runat="server">
            <asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" OnRowCommand="GridView_RowCommand">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:LinkButton ID="LinkButton1" runat="server" CommandName="Pick" CommandArgument='<%# Eval("nom") %>' Text="Выбрать" />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:GridView ID="GridView2" runat="server" DataSourceID="SqlDataSource2" Visible="False" OnRowCommand="GridView_RowCommand">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:LinkButton ID="LinkButton1" runat="server" CommandName="Pick" CommandArgument='<%# Eval("nomis") %>' Text="Выбрать" />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:GridView ID="GridView3" runat="server" DataSourceID="SqlDataSource3" Visible="False" OnRowCommand="GridView_RowCommand">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:LinkButton ID="LinkButton1" runat="server" CommandName="Pick" CommandArgument='<%# Eval("nomis") %>' Text="Выбрать" />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
        </asp:Panel>
        <asp:Panel ID="Panel4" runat="server" Visible="False">
            <asp:Button ID="Button4" runat="server" Text="Файл" OnClick="SaveFileFSFile" />
        </asp:Panel>
        <asp:Panel ID="Panel5" runat="server" Visible="False">
            <asp:Button ID="Button5" runat="server" Text="Файл" OnClick="SaveFileFS1File" />
        </asp:Panel>
        <asp:Panel ID="Panel6" runat="server" Visible="False">
            <asp:Button ID="Button6" runat="server" Text="Файл" OnClick="SaveFileFS2File" />
        </asp:Panel>
    </form>
</body>
</html>
