/*
 * Checks level trigger scripts and timed effect scripts against the stubbed engine. The first test
 * fires four triggers in turn with the car from Play.Started, runs 0.6 seconds, then checks the
 * camera offset, an attached sound and objects switched on. The second makes effect objects, takes
 * one step and samples them at set game times, ending with objects that are gone.
 */
using UnityEngine;
using Xunit;

public class EffectTests {

	[Fact]
	public void LevelTriggersMoveTheCameraAttachSoundsAndTurnObjectsOn(){
		CoasterCar car = Play.Started();
		CameraTrigger camera = Level.Make("CameraTrigger", Vector3.zero).AddComponent<CameraTrigger>();
		camera.totalMoveTime = 0.5f;
		AttachAudioTrigger sound = Level.Make("AttachAudioTrigger", Vector3.zero).AddComponent<AttachAudioTrigger>();
		sound.audioClipObject = Level.Sound("Drip");
		EnableObjectTrigger enable = Level.Make("EnableObjectTrigger", Vector3.zero).AddComponent<EnableObjectTrigger>();
		enable.targetObject = Level.Make("Bats", Vector3.zero);
		enable.targetObject.SetActive(false);
		GameObject trigger = Level.Make("Trigger", Vector3.zero);
		trigger.AddComponent<Trigger>();
		GameObject child = Level.Make("Rocks", Vector3.zero, trigger), grandchild = Level.Make("Rock", Vector3.zero, child);
		// Both descendants start inactive; the Trigger script is expected to turn the whole tree
		// on.
		child.SetActive(false);
		grandchild.SetActive(false);

		foreach (GameObject g in new GameObject[] { camera.gameObject, sound.gameObject, enable.gameObject, trigger }){
			Host.Trigger(g, car.gameObject);
		}
		// 0.6 seconds outlasts the 0.5-second camera move, so the asserts see its end state.
		Host.Run(0.6f);

		Assert.Equal(new Vector3(7, 0, -20), car.camOffset);
		// The camera's x must equal the car's x plus the new offset of 7, to 3 decimal places.
		Assert.Equal(car.transform.position.x + 7, Camera.main.transform.position.x, 3);
		Assert.Same(car.transform, GameObject.Find("Drip(Clone)").transform.parent);
		Assert.True(enable.targetObject.activeSelf);
		// The enable trigger is expected to be destroyed by now; the stub's equality reports that
		// as null.
		Assert.True(enable == null);
		Assert.True(child.activeSelf && grandchild.activeSelf);
	}

	[Fact]
	public void EffectsFlickerFadeScrollSinkAndColour(){
		Host.Reset();
		GameObject sparks = Level.Make("Sparks", Vector3.zero);
		sparks.AddComponent<Sparks>();
		GameObject flash = Level.Make("Flash", Vector3.zero);
		flash.AddComponent<MeshRenderer>().material = new Material();
		flash.AddComponent<MidPointFlash>();
		GameObject lava = Level.Make("Lava", Vector3.zero);
		lava.AddComponent<MeshRenderer>().material = new Material();
		lava.AddComponent<LavaMain>();
		GameObject sinking = Level.Make("SinkingTrack", new Vector3(0, 5, 0));
		Level.Make("Controller", Vector3.zero, sinking).AddComponent<SinkingTrackController>();
		TextMesh label = Level.Make("Label", Vector3.zero).AddComponent<TextMesh>();
		label.font = new Font { material = new Material() };
		label.gameObject.AddComponent<Text>().colour = new Color(1, 1, 0);
		Host.Step();

		// The sparks' x scale reaching -1 is the condition given to Play.Until before the other
		// effects are sampled.
		Play.Until(() => sparks.transform.localScale.x == -1, 0.1f);
		Assert.InRange(flash.renderer.material.color.a, 0.1f, 0.9f);
		Assert.InRange(flash.transform.localScale.x, 0.1f, 0.9f);
		Assert.Equal(new Color(1, 1, 0), label.font.material.color);
		Host.Run(0.3f);
		Assert.True(sparks == null && flash == null);
		Host.Run(0.65f);
		Assert.Equal(0.5f, lava.renderer.material.mainTextureOffset.y, 1);
		// Compared at 0 decimals, so the track made at y 5 must lie within half a unit of 0 after
		// 0.65 more seconds.
		Assert.Equal(0, sinking.transform.position.y, 0);
		Host.Run(4.1f);
		Assert.True(sinking == null);
	}
}
