// The level editor scene (started with --edit): the arrow tools, their arrow prefabs, a path and a camera over buttons.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Adds a MeshRenderer and tilts the object 90 degrees about X; the three arrow prefabs and the
	/// three sample arrows below all start from this setup.
	/// </summary>
	static GameObject Arrow(string name, GameObject parent = null)
	{
		GameObject g = Build.Go(name, parent);
		g.Add<MeshRenderer>();
		g.transform.localRotation = Quaternion.Euler(90, 0, 0);
		return g;
	}

	static void LevelEditor()
	{
		// The three arrow prefabs are made once here, and the same three objects are handed to the
		// line creator, the inverter and the single-arrow creator.
		GameObject straight = Engine.Prefab(() => Arrow("ForwardSprite"));
		GameObject left = Engine.Prefab(() => Arrow("LeftSprite"));
		GameObject right = Engine.Prefab(() => Arrow("RightSprite"));
		GameObject holder = Build.Go("ArrowHolder");
		Transform start = Build.Go("StartPoint").transform, end = Build.Go("EndPoint").transform;
		Build.Go("ArrowLine").Add<EditorLevelArrowCreator>(c =>
		{
			c.arrowHolder = holder; c.startPoint = start; c.endPoint = end; c.straightArrow = straight; c.distanceBetweenArrows = 2f;
		});

		GameObject group = Build.Go("ArrowsToInvert");
		string[] kinds = { "ForwardSprite", "LeftSprite", "RightSprite" };
		// For i = 2 the name is "RightSprite 3" and the Y angle becomes 180. Setting
		// localEulerAngles replaces the rotation Arrow gave, while keeping its X of 90.
		for (int i = 0; i < kinds.Length; i++)
		{
			GameObject a = Arrow(kinds[i] + " " + (i + 1), group).At(i * 2f, 0.1f, 20f);
			a.transform.localEulerAngles = new Vector3(90, i * 90, 0);
		}
		Build.Go("ArrowInverter").Add<EditorLevelArrowInverter>(v =>
		{
			v.invertin = group; v.straightArrow = straight; v.leftTurnArrow = left; v.rightTurnArrow = right;
		});

		Build.Go("ArrowHandle").At(0, 0, 10).Add<EditorSingleArrowCreator>(s =>
		{
			s.arrowsHolder = holder; s.leftTurnArrow = left; s.straightArrow = straight; s.rightTurnArrow = right;
		});

		GameObject path = Build.Go("Path");
		path.Add<PathGen>();
		// Four children named Node go under the PathGen object, and their X argument steps by 5:
		// 0, 5, 10 and 15.
		for (int i = 0; i < 4; i++) path.Child("Node").At(i * 5f, 0, -10f);

		GameObject cam = Build.Go("UICamera");
		cam.Add<Camera>();
		cam.Add<EditorCameraFix>();
		GameObject old = Build.Go("OldCamera");
		foreach (string b in new[] { "PauseButton", "RetryButton", "HomeButton" })
			Build.Button(cam, b, old, "On" + b + "Clicked");
	}
}
