// Stand-in for the Unity engine (UnityEngine.Material): keeps shader, textures and colours so results can be read back; draws nothing; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A colour never set reads as all zeros, except _Color, which starts white. The copy
	/// constructor duplicates both dictionaries, so later sets on the copy leave the source
	/// unchanged.
	/// </summary>
	public class Material : Object
	{
		Shader mShader;
		Dictionary<string, Texture> mTextures = new Dictionary<string, Texture>();
		Dictionary<string, Color> mColors = new Dictionary<string, Color> { { "_Color", Color.white } };
		Vector2 mOffset, mScale = new Vector2(1f, 1f);
		internal Renderer owner;

		internal Material() { }
		public Material(Shader shader) { mShader = shader; }
		public Material(Material source)
		{
			mShader = source.mShader;
			name = source.name;
			mTextures = new Dictionary<string, Texture>(source.mTextures);
			mColors = new Dictionary<string, Color>(source.mColors);
			mOffset = source.mOffset;
			mScale = source.mScale;
		}

		public Shader shader { get { return mShader; } set { mShader = value; } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return mOffset; } set { mOffset = value; } }
		public Vector2 mainTextureScale { get { return mScale; } set { mScale = value; } }

		public void SetTexture(string propertyName, Texture texture) { mTextures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return mTextures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetColor(string propertyName, Color color) { mColors[propertyName] = color; }
		public Color GetColor(string propertyName) { Color c; return mColors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f); }
	}
}
