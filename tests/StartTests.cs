using System.IO;
using Xunit;

public class StartTests : SceneTest
{
	[Fact]
	public void FirstStartWritesTheNewPlayerAndTheNextStartReadsItBack()
	{
		Start();
		Assert.True(File.Exists(Path.Combine(saveFolder, "playerData.save")));
		Assert.Equal(1, ctx.gameManager.playerLVL);
		Assert.False(ctx.gameManager.isTutorialFinished);

		ctx.gameManager.coins = 42;
		ctx.gameManager.SaveData();
		Start();

		Assert.Equal(42, ctx.gameManager.coins);
		Assert.Equal("YOU", ctx.gameManager.playerName);
	}
}
