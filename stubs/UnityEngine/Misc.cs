// Stand-in for Unity's UnityEngine API: attributes, LayerMask, Input, settings holders and other small types.
using System;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		static LayerMask()
		{
			var fixedNames = new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
			// Layer names here come from a fixed table, with the built-in names first and the
			// project's layers from index 8 on; Unity reads them from the project's layer settings
			// instead.
			var game = new[] { "Body", "Weapon", "SBody", "Body1", "Weapon1", "SWeapon", "Dialog3D", "Ground", "SDefault", "UI3DFX", "MainScene", "Occlusion", "BeforeUILayer", "UILayer", "HudText", "SysNotice", "NoShow", "SBody1", "WuJiang" };
			for (int i = 0; i < 32; i++) names[i] = i < fixedNames.Length ? fixedNames[i] : i - 8 >= 0 && i - 8 < game.Length ? game[i - 8] : "";
		}
		int mask;
		public int value { get => mask; set => mask = value; }
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { None = 0 }

	// No device: no touches and no buttons are down; the player feeds clicks through EngineLoop.input instead.
	public static class Input
	{
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => throw new IndexOutOfRangeException("Index out of bounds.");
		public static Vector3 mousePosition { get; set; }
		public static bool GetMouseButtonUp(int button) => false;
	}

	/// <summary>
	/// Every call here does nothing, and CallStatic&lt;T&gt; returns default(T). In Unity this
	/// class wraps a Java class that it reaches through JNI on Android.
	/// </summary>
	public class AndroidJavaClass
	{
		public AndroidJavaClass(string className) { }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => default;
	}
}

namespace UnityEngine.Scripting
{
	[AttributeUsage(AttributeTargets.All)] public sealed class PreserveAttribute : Attribute { }
}
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { public static EventSystem current { get; set; } }
}
