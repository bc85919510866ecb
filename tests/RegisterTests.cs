using Xunit;

namespace Register.Tests;

public class RegisterTests
{
    [Fact]
    public async Task PageListsTheOrganisations()
    {
        string first = "Org " + Db.Run + " A", second = "Org " + Db.Run + " B";
        Db.Exec("INSERT INTO rekv (nn, naim) VALUES ($1, $2), ($3, $4)", Db.Number(), first, Db.Number(), second);

        var browser = new Browser();
        await browser.Get("Default.aspx");

        Assert.Contains(first, browser.Options("DropDownList2"));
        Assert.Contains(second, browser.Options("DropDownList2"));
    }
}
