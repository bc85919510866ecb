/*
 * Rebuilds the three document grids when DropDownList1 changes. It shows exactly one of GridView1,
 * GridView2 or GridView3, resets several session values and panels, then looks up the current
 * login in login9 to get its parent value and viv flag. A second login9 lookup and a rekv lookup
 * keyed by DropDownList2 fill Session["aad"] and Session["baas"]. The viv flag and the
 * DropDownList3 value then choose one of eight SelectCommand sets for SqlDataSource1,
 * SqlDataSource2 and SqlDataSource3. The grids are bound only after those commands are in place,
 * and the lookup connection is already closed by then.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Npgsql;
using Microsoft.VisualBasic;
using System.Data;
using System.Data.Common;

public partial class _Default : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Handles a new DropDownList1 choice. Session["nini"] is zeroed on entry and again at the end,
    /// so it reads 0 after this handler whatever runs in between.
    /// </summary>
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        Session["nini"] = 0;
        {
            // Each of the three choices shows one grid and hides the other two. A value matching
            // none of them leaves the grid visibility as it was.
            if (DropDownList1.SelectedValue == "Входящие")
            {
                GridView1.Visible = true;
                GridView2.Visible = false;
                GridView3.Visible = false;
            }

            if (DropDownList1.SelectedValue == "Исходящие")
            {
                GridView1.Visible = false;
                GridView2.Visible = true;
                GridView3.Visible = false;
            }

            if (DropDownList1.SelectedValue == "Внутренние")
            {
                GridView1.Visible = false;
                GridView2.Visible = false;
                GridView3.Visible = true;
            }

            // Очистка по всем таблицам
            Session["sese"] = "";
            // Session["dese"] is set to 1 while Session["sese"] and Session["serr"] are emptied,
            // so every DropDownList1 change starts from the same session state.
            Session["dese"] = 1;
            Session["serr"] = "";
            // After any list change, Panel3 is the only one of Panel3 to Panel6 left visible.
            Panel3.Visible = true;
            Panel4.Visible = false;
            Panel5.Visible = false;
            Panel6.Visible = false;


            string prefix;
            // parent starts as the literal "не задан" and viv as true. When the login has no
            // login9 row, the second lookup searches for that literal key, and the pop-restricted
            // query set (viv true) is chosen.
            string parent = "не задан";
            var viv = true;

            // Session["baas"] is preset to decimal 1, so it holds a value even when rekv has no
            // row for the DropDownList2 choice. The m suffix makes it a decimal, the same type
            // GetDecimal stores later.
            Session["baas"] = 1m;
            using (var connection = new NpgsqlConnection(GetConnectionStringByName("DefaultConnection")))
            {
                // Получим компанию и признак администратора подключения
                connection.Open();
                NpgsqlCommand command = new NpgsqlCommand(
                    "SELECT parent, viv FROM login9 where text = @usverr;", connection);
                // The login is matched on login9.text using Session["usverr"]. Convert.ToString
                // turns a missing session entry into an empty string, and that string then matches
                // no row.
                command.Parameters.AddWithValue("@usverr", Convert.ToString(Session["usverr"]));
                NpgsqlDataReader dr = command.ExecuteReader();
                if (dr.HasRows)
                {
                    // If several login9 rows match, each pass overwrites Session["aab"],
                    // Session["vivas"] and the locals, so the last row read decides parent and
                    // viv.
                    while (dr.Read())
                    {
                        Console.WriteLine(dr.GetString(0) + "\t" + dr.GetBoolean(1));
                        // Присваевается компания подключения
                        Session["aab"] = dr.GetString(0);
                        parent = dr.GetString(0);
                        viv = dr.GetBoolean(1);
                        Session["vivas"] = dr.GetBoolean(1);
                    }
                }
                else
                {
                    Console.WriteLine("No rows found.");
                }

                // Each reader is closed before the next command runs, because an Npgsql connection
                // serves only one open reader at a time.
                dr.Close();

                // Получим префикс головной компании
                command = new NpgsqlCommand("SELECT text, parent FROM login9 where key = @key and parent = '0_' ;",
                    connection);
                // The key for this lookup is the login's parent value. Only rows whose own parent
                // column holds the literal '0_' qualify, and their text column goes to
                // Session["aad"].
                command.Parameters.AddWithValue("@key", parent);
                dr = command.ExecuteReader();
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // Полученное значение 
                        Console.WriteLine(dr.GetString(0) + "\t" + dr.GetString(1));
                        // Присваевается префикс головной компании и префикс компании подключения
                        Session["aad"] = dr.GetString(0);
                        prefix = dr.GetString(0);
                    }
                }
                else
                {
                    Console.WriteLine("No rows found.");
                }

                dr.Close();

                // Проверочный запрос
                command = new NpgsqlCommand("SELECT nn FROM rekv where naim=@naim;",
                    connection);
                // rekv is matched on naim against the DropDownList2 text. A matching row's nn
                // replaces the preset 1 in Session["baas"], and if several rows match, the last
                // one read stays.
                command.Parameters.AddWithValue("@naim", DropDownList2.SelectedValue);
                dr = command.ExecuteReader();
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // Текущее значение 
                        Console.WriteLine(dr.GetDecimal(0));
                        Session["baas"] = dr.GetDecimal(0);
                    }
                }
                else
                {
                    Console.WriteLine("No rows found.");
                }

                dr.Close();

                // All lookups end here. The connection is closed before the query text is chosen,
                // and the using block still disposes it if a lookup throws.
                connection.Close();

                // Each DropDownList3 value picks a row filter, applied to vx, ish and vnu alike.
                // Все adds none. Не исполненные wants an empty dsnk0 (vx) or datisp0 (ish, vnu).
                // На контроле wants ktr or kon TRUE. Исполненные wants those columns non-empty. A
                // value outside these four replaces no command.
                if (DropDownList3.SelectedValue == "Все")
                {
                    // With viv false, rows are limited only by org = @bassa. Otherwise one of pop1
                    // to pop5 must also equal @uusa or @adda. This method gives none of these
                    // placeholders a value, so each data source must resolve them when its grid
                    // binds.
                    if (viv == false)

                    {
                        // Every query adds derived columns. An empty datt0 or dkk0 becomes the
                        // fixed 01.01.1900 date, and other text is parsed as DD.MM.YYYY. nmestonah
                        // becomes a number only when it is all digits: '125' yields 125, while
                        // '12a' or '' yields 0. A NULL datt0 gives a NULL datt. Non-empty text
                        // that is not a DD.MM.YYYY date makes to_date raise an error, and the bind
                        // fails with it.
                        SqlDataSource1.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE org= @bassa ORDER BY nom DESC";
                        // ish and vnu derive dsk from dsk0 where vx derives dkk from dkk0. ish and
                        // vnu also sort by nomis rather than nom, with the highest number first.
                        SqlDataSource2.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE org= @bassa ORDER BY nomis DESC";
                        SqlDataSource3.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE org= @bassa ORDER BY nomis DESC";
                    }
                    else
                    {
                        // Same three queries as the viv false branch, with the pop1 to pop5 match
                        // added in parentheses. The parentheses make the whole OR list combine
                        // with org = @bassa; without them, a pop match from any org would also be
                        // returned.
                        SqlDataSource1.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC";
                        SqlDataSource2.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                        SqlDataSource3.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                    }
                }

                if (DropDownList3.SelectedValue == "Не исполненные")
                {
                    if (viv == false)

                    {
                        // Not-executed rows: vx tests dsnk0 and the other two tables test datisp0
                        // against the empty string. A NULL there fails both = '' and <> '', so
                        // such rows appear only under Все.
                        SqlDataSource1.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE dsnk0='' and org= @bassa ORDER BY nom DESC";
                        SqlDataSource2.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE datisp0='' and org= @bassa ORDER BY nomis DESC";
                        SqlDataSource3.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE datisp0='' and org= @bassa ORDER BY nomis DESC";
                    }
                    else
                    {
                        // Same not-executed filter, with the parenthesised pop1 to pop5 match
                        // against @uusa or @adda added after the org condition.
                        SqlDataSource1.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE dsnk0='' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC";
                        SqlDataSource2.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE datisp0='' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                        SqlDataSource3.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE datisp0='' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                    }
                }

                if (DropDownList3.SelectedValue == "На контроле")
                {
                    if (viv == false)

                    {
                        // On-control rows: vx uses its ktr column while ish and vnu use kon. A
                        // NULL flag is not TRUE, so such rows are left out.
                        SqlDataSource1.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE ktr=TRUE and org= @bassa ORDER BY nom DESC";
                        SqlDataSource2.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE kon=TRUE and org= @bassa ORDER BY nomis DESC";
                        SqlDataSource3.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE kon=TRUE and org= @bassa ORDER BY nomis DESC";
                    }
                    else
                    {
                        SqlDataSource1.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE ktr=TRUE and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC";
                        SqlDataSource2.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE kon=TRUE and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                        SqlDataSource3.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE kon=TRUE and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                    }
                }

                if (DropDownList3.SelectedValue == "Исполненные")
                {
                    if (viv == false)

                    {
                        // Executed rows are the complement of the Не исполненные filter for
                        // non-NULL values. Any text in dsnk0 or datisp0, even spaces, counts as
                        // executed.
                        SqlDataSource1.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE dsnk0<>'' and org= @bassa ORDER BY nom DESC";
                        SqlDataSource2.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE datisp0<>'' and org= @bassa ORDER BY nomis DESC";
                        SqlDataSource3.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE datisp0<>'' and org= @bassa ORDER BY nomis DESC";
                    }
                    else
                    {
                        SqlDataSource1.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE dsnk0<>'' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC";
                        SqlDataSource2.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE datisp0<>'' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                        SqlDataSource3.SelectCommand =
                            "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE datisp0<>'' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                    }
                }
            }

            // Binding after the SelectCommand assignments is what makes the grids run the new
            // queries. All three are bound, including the two hidden ones.
            GridView1.DataBind();
            GridView2.DataBind();
            GridView3.DataBind();

            // Session["jura0"] keeps the DropDownList1 choice for later requests. Session["nini"]
            // and Session["pepe"] are zeroed last.
            Session["jura0"] = DropDownList1.SelectedValue;
            Session["nini"] = 0;
            Session["pepe"] = 0;
        }
    }
}
