<%-- Stand-in for the organisation's sign-in, which is not part of this code: it stores the user name
     (login9.text) in Session["usverr"] and goes to the register. No password and no check of its own:
     the register page decides from login9 what the user may see. --%>
<%@ Page Language="C#" %>

<script runat="server">
    protected void SignIn(object sender, EventArgs e)
    {
        Session["usverr"] = UserName.Text;
        Response.Redirect("Default.aspx");
    }
</script>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Вход</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:TextBox ID="UserName" runat="server" />
        <asp:Button ID="SignInButton" runat="server" Text="Войти" OnClick="SignIn" />
    </form>
</body>
</html>
