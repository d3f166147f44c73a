/*
 * Puts the promo image cached by Inters_YoyoImageCache on this object's material and rolls the
 * yoyo one second later, or hides the yoyo if no image loaded.
 */
using UnityEngine;
using System.Collections;

public class Inter_YoyoHeadImage : MonoBehaviour {

	public GameObject yoyoObject;

	void Start () 
	{
		if(Inters_YoyoImageCache.bUrlLoad)
		{
			renderer.material.mainTexture = Inters_YoyoImageCache.wwwUrl.texture;
			StartCoroutine("YoyoBegin");
		}	
		else
		{
			yoyoObject.gameObject.SetActive(false);
		}	
	}

	IEnumerator YoyoBegin()
	{
		yield return new WaitForSeconds(1);
		yoyoObject.animation.Play("YoyoTyreRoll");
	}
	
	void Update () 
	{
	
	}
}
