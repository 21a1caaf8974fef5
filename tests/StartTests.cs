using Xunit;

public class StartTests {
	[Fact]
	public void FirstStartDealsTheTutorialGameAndALaterStartOpensOnTheMenu() {
		using Play first = new Play();
		string table = first.Do("wait 4", "show");
		Assert.Contains("Tutorial Cards Text:", table);
		Assert.Contains("Mode: SINGLE", table);
		first.SkipIntro().ToMenu();
		string menu = first.Show();
		Assert.Contains("Current Bank", menu);
		Assert.Contains("Get 3 more Clears in Single Deck to Unlock<#ffffff><b> Vegas Mode", menu);

		using Play later = first.Reopen();
		later.Do("wait 1");
		Assert.Contains("Single Deck", later.Show());
		Assert.Equal(21.8f, later.m.camera.transform.position.y, 2);
	}
}
