/*
 * Wraps Resources.Load for the game's asset paths, giving typed loads for prefabs, sprites,
 * textures and sounds, plus a character loader that empties a parent and puts a fresh instance of
 * an LWF character prefab under it. Callers reach it through one shared instance.
 */
using UnityEngine;

public class AssetManager
{
    public static AssetManager instance = new AssetManager();

    public GameObject LoadAsset(string path)
    {
        return Resources.Load(path) as GameObject;
    }

    public Object LoadResource(string path)
    {
        // Paths under "Sounds/" are loaded with the AudioClip type, so an asset of another type at
        // the same path is not returned in the clip's place.
        return path.StartsWith("Sounds/") ? Resources.Load(path, typeof(AudioClip)) : Resources.Load(path);
    }

    public Sprite LoadSprite(string path)
    {
        return Resources.Load(path, typeof(Sprite)) as Sprite;
    }

    public Texture LoadTexture(string path)
    {
        return Resources.Load(path, typeof(Texture)) as Texture;
    }

    public Texture LoadTextureFromBytes(string path)
    {
        // Returns the same texture that LoadTexture gives for this path.
        return LoadTexture(path);
    }

    public void ReloadImageFromBytes(string path, Texture tex)
    {
        // The name is the text after the last '/': "UI/Icons/hero" gives "hero". A path with no
        // '/' keeps its whole text, because LastIndexOf returns -1.
        tex.name = path.Substring(path.LastIndexOf('/') + 1);
    }

    public void LoadLWFCharacterAssets(string anim, GameObject parent)
    {
        // The parent is emptied first, so it ends up holding only this character, which is then
        // centred at the parent's origin.
        GameObjectVisitor.RemoveAllChildren(parent);
        GameObject go = GameObject.Instantiate(LoadAsset("LWF/Character/" + anim));
        go.name = anim;
        go.ChangeParent(parent, false);
        go.transform.localPosition = Vector3.zero;
    }
}
