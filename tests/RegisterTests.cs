/*
 * Checks that the register page, opened with no sign-in, lists both newly inserted organisations
 * in DropDownList2.
 */
using Xunit;

namespace Register.Tests;

public class RegisterTests
{
    [Fact]
    public async Task PageListsTheOrganisations()
    {
        var first = Db.Organisation("A").Name;
        var second = Db.Organisation("B").Name;

        var browser = new Browser();
        await browser.Get("Default.aspx");

        Assert.Contains(first, browser.Options("DropDownList2"));
        Assert.Contains(second, browser.Options("DropDownList2"));
    }
}
