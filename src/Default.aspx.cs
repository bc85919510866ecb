/*
 * Handles an organisation choice in DropDownList2 by looking up the user in login9, reading a
 * number for that organisation from rekv, and rebuilding the SELECT commands of three data sources
 * over vx, ish and vnu before rebinding their grids. The status filter comes from DropDownList3.
 * The viv flag from login9 decides whether every row of the organisation is shown or only rows
 * whose pop1–pop5 columns match @uusa or @adda. State passes between requests only through
 * Session. The row-command handler stores the picked row's number in Session and shows the panel
 * that belongs to the clicking grid.
 */
using System;
using System.Web.UI;

public partial class _Default : Page
{
    /// <summary>
    /// Runs three lookups on one connection, each closed before the next. It then picks one of
    /// twelve SELECT texts, four status values times two viv branches, for each of the three data
    /// sources, and rebinds.
    /// </summary>
    protected void DropDownList2_SelectedIndexChanged(object sender, EventArgs e)
    {
        // These Session values are reset to fixed values on every organisation change, before any
        // query runs. An exception later in the handler still leaves them reset.
        Session["pepe"] = 0;
        Session["serr"] = "";
        Session["sese"] = "";
        Session["dese"] = 1;

        string prefix;
        // Fallback parent used as the @vv key in the second query when login9 has no row for the
        // user. That query then matches only rows whose key equals this text.
        string parent = "не задан";
        // Defaults to true, so a user missing from login9 gets the pop-filtered commands rather
        // than the unfiltered ones.
        bool viv = true;
        // Stored as a decimal so it has the same type GetDecimal writes below. It stays 1 when
        // rekv has no row for the chosen name.
        Session["baas"] = 1m;

        using (Npgsql.NpgsqlConnection conn = new Npgsql.NpgsqlConnection(GetConnectionStringByName("DefaultConnection")))
        {
            // Convert.ToString turns a missing Session["usverr"] into an empty string, so the
            // query runs and simply finds no rows instead of failing.
            Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand("SELECT parent, viv FROM login9 where text = @usverr;", conn);
            cmd.Parameters.AddWithValue("@usverr", Convert.ToString(Session["usverr"]));

            conn.Open();
            Npgsql.NpgsqlDataReader dr = cmd.ExecuteReader();

            if (dr.HasRows)
            {
                // If several login9 rows share the same text, each one overwrites the previous
                // values, and the last row read wins.
                while (dr.Read())
                {
                    Console.WriteLine(dr.GetString(0) + "\t" +
                       dr.GetBoolean(1));
                    // GetString and GetBoolean throw on a NULL column, so parent and viv must be
                    // non-null for the matched row.
                    Session["aab"] = dr.GetString(0);
                    parent = dr.GetString(0);
                    viv = dr.GetBoolean(1);
                    // Set only when a row exists. With no rows, Session["vivas"] keeps whatever an
                    // earlier request stored.
                    Session["vivas"] = dr.GetBoolean(1);
                }
            }
            else
            {
                Console.WriteLine("No rows found.");
            }
            // Npgsql allows one open reader per connection, so this Close must come before the
            // next ExecuteReader on conn.
            dr.Close();

            // Looks up the row whose key is the parent found above and whose own parent is '0_'.
            // Its text goes to Session["aad"], and the last matching row wins.
            cmd = new Npgsql.NpgsqlCommand("SELECT text, parent FROM login9 where key = @vv and parent = '0_' ;", conn);
            cmd.Parameters.AddWithValue("@vv", parent);

            dr = cmd.ExecuteReader();

            if (dr.HasRows)
            {
                while (dr.Read())
                {
                    Console.WriteLine(dr.GetString(0) + "\t" +
                       dr.GetString(1)); Session["aad"] = dr.GetString(0);
                    prefix = dr.GetString(0);
                }
            }
            else
            {
                Console.WriteLine("No rows found.");
            }
            dr.Close();

            // Maps the chosen dropdown value to nn in rekv. Example: if two rows match with nn 5
            // and 7, Session["baas"] ends as 7.
            cmd = new Npgsql.NpgsqlCommand("SELECT nn FROM rekv where naim=@naim;", conn);
            cmd.Parameters.AddWithValue("@naim", DropDownList2.SelectedValue);

            dr = cmd.ExecuteReader();

            if (dr.HasRows)
            {
                while (dr.Read())
                {
                    Console.WriteLine(dr.GetDecimal(0));
                    // GetDecimal needs a numeric nn column and throws on NULL.
                    Session["baas"] = dr.GetDecimal(0);
                }
            }
            else
            {
                Console.WriteLine("No rows found.");
            }
            dr.Close();
            conn.Close();

            // Each status value is tested with its own if. They are distinct strings, so at most
            // one branch runs. Any other value leaves all three SelectCommand properties as they
            // were before this handler.
            if (DropDownList3.SelectedValue == "Все")
            {
                // Without viv, every row whose org equals @bassa is listed. These command strings
                // only name placeholders, and no parameter values are bound in this method.
                if (viv == false)
                {
                    // Text dates in DD.MM.YYYY are turned into real dates. An empty datt0 or dkk0
                    // becomes 01.01.1900, so sorting and display never meet an empty date.
                    // nmestonah becomes nmm only when it is all digits: '123' gives 123, while
                    // '12a' or '' gives 0.
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE org= @bassa ORDER BY nom DESC";
                    // ish and vnu use dsk0 and the dsk alias instead of dkk0 and dkk, and they
                    // sort by nomis rather than nom.
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE org= @bassa ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE org= @bassa ORDER BY nomis DESC";
                }
                else
                {
                    // The viv branch adds a filter: a row is kept if any of pop1..pop5 equals
                    // @uusa or @adda, with ten OR tests in all. Any one match is enough.
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                }
            }
            // An open item has an empty completion field. That field is dsnk0 in vx but datisp0 in
            // ish and vnu.
            if (DropDownList3.SelectedValue == "Не исполненные")
            {
                if (viv == false)
                {
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE dsnk0='' and org= @bassa ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE datisp0='' and org= @bassa ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE datisp0='' and org= @bassa ORDER BY nomis DESC";
                }
                else
                {
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE dsnk0='' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE datisp0='' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE datisp0='' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                }
            }
            // The control flag is named ktr in vx and kon in ish and vnu. Only rows where it is
            // TRUE pass.
            if (DropDownList3.SelectedValue == "На контроле")
            {
                if (viv == false)
                {
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE ktr=TRUE and org= @bassa ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE kon=TRUE and org= @bassa ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE kon=TRUE and org= @bassa ORDER BY nomis DESC";
                }
                else
                {
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE ktr=TRUE and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE kon=TRUE and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE kon=TRUE and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                }
            }
            // The opposite of the open branch: a non-empty dsnk0 or datisp0 counts as done. A NULL
            // field matches neither '' nor <>'' in SQL, so such rows appear in neither branch.
            if (DropDownList3.SelectedValue == "Исполненные")
            {
                if (viv == false)
                {
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE dsnk0<>'' and org= @bassa ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE datisp0<>'' and org= @bassa ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE datisp0<>'' and org= @bassa ORDER BY nomis DESC";
                }
                else
                {
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE dsnk0<>'' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE datisp0<>'' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE datisp0<>'' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                }
            }
        }
        // The grids run their data sources again here, so the SelectCommand values set above take
        // effect on this request. The three binds are independent of each other.
        GridView1.DataBind();
        GridView2.DataBind();
        GridView3.DataBind();
        // Written only after the binds succeed, so a query error leaves the earlier
        // Session["orgaa"] in place.
        Session["organ"] = "Yes";
        Session["orgaa"] = DropDownList2.SelectedValue;
    }

    // A document picked in one of the grids: its number for the download, and the panel of its register.
    protected void GridView_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
    {
        // Convert.ToDecimal gives 0 for a null CommandArgument and throws FormatException for text
        // that is not a number.
        Session["nfnf"] = Convert.ToDecimal(e.CommandArgument);
        // Exactly one panel ends up visible when the sender is one of the three grids. Any other
        // sender hides all three.
        Panel4.Visible = sender == GridView1;
        Panel5.Visible = sender == GridView2;
        Panel6.Visible = sender == GridView3;
    }
}
