// Stand-in for the Unity engine's Shader: a named shader; nothing is drawn with it.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader : Object
	{
		private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

		private Shader(string shaderName)
		{
			name = shaderName;
		}

		/// <summary>The shader of that name; the stand-in knows every name.</summary>
		public static Shader Find(string name)
		{
			lock (_shaders)
			{
				Shader shader;
				if (!_shaders.TryGetValue(name, out shader) || shader == null)
				{
					shader = new Shader(name);
					_shaders[name] = shader;
				}
				return shader;
			}
		}
	}
}
