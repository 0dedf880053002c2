// Stand-in for the Unity engine's Material: a shader, a tint colour and a main texture.
namespace UnityEngine
{
	public partial class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : string.Empty;
		}

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			name = source.name;
		}
	}
}
