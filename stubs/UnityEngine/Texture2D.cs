// Stand-in for the Unity engine (UnityEngine.Texture2D): keeps the pixels so results can be read back; draws nothing; not Unity's code.
namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		Color[] mPixels;

		internal Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height)
		{
			mWidth = width;
			mHeight = height;
			mPixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= mWidth || y >= mHeight) return;
			mPixels[y * mWidth + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			if (mPixels.Length == 0) return new Color(0f, 0f, 0f, 0f);
			x = ((x % mWidth) + mWidth) % mWidth;
			y = ((y % mHeight) + mHeight) % mHeight;
			return mPixels[y * mWidth + x];
		}

		public void Apply() { }
	}
}
