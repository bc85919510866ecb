/*
 * Drives the served site over HTTP and seeds its PostgreSQL database for the tests. Browser keeps
 * one HttpClient with a cookie container, so the session lasts across requests, and holds the last
 * HTML page. Send rebuilds the form from that page's hidden fields and drop-down selections,
 * overlays the given changes and posts to the form's action. Read then stores the reply as the new
 * Page, but only when it is HTML. Db writes rows directly, opening one connection per statement,
 * and tags names with Run so tests find their own rows.
 */
using System.Net;
using System.Text.RegularExpressions;
using Npgsql;

namespace Register.Tests;

// The served site as a browser sees it: one session cookie, and the form of the last page sent back on each postback.
public sealed class Browser
{
    static readonly Uri Url = new(Environment.GetEnvironmentVariable("REGISTER_URL") ?? "http://localhost:8080/");

    readonly HttpClient client = new(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = Url };

    /// <summary>
    /// The address of the last response, after any redirect, so that a relative form action
    /// resolves against the page that holds the form.
    /// </summary>
    Uri address = Url;

    public string Page { get; private set; } = "";

    public async Task<string> Get(string path)
    {
        await Read(await client.GetAsync(path));
        return Page;
    }

    // Signs in on the sign-in page, which goes on to the register.
    public async Task SignIn(string user)
    {
        await Get("Login.aspx");
        // Posting the button's name and value is what makes the server run its click.
        await Send(("SignInButton", "Войти"), ("UserName", user));
    }

    // A new browser, signed in, with the organisation picked in DropDownList2.
    public static async Task<Browser> SignedIn(string user, string organisation)
    {
        var browser = new Browser();
        await browser.SignIn(user);
        await browser.Change("DropDownList2", organisation);
        return browser;
    }

    // Picks an option of a drop-down; one that is already picked is left for another first, as a user must.
    public async Task Change(string select, string value)
    {
        // Posting an unchanged value raises no change event on the server, hence the detour; First
        // throws when the drop-down has no other option.
        if (Selected(select) == value)
            await Send(("__EVENTTARGET", select), (select, Options(select).First(option => option != value)));
        await Send(("__EVENTTARGET", select), (select, value));
    }

    // Picks the grid row that holds the given text, through its select link.
    public Task<HttpResponseMessage> SelectRow(string text)
    {
        // Only bare <tr> tags match, and First throws when no row holds the text.
        var row = Regex.Matches(Page, "<tr>.*?</tr>", RegexOptions.Singleline).First(row => row.Value.Contains(text));
        // The select link calls __doPostBack with HTML-encoded quotes; its first argument, posted
        // as __EVENTTARGET, replays that click.
        return Send(("__EVENTTARGET", Regex.Match(row.Value, "__doPostBack\\(&#39;([^&]*)&#39;").Groups[1].Value));
    }

    // Posts the page's form back, its hidden fields and drop-downs as they stand, with the given fields changed.
    public async Task<HttpResponseMessage> Send(params (string Name, string Value)[] changes)
    {
        var fields = new Dictionary<string, string>();
        // Hidden inputs such as the view state must go back unchanged; the pattern needs type,
        // name and value in that order.
        foreach (Match input in Regex.Matches(Page, "<input type=\"hidden\" name=\"([^\"]*)\"[^>]*value=\"([^\"]*)\""))
            fields[input.Groups[1].Value] = WebUtility.HtmlDecode(input.Groups[2].Value);
        foreach (Match select in Regex.Matches(Page, "<select name=\"([^\"]*)\""))
            fields[select.Groups[1].Value] = Selected(select.Groups[1].Value);
        // Changes go in last, so they override page values and can add fields the page lacks, such
        // as UserName.
        foreach (var (name, value) in changes)
            fields[name] = value;
        // With no action attribute the empty string resolves to the current address.
        var action = Regex.Match(Page, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value;
        var response = await client.PostAsync(new Uri(address, WebUtility.HtmlDecode(action)), new FormUrlEncodedContent(fields));
        await Read(response);
        return response;
    }

    async Task Read(HttpResponseMessage response)
    {
        response.EnsureSuccessStatusCode();
        address = response.RequestMessage!.RequestUri!;
        // A file download leaves Page as it was, so the next Send still posts the last form.
        if (response.Content.Headers.ContentType?.MediaType == "text/html")
            Page = await response.Content.ReadAsStringAsync();
    }

    // The options of a drop-down, and the one selected.
    public List<string> Options(string select) =>
        Regex.Matches(SelectBlock(select), "<option[^>]*value=\"([^\"]*)\"").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();

    public string Selected(string select)
    {
        var selected = Regex.Match(SelectBlock(select), "<option selected=\"selected\" value=\"([^\"]*)\"");
        // Without a selected option the first one counts, as in a browser; a missing or empty
        // drop-down gives "".
        return selected.Success ? WebUtility.HtmlDecode(selected.Groups[1].Value) : Options(select).FirstOrDefault() ?? "";
    }

    /// <summary>
    /// No match gives "", so Options then returns an empty list; the name goes into the pattern
    /// unescaped.
    /// </summary>
    string SelectBlock(string select) =>
        Regex.Match(Page, "<select name=\"" + select + "\".*?</select>", RegexOptions.Singleline).Value;
}

// The test database, named by REGISTER_DB.
public static class Db
{
    static readonly string Connection = Environment.GetEnvironmentVariable("REGISTER_DB")
        ?? "Host=localhost;Database=register;Username=register;Password=register";

    // A tag for this run, so that the rows of a second run differ from the first's.
    public static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

    // A random number, for organisations and documents, unlikely to meet one of an earlier run.
    public static int Number() => Random.Shared.Next(1_000_000, int.MaxValue);

    // An organisation, named for this run; gives back its name and rekv.nn.
    public static (string Name, int Number) Organisation(string name)
    {
        var organisation = (Name: "Org " + Run + " " + name, Number: Number());
        Exec("INSERT INTO rekv (nn, naim) VALUES ($1, $2)", organisation.Number, organisation.Name);
        return organisation;
    }

    // A user in login9, named for this run; gives back his name.
    public static string User(string name, bool viv, string parent = "")
    {
        name = name + " " + Run;
        // The key is "k " plus the name, which callers pass as another user's parent.
        Exec("INSERT INTO login9 (key, text, parent, viv) VALUES ($1, $2, $3, $4)", "k " + name, name, parent, viv);
        return name;
    }

    // A document of register vx, ish or vnu, its nmestonah the marker to look for; gives back its number.
    public static int Document(string table, int org, string marker, params (string Column, object Value)[] more)
    {
        var number = Number();
        // vx names its number and date columns nom, dkk0 and dsnk0, while ish and vnu use nomis,
        // dsk0 and datisp0; dates go in as text and the two later ones start empty.
        var columns = new Dictionary<string, object>
        {
            [table == "vx" ? "nom" : "nomis"] = number, ["org"] = org, ["nmestonah"] = marker, ["datt0"] = "01.12.2026",
            [table == "vx" ? "dkk0" : "dsk0"] = "", [table == "vx" ? "dsnk0" : "datisp0"] = "",
        };
        foreach (var (column, value) in more)
            columns[column] = value;
        // Placeholders follow key order, matching Values; with no extras the six columns take $1
        // to $6.
        Exec($"INSERT INTO {table} ({string.Join(", ", columns.Keys)}) VALUES ({string.Join(", ", columns.Keys.Select((_, i) => "$" + (i + 1)))})",
            columns.Values.ToArray());
        return number;
    }

    public static void Exec(string sql, params object?[] values)
    {
        using var conn = new NpgsqlConnection(Connection);
        conn.Open();
        using var cmd = new NpgsqlCommand(sql, conn);
        foreach (var value in values)
            cmd.Parameters.Add(new NpgsqlParameter { Value = value ?? DBNull.Value });
        cmd.ExecuteNonQuery();
    }
}
