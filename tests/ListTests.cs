/*
 * Checks the register page's filters end to end. The register drop-down picks which grid renders,
 * DropDownList2 limits rows to one organisation, and DropDownList3 filters by status. The rows
 * shown also depend on the signed-in user's login9 viv flag and parent. Every document carries a
 * run-tagged marker from Marker, and each test asserts which markers appear in the page HTML, so
 * rows left by earlier runs or other tests cannot match.
 */
using Xunit;

namespace Register.Tests;

// The three list jobs, run from the sign-in page as a user does.
public class ListTests
{
    static string Marker(string name) => "m " + Db.Run + " " + name;

    [Fact]
    public async Task RegisterShowsItsOwnGrid()
    {
        var org = Db.Organisation("registers");
        Db.Document("vx", org.Number, Marker("incoming"));
        Db.Document("ish", org.Number, Marker("outgoing"));
        Db.Document("vnu", org.Number, Marker("internal"));
        var browser = await Browser.SignedIn(Db.User("registrar", false), org.Name);

        // Each tuple gives a register, the grid id it must render and the one marker that grid
        // alone shows; the other two markers must be absent.
        foreach (var (register, grid, shown) in new[] { ("Исходящие", "GridView2", "outgoing"), ("Внутренние", "GridView3", "internal"), ("Входящие", "GridView1", "incoming") })
        {
            await browser.Change("DropDownList1", register);
            Assert.Contains("id=\"" + grid + "\"", browser.Page);
            foreach (var name in new[] { "incoming", "outgoing", "internal" })
                Assert.Equal(name == shown, browser.Page.Contains(Marker(name)));
        }
    }

    [Fact]
    public async Task OrganisationShowsOnlyItsDocuments()
    {
        var first = Db.Organisation("first");
        var second = Db.Organisation("second");
        Db.Document("vx", first.Number, Marker("of the first"));
        Db.Document("vx", second.Number, Marker("of the second"));
        var browser = await Browser.SignedIn(Db.User("clerk", false), first.Name);

        Assert.Contains(Marker("of the first"), browser.Page);
        Assert.DoesNotContain(Marker("of the second"), browser.Page);

        await browser.Change("DropDownList2", second.Name);
        Assert.Contains(Marker("of the second"), browser.Page);
        Assert.DoesNotContain(Marker("of the first"), browser.Page);
    }

    [Fact]
    public async Task StatusFiltersTheDocuments()
    {
        var org = Db.Organisation("statuses");
        // Open has ktr false and an empty dsnk0, as Db.Document sets by default; controlled has
        // ktr true; done has a dsnk0 date.
        Db.Document("vx", org.Number, Marker("open"), ("ktr", false));
        Db.Document("vx", org.Number, Marker("controlled"), ("ktr", true));
        Db.Document("vx", org.Number, Marker("done"), ("ktr", false), ("dsnk0", "05.12.2026"));
        Db.Document("ish", org.Number, Marker("outgoing open"), ("kon", true));
        Db.Document("ish", org.Number, Marker("outgoing done"), ("kon", false), ("datisp0", "05.12.2026"));
        var browser = await Browser.SignedIn(Db.User("controller", false), org.Name);

        // Worked example: "Не исполненные" keeps open and controlled, whose dsnk0 is empty, and
        // "На контроле" keeps only controlled, whose ktr is true.
        var cases = new[]
        {
            ("Все", new[] { "open", "controlled", "done" }),
            ("Не исполненные", new[] { "open", "controlled" }),
            ("На контроле", new[] { "controlled" }),
            ("Исполненные", new[] { "done" }),
        };
        foreach (var (status, shown) in cases)
        {
            await browser.Change("DropDownList3", status);
            foreach (var name in new[] { "open", "controlled", "done" })
                Assert.True(shown.Contains(name) == browser.Page.Contains(Marker(name)), status + ": " + name);
        }

        // The status stays "Исполненные" from the last case, so among outgoing documents only the
        // one with a datisp0 date must show.
        await browser.Change("DropDownList1", "Исходящие");
        Assert.Contains(Marker("outgoing done"), browser.Page);
        Assert.DoesNotContain(Marker("outgoing open"), browser.Page);
    }

    [Fact]
    public async Task OnlyAUserWhoseVivIsFalseSeesEveryDocument()
    {
        var org = Db.Organisation("visibility");
        var company = Db.User("company", true, "0_");
        // The employee's parent is "k " plus the company's name, which is the key Db.User gave the
        // company.
        var user = Db.User("employee", true, "k " + company);
        Db.Document("vx", org.Number, Marker("to the employee"), ("pop1", user));
        Db.Document("vx", org.Number, Marker("to the company"), ("pop5", company));
        Db.Document("vx", org.Number, Marker("to someone else"), ("pop3", "someone else"));

        var employee = await Browser.SignedIn(user, org.Name);
        Assert.Contains(Marker("to the employee"), employee.Page);
        Assert.Contains(Marker("to the company"), employee.Page);
        Assert.DoesNotContain(Marker("to someone else"), employee.Page);

        // Same parent but viv false, and this user must also see the document addressed to
        // neither.
        var head = await Browser.SignedIn(Db.User("head", false, "k " + company), org.Name);
        Assert.Contains(Marker("to someone else"), head.Page);
    }

    [Fact]
    public async Task AnUnknownOrEmptyNameSeesNoDocuments()
    {
        var org = Db.Organisation("strangers");
        Db.Document("vx", org.Number, Marker("unseen"));

        // A name missing from login9 and the empty name both go through the sign-in page.
        foreach (var name in new[] { "nobody " + Db.Run, "" })
        {
            var browser = await Browser.SignedIn(name, org.Name);
            await browser.Change("DropDownList3", "Не исполненные");
            // The organisation list still fills for them; only the documents are withheld.
            Assert.Contains(org.Name, browser.Options("DropDownList2"));
            Assert.DoesNotContain(Marker("unseen"), browser.Page);
        }
    }
}
