/*
 * Re-filters the document grids when DropDownList3 changes, resolves the configured connection
 * string, and streams stored files as downloads. The filter handler repeats the login9 and rekv
 * lookups of the DropDownList1 handler and refills Session["aab"], Session["aad"],
 * Session["vivas"] and Session["baas"]. It then swaps the SelectCommand of SqlDataSource1,
 * SqlDataSource2 and SqlDataSource3 for the chosen filter and viv flag, rebinds all grids and
 * records the filter in Session["filter"]. Each download handler reads one row set from fotvx,
 * fotis or fotvnu by the dopn number in Session["nfnf"], sends the first stored bytes as an
 * attachment and ends the response. Every handler opens its own connection from the
 * DefaultConnection entry.
 */
using System;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.VisualBasic;
using Npgsql;

public partial class _Default : System.Web.UI.Page
{
    /// <summary>
    /// Runs when DropDownList3 changes. Unlike the DropDownList1 handler, it leaves grid and panel
    /// visibility and Session["nini"], Session["sese"] and Session["dese"] untouched, so the grid
    /// already on screen stays visible under the new filter.
    /// </summary>
    protected void DropDownList3_SelectedIndexChanged(object sender, EventArgs e)
    {


        string prefix;
        // Without a login9 row, parent stays "не задан" and viv stays true. The second lookup then
        // searches for that literal, and the pop-restricted query set is used.
        string parent = "не задан";
        bool viv = true;
        
        // Session["baas"] gets decimal 1 and Session["serr"] is emptied before any lookup. baas
        // keeps the 1 when rekv has no row for the DropDownList2 text.
        Session["baas"] = 1m;
        Session["serr"] = "";
       
        using (var conn = new NpgsqlConnection(GetConnectionStringByName("DefaultConnection")))
        {

            NpgsqlCommand command4 = new NpgsqlCommand("SELECT parent, viv FROM login9 where text = @text;", conn);
            // The parameter named "text" binds to @text in the SQL, because Npgsql matches names
            // with or without the leading @. Convert.ToString gives an empty string when
            // Session["usverr"] is absent, and that string matches no login.
            command4.Parameters.AddWithValue("text", Convert.ToString(Session["usverr"]));
            // The command is built before Open, which works because nothing reaches the server
            // until ExecuteReader.
            conn.Open();
            NpgsqlDataReader dr4 = command4.ExecuteReader();



            if (dr4.HasRows)
            {

                // With several matching rows, each pass overwrites the values, so the last row
                // read decides parent, viv, Session["aab"] and Session["vivas"].
                while (dr4.Read())

                {
                    Console.WriteLine(dr4.GetString(0) + "\t" +
                              dr4.GetBoolean(1));
                    Session["aab"] = dr4.GetString(0);
                    parent = dr4.GetString(0);
                    viv = dr4.GetBoolean(1);
                    Session["vivas"] = dr4.GetBoolean(1);
               

                }


            }
            else
            {
                Console.WriteLine("No rows found.");
            }
            // Each reader is closed before the next ExecuteReader, because the connection serves
            // one open reader at a time.
            dr4.Close();

            NpgsqlCommand command7 = new NpgsqlCommand("SELECT text, parent FROM login9 where key = @key and parent = '0_' ;", conn);
            // The key is the parent value just read. Only rows whose own parent is '0_' qualify,
            // and Session["aad"] takes the text column of the last such row.
            command7.Parameters.AddWithValue("key", parent);
            NpgsqlDataReader dr7 = command7.ExecuteReader();



            if (dr7.HasRows)
            {

                while (dr7.Read())

                {
                    Console.WriteLine(dr7.GetString(0) + "\t" +
                              dr7.GetString(1));
                    Session["aad"] = dr7.GetString(0);
                    prefix = dr7.GetString(0);


                }


            }
            else
            {
                Console.WriteLine("No rows found.");
            }
            dr7.Close();

            NpgsqlCommand command5 = new NpgsqlCommand("SELECT nn FROM rekv where naim=@naim;", conn);
            // The ?? gives the parameter an empty string when SelectedValue is null, so a string
            // is always sent. An nn found here replaces the preset 1 in Session["baas"].
            command5.Parameters.AddWithValue("naim", DropDownList2.SelectedValue ?? "");
            NpgsqlDataReader dr5 = command5.ExecuteReader();



            if (dr5.HasRows)
            {

                while (dr5.Read())

                {
                    Console.WriteLine(dr5.GetDecimal(0));
                    Session["baas"]=dr5.GetDecimal(0);
                }


            }
            else
            {
                Console.WriteLine("No rows found.");
            }
            dr5.Close();

            // The lookups are finished. The query choice below still sits inside the using block
            // but needs only the local viv and the list value.
            conn.Close();
           
        
        

    // These are the same eight query sets as in the DropDownList1 handler. The DropDownList3 value
    // picks the row filter. viv false limits rows by org = @bassa alone, while viv true also
    // requires @uusa or @adda in one of pop1 to pop5. A value matching none of the four leaves
    // every SelectCommand as it was.
    if (DropDownList3.SelectedValue == "Все")
    {
      if (viv == false)
      {
        // The derived columns turn an empty datt0 or dkk0 into the fixed date in the query and
        // parse other text as DD.MM.YYYY. nmestonah converts only when it is all digits: '0042'
        // gives 42, and 'A7' or '' gives 0. This method binds no value for @bassa; the data source
        // supplies it at bind time.
        SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE org= @bassa ORDER BY nom DESC";
        SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE org= @bassa ORDER BY nomis DESC";
        SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE org= @bassa ORDER BY nomis DESC";
      }
      else
      {
        // The pop1 to pop5 alternatives sit in parentheses so the whole OR list combines with org
        // = @bassa. Without them, a pop match from another org would also be returned.
        SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC";
        SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
        SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  nmestonah ~ '^[0-9]+$' THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
      }
    }
    // Не исполненные means an empty dsnk0 in vx or an empty datisp0 in ish and vnu. NULL values
    // match neither this filter nor Исполненные, so those rows show only under Все.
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
          
    // На контроле uses ktr = TRUE in vx and kon = TRUE in ish and vnu. A NULL flag does not count
    // as TRUE.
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
    // Исполненные accepts any non-empty dsnk0 or datisp0, even one holding only spaces.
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
    // Rebinding all three grids makes them run the commands just assigned. The hidden grids are
    // bound as well.
    GridView1.DataBind();
      GridView2.DataBind();
      GridView3.DataBind();
        // Session["filter"] keeps the chosen DropDownList3 text for later requests.
        Session["filter"] = DropDownList3.SelectedValue;



        
        


    }

    /// <summary>
    /// Returns the connection string stored under name in the connectionStrings configuration
    /// section, or null when no entry has that name. Callers pass the result straight to
    /// NpgsqlConnection, so a missing DefaultConnection entry surfaces there rather than here.
    /// </summary>
    static string GetConnectionStringByName(string name)
    {
        // Assume failure.
        string returnValue = null;

        // Look for the name in the connectionStrings section.
        ConnectionStringSettings settings =
            ConfigurationManager.ConnectionStrings[name];

        // If found, return the connection string.
        if (settings != null)
            returnValue = settings.ConnectionString;

        return returnValue;
    }

    /// <summary>
    /// Sends the fotvx file whose dopn matches Session["nfnf"]. Session["nunu"] is set to 1 first,
    /// so it is set even when no row is found and nothing is sent.
    /// </summary>
    protected void SaveFileFSFile(Object sender, EventArgs e)
    {
        Session["nunu"] = 1;

        using (var conn = new NpgsqlConnection(GetConnectionStringByName("DefaultConnection")))
        {

          
            NpgsqlCommand command10 = new NpgsqlCommand("SELECT fstream FROM nast;", conn);
            conn.Open();
            NpgsqlDataReader dr10 = command10.ExecuteReader();

            

            if (dr10.HasRows)
            {

                while (dr10.Read())

                {
                    Console.WriteLine(dr10.GetBoolean(0));
                    bool fstream = dr10.GetBoolean(0);
                }


            }
            else
            {
                Console.WriteLine("No rows found.");
            }
            dr10.Close();


            NpgsqlCommand command = new NpgsqlCommand("SELECT foto0, put FROM fotvx where dopn = " + Conversion.Str(Session["nfnf"]) + ";", conn);

            NpgsqlDataReader dr = command.ExecuteReader();
            string fileName;


            // Rows are visited in order. Rows whose foto0 is NULL are only logged, and the first
            // row with bytes is sent and ends the request, so later rows are never reached.
            if (dr.HasRows)
            {

                while (dr.Read())
                {

                    fileName = dr.GetString(1);
                    if (dr.IsDBNull(0))
                    {
                        // Handle database null values.
                        Console.WriteLine("{0} is unavailable.", fileName);
                    }
                    else
                    {
                        // Get the extension from the file name.
                        int startIndexA;
                        startIndexA = Strings.InStrRev(Strings.Trim(fileName), ".");
                        var fileNameRight = Strings.Right((Strings.Trim(fileName)), (Strings.Trim(fileName).Length - startIndexA));

                        // Response.Clear discards page output already buffered, so the attachment
                        // carries only the file bytes. Buffer keeps the body in memory until End
                        // flushes it.
                        Response.Clear();
                        Response.Buffer = true;
                        Response.ContentType = "application/octet-stream";
                        // filename* with UTF-8 and percent-encoding lets non-ASCII names reach the
                        // browser intact. Uri.EscapeDataString turns a space into %20 and each
                        // Cyrillic letter into two %XX bytes, so 'a b.txt' is sent as a%20b.txt.
                        Response.AddHeader("content-disposition", "attachment;filename*=UTF-8''" + Uri.EscapeDataString(fileName));
                        Response.Charset = "";
                        // NoCache marks the download so browsers and proxies should not store it.
                        Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);                        
                        // foto0 is read as one byte array, so the whole file is held in memory
                        // while it is written out.
                        Response.BinaryWrite((byte[])dr.GetValue(0));
                        // Response.End stops the request by throwing ThreadAbortException, so
                        // dr.Close and conn.Close below do not run on this path. The using block's
                        // disposal still closes the connection during the unwind.
                        Response.End();
                    }
                }
            }
            else
            {
                // When no fotvx row has this dopn, nothing is written to the response and the page
                // renders as usual.
                Console.WriteLine("No records returned.");
            }
            dr.Close();

            conn.Close();

        }
    }

    /// <summary>
    /// Same download as SaveFileFSFile, reading fotis instead of fotvx. Session["nunu"] is again
    /// set to 1 before any query.
    /// </summary>
    protected void SaveFileFS1File(Object sender, EventArgs e)
    {
        Session["nunu"] = 1;

        using (var conn = new NpgsqlConnection(GetConnectionStringByName("DefaultConnection")))
        {


            NpgsqlCommand command10 = new NpgsqlCommand("SELECT fstream FROM nast;", conn);
            conn.Open();
            NpgsqlDataReader dr10 = command10.ExecuteReader();



            if (dr10.HasRows)
            {

                while (dr10.Read())

                {
                    Console.WriteLine(dr10.GetBoolean(0));
                    bool fstream = dr10.GetBoolean(0);
                }


            }
            else
            {
                Console.WriteLine("No rows found.");
            }
            dr10.Close();


            NpgsqlCommand command = new NpgsqlCommand("SELECT foto0, put FROM fotis where dopn = " + Conversion.Str(Session["nfnf"]) + ";", conn);

            NpgsqlDataReader dr = command.ExecuteReader();
            string fileName;


            if (dr.HasRows)
            {

                // As in the fotvx handler, rows with NULL foto0 are only logged, and the first row
                // with bytes is the only file ever sent.
                while (dr.Read())
                {

                    fileName = dr.GetString(1);
                    if (dr.IsDBNull(0))
                    {
                        // Handle database null values.
                        Console.WriteLine("{0} is unavailable.", fileName);
                    }
                    else
                    {
                        // Get the extension from the file name.
                        int startIndexA;
                        startIndexA = Strings.InStrRev(Strings.Trim(fileName), ".");
                        var fileNameRight = Strings.Right((Strings.Trim(fileName)), (Strings.Trim(fileName).Length - startIndexA));

                        // Clear and Buffer make the attachment the sole response body, with
                        // nothing rendered before it.
                        Response.Clear();
                        Response.Buffer = true;
                        Response.ContentType = "application/octet-stream";
                        // The name goes out as an RFC 5987 filename* value, percent-encoded from
                        // UTF-8 so Cyrillic names keep their letters.
                        Response.AddHeader("content-disposition", "attachment;filename*=UTF-8''" + Uri.EscapeDataString(fileName));
                        Response.Charset = "";
                        Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);                        
                        Response.BinaryWrite((byte[])dr.GetValue(0));
                        // End aborts the request here, so the reader and connection are closed
                        // only by the using block's disposal on this path.
                        Response.End();
                    }
                }
            }
            else
            {
                // With no fotis row for this dopn, the handler returns and the page renders
                // normally.
                Console.WriteLine("No records returned.");
            }
            dr.Close();

            conn.Close();

        }
    }
    /// <summary>
    /// Same download again, reading fotvnu. Session["nunu"] becomes 1 whether or not a file is
    /// found.
    /// </summary>
    protected void SaveFileFS2File(Object sender, EventArgs e)
    {
        Session["nunu"] = 1;

        using (var conn = new NpgsqlConnection(GetConnectionStringByName("DefaultConnection")))
        {


            NpgsqlCommand command10 = new NpgsqlCommand("SELECT fstream FROM nast;", conn);
            conn.Open();
            NpgsqlDataReader dr10 = command10.ExecuteReader();



            if (dr10.HasRows)
            {

                while (dr10.Read())

                {
                    Console.WriteLine(dr10.GetBoolean(0));
                    bool fstream = dr10.GetBoolean(0);
                }


            }
            else
            {
                Console.WriteLine("No rows found.");
            }
            dr10.Close();


            NpgsqlCommand command = new NpgsqlCommand("SELECT foto0, put FROM fotvnu where dopn = " + Conversion.Str(Session["nfnf"]) + ";", conn);

            NpgsqlDataReader dr = command.ExecuteReader();
            string fileName;


            if (dr.HasRows)
            {

                // Only the first fotvnu row whose foto0 is not NULL is sent; NULL rows are logged
                // and skipped.
                while (dr.Read())
                {

                    fileName = dr.GetString(1);
                    if (dr.IsDBNull(0))
                    {
                        // Handle database null values.
                        Console.WriteLine("{0} is unavailable.", fileName);
                    }
                    else
                    {
                        // Get the extension from the file name.
                        int startIndexA;
                        startIndexA = Strings.InStrRev(Strings.Trim(fileName), ".");
                        var fileNameRight = Strings.Right((Strings.Trim(fileName)), (Strings.Trim(fileName).Length - startIndexA));

                        // Clearing first keeps page markup out of the file bytes that follow.
                        Response.Clear();
                        Response.Buffer = true;
                        Response.ContentType = "application/octet-stream";
                        // Uri.EscapeDataString percent-encodes every byte outside the unreserved
                        // set, so spaces, quotes and semicolons in stored names cannot break the
                        // header value.
                        Response.AddHeader("content-disposition", "attachment;filename*=UTF-8''" + Uri.EscapeDataString(fileName));
                        Response.Charset = "";
                        Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);                        
                        Response.BinaryWrite((byte[])dr.GetValue(0));
                        // End ends the request after the bytes are written, and the using block
                        // disposes the connection during that unwind.
                        Response.End();
                    }
                }
            }
            else
            {
                // With no fotvnu row for this dopn, nothing is sent and the page posts back as
                // usual.
                Console.WriteLine("No records returned.");
            }
            dr.Close();

            conn.Close();

        }
    }
}
