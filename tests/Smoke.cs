using UnityEngine;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void MenuOpens()
    {
        Play.Start();
        Assert.Equal("0", Play.Named("GemCount").GetComponent<UnityEngine.UI.Text>().text);
    }
}
