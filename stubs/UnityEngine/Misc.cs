// Stand-in for Unity's UnityEngine API: attributes, LayerMask, Input, settings holders and other small types.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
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
			var game = new[] { "Body", "Weapon", "SBody", "Body1", "Weapon1", "SWeapon", "Dialog3D", "Ground", "SDefault", "UI3DFX", "MainScene", "Occlusion", "BeforeUILayer", "UILayer", "HudText", "SysNotice", "NoShow" };
			for (int i = 0; i < 32; i++) names[i] = i < fixedNames.Length ? fixedNames[i] : i - 8 >= 0 && i - 8 < game.Length ? game[i - 8] : "";
		}
		int mask;
		public int value { get => mask; set => mask = value; }
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] : "";
		public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		LeftShift = 304, LeftControl = 306, Menu = 319, Mouse0 = 323, Mouse1, Mouse2,
	}

	// No device: no touches, keys or buttons are down; the player feeds clicks through EngineLoop.input instead.
	public static class Input
	{
		public static int touchCount => 0;
		public static Touch[] touches => new Touch[0];
		public static Touch GetTouch(int index) => throw new IndexOutOfRangeException("Index out of bounds.");
		public static bool multiTouchEnabled { get; set; }
		public static bool touchSupported => false;
		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta => Vector2.zero;
		public static bool anyKey => false;
		public static bool anyKeyDown => false;
		public static string inputString => "";
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static bool GetKey(KeyCode key) => false;
		public static bool GetKey(string name) => false;
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetKeyDown(string name) => false;
		public static bool GetKeyUp(KeyCode key) => false;
		public static bool GetKeyUp(string name) => false;
		public static float GetAxis(string axisName) => 0f;
		public static float GetAxisRaw(string axisName) => 0f;
		public static bool GetButton(string buttonName) => false;
		public static bool GetButtonDown(string buttonName) => false;
		public static bool GetButtonUp(string buttonName) => false;
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) => default;
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => default;
		public T Get<T>(string fieldName) => default;
		public T GetStatic<T>(string fieldName) => default;
		public void Set<T>(string fieldName, T val) { }
		public void SetStatic<T>(string fieldName, T val) { }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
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
