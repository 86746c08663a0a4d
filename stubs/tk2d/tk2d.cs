// Stand-in for the 2D Toolkit package (sprites, sprite animator, text mesh, UI controls): no
// drawing, it keeps the sprite name, clip, text, color and control values that the scripts set
// and read back.
using System;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : UnityEngine.Object { }

public static class tk2dSystem
{
	public static T LoadResourceByName<T>(string name) where T : UnityEngine.Object, new()
	{
		return new T { name = name };
	}
}

public class tk2dSprite : MonoBehaviour
{
	string spriteName;
	public Color color = Color.white;
	tk2dSpriteCollectionData collection;

	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName ?? gameObject.name }; } }
	public void SetSprite(string name) { spriteName = name; }
	public void SetSprite(int spriteId) { spriteName = "sprite" + spriteId; }
	public void SetSprite(tk2dSpriteCollectionData collection, string name) { this.collection = collection; spriteName = name; }
}

public class tk2dClippedSprite : tk2dSprite
{
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	string clip = string.Empty;
	bool playing;
	int frame;
	public void Play() { playing = true; }
	public void Play(string name) { clip = name; playing = true; }
	public bool IsPlaying(string name) { return playing && clip == name; }
	public void Stop() { playing = false; }
	public void SetFrame(int currFrame) { frame = currFrame; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
	public Color color2 = Color.white;
}

public class tk2dUITextInput : MonoBehaviour
{
	public string Text = string.Empty;
	bool focused;
	public void SetFocus(bool focus) { focused = focus; }
}

public class tk2dUIToggleControl : MonoBehaviour
{
	public bool IsOn;
	public event Action<tk2dUIToggleControl> OnToggle;
	/// <summary>What a player's click on the control does: flips it and fires OnToggle.</summary>
	public void Toggle()
	{
		IsOn = !IsOn;
		OnToggle?.Invoke(this);
	}
}

public class tk2dUIScrollbar : MonoBehaviour
{
	public float Value;
}
