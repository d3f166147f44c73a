// Stand-in for NGUI 2's NGUITools: only the SetActive the game uses. Turning an object off hides only it (its
// children follow through the hierarchy); turning it on wakes its children too, unless one of them is already on.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		go.SetActive(state);
		if (!state) return;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; i++) SetActive(t.GetChild(i).gameObject, true);
	}
}
