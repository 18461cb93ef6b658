/*
 * Checks which address the admin and studio windows open from a given base address.
 */
using Xunit;

namespace TalmeLin.Desktop.Tests;

public class WindowTests : AppDataTest
{
    /// <summary>
    /// With no link the admin window opens its login page; a link that is handed in is opened as
    /// given.
    /// </summary>
    [Theory]
    [InlineData(null, "https://talmelin.ir/admin/login")]
    [InlineData("https://talmelin.ir/admin/users", "https://talmelin.ir/admin/users")]
    public void AdminWindowOpensLoginOrHandedLink(string? link, string opened)
    {
        using var form = new AdminForm("https://talmelin.ir/", link);
        form.Show();
        Assert.Equal(opened, ViewOf(form).Text);
    }

    [Fact]
    public void StudioWindowOpensStudio()
    {
        using var form = new StudioForm("https://talmelin.ir/");
        form.Show();
        Assert.Equal("https://talmelin.ir/studio", ViewOf(form).Text);
    }
}
