using System.Net;
using System.Text.RegularExpressions;
using Npgsql;

namespace Register.Tests;

// The served site as a browser sees it: one session cookie, and the form of the last page sent back on each postback.
public sealed class Browser
{
    static readonly Uri Url = new(Environment.GetEnvironmentVariable("REGISTER_URL") ?? "http://localhost:8080/");

    readonly HttpClient client = new(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = Url };

    public string Page { get; private set; } = "";

    public async Task<string> Get(string path)
    {
        Page = await client.GetStringAsync(path);
        return Page;
    }

    // The options of a drop-down, and the one selected.
    public List<string> Options(string select) =>
        Regex.Matches(SelectBlock(select), "<option[^>]*value=\"([^\"]*)\"").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();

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

    // A number no earlier run has used, for organisations and documents.
    public static int Number() => Random.Shared.Next(1_000_000, int.MaxValue);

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
