using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
    [Fact]
    public void J3_DeviceLoginShowsHome()
    {
        using Game game = Game.LoggedIn();
        Assert.True(Game.Shown("canvas_home"));
        Assert.False(Game.Shown("canvas_enter"));
        Assert.Equal(game.user.Nickname, Game.Text("nickname"));
    }
}
