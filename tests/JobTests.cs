using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests : Play {
	[Fact]
	public void J1_StartGoesFromSplashToIntroToMainMenu() {
		PlayerPrefs.SetInt("BoardIndex", 1);
		Start();
		Assert.Equal("Splash", State);
		Run("click");
		Assert.Equal("Intro", State);
		Assert.Equal("Dogs", game.introAnimalLabel.text);
		Assert.False(game.introCatTitle.activeSelf);
		Assert.True(game.introAnimal && game.board);
		Run("click");
		Assert.Equal("Main Menu", State);
		Assert.True(game.musicMenu.activeSelf);
		Assert.All(game.bonesLabels, label => Assert.Equal("0", label.text));
		for (int clicks = 0; clicks < 3; clicks++) {
			Start();
			Run(Enumerable.Repeat("click", clicks).ToArray());
			Run("key Escape");
			Assert.True(Host.Quit);
		}
	}
}
