/*
 * Checks that saved progress, score, volume and quality survive a host reset on the same save
 * file, and that the high score changes only for a strictly higher score.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests {

	[Fact]
	public void SavesAreKeptInTheFileAndReadBack(){
		// A fresh temp file gives known defaults, and resetting with the same path reads back what
		// was written.
		string file = Path.GetTempFileName();
		Host.Reset(file);
		Assert.Equal(0, SaveLoad.GetHighestLevel());
		Assert.Equal(1, SaveLoad.GetVolume());
		Assert.Equal(0, SaveLoad.GetQuality());

		SaveLoad.SetHighestLevel(4);
		SaveLoad.SetMidPointReached(2);
		SaveLoad.IsHighScore(120);
		SaveLoad.ToggleSound();
		SaveLoad.SetQuality(1);
		Application.Quit();
		Host.Reset(file);

		Assert.Equal(4, SaveLoad.GetHighestLevel());
		Assert.Equal(2, SaveLoad.GetMidPointReached());
		Assert.Equal(120, SaveLoad.GetHighScore());
		Assert.Equal(0, SaveLoad.GetVolume());
		Assert.Equal(1, SaveLoad.GetQuality());
		File.Delete(file);
	}

	[Fact]
	public void OnlyAHigherScoreReplacesTheHighScore(){
		Host.Reset();
		Assert.True(SaveLoad.IsHighScore(50));
		// An equal score is not higher, so it returns false.
		Assert.False(SaveLoad.IsHighScore(50));
		Assert.False(SaveLoad.IsHighScore(20));
		Assert.Equal(50, SaveLoad.GetHighScore());
		Assert.True(SaveLoad.IsHighScore(51));
	}
}
