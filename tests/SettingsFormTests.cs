/*
 * Drives the settings form through its controls, then checks what Save writes and how a stored
 * port is held to the box's range.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TalmeLin.Desktop.Tests;

public class SettingsFormTests : AppDataTest
{
    [Fact]
    public void SaveWritesModeAddressAndPort()
    {
        using var form = new SettingsForm(AppConfig.Load());
        form.Show();
        // Index 1 is expected to save as local mode, and the padded address to be saved trimmed.
        form.Controls.OfType<ComboBox>().Single().SelectedIndex = 1;
        form.Controls.OfType<TextBox>().Single().Text = " https://app.talmelin.ir ";
        form.Controls.OfType<NumericUpDown>().Single().Value = 18000;
        ((Button)form.AcceptButton).PerformClick();

        var saved = AppConfig.Load();
        Assert.Equal("local", saved.Mode);
        Assert.Equal("https://app.talmelin.ir", saved.CloudUrl);
        Assert.Equal(18000, saved.LocalPort);
    }

    /// <summary>
    /// A port below or above the range shows as the nearest bound.
    /// </summary>
    [Theory]
    [InlineData(80, 1025)]
    [InlineData(70000, 65000)]
    public void StoredPortIsHeldToRange(int stored, int shown)
    {
        using var form = new SettingsForm(new AppConfig { LocalPort = stored });
        Assert.Equal(shown, form.Controls.OfType<NumericUpDown>().Single().Value);
    }
}
