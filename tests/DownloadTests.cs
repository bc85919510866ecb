/*
 * Checks two outcomes of pressing a register's file button on a selected document. When a file is
 * stored, the reply is an attachment carrying the stored bytes under the stored name. When the
 * document has no file row, or its foto0 is NULL, the page comes back instead. Selected signs in a
 * new user whose viv is false, switches the register drop-down and selects the row by its marker,
 * and each test first inserts its own organisation, documents and file rows.
 */
using Xunit;

namespace Register.Tests;

// Selecting a document in a grid and downloading its file, run from the sign-in page as a user does.
public class DownloadTests
{
    static async Task<Browser> Selected(string organisation, string register, string marker)
    {
        var browser = await Browser.SignedIn(Db.User("archivist", false), organisation);
        await browser.Change("DropDownList1", register);
        await browser.SelectRow(marker);
        return browser;
    }

    [Theory]
    [InlineData("Входящие", "vx", "fotvx", "Button4")]
    [InlineData("Исходящие", "ish", "fotis", "Button5")]
    [InlineData("Внутренние", "vnu", "fotvnu", "Button6")]
    public async Task SelectedDocumentsFileIsDownloaded(string register, string table, string files, string button)
    {
        var org = Db.Organisation("files " + table);
        var marker = "the file of " + table + " " + Db.Run;
        var bytes = Guid.NewGuid().ToByteArray();
        // A document without a file shares the grid, so the row must be found by its own marker.
        Db.Document(table, org.Number, "no file of " + table + " " + Db.Run);
        // Db.Document returns the document number, which dopn uses to tie the file row to it.
        Db.Exec($"INSERT INTO {files} (dopn, foto0, put) VALUES ($1, $2, $3)", Db.Document(table, org.Number, marker), bytes, "letter-" + Db.Run + ".pdf");

        var browser = await Selected(org.Name, register, marker);
        Assert.Contains("name=\"" + button + "\"", browser.Page);
        var response = await browser.Send((button, "Файл"));

        Assert.Equal("attachment", response.Content.Headers.ContentDisposition?.DispositionType);
        Assert.Equal("letter-" + Db.Run + ".pdf", response.Content.Headers.ContentDisposition?.FileNameStar);
        Assert.Equal(bytes, await response.Content.ReadAsByteArrayAsync());
    }

    [Fact]
    public async Task NoFileOrAnEmptyOneGivesThePageBack()
    {
        var org = Db.Organisation("no files");
        string missing = "no file " + Db.Run, empty = "empty file " + Db.Run;
        Db.Document("vx", org.Number, missing);
        Db.Exec("INSERT INTO fotvx (dopn, foto0, put) VALUES ($1, NULL, 'empty.pdf')", Db.Document("vx", org.Number, empty));

        foreach (var marker in new[] { missing, empty })
        {
            var browser = await Selected(org.Name, "Входящие", marker);
            var response = await browser.Send(("Button4", "Файл"));
            // Read keeps the previous Page when a reply is not HTML, so the marker would show
            // either way; the missing header is what proves no download happened.
            Assert.Null(response.Content.Headers.ContentDisposition);
            Assert.Contains(marker, browser.Page);
        }
    }
}
