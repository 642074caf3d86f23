using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine player's part that the tests share: the example's level, loaded as the menus load it.
static class Play {

	public static CoasterCar Car { get { return GameObject.FindWithTag("Player").GetComponent<CoasterCar>(); } }

	public static CoasterCar Level1(){
		Host.Reset();
		Level.Register();
		SaveLoad.LoadLevel(1);
		Host.Step();
		Host.Step();
		return Car;
	}

	// Through the intro: the start trigger, then TapToStart once the car has stopped.
	public static CoasterCar Started(){
		CoasterCar car = Level1();
		GameObject start = GameObject.FindWithTag("StartLevel");
		Until(() => car.transform.position.x >= start.transform.position.x);
		Host.Trigger(start, car.gameObject);
		Until(() => car.speed == 0);
		Host.Click(GameObject.Find("TapToStart"));
		Host.Step();
		return car;
	}

	public static void Until(Func<bool> done, float seconds = 20){
		for (int i = 0; i < seconds * 60 && !done(); i++){
			Host.Step();
		}
		Assert.True(done());
	}

	public static int Count(string name){
		return Host.SceneObjects().Count(g => g.name == name);
	}
}
