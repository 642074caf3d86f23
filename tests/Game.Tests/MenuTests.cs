/*
 * Tests the main menu's clickable rows. Open registers MainMenu at index 0 and Level 1 to Level 4
 * at 1 to 4, then returns the Menu. Row clicks the centre of a row.
 */
using UnityEngine;
using Xunit;

public class MenuTests {

	static Menu Open(){
		Host.Reset();
		Host.AddScene("MainMenu", () => Level.Make("Menu", Vector3.zero).AddComponent<Menu>());
		for (int i = 1; i <= 4; i++){
			Host.AddScene("Level " + i, () => { });
		}
		Application.LoadLevel(0);
		Host.Step();
		Host.Step();
		return GameObject.Find("Menu").GetComponent<Menu>();
	}

	// Clicks the button in the given row, a sixth of the screen high, counted from the top.
	static void Row(int row){
		// Row 2 on a screen 600 high clicks y = 600 − 2.5 · 100 = 350.
		Host.Click(new Vector2(Screen.width / 2, Screen.height - (row + 0.5f) * Screen.height / 6));
		Host.Step();
	}

	[Fact]
	public void StartLoadsLevelOneAndTheLevelListLoadsItsLevel(){
		Open();
		SaveLoad.SetMidPointReached(2);
		// Row 1 starts level 1 and clears the saved checkpoint. Row 2 opens the list, where row 3
		// loads level 3.
		Row(1);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(0, SaveLoad.GetMidPointReached());

		Menu menu = Open();
		Row(2);
		Assert.Equal(Menu.menuState.levels, menu.currentState);
		Row(3);
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void BackAndEscapeReturnFromTheListAndQuitOrEscapeOnTheMainListQuit(){
		Menu menu = Open();
		Row(2);
		Row(5);
		Assert.Equal(Menu.menuState.mainMenu, menu.currentState);
		Row(2);
		Host.Hold(KeyCode.Escape);
		Host.Step();
		Host.Release(KeyCode.Escape);
		Assert.Equal(Menu.menuState.mainMenu, menu.currentState);
		Assert.False(Host.quit);

		Row(4);
		Assert.True(Host.quit);
		Host.quit = false;
		Host.Hold(KeyCode.Escape);
		Host.Step();
		Assert.True(Host.quit);
	}
}
