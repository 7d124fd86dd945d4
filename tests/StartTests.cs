using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheMainMenuWithTheSavedBest()
    {
        var output = Play.Run("show");
        Assert.True(Play.Last(output, "counter") == "hidden", output);
        Assert.Equal("0", Play.Last(output, "best"));
        Assert.Equal("menu", Play.Last(output, "state"));
    }
}
