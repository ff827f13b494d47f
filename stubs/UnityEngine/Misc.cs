// Stands in for the Unity engine API: Debug, attributes, renderers, particles, Android Java bridge, SocialPlatforms.
using System;
using StandIn;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Engine.Write("[Log] " + message);
		public static void LogWarning(object message) => Engine.Write("[Warning] " + message);
		public static void LogError(object message) => Engine.Write("[Error] " + message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		/// <summary>
		/// Does nothing here, whereas in Unity it pauses the editor.
		/// </summary>
		public static void Break() { }
	}

	public class UnityException : Exception { public UnityException(string message) : base(message) { } }

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public Material[] materials => new[] { material };
	}
	public class SkinnedMeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }
		public void Play(bool withChildren = true) => isPlaying = true;
		public void Stop(bool withChildren = true) => isPlaying = false;
		public void Pause(bool withChildren = true) => isPlaying = false;
	}

	/// <summary>
	/// Returns default(T) without calling any Java method, whereas Unity invokes the named method.
	/// </summary>
	public class AndroidJavaObject { public T Call<T>(string methodName, params object[] args) => default; }
	public class AndroidJavaProxy { public AndroidJavaProxy(string javaInterface) { } }
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { }
}
