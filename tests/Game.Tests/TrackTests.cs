/*
 * Builds tracks from control points and checks the node count, length tables, rail and strip
 * meshes, sleepers and colliders.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackTests {

	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts from a reset host.
	/// </summary>
	public TrackTests(){
		Host.Reset();
	}

	[Fact]
	public void OpenTrackIsMeasuredAndBuiltWithRailsStripSleepersAndCollider(){
		// Four points 10 apart give three nodes, each 10 long.
		CoasterTrack track = Level.Track("Track", false, new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(20, 0, 0), new Vector3(30, 0, 0));

		Assert.Equal(3, track.GetNodeCount());
		foreach (Node node in track.nodes.Take(3)){
			Assert.Equal(10, node.length, 3);
			Assert.Equal(11, node.uTable.Length);
			Assert.Equal(1, node.uTable[10], 3);
		}
		Mesh rails = track.GetComponent<MeshFilter>().mesh;
		// 3 nodes × 2 rails × 11 samples × 4 vertices gives 264, and 10 segments × 24 indices (8
		// triangles) per rail gives 1440.
		Assert.Equal(3 * 2 * 11 * 4, rails.vertices.Length);
		Assert.Equal(3 * 2 * 10 * 24, rails.triangles.Length);
		MeshCollider strip = track.GetComponent<MeshCollider>();
		Assert.True(strip.isTrigger);
		// The strip has two edge vertices at each of the 11 samples of the 3 nodes, which gives
		// 66.
		Assert.Equal(3 * 11 * 2, strip.sharedMesh.vertices.Length);
		// Every 5 from 2.5 in, stopping 2.5 short of the end, under the rails.
		float[] sleepers = track.transform.children.Where(c => c.name == "Sleeper(Clone)").Select(c => c.position.x).ToArray();
		Assert.Equal(5, sleepers.Length);
		for (int i = 0; i < 5; i++){
			Assert.Equal(2.5f + 5 * i, sleepers[i], 1);
		}
		Transform below = track.transform.FindChild("ColliderBelowTrack");
		Assert.Equal("TrackCollider", below.tag);
		Assert.NotNull(below.GetComponent<MeshCollider>().sharedMesh);
	}

	[Fact]
	public void CircuitTrackKeepsASolidColliderAndNoStripBelow(){
		// With circuit set, the four points make four nodes because the last point joins back to
		// the first.
		CoasterTrack track = Level.Track("Circuit", true, new Vector3(0, 0, 0), new Vector3(10, 5, 0), new Vector3(0, 10, 0), new Vector3(-10, 5, 0));

		Assert.Equal(4, track.GetNodeCount());
		Assert.False(track.GetComponent<MeshCollider>().isTrigger);
		Assert.Null(track.transform.FindChild("ColliderBelowTrack"));
	}

	[Fact]
	public void BezierTimeSpacesPointsEvenlyByLength(){
		CoasterTrack track = Level.Track("Hill", false, new Vector3(0, 0, 0), new Vector3(10, 8, 0), new Vector3(30, 0, 0));
		float length = track.nodes[0].length;

		// Six points at fifths of the node's length, from 0 to the end.
		Vector3[] points = Enumerable.Range(0, 6).Select(i => track.Interpolate(track.GetBezierTime(0, length * i / 5), 0)).ToArray();

		for (int i = 1; i < points.Length; i++){
			Assert.Equal(length / 5, Vector3.Distance(points[i - 1], points[i]), 0);
		}
		// Distances outside the node clamp to times 0 and 1.
		Assert.Equal(0, track.GetBezierTime(0, -1));
		Assert.Equal(1, track.GetBezierTime(0, length + 1));
	}

	[Fact]
	public void MapTrackGivesEachNodeItsOwnRailAndLaysSleepers(){
		GameObject go = new GameObject("MapTrack");
		// The object stays inactive while the fields and nodes are set, and then one step builds
		// the rails.
		go.SetActive(false);
		MapTrack map = go.AddComponent<MapTrack>();
		map.circuit = false;
		map.numDrawSegments = 10;
		map.Sleeper = Host.Prefab("Sleeper").transform;
		Level.Nodes(map, new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(20, 0, 0));
		go.SetActive(true);
		Host.Step();

		Assert.Equal(11 * 4, map.nodes[0].GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.Equal(11 * 4, map.nodes[1].GetComponent<MeshFilter>().mesh.vertices.Length);
		// Of the three nodes, only the first two get a rail mesh, each with 11 samples × 4
		// vertices.
		Assert.Null(map.nodes[2].GetComponent<MeshFilter>());
		Assert.Equal(4, go.transform.children.Count(c => c.name == "Sleeper(Clone)"));
	}
}
