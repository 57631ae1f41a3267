/*
 * Static UI helpers. They restart tweens under an object, attach and configure an icon prefab
 * scaled to a parent sprite, compute half the screen width in UI units, and load a texture from a
 * file into a UITexture.
 */
using UnityEngine;

public class UIHelper
{
	/// <summary>
	/// Works like UIAnimation.Reset, but with a flag for each tween type and no rotation tweens.
	/// </summary>
	public static void ResetAndPlayAnimation(GameObject gameobjct,bool tweenalpha = true,bool tweenpos = true,bool tweenscale = true)
	{
		if (tweenalpha)
		{
			TweenAlpha[] tweenAlphas = gameobjct.GetComponentsInChildren<TweenAlpha>();
			foreach (TweenAlpha ta in tweenAlphas)
			{
				ta.ResetToBeginning();
				ta.PlayForward();
			}
		}
		if (tweenpos)
		{
			TweenPosition[] tweenPoss = gameobjct.GetComponentsInChildren<TweenPosition>();
			foreach (TweenPosition tp in tweenPoss)
			{
				tp.ResetToBeginning();
				tp.PlayForward();
			}
		}
		if (tweenscale)
		{
			TweenScale[] tweenScales = gameobjct.GetComponentsInChildren<TweenScale>();
			foreach (TweenScale ts in tweenScales)
			{
				ts.ResetToBeginning();
				ts.PlayForward();
			}
		}
	}

	public static void AddIconPrefab(GameObject parent, bool bRemoveParentSprite = true)
	{
		UISprite sprite = parent.GetComponent<UISprite>();
		int width = sprite.width;
		// A parent sprite 350 wide gives a ratio of 2, so the prefab, laid out for a width of 175,
		// is scaled to match.
		float ratio = width / 175.0f;
		
		GameObject go = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/IconPrefab")) as GameObject;
		go.ChangeParent(parent, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = new Vector3(ratio, ratio, ratio);
		go.name = "IconPrefab";
		
		// Child and grandchild widget depths are shifted by the parent sprite's depth so the icon
		// draws above it; deeper descendants keep their depth.
		foreach (Transform t in go.transform)
		{
			UIWidget widget = t.GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.depth += sprite.depth;
			}
			foreach (Transform tt in t)
			{
				UIWidget ww = tt.GetComponent<UIWidget>();
				ww.depth += sprite.depth;
			}
		}
		go.GetComponent<UISprite>().depth = sprite.depth;
		
		if (bRemoveParentSprite)
		{
			// Removes only the UISprite component and leaves the parent object in place.
			GameObject.Destroy(sprite);
		}
	}

	public static void UpdateIconPrefab(GameObject go, string icon, bool frag, bool tic = false, int quality = 0)
	{
		GameObjectVisitor.FindChild(go, "IconPrefab").GetComponent<UISprite>().spriteName = icon;
		GameObjectVisitor.FindChild(go, "frag").SetActive(frag);
		GameObjectVisitor.FindChild(go, "tic").SetActive(tic);
		
		GameObject lightani = GameObjectVisitor.FindChild(go, "lightani");
		lightani.SetActive(quality >= 3);
		if (quality >= 3)
		{
			string prefix = "ziquan_";
			// Quality 3 uses the ziquan_ frames and quality 4 or more uses quan_; below 3 the
			// light animation is hidden.
			if (quality == 3)
			{
				prefix = "ziquan_";
			}
			else
			{
				prefix = "quan_";
			}
			
			foreach (Transform lt in lightani.transform)
			{
				lt.GetComponent<UISpriteAnimation>().namePrefix = prefix;
			}
		}
	}

	public static int GetHalfScreenUIWidth()
	{
		float ratio = 1 / Camera.main.aspect;
		int uiwidth = 1280;
		// On 16:9 (aspect about 1.78, ratio 0.5625) the width stays 1280 and the result is 1138.
		// On 4:3 the ratio of 0.75 gives 1440 and a result of 960, and this branch always yields
		// about 960.
		if (ratio > 0.666f)
		{
			uiwidth = (int)(1920 * ratio);
		}
		
		return Mathf.CeilToInt(uiwidth * 0.5f * Camera.main.aspect);
	}

	public static void LoadTextureFromBytes(string filepath, GameObject imagego)
	{
		Texture tex = imagego.GetComponent<UITexture>().mainTexture;
		// An existing texture is refilled in place; only an empty UITexture gets a new one.
		if (tex == null)
		{
			imagego.GetComponent<UITexture>().mainTexture = AssetManager.instance.LoadTextureFromBytes(filepath);
		}
		else
		{
			AssetManager.instance.ReloadImageFromBytes(filepath, tex);
		}
	}
}
